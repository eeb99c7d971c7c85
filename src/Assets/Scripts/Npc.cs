/*
 * Runs an NPC that shows a speech bubble and starts a conversation when the local player presses
 * confirm nearby with no horizontal input and no enemy hit box within 20 units. Later confirm
 * presses step through its lines. The static PlayerIsTalkingTo holds the one NPC in conversation,
 * which blocks every NPC from starting another. PlayerCloseToNpc is raised in Update by any near
 * NPC and cleared in LateUpdate. ClosePosToNpc is a standing spot beside the NPC, chosen when a
 * conversation starts. The first talk uses Text and later ones Text_After, unless DoExtraText
 * selects Text_Extra.
 */
using UnityEngine;

public class Npc : MonoBehaviour
{
	public static GameObject PlayerIsTalkingTo;

	public bool Interacting;

	public Vector3 NpcBubblePos;

	public string[] Text;

	public string[] Text_After;

	public string[] Text_Extra;

	public bool DoExtraText;

	public int TextState;

	public int WhatText;

	public bool DoNextMsg;

	public GameObject Msg;

	public Color _Color;

	private PhotonView _PhotonView;

	private Transform _Transform;

	private Transform NpcBubbleTransform;

	private NpcBubble NpcBubbleScript;

	public static bool PlayerCloseToNpc = false;

	public static Vector3 ClosePosToNpc = Vector3.zero;

	private void Start()
	{
		_PhotonView = GetComponent<PhotonView>();
		_Transform = base.transform;
		// The bubble is spawned 5 units toward −Z, then parented and placed at NpcBubblePos.
		GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("NpcBubble"), _Transform.position - Vector3.forward * 5f, Quaternion.identity);
		NpcBubbleTransform = gameObject.transform;
		NpcBubbleScript = gameObject.GetComponent<NpcBubble>();
		NpcBubbleScript._Color = _Color;
		NpcBubbleTransform.parent = _Transform;
		NpcBubbleTransform.localPosition = NpcBubblePos;
		LevelMaster.LevelObjects.Add(base.gameObject);
	}

	private void Update()
	{
		// Shown by default and hidden again below only while no one is talking and an enemy is
		// near.
		NpcBubbleScript.ShowBubble = true;
		if (PlayerIsTalkingTo == null)
		{
			NpcBubbleScript.PlayerClose = 0;
			NpcBubbleScript.ShowBubble = false;
			if (Physics.OverlapSphere(_Transform.position, 20f, LayerMask.GetMask("EnemyHitBox")).Length == 0)
			{
				NpcBubbleScript.ShowBubble = true;
				RaycastHit hitInfo;
				// Finds the ground under the NPC within 7 units on layer 1. The player counts as
				// close within 2 units of a point half a unit above that ground.
				if (Physics.Raycast(_Transform.position + Vector3.up * 0.5f, Vector3.down, out hitInfo, 7f, 1) && Vector3.Distance(hitInfo.point + Vector3.up * 0.5f, MainNetwork.MyPlayer.position) < 2f)
				{
					NpcBubbleScript.PlayerClose = 1;
					PlayerCloseToNpc = true;
					if (MyInputManager.Input_ConfirmDown[0] && MyInputManager.Input_MoveDir[0].x == 0f && PlayerIsTalkingTo == null)
					{
						PlayerIsTalkingTo = base.gameObject;
						// TextState −1 lets the dialogue block below show the first line in this
						// same frame even though the press is consumed.
						TextState = -1;
						MyInputManager.Input_ConfirmDown[0] = false;
						Vector3 point = hitInfo.point;
						System.Collections.Generic.List<Vector3> list = new System.Collections.Generic.List<Vector3>();
						// Probes 2.5 units right, then left, for floor whose normal is exactly up
						// and which has a clear box above it. The right spot, if valid, is added
						// first.
						if (Physics.Raycast(point + Vector3.up * 0.5f + Vector3.right * 2.5f, Vector3.down, out hitInfo, 2f, 1) && hitInfo.normal == Vector3.up && !Physics.CheckBox(hitInfo.point + Vector3.up * 1.1f, Vector3.one, Quaternion.identity, 1))
						{
							list.Add(hitInfo.point + Vector3.up);
						}
						if (Physics.Raycast(point + Vector3.up * 0.5f + Vector3.left * 2.5f, Vector3.down, out hitInfo, 2f, 1) && hitInfo.normal == Vector3.up && !Physics.CheckBox(hitInfo.point + Vector3.up * 1.1f, Vector3.one, Quaternion.identity, 1))
						{
							list.Add(hitInfo.point + Vector3.up);
						}
						// With both spots free, the one on the player's side is used: right when
						// the player's x is greater than the NPC's. With one free spot, that spot
						// is used; with none, the player's current position is used.
						if (list.Count == 2)
						{
							if (MainNetwork.MyPlayer.position.x > _Transform.position.x)
							{
								ClosePosToNpc = list[0];
							}
							else
							{
								ClosePosToNpc = list[1];
							}
						}
						else if (list.Count == 1)
						{
							ClosePosToNpc = list[0];
						}
						else
						{
							ClosePosToNpc = MainNetwork.MyPlayer.position;
						}
					}
				}
			}
		}
		if (PlayerIsTalkingTo == base.gameObject)
		{
			Interacting = true;
			// After the first line, the conversation advances only on a confirm press.
			if (TextState != -1 && !MyInputManager.Input_ConfirmDown[0])
			{
				return;
			}
			MyInputManager.Input_ConfirmDown[0] = false;
			// A press while a message is still appearing shows its full text instead of advancing.
			if (Msg != null && !Msg.GetComponent<ChatMsg>().IsShowingFullText)
			{
				Msg.GetComponent<ChatMsg>().IsShowingFullText = true;
				return;
			}
			if (Msg != null)
			{
				Object.Destroy(Msg);
			}
			// An empty Text_After falls back to Text.
			if (WhatText == 1 && Text_After.Length == 0)
			{
				WhatText = 0;
			}
			TextState++;
			// Running past the end ends the conversation and switches to Text_After for next time.
			// With two lines in Text, TextState goes −1 → 0 → 1 → 2, and 2 ends the conversation.
			if ((DoExtraText && TextState >= Text_Extra.Length) || (WhatText == 0 && TextState >= Text.Length) || (WhatText == 1 && TextState >= Text_After.Length))
			{
				PlayerIsTalkingTo = null;
				WhatText = 1;
				return;
			}
			GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("ChatMsg"), NpcBubbleTransform.position + Vector3.down, Quaternion.identity);
			gameObject.GetComponent<TextMesh>().color = _Color;
			gameObject.GetComponent<ChatMsg>().IsNpcMsg = true;
			if (DoExtraText)
			{
				gameObject.GetComponent<TextMesh>().text = Text_Extra[TextState];
			}
			else
			{
				if (WhatText == 0)
				{
					gameObject.GetComponent<TextMesh>().text = Text[TextState];
				}
				if (WhatText == 1)
				{
					gameObject.GetComponent<TextMesh>().text = Text_After[TextState];
				}
			}
			Msg = gameObject;
			DoNextMsg = true;
		}
		else
		{
			// Once the conversation ends or belongs to another NPC, any leftover message is
			// removed.
			Interacting = false;
			if (Msg != null)
			{
				Object.Destroy(Msg);
			}
		}
	}

	private void LateUpdate()
	{
		// Cleared after all Updates, so the flag is true only between an NPC's Update and this
		// frame's LateUpdate.
		PlayerCloseToNpc = false;
	}
}
