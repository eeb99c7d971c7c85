/*
 * A hub station that opens an appearance menu for the local player standing beside it. Start loads
 * every skin material, collects the recently unlocked skins from PlayerPrefs, drops saved unlocks
 * that no longer match a material, saves the list back and works out a completion percentage.
 * While the shared MainNetwork.DoCustomize slot is free, Update claims it for a locally owned
 * player within 2 units. Each frame after that, it orbits the player around the station, reads
 * stick input, sends changes by RPC and rebuilds a rich-text menu. When idle it shows an unlock
 * notice or the progress, and it resets its state so the next session reloads from the player's
 * current skin.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;
using MyFunctions;

public class Hub_Appearance : MonoBehaviour {
    private PhotonView _PhotonView;
    private Transform _Transform;

    public Transform IconPivot;
    public Renderer[] Icons_Renderer;
    private Hub_Icon IconScript;

    public TextMesh _TextMesh;
    /// <summary>
    /// The menu row: 0 is color, 1 skin, 2 skin color, 3 skin intensity and 4 Close. Pressing down
    /// on Close gives 5, which also closes the menu.
    /// </summary>
    private int Select;
    /// <summary>
    /// A latch so that one stick push moves one step. It clears only when the move input returns to
    /// zero.
    /// </summary>
    private bool ResetDir;

    /// <summary>
    /// The character whose skin was last loaded. A change triggers a reload of the skin state.
    /// </summary>
    private string CharName = string.Empty;
    private int SkinSelected = 0;
    private List<string> UnlockedSkins = new List<string>();

    /// <summary>
    /// While idle these hold -99, which means "read from the material" on the next open.
    /// </summary>
    private float SkinColor = 0;
    private float SkinIntensity = 1;

    /// <summary>
    /// Set on every open frame, so the saved unlock flags are cleared once the menu closes.
    /// </summary>
    private bool ClearRecentUnlocks;
    private List<string> RecentlyUnlockedSkins = new List<string>();
    /// <summary>
    /// Starts a one-second cooldown before the station can be claimed again.
    /// </summary>
    private float LastTimeUsed;

    private int Progress;

    void Start () {
        _PhotonView = GetComponent<PhotonView>();

        _Transform = transform;
        IconScript = IconPivot.GetComponent<Hub_Icon>();
        gameObject.name = "Hub_Appearance";
        
        RecentlyUnlockedSkins = new List<string>();
        List<Object> PlayerSkins = new List<Object>(Resources.LoadAll("Materials/PlayerSkins", typeof(Material)));
        List<string> AllUnlocks = new List<string>();
        foreach (Object m in PlayerSkins) {
            // A flag value of 1 marks a skin unlocked since it was last shown.
            if(PlayerPrefs.GetInt("NewUnlockedSkin" + m.name) == 1) {
                RecentlyUnlockedSkins.Add(m.name);
            }
            AllUnlocks.Add(m.name);
        }
        UnlockedSkins = ES3.Load<List<string>>("UnlockedSkins", MainNetwork._ES3Settings);

        // Decrementing i after RemoveAt makes sure the element that shifts into slot i is checked
        // too.
        for (int i = 0; i < UnlockedSkins.Count; i++) {
            if (!AllUnlocks.Contains(UnlockedSkins[i])) {
                UnlockedSkins.RemoveAt(i);
                i--;
            }
        }

        ES3.Save<List<string>>("UnlockedSkins", UnlockedSkins, MainNetwork._ES3Settings);

        // One is subtracted from both counts, so a single unlocked skin reads 0%. Example: 5 of 9
        // unlocked gives 100*4/8 = 50.
        Progress = Mathf.RoundToInt(100f * (UnlockedSkins.Count - 1) / (PlayerSkins.Count - 1));

        LevelMaster.LevelObjects.Add(gameObject);
    }

    void Update () {
        // Teleporting keeps refreshing the cooldown, so a player arriving by portal does not open
        // the menu.
        if (Portal_Boss.PlayerIsPorting)
            LastTimeUsed = Time.time;

        for(int i=0; i<Icons_Renderer.Length; i++) {
            // Hues are offset by 0.33, so the three icons sit spread around the color wheel and
            // cycle once about every 16.7 seconds.
            Icons_Renderer[i].material.color = Color.HSVToRGB(Mathf.Repeat(Time.time*.06f + i*0.33f, 1), 1, 0.85f);
        }

        // The z check within 5 units keeps out players on other depth layers. Only the first
        // matching player is claimed.
        if(MainNetwork.DoCustomize == null && Time.time - LastTimeUsed > 1) {
            foreach (PlayerComponents Player in MainNetwork.PlayersComponents) {
                if (Mathf.Abs(Player._Transform.position.z - _Transform.position.z) < 5) {
                    if (Player._PhotonView.isMine && Vector2.Distance(_Transform.position, Player._Transform.position) < 2) {
                        MainNetwork.DoCustomize = Player._Transform;
                        MainNetwork.DoCustomizeWhat = gameObject.name;
                        ResetDir = true;

                        break;
                    }
                }
            }
        }

        if(MainNetwork.DoCustomize != null && MainNetwork.DoCustomizeWhat == gameObject.name) {
            // Pulls the player toward a point 1.4 units from the station, and that point circles
            // the station once every 2 seconds.
            MainNetwork.DoCustomize.position = Vector3.Lerp(MainNetwork.DoCustomize.position, _Transform.position + (Quaternion.Euler(0, 0, 360*Mathf.Repeat(Time.time*0.5f, 1)) * Vector3.right)*1.4f, 8*Time.deltaTime);
            IconScript.SpeedLerp = Mathf.Lerp(IconScript.SpeedLerp, 1, 15*Time.deltaTime);

            Player _Player = MainNetwork.DoCustomize.GetComponent<Player>();

            // ResetDir is true when the menu opens, so input still held from walking in does not
            // move the selection until it is released.
            if (ResetDir && MyInputManager.Input_MoveDir[_Player.LocalPlayer] == Vector2.zero) {
                ResetDir = false;
            }
            if (ResetDir == false) {
                // Down moves to the next row. Up stops at row 0, but down is not clamped, which is
                // how row 5 can close the menu.
                if(MyInputManager.Input_MoveDir[_Player.LocalPlayer].y < 0) {
                    Select += 1;
                    ResetDir = true;
                }
                if(MyInputManager.Input_MoveDir[_Player.LocalPlayer].y > 0) {
                    Select -= 1;
                    if (Select <= 0) {
                        Select = 0;
                    }
                    ResetDir = true;
                }
            }

            string TextComplete = string.Empty;

            ClearRecentUnlocks = true;
            TextComplete += "<size=18><color=#20FF46FF>";
            foreach (string s in RecentlyUnlockedSkins) {
                TextComplete += "+ \'" + s + "\'";
                TextComplete += "\n";
            }
            TextComplete += "</color></size>";

            TextComplete += "\n";
            TextComplete += "<size=4>\n</size>";

            TextComplete += "<size=30><color=#" + ColorUtility.ToHtmlStringRGB(_Player._Color) + ">" + _Player.gameObject.name + "</color></size>";

            TextComplete += "<size=38>\n</size>";

            // Left and right step the hue by 0.05, wrapping within 0 to 1, and DoSetColor sends it
            // to all clients.
            if(Select == 0 && !ResetDir) {
                if(MyInputManager.Input_MoveDir[_Player.LocalPlayer].x < 0) {
                    _Player._HSV_Value = Mathf.Repeat(_Player._HSV_Value - 0.05f, 1);
                    _Player.GetComponent<PhotonView>().RPC("DoSetColor", PhotonTargets.All, _Player._HSV_Value);
                    ResetDir = true;
                }
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x > 0) {
                    _Player._HSV_Value = Mathf.Repeat(_Player._HSV_Value + 0.05f, 1);
                    _Player.GetComponent<PhotonView>().RPC("DoSetColor", PhotonTargets.All, _Player._HSV_Value);
                    ResetDir = true;
                }
            }

            _Player._HSV_Value = RoundToNearestHalf(Mathf.Round(_Player._HSV_Value * 100) / 100);

            TextComplete += "<size=25>";

            if (Select == 0) {
                TextComplete += "<color=#F9F9F9FF>[ ";
            }

            TextComplete += "< " + "Color: " + (_Player._HSV_Value).ToString() + " >";
            
            if (Select == 0) {
                TextComplete += " ]</color>";
            }
            
            TextComplete += "</size>";

            TextComplete += "\n";
            TextComplete += "<size=8>\n</size>";

            // This runs on first open, because CharName is emptied while idle, and whenever the
            // character changes. The skin index is matched by the name of the renderer's first
            // material and stays 0 if nothing matches; setting i to 99999 ends the loop at the
            // first match.
            if(CharName != _Player._Animation_Pivot.GetChild(_Player._Character).gameObject.name) {
                CharName = _Player._Animation_Pivot.GetChild(_Player._Character).gameObject.name;
                int SaveState = ES3.Load<int>(CharName + "Level_V2", 0, MainNetwork._ES3Settings);
                SkinSelected = 0;
                for (int i = 0; i < UnlockedSkins.Count; i++) {
                    if(_Player._Animation_Renderer.materials[0].name == UnlockedSkins[i]) {
                        SkinSelected = i; i = 99999;
                    }
                }
                // A -99 value means a fresh open, so the hue is read from the material's
                // _SkinColor. A character change during a session resets it to 0 instead.
                if(SkinColor <= -99) {
                    float _H, _S, _V;
                    Color.RGBToHSV(_Player._Animation_Renderer.materials[0].GetColor("_SkinColor"), out _H, out _S, out _V);
                    SkinColor = _H;
                } else {
                    SkinColor = 0;
                }

                if(SkinIntensity <= -99) {
                    SkinIntensity = _Player._Animation_Renderer.materials[0].GetFloat("_SkinIntensity");
                } else {
                    SkinIntensity = 1;
                }

                // Sent to all clients so every copy of the player shows the same skin.
                _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
            }

            if(Select == 1 && !ResetDir) {
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x < 0) {
                    // The skin index wraps at both ends. Changing the skin resets skin color to 0
                    // and intensity to 1.
                    SkinSelected = SkinSelected - 1; if (SkinSelected < 0) { SkinSelected = UnlockedSkins.Count - 1; }
                    SkinColor = 0;
                    SkinIntensity = 1;
                    _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
                    ResetDir = true;
                }
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x > 0) {
                    SkinSelected = SkinSelected + 1; if (SkinSelected >= UnlockedSkins.Count) { SkinSelected = 0; }
                    SkinColor = 0;
                    SkinIntensity = 1;
                    _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
                    ResetDir = true;
                }
            }

            TextComplete += "<size=25>";

            if (Select == 1) {
                TextComplete += "<color=#F9F9F9FF>[ ";
            }

            TextComplete += "< " + "Skin: " + UnlockedSkins[SkinSelected] + " >";
            
            if (Select == 1) {
                TextComplete += " ]</color>";
            }
            
            TextComplete += "</size>";

            TextComplete += "\n";
            TextComplete += "<size=4>\n</size>";

            if (Select == 2 && !ResetDir) {
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x < 0) {
                    SkinColor = Mathf.Repeat(SkinColor - 0.05f, 1);
                    _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
                    ResetDir = true;
                }
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x > 0) {
                    SkinColor = Mathf.Repeat(SkinColor + 0.05f, 1);
                    _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
                    ResetDir = true;
                }
            }

            // Rounding to 0.05 steps removes the float drift left by repeated 0.05 steps, so the
            // label stays short.
            SkinColor = RoundToNearestHalf(Mathf.Round(SkinColor * 100) / 100);

            // For the Default skin, a grey color tag is opened here and closed after the size tag.
            if (UnlockedSkins[SkinSelected] == "Default") {
                TextComplete += "<color=#7E7E7EC9>";
            }

            TextComplete += "<size=25>";

            if (Select == 2) {
                TextComplete += "<color=#F9F9F9FF>[ ";
            }

            if (UnlockedSkins[SkinSelected] != "Default") {
                // A skin color of 0 is labelled White.
                if (SkinColor != 0) {
                    TextComplete += "< " + "Skin Color: " + (SkinColor).ToString() + " >";
                } else {
                    TextComplete += "< " + "Skin Color: White" + " >";
                }
            } else {
                TextComplete += "< " + "Skin Color: N/A" + " >";
            }

            if (Select == 2) {
                TextComplete += " ]</color>";
            }

            TextComplete += "</size>";
            if (UnlockedSkins[SkinSelected] == "Default") {
                TextComplete += "</color>";
            }

            TextComplete += "\n";
            TextComplete += "<size=4>\n</size>";

            if (Select == 3 && !ResetDir) {
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x < 0) {
                    // Intensity is not wrapped. It is clamped to the range 0 to 2 after rounding
                    // below.
                    SkinIntensity -= 0.05f;
                    _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
                    ResetDir = true;
                }
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].x > 0) {
                    SkinIntensity += 0.05f;
                    _Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, UnlockedSkins[SkinSelected], SkinColor, SkinIntensity);
                    ResetDir = true;
                }
            }

            SkinIntensity = Mathf.Clamp(RoundToNearestHalf(Mathf.Round(SkinIntensity * 100) / 100), 0, 2);
            if (UnlockedSkins[SkinSelected] == "Default") {
                TextComplete += "<color=#7E7E7EC9>";
            }

            TextComplete += "<size=25>";

            if (Select == 3) {
                TextComplete += "<color=#F9F9F9FF>[ ";
            }

            if (UnlockedSkins[SkinSelected] != "Default") {
                TextComplete += "< " + "Skin Intensity: " + (SkinIntensity).ToString() + " >";
            } else {
                TextComplete += "< " + "Skin Intensity: N/A" + " >";
            }

            if (Select == 3) {
                TextComplete += " ]</color>";
            }

            TextComplete += "</size>";
            if (UnlockedSkins[SkinSelected] == "Default") {
                TextComplete += "</color>";
            }

            TextComplete += "\n";
            TextComplete += "<size=8>\n</size>";

            TextComplete += "<size=30>";

            if (Select == 4) {
                TextComplete += "<color=#F9F9F9FF>[ ";
            }

            TextComplete += "Close";

            if (Select == 4) {
                TextComplete += " ]</color>";
            }

            TextComplete += "</size>";

            // The menu closes on confirm while Close is selected, or when the selection moves past
            // it. Setting LastTimeUsed stops the player still standing here from reopening it at
            // once.
            if ((InputAccept(_Player.LocalPlayer) && Select == 4) || Select == 5) {
                LastTimeUsed = Time.time;
                MainNetwork.DoCustomize = null;
            }

            TextComplete += "\n";
            TextComplete += "<size=8>\n</size>";
            
            TextComplete += "<size=20><color=#333333CA>--------</color></size>";
            TextComplete += "\n";
            TextComplete += "<size=20><color=#E1E1E1FF>Appearance</color></size>";

            // The base font size stays at 1, and each segment sets its own size with size tags.
            _TextMesh.fontSize = 1;
            _TextMesh.text = TextComplete;

        } else {
            _TextMesh.fontSize = 1;
            string TextComplete = string.Empty;
            if(RecentlyUnlockedSkins.Count > 0) {
                // The green tint pulses back and forth over a 2-second cycle.
                TextComplete += "<size=18><color=#" + ColorUtility.ToHtmlStringRGB(Color.Lerp(Color.white, Color.green, 0.3f + Mathf.PingPong(Time.time, 1)*0.7f)) + ">";
                TextComplete += "New Unlocks!";
                TextComplete += "</color></size>";

                TextComplete += "\n";
                TextComplete += "<size=8>\n</size>";
            } else {
                TextComplete += "<size=20>" + "<color=#00FF0C74>" + Progress.ToString() + "%" + "</color>" + "</size>";

                TextComplete += "\n";
                TextComplete += "<size=5>\n</size>";
            }

            TextComplete += "<size=20>Appearance</size>";

            _TextMesh.text = TextComplete;

            // Only the saved flags are cleared. The in-memory list is rebuilt from them the next
            // time Start runs.
            if(ClearRecentUnlocks) {
                ClearRecentUnlocks = false;
                foreach (string s in RecentlyUnlockedSkins) {
                    PlayerPrefs.SetInt("NewUnlockedSkin" + s, 0);
                }
            }

            IconScript.SpeedLerp = Mathf.Lerp(IconScript.SpeedLerp, 0, 4*Time.deltaTime);

            CharName = string.Empty;

            // Sentinels that tell the next open to read values from the player's material.
            SkinColor = -99;
            SkinIntensity = -99;

            Select = 0;
        }
    }

    /// <summary>
    /// Snaps to multiples of 0.05. Example: 0.37 gives Round(7.4) = 7, and 7*0.5/10 = 0.35.
    /// </summary>
    public float RoundToNearestHalf(float a) {
        return (a = Mathf.Round(a * 10 * 2) * .5f / 10);
    }

    /// <summary>
    /// Accepts the confirm input or the Return key, or jump for players whose input type is 1.
    /// </summary>
    private bool InputAccept(int LocalPlayer) {
        bool cond = true;

        return ((MyInputManager.Input_ConfirmDown[LocalPlayer] || Input.GetKeyDown(KeyCode.Return)) || (MyInputManager.PlayerInputType[LocalPlayer] == 1 && MyInputManager.Input_JumpDown[LocalPlayer] == cond));
    }
}
