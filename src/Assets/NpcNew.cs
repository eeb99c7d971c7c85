/*
 * Runs one NPC's dialogue through the shared Npc statics PlayerIsTalkingTo, PlayerCloseToNpc and
 * ClosePosToNpc. Start spawns a bubble parented above the NPC, colors and outlines it, and
 * registers the NPC in the level list. Each frame when nobody is talking and no enemy hitbox is
 * within 20 units, a local player within 2 units of the ground under the NPC sees a button guide
 * and can press confirm to start talking. Starting picks a free standing spot beside the NPC.
 * While talking, each confirm either reveals the current message fully or replaces it with the
 * next line, and the conversation ends after the last line or when the player walks over 4 units
 * away.
 */
using System.Collections.Generic;
using UnityEngine;
using static Npc;

public class NpcNew : MonoBehaviour
{
    /// <summary>
    /// Each dialogue state's lines are wrapped in a serializable object so the set of states can be
    /// stored as an array of them.
    /// </summary>
    [System.Serializable]
    public class TextList
    {
        public string[] TextLines;
        public TextList(string[] _TextLines)
        {
            TextLines = _TextLines;
        }
    }

    public bool Interacting;
    /// <summary>
    /// Index of the shown line in Text[TextState]; -1 means the conversation has just started and
    /// the first line is still to be shown.
    /// </summary>
    public int TextLine = 0;
    /// <summary>
    /// Selects which TextList in Text is used for the conversation.
    /// </summary>
    public int TextState = 0;
    /// <summary>
    /// Raised whenever a new message is spawned; OldDudeNpc reads and clears it to replay its
    /// talking animation.
    /// </summary>
    public bool DoNextMsg = false;

    public GameObject Msg;
    public Color _Color;
    public Renderer _Renderer;
    public TextList[] Text;
    private PhotonView _PhotonView;
    private Transform _Transform;
    private Transform NpcBubbleTransform;
    private NpcBubble NpcBubbleScript;
    /// <summary>
    /// -1 means the bubble height is derived from the renderer instead of this value.
    /// </summary>
    public float NpcBubbleY = -1;


    void Start()
    {
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Color = _Renderer.material.color;

        var LoadBubble = (GameObject)Instantiate(Resources.Load("NpcBubble"), _Transform.position - Vector3.forward * 5f, Quaternion.identity);
        NpcBubbleTransform = LoadBubble.transform;
        NpcBubbleScript = LoadBubble.GetComponent<NpcBubble>();
        NpcBubbleScript._Color = _Color;
        NpcBubbleTransform.parent = _Transform;

        if (NpcBubbleY == -1)
        {
            // Example: a renderer 2 units tall puts the bubble 2*2+1.5 = 5.5 units above the NPC.
            NpcBubbleTransform.localPosition = Vector3.up * ((_Renderer.bounds.size.y * 2f) + 1.5f);
        }
        else
        {
            NpcBubbleTransform.localPosition = Vector3.up * NpcBubbleY;
        }

        MyFunctions.MyFunctions.AddOutlines(_Renderer, _Renderer.material.color);

        LevelMaster.LevelObjects.Add(gameObject);
    }
    void Update()
    {
        // Visible by default. The branches below hide it while an enemy hitbox is within 20 units
        // or while this NPC is the one talking.
        NpcBubbleScript.ShowBubble = true;

        if (PlayerIsTalkingTo == null)
        {
            NpcBubbleScript.PlayerClose = 0;
            NpcBubbleScript.ShowBubble = false;
            // Looks for any collider on the EnemyHitBox layer within 20 units.
            if (Physics.OverlapSphere(_Transform.position, 20f, LayerMask.GetMask("EnemyHitBox")).Length == 0)
            {
                NpcBubbleScript.ShowBubble = true;

                // Casts down up to 7 units on layer mask 1 to find the ground under the NPC, and
                // measures the player's distance from a point 0.5 above that ground.
                if (Physics.Raycast(_Transform.position + Vector3.up * 0.5f, Vector3.down, out RaycastHit hit, 7f, 1))
                {
                    if (Vector3.Distance(hit.point + Vector3.up * 0.5f, MainNetwork.MyPlayer.position) < 2f)
                    {
                        NpcBubbleScript.PlayerClose = 1;
                        MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
                        MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = NpcBubbleTransform.position + Vector3.up * 2f;
                        MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);

                        PlayerCloseToNpc = true;
                        // Ignoring the press while there is horizontal input keeps a walking
                        // player from starting a conversation.
                        if (MyInputManager.Input_ConfirmDown[0] && MyInputManager.Input_MoveDir[0].x == 0 && PlayerIsTalkingTo == null)
                        {
                            PlayerIsTalkingTo = this.gameObject;
                            TextLine = -1;
                            // Consumes the press so it is not read again this frame.
                            MyInputManager.Input_ConfirmDown[0] = false;

                            Vector3 LastHit = hit.point;
                            List<Vector3> PotentialPosses = new List<Vector3>();

                            // Probes 2.5 units to the right for flat floor (normal exactly up)
                            // with a clear 2-unit box above it. Right is added first, so index 0
                            // means right when both sides pass.
                            if (Physics.Raycast(LastHit + Vector3.up * 0.5f + Vector3.right * 2.5f, Vector3.down, out hit, 2f, 1) && hit.normal == Vector3.up && !Physics.CheckBox(hit.point + Vector3.up * 1.1f, Vector3.one, Quaternion.identity, 1))
                            {
                                PotentialPosses.Add(hit.point + Vector3.up);
                            }
                            if (Physics.Raycast(LastHit + Vector3.up * 0.5f + Vector3.left * 2.5f, Vector3.down, out hit, 2f, 1) && hit.normal == Vector3.up && !Physics.CheckBox(hit.point + Vector3.up * 1.1f, Vector3.one, Quaternion.identity, 1))
                            {
                                PotentialPosses.Add(hit.point + Vector3.up);

                            }

                            // With both sides free, the side the player already stands on is
                            // chosen.
                            if (PotentialPosses.Count == 2)
                            {
                                if (MainNetwork.MyPlayer.position.x > _Transform.position.x)
                                {
                                    ClosePosToNpc = PotentialPosses[0];
                                }
                                else
                                {
                                    ClosePosToNpc = PotentialPosses[1];
                                }
                            }
                            else if (PotentialPosses.Count == 1)
                            {
                                ClosePosToNpc = PotentialPosses[0];
                            }
                            else
                            {
                                // No free side, so the player's current position is used.
                                ClosePosToNpc = MainNetwork.MyPlayer.position;
                            }
                        }
                    }
                }
            }
        }

        if (PlayerIsTalkingTo == this.gameObject)
        {
            Interacting = true;
            NpcBubbleScript.ShowBubble = false;

            if (Msg != null)
            {
                MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
                // Places the guide 1 unit above the top of the message's renderer bounds.
                MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = Msg.GetComponent<Renderer>().bounds.center + Msg.GetComponent<Renderer>().bounds.extents.y * Vector3.up + Vector3.up * 1f;
                MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);
            }

            // Walking away ends the talk; the message is destroyed by the else branch on the next
            // frame.
            if (Vector3.Distance(_Transform.position, MainNetwork.MyPlayer.position) > 4f)
            {
                PlayerIsTalkingTo = null;
            }
            else
            {
                if (TextLine == -1 || MyInputManager.Input_ConfirmDown[0])
                {
                    MyInputManager.Input_ConfirmDown[0] = false;
                    // The first confirm on a message that is still revealing only shows its full
                    // text, and the next confirm advances.
                    if (Msg != null && Msg.GetComponent<ChatMsg>().IsShowingFullText == false)
                    {
                        Msg.GetComponent<ChatMsg>().IsShowingFullText = true;
                    }
                    else
                    {
                        if (Msg != null)
                        {
                            Destroy(Msg);
                        }
                        TextLine++;
                        if (TextLine >= Text[TextState].TextLines.Length)
                        {
                            PlayerIsTalkingTo = null;
                        }
                        else
                        {
                            // The new message appears 2 units below the bubble in the NPC's color.
                            var Show = (GameObject)Instantiate(Resources.Load("ChatMsg"), NpcBubbleTransform.position - Vector3.up * 2f, Quaternion.identity);
                            Show.GetComponent<TextMesh>().color = _Color;
                            Show.GetComponent<ChatMsg>().IsNpcMsg = true;
                            Show.GetComponent<TextMesh>().text = Text[TextState].TextLines[TextLine];
                            Msg = Show;
                            DoNextMsg = true;
                        }
                    }
                }
            }
        }
        else
        {
            // Also clears the message when another NPC is the one being talked to.
            Interacting = false;
            if (Msg != null)
            {
                Destroy(Msg);
            }
        }
    }
    void LateUpdate()
    {
        // Reset after every Update so PlayerCloseToNpc is true only in frames where some NPC found
        // the player close.
        PlayerCloseToNpc = false;
    }
}
