/*
 * Adds a walk-in customization floor that extends the current level's bounds and lets a local
 * player change their color and character through an on-screen menu. Start widens the level bounds
 * to the right and registers the object; Update first checks whether any player has left for a
 * non-tutorial level, and if so sends a buffered DoDisable. Otherwise it opens a menu session when
 * a local player stands near the particles, reads directional input to move through entries, and
 * rebuilds the menu text every frame. DoDisable undoes the bounds widening once, and from then on
 * Update only keeps the object parked far off to the left.
 */
using UnityEngine;

public class PerksFloor : MonoBehaviour
{
    private PhotonView _PhotonView;
    private Transform _Transform;
    private LevelSettings _LevelSettings;

    /// <summary>
    /// Width in world units added to the right of the level bounds, taken from the first
    /// instantiation data item; DoDisable subtracts the same amount.
    /// </summary>
    private int BoundsPushRight;

    public Renderer Floor_Renderer;
    public Transform CustomizeText;
    public TextMesh ChoosePerksText;
    /// <summary>
    /// Static, so it is shared by every instance: while it holds a player's transform, no new
    /// session can start on any floor.
    /// </summary>
    public static Transform DoCustomize = null;
    /// <summary>
    /// Menu row: 0 color, 1 character, 2 upgrade, 3 accept; stepping down past 3 reaches 4, which
    /// closes the session.
    /// </summary>
    private int Select;
    /// <summary>
    /// Edge trigger for stick input: after a step is taken it stays true until the move input
    /// returns to zero, so holding a direction moves only one step.
    /// </summary>
    private bool ResetDir;
    private Vector3 StartPos;
    public Transform Particles_Transform;
    private ParticleSystem Particles;
    private ParticleSystem.MainModule Particles_MainModule;
    private ParticleSystem.MinMaxGradient PortalParticles_DefaultColor;
    /// <summary>
    /// Time of the last accept or close; opening a session and the full particle color both wait
    /// until 2 seconds after it.
    /// </summary>
    private float LastTimeUsed;
    private bool IsEnabled = true;
    /// <summary>
    /// -1 means the session has not yet copied the player's current character index.
    /// </summary>
    private int Select_Character = -1;

    // --------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();

        // The spawner must put a boxed int first in the instantiation data, or this cast throws.
        BoundsPushRight = (int)_PhotonView.instantiationData[0];

        _Transform = transform;

        // Levels are keyed by z rounded to the nearest 100, e.g. z = 237 gives 2.37, which rounds
        // to 2, so the key is 200.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100) * 100];

        // A unit box is placed BoundsPushRight past the current right edge and encapsulated, e.g.
        // center x 0, extents 10, push 8 puts the box at x 18, so the right edge moves to 18.5.
        _LevelSettings.LevelBounds.Encapsulate(
            new Bounds(
                new Vector3(
                    (_LevelSettings.LevelBounds.center.x + _LevelSettings.LevelBounds.extents.x) + BoundsPushRight,
                    _Transform.position.y,
                    _LevelSettings.LevelBounds.center.z
                    ),
                new Vector3(1, 1, 1)
                )
            );

        Floor_Renderer.material.color = _LevelSettings.Blocks_Color;
        StartPos = _Transform.position;

        Particles = Particles_Transform.GetComponent<ParticleSystem>();
        Particles_MainModule = Particles.main;
        // The default particle color is kept so it can be restored once the 2 second cooldown
        // ends.
        PortalParticles_DefaultColor = Particles_MainModule.startColor;

        LevelMaster.LevelObjects.Add(gameObject);

    }

    // --------------------------------------------------------------
    // Update is called once per frame
    void Update()
    {
        if (IsEnabled)
        {
            // A player more than 5 units away in z, standing in a known level that is not a
            // tutorial, disables this floor for everyone.
            foreach (var P in MainNetwork.PlayersComponents)
            {
                if (Mathf.Abs(P._Transform.position.z - _Transform.position.z) > 5)
                {
                    if (LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(P._Transform.position.z / 100) * 100))
                    {
                        if (!((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(P._Transform.position.z / 100) * 100]).IsTutorial)
                        {
                            // Buffered, so players who join later also run DoDisable; repeated
                            // sends do nothing once IsEnabled is false.
                            _PhotonView.RPC("DoDisable", PhotonTargets.AllBuffered);
                            break;
                        }
                    }
                }
            }


            if (DoCustomize == null && Time.time - LastTimeUsed > 2)
            {
                foreach (var P in MainNetwork.PlayersComponents)
                {
                    if (Mathf.Abs(P._Transform.position.z - _Transform.position.z) < 5)
                    {
                        if (P._PhotonView.isMine)
                        {
                            // Vector2.Distance compares only x and y; the 5 unit z check above
                            // already selects the same depth.
                            if (Vector2.Distance(Particles_Transform.position, P._Transform.position) < 1.6f)
                            {
                                DoCustomize = P._Transform;
                                // Set so that the input still held from walking in is not read as
                                // a menu step.
                                ResetDir = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (DoCustomize != null)
            {
                // Eases the player toward a point 1.4 units from the particles that turns a full
                // circle every 2 seconds (Time.time * 0.5 wrapped to 0..1, times 360 degrees).
                DoCustomize.position = Vector3.Lerp(DoCustomize.position, Particles_Transform.position + Quaternion.Euler(0, 0, 360 * Mathf.Repeat(Time.time * 0.5f, 1)) * Vector3.right * 1.4f, 8 * Time.deltaTime);
                CustomizeText.gameObject.SetActive(false);
                ChoosePerksText.gameObject.SetActive(true);

                Player P = DoCustomize.GetComponent<Player>();

                if (ResetDir)
                {
                    if (MyInputManager.Input_MoveDir[P.LocalPlayer] == Vector2.zero)
                    {
                        ResetDir = false;
                    }
                }

                if (!ResetDir)
                {
                    // Negative y steps down a row; there is no upper clamp here, so going down
                    // from Accept reaches 4.
                    if (MyInputManager.Input_MoveDir[P.LocalPlayer].y < 0)
                    {
                        Select += 1;
                        ResetDir = true;
                    }
                    if (MyInputManager.Input_MoveDir[P.LocalPlayer].y > 0)
                    {
                        Select -= 1;
                        if (Select <= 0) Select = 0;
                        ResetDir = true;
                    }
                }

                string String = string.Empty;
                String += "<size=30><color=#" + ColorUtility.ToHtmlStringRGB(P._Color) + ">" + P.gameObject.name + "</color></size>";
                String += "<size=38>\n</size>";

                if (Select == 0)
                {
                    if (!ResetDir)
                    {
                        if (MyInputManager.Input_MoveDir[P.LocalPlayer].x < 0)
                        {
                            // Repeat wraps the value into [0, 1), e.g. 0.01 - 0.02 = -0.01 becomes
                            // 0.99; the new value is sent to every client.
                            P._HSV_Value = Mathf.Repeat(P._HSV_Value - 0.02f, 1);
                            P.GetComponent<PhotonView>().RPC("DoSetColor", PhotonTargets.All, P._HSV_Value);
                            ResetDir = true;
                        }
                        if (MyInputManager.Input_MoveDir[P.LocalPlayer].x > 0)
                        {
                            P._HSV_Value = Mathf.Repeat(P._HSV_Value + 0.02f, 1);
                            P.GetComponent<PhotonView>().RPC("DoSetColor", PhotonTargets.All, P._HSV_Value);
                            ResetDir = true;
                        }
                    }
                }

                String += "<size=25>";
                if (Select == 0) String += "<color=#F9F9F9FF>[ ";
                String += "< Color: " + (Mathf.Round(P._HSV_Value * 100f) / 100f).ToString() + " >";
                if (Select == 0) String += " ]</color>";
                String += "</size>";


                String += "\n";
                String += "<size=8>\n</size>";



                // Runs on the first frame of a session, and again after the else branch below
                // resets the sentinel.
                if (Select_Character == -1)
                {
                    Select_Character = P._Character;
                }

                if (Select == 1)
                {
                    if (!ResetDir)
                    {
                        if (MyInputManager.Input_MoveDir[P.LocalPlayer].x < 0)
                        {
                            // Wraps around the children of the animation pivot, e.g. with 7
                            // children, 0 minus 1 gives -1, which becomes 6.
                            Select_Character -= 1;
                            if (Select_Character <= -1)
                            {
                                Select_Character = P._Animation_Pivot.childCount - 1;
                            }
                            // Locked characters can still be browsed and shown, but only unlocked
                            // ones are applied and synced, so Select_Character can differ from the
                            // player's actual character.
                            if (ItemList.UnlockedChars.Contains(P._Animation_Pivot.GetChild(Select_Character).gameObject.name))
                            {
                                P.GetComponent<PhotonView>().RPC("DoSetChar", PhotonTargets.All, Select_Character);
                                P.DoSetStats(true);
                            }
                            ResetDir = true;
                        }
                        if (MyInputManager.Input_MoveDir[P.LocalPlayer].x > 0)
                        {
                            Select_Character += 1;
                            if (Select_Character >= P._Animation_Pivot.childCount)
                            {
                                Select_Character = 0;
                            }
                            if (ItemList.UnlockedChars.Contains(P._Animation_Pivot.GetChild(Select_Character).gameObject.name))
                            {
                                P.GetComponent<PhotonView>().RPC("DoSetChar", PhotonTargets.All, Select_Character);
                                P.DoSetStats(true);
                            }
                            ResetDir = true;
                        }
                    }
                }

                // The character name is the name of the pivot child at the browsed index; the
                // unlock check and the description both use it.
                string Char = P._Animation_Pivot.GetChild(Select_Character).gameObject.name;

                
                String += "<size=25>";
                if (Select == 1) String += "<color=#F9F9F9FF>[ ";
                String += "< Character: " + Char + " >";
                if (Select == 1) String += " ]</color>";
                String += "</size>";

                String += "<size=18>";
                String += "<color=#9E9E9ED4>";
                // Descriptions are matched by exact child name; a name not listed here gets no
                // description text.
                if (ItemList.UnlockedChars.Contains(Char))
                {
                    if (Char == "Chap") String += "\nThe average dude,"  +
"\nwith average stats.";
                    if (Char == "Baby") String += "\nGets more Health drops!"  +
"\nbut he is pretty weak.";

                    if (Char == "Quick") String += "\nStarts with the 'Dash'!"  +
"\nAnd he runs very fast.";

                    if (Char == "Croc") String += "\nA very strong guy!";

                    if (Char == "Squib") String += "\nDamage increased" +
"\nAnd triplejump!";

                    if (Char == "Dully") String += "\nLow Health => Higher Firerate!";

                    if (Char == "Spider") String += "\nSticks to walls"  +
"\nand has great air control!";
                }
                else
                {
                    String += "\n<color=#EE0000FF>Locked!</color>";
                }
                String += "</color>";
                String += "</size>";



                String += "\n";
                String += "<size=8>\n</size>";



                String += "<size=25>";
                if (Select == 2) String += "<color=#F9F9F9FF>[ ";
                String += "Upgrade Character";
                if (Select == 2) String += " ]</color>";
                String += "</size>";
                String += "<size=18>";
                String += "<color=#9E9E9ED4>";
                if (Select == 2) String += "<color=#F9F9F9E9>";
                String += "\n<size=22>Current Level 1</size>";
                if (Select == 2) String += "</color>";
                String += "\n10 upgrade coins ( <color=#794FFFFF>\u00A0</color> ) needed,";
                String += "\nyou have 8!";

                String += "</color>";
                String += "</size>";

                String += "\n";
                String += "<size=8>\n</size>";


                String += "<size=30>";
                if (Select == 3) String += "<color=#F9F9F9FF>[ ";
                String += "Accept";
                if (Select == 3) String += " ]</color>";
                String += "</size>";


                if (Select == 3)
                {
                    // Jump on the Accept row ends the session and starts the cooldown; the text
                    // for this frame is still assigned below.
                    if (MyInputManager.Input_JumpDown[P.LocalPlayer])
                    {
                        LastTimeUsed = Time.time;
                        DoCustomize = null;
                    }
                }



                ChoosePerksText.text = String;


                // Confirm on Accept, or reaching row 4, also ends the session.
                if (
                    (MyInputManager.Input_ConfirmDown[P.LocalPlayer] && Select == 3)
                    ||
                    (Select == 4)
                    )
                {
                    LastTimeUsed = Time.time;
                    DoCustomize = null;
                }
            }
            else
            {
                // With no session open, the prompt is shown and the menu state is reset, so the
                // next session starts on row 0 with a fresh character copy.
                CustomizeText.gameObject.SetActive(true);
                ChoosePerksText.gameObject.SetActive(false);
                Select = 0;
                Select_Character = -1;
            }

            // Particles stay dim for the same 2 seconds during which a new session cannot open.
            if (Time.time - LastTimeUsed > 2)
            {
                Particles_MainModule.startColor = PortalParticles_DefaultColor;
            }
            else
            {
                Particles_MainModule.startColor = new Color(0.2f, 0.2f, 0.2f, 0.1f);
            }
        }
        else
        {
            // A disabled floor is moved 9999 units left of its start position each frame.
            _Transform.position = StartPos + Vector3.left * 9999f;
        }
    }

    // --------------------------------------------------------------
    [PunRPC]
    void DoDisable()
    {
        // The guard makes the bounds change happen at most once, even though the buffered RPC can
        // arrive many times.
        if (!IsEnabled) return;
        IsEnabled = false;

        // Shrinks the width by the push amount and moves the center left by half of it, which
        // keeps the left edge where it is.
        _LevelSettings.LevelBounds.size = new Vector3(_LevelSettings.LevelBounds.size.x - BoundsPushRight, _LevelSettings.LevelBounds.size.y, _LevelSettings.LevelBounds.size.z);
        _LevelSettings.LevelBounds.center = new Vector3(_LevelSettings.LevelBounds.center.x - (BoundsPushRight * 0.5f), _LevelSettings.LevelBounds.center.y, _LevelSettings.LevelBounds.center.z);
    }
}
