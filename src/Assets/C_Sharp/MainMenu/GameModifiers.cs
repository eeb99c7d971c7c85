/*
 * A hub platform that lets the master client's local player set the room seed and toggle three
 * game modifiers. Stepping close opens a text menu in the TextMesh, navigated with the move input.
 * Choices are written as Photon room custom properties, and the static flags mirror them so Start
 * can republish them in a later room. Picking the seed row opens the OnGUI overlay for typing a
 * number. MainNetwork.DoCustomize and DoCustomizeWhat act as a shared lock, so only one customize
 * object drives the player at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;    //Lists

public class GameModifiers : MonoBehaviour
{
    private Transform _Transform;
    private PhotonView _PhotonView;
    public Transform IconPivot;
    public Renderer Icon_Renderer;
    private Hub_Icon IconScript;
    public TextMesh _TextMesh;

    /// <summary>
    /// Menu row: 0 is the seed, 1 to 3 are the modifiers and 4 is Close. Row 5 is reached by
    /// pressing down on Close, and it also closes the menu.
    /// </summary>
    private int Select = 0;
    /// <summary>
    /// Set after each step so that holding the stick moves only one row. It is cleared once the
    /// move input returns to zero.
    /// </summary>
    private bool ResetDir = false;
    public Renderer Platform_Renderer;
    private LevelSettings _LevelSettings;
    /// <summary>
    /// Time of the last close or portal use; the menu cannot reopen within 1 second of it.
    /// </summary>
    private float LastTimeUsed = 0;

    public Texture whitePixel;
    public Font _Font;
    /// <summary>
    /// Static, so the typed text outlives this object; it holds digits only, up to 7 characters.
    /// </summary>
    public static string Seed = string.Empty;
    private bool EditSeed = false;
    /// <summary>
    /// The seed text from when editing began, restored on Escape.
    /// </summary>
    private string CancelEditSeed = string.Empty;
    private float StartInputTime = 0f;

    // online modifiers
    public static bool RandomEnemies;
    /// <summary>
    /// These flags and RandomEnemies mirror the room properties of the same names. They are static
    /// so they persist, and the master pushes them to a new room in Start.
    /// </summary>
    public static bool GlitchesOnly;
    public static bool YourFavoriteEnemy;

    private void Start()
    {
        _Transform = transform;
        _PhotonView = GetComponent<PhotonView>();
        IconScript = IconPivot.GetComponent<Hub_Icon>();

        // This name is what DoCustomizeWhat is compared against, so it marks this object as the
        // menu being driven.
        gameObject.name = "GameModifiers";

        // Level settings are keyed by z rounded to the nearest hundred, e.g. z 230 gives key 200.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
        LevelMaster.LevelObjects.Add(gameObject);

        MyFunctions.MyFunctions.AddOutlines(Platform_Renderer, _LevelSettings.Blocks_Color * 0.5f);
        Platform_Renderer.sharedMaterials[Platform_Renderer.sharedMaterials.Length - 1].SetFloat("_ASEOutlineZ", 0.48f);

        // Only the owner checks unlocks, and only the master publishes the flags.
        if (_PhotonView.isMine == true)
        {
            List<int> LockedItems = new List<int>();
            int Number = 0;
            // Collects the index of each item flagged Locked or SynergyResult.
            foreach (Dictionary<string, object> _DictItems in ItemList.Items)
            {
                if (_DictItems.ContainsKey("Locked") == true || _DictItems.ContainsKey("SynergyResult") == true)
                {
                    LockedItems.Add(Number);
                }
                Number++;
            }
            List<int> UnlockedItems = ItemList.Load_UnlockedItems();

            int NotUnlocked = 0;
            foreach (int _Int in LockedItems)
            {
                if (UnlockedItems.Contains(_Int) == false) { NotUnlocked++; }
            }

            // If any such item is still locked, the object is destroyed on all clients, so the
            // menu appears only once all of them are unlocked. For example, locked indices 3 and 7
            // with only 3 unlocked give a count of 1, and the object is destroyed.
            if (NotUnlocked > 0)
            {
                PhotonNetwork.Destroy(gameObject);
            }
            else if (PhotonNetwork.isMasterClient == true)
            {
                ExitGames.Client.Photon.Hashtable _customProperties = new ExitGames.Client.Photon.Hashtable();

                // Only true flags are sent. A false one adds no key and leaves any existing room
                // property as it is.
                if (RandomEnemies == true) { _customProperties.Add("RandomEnemies", true); }
                if (GlitchesOnly == true) { _customProperties.Add("GlitchesOnly", true); }
                if (YourFavoriteEnemy == true) { _customProperties.Add("YourFavoriteEnemy", true); }

                PhotonNetwork.room.SetCustomProperties(_customProperties);
            }
        }
    }

    private void Update()
    {
        Platform_Renderer.material.color = _LevelSettings.Blocks_Color;
        // Porting keeps resetting the cooldown, so the menu cannot open during or just after a
        // portal trip.
        if (Portal_Boss.PlayerIsPorting == true)
        {
            LastTimeUsed = Time.time;
        }
        Icon_Renderer.material.color = Icon_Renderer.material.color;

        if (MainNetwork.DoCustomize == null)
        {
            // Opens only on the master client, only when nobody holds DoCustomize, and only for a
            // local player on nearly the same z layer and within 2 units in XY.
            if (Time.time - LastTimeUsed > 1f && PhotonNetwork.isMasterClient == true)
            {
                foreach (MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents)
                {
                    if (Mathf.Abs(_PlayerComponents._Transform.position.z - _Transform.position.z) < 5f && _PlayerComponents._PhotonView.isMine == true)
                    {
                        if (Vector2.Distance(_Transform.position, _PlayerComponents._Transform.position) < 2f)
                        {
                            MainNetwork.DoCustomize = _PlayerComponents._Transform;
                            MainNetwork.DoCustomizeWhat = gameObject.name;
                            // Starting with ResetDir set keeps the stick held while walking in
                            // from moving the selection at once.
                            ResetDir = true;
                            break;
                        }
                    }
                }
            }
        }

        // While the seed overlay is open this branch is skipped, so the else branch shows the
        // summary and resets Select to 0.
        if (MainNetwork.DoCustomize != null && MainNetwork.DoCustomizeWhat == gameObject.name && EditSeed == false)
        {
            // Pulls the player toward a point circling the platform at 1.4 units, one lap every 2
            // seconds.
            MainNetwork.DoCustomize.position = Vector3.Lerp(MainNetwork.DoCustomize.position, _Transform.position + Quaternion.Euler(0f, 0f, 360f * Mathf.Repeat(Time.time * 0.5f, 1f)) * Vector3.right * 1.4f, 8*Time.deltaTime);
            IconScript.SpeedLerp = Mathf.Lerp(IconScript.SpeedLerp, 1f, 15 * Time.deltaTime);

            Player _Player = MainNetwork.DoCustomize.GetComponent<Player>();
            if (ResetDir == true && MyInputManager.Input_MoveDir[_Player.LocalPlayer] == Vector2.zero)
            {
                ResetDir = false;
            }

            if (ResetDir == false)
            {
                // Down moves to the next row with no upper cap here; up stops at row 0.
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].y < 0f)
                {
                    Select++;
                    ResetDir = true;
                }
                if (MyInputManager.Input_MoveDir[_Player.LocalPlayer].y > 0f)
                {
                    Select--;
                    if (Select <= 0) { Select = 0; }
                    ResetDir = true;
                }
            }
            string DisplayText = string.Empty;

            // Opens the seed overlay and stores the current text for Escape. It also notes the
            // time so the same press is not taken as a key inside OnGUI.
            if (Select == 0 && ResetDir == false && InputAccept(_Player.LocalPlayer))
            {
                EditSeed = true;
                CancelEditSeed = Seed;
                StartInputTime = Time.time;
                ResetDir = true;
            }
            DisplayText += "<size=25>";
            if (Select == 0) { DisplayText += "<color=#F9F9F9FF>"; }
            DisplayText += "Seed: ";
            // The value shown is the room property, not the typed string, so it reads 'Random'
            // until the room has a Seed property.
            if (PhotonNetwork.room.CustomProperties.ContainsKey("Seed") == true)
            {
                DisplayText += "'" + ((int)PhotonNetwork.room.CustomProperties["Seed"]).ToString() + "' ";
            }
            else
            {
                DisplayText += "'Random' ";
            }
            if (Select == 0) { DisplayText += "[ Edit ]"; }
            if (Select == 0) { DisplayText += "</color>"; }
            DisplayText += "</size>"; DisplayText += "\n"; DisplayText += "<size=4>\n</size>";

            if (Select == 1 && ResetDir == false && InputAccept(_Player.LocalPlayer))
            {
                // Toggle: an absent key is added as true, and a present one is sent as null, which
                // Photon removes from the room. The static mirror follows either way.
                ExitGames.Client.Photon.Hashtable _customProperties = new ExitGames.Client.Photon.Hashtable();
                if (PhotonNetwork.room.CustomProperties.ContainsKey("RandomEnemies") == false)
                {
                    _customProperties.Add("RandomEnemies", true);
                    RandomEnemies = true;
                }
                else
                {
                    _customProperties.Add("RandomEnemies", null);
                    RandomEnemies = false;
                }
                PhotonNetwork.room.SetCustomProperties(_customProperties);
            }
            DisplayText += "<size=25>";
            if (Select == 1) { DisplayText += "<color=#F9F9F9FF>[ "; }
            DisplayText += "Random Enemies: ";
            if (PhotonNetwork.room.CustomProperties.ContainsKey("RandomEnemies") == true)
            {
                DisplayText += " 'ON'";
            }
            else
            {
                DisplayText += " 'OFF'";
            }
            if (Select == 1) { DisplayText += " ]</color>"; }
            DisplayText += "</size>"; DisplayText += "\n"; DisplayText += "<size=4>\n</size>";

            if (Select == 2 && ResetDir == false && InputAccept(_Player.LocalPlayer))
            {
                ExitGames.Client.Photon.Hashtable _customProperties = new ExitGames.Client.Photon.Hashtable();
                if (PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly") == false)
                {
                    _customProperties.Add("GlitchesOnly", true);
                    GlitchesOnly = true;
                }
                else
                {
                    _customProperties.Add("GlitchesOnly", null);
                    GlitchesOnly = false;
                }
                PhotonNetwork.room.SetCustomProperties(_customProperties);
            }
            DisplayText += "<size=25>";
            if (Select == 2) { DisplayText += "<color=#F9F9F9FF>[ "; }
            DisplayText += "Glitches Only: ";
            if (PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly") == true)
            {
                DisplayText += " 'ON'";
            }
            else
            {
                DisplayText += " 'OFF'";
            }
            if (Select == 2) { DisplayText += " ]</color>"; }
            DisplayText += "</size>"; DisplayText += "\n"; DisplayText += "<size=4>\n</size>";

            if (Select == 3 && ResetDir == false && InputAccept(_Player.LocalPlayer))
            {
                ExitGames.Client.Photon.Hashtable _customProperties = new ExitGames.Client.Photon.Hashtable();
                if (PhotonNetwork.room.CustomProperties.ContainsKey("YourFavoriteEnemy") == false)
                {
                    _customProperties.Add("YourFavoriteEnemy", true);
                    YourFavoriteEnemy = true;
                }
                else
                {
                    _customProperties.Add("YourFavoriteEnemy", null);
                    YourFavoriteEnemy = false;
                }
                PhotonNetwork.room.SetCustomProperties(_customProperties);
            }
            DisplayText += "<size=25>";
            if (Select == 3) { DisplayText += "<color=#F9F9F9FF>[ "; }
            DisplayText += "Your Favorite Enemy: ";
            if (PhotonNetwork.room.CustomProperties.ContainsKey("YourFavoriteEnemy") == true)
            {
                DisplayText += " 'ON'";
            }
            else
            {
                DisplayText += " 'OFF'";
            }
            if (Select == 3) { DisplayText += " ]</color>"; }
            DisplayText += "</size>"; DisplayText += "\n"; DisplayText += "<size=4>\n</size>";


            DisplayText += "<size=30>";
            if (Select == 4) { DisplayText += "<color=#F9F9F9FF>[ "; }
            DisplayText += "Close";
            if (Select == 4) { DisplayText += " ]</color>"; }
            DisplayText += "</size>";

            // Closes on confirm at row 4, or as soon as Select reaches 5 by pressing down from
            // Close. LastTimeUsed starts the reopen cooldown.
            if ((InputAccept(_Player.LocalPlayer) == true && Select == 4) || Select == 5)
            {
                LastTimeUsed = Time.time;
                MainNetwork.DoCustomize = null;
            }

            DisplayText += "\n";

            DisplayText += "<size=8>\n</size>";
            DisplayText += "<size=20><color=#333333CA>--------</color></size>";
            DisplayText += "\n";
            DisplayText += "<size=20><color=#E1E1E1FF>Game\nModifiers</color></size>";

            // A font size of 1 combined with size tags lets rich text set each line's size.
            _TextMesh.fontSize = 1;
            _TextMesh.text = DisplayText;
        }
        else
        {
            _TextMesh.fontSize = 1;
            string DisplayText = string.Empty;

            DisplayText += "<size=17><color=#F9F9F9FF>";
            DisplayText += "Seed: ";
            if (PhotonNetwork.room.CustomProperties.ContainsKey("Seed") == true)
            {
                DisplayText += "'" + ((int)PhotonNetwork.room.CustomProperties["Seed"]).ToString() + "' ";
            }
            else
            {
                DisplayText += "'Random' ";
            }
            DisplayText += "</color></size>"; DisplayText += "\n";

            if (PhotonNetwork.room.CustomProperties.ContainsKey("RandomEnemies") == true)
            {
                DisplayText += "\n";
                DisplayText += "<size=4>\n</size>";
                DisplayText += "<size=17><color=#F9F9F9FF>";
                DisplayText += "Random Enemies: 'ON'";
                DisplayText += "</color></size>"; DisplayText += "\n";
            }
            if (PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly") == true)
            {
                DisplayText += "\n";
                DisplayText += "<size=4>\n</size>";
                DisplayText += "<size=17><color=#F9F9F9FF>";
                DisplayText += "Glitches Only: 'ON'";
                DisplayText += "</color></size>"; DisplayText += "\n";
            }
            if (PhotonNetwork.room.CustomProperties.ContainsKey("YourFavoriteEnemy") == true)
            {
                DisplayText += "\n";
                DisplayText += "<size=4>\n</size>";
                DisplayText += "<size=17><color=#F9F9F9FF>";
                DisplayText += "Your Favorite Enemy: 'ON'";
                DisplayText += "</color></size>"; DisplayText += "\n";
            }
            DisplayText += "\n";

            DisplayText += "<size=8>\n</size>";
            DisplayText += "<size=20>Game\nModifiers</size>";

            _TextMesh.text = DisplayText;
            // The icon spin eases back toward 0 while the menu is closed.
            IconScript.SpeedLerp = Mathf.Lerp(IconScript.SpeedLerp, 0f, 4 * Time.deltaTime);

            // The menu always reopens on the seed row.
            Select = 0;
        }
    }

    /// <summary>
    /// Accepts the confirm input, Return on the keyboard, or jump when the player's input type is
    /// 1.
    /// </summary>
    private bool InputAccept(int LocalPlayer)
    {
        bool test = true;
        return MyInputManager.Input_ConfirmDown[LocalPlayer] || Input.GetKeyDown(KeyCode.Return) || (MyInputManager.PlayerInputType[LocalPlayer] == 1 && MyInputManager.Input_JumpDown[LocalPlayer] == test);
    }

    void OnGUI()
    {
        // The overlay draws only while a seed is being typed.
        if (EditSeed == false) { return; }

        // The main menu is closed and hidden on each GUI pass so it cannot take input behind the
        // overlay.
        MainMenu.Open = false;
        MainNetwork._MainMenu.SetActive(false);
        GUI.depth = -999;
        GUI.skin.font = _Font;

        // Layout uses a virtual space 1080 units high. On a 1280x720 screen Scale is about 0.667
        // and the virtual width is 1920.
        float Scale = Screen.height / 1080f;
        float screenx = Screen.width * (1 / Scale);
        float screeny = Screen.height * (1 / Scale);
        GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), Quaternion.identity, new Vector3(1f * Scale, 1f * Scale, 1f));

        GUI.color = new Color(0f, 0f, 0f, 0.7f);
        GUI.DrawTexture(new Rect(0, 0, screenx, screeny), whitePixel, ScaleMode.StretchToFill);

        GUI.color = new Color(1f, 1f, 1f, 1f);
        GUI.skin.label.fontSize = 35;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(new Rect(0f, screeny * 0.5f - 50f, screenx, 50f), "Please Input a numerical Seed:");
        GUI.skin.label.alignment = TextAnchor.UpperLeft;

        char cha = Event.current.character;
        // Keys in the first 0.2 seconds are ignored, so the press that opened the overlay does not
        // also submit it.
        if (Time.time - StartInputTime > 0.2f)
        {
            if (Event.current.type == EventType.keyDown)
            {
                if (Event.current.keyCode == KeyCode.Escape)
                {
                    EditSeed = false;
                    // Escape restores the seed text from before editing.
                    Seed = CancelEditSeed;
                }else
                if (Event.current.keyCode == KeyCode.Return)
                {
                    EditSeed = false;
                    // Empty input or a value of 0 closes the overlay without changing the seed.
                    // With the digit filter and the 7-character cap, typed input stays at or below
                    // 9999999, within int range.
                    if (Seed != string.Empty && int.Parse(Seed) > 0)
                    {
                        // Changing the seed clears the win streak in memory and in the save file
                        // before the new seed is applied.
                        LevelMaster.WinStreak = 0;
                        ES3.Save("WinStreak", 0, MainNetwork._ES3Settings);
                        MainNetwork.ChangeSeed(int.Parse(Seed));
                    }
                }
            }
        }

        // Any character other than 0 to 9 is replaced with the null character, so the text field
        // ignores it.
        if (cha < '0' || cha > '9')
        {
            cha = '\0';
            Event.current.character = cha;
        }

        GUI.SetNextControlName("EditSeed");
        GUI.skin.textField.fontSize = 60;
        // Input is capped at 7 characters.
        Seed = GUI.TextField(new Rect(screenx * 0.5f - 150f, screeny * 0.5f, 300f, 55f), Seed, 7);

        // Focus is forced on every pass so keystrokes always go to the field.
        GUI.FocusControl("EditSeed");

        GUI.color = new Color(1f, 1f, 1f, 0.7f);
        GUI.skin.label.fontSize = 25;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(new Rect(0f, screeny * 0.5f + 50f, screenx, 50f), "Press 'Return' to Accept or 'Escape' to cancel.\nChanging the Seed will reset your winstreak!");
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
    }
}
