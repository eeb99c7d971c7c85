/*
 * Animates the two bubble graphics of an NPC, tinted toward the NPC's colour. Npc sets PlayerClose
 * (0 or 1) and ShowBubble every frame; both graphics collapse while any conversation runs.
 */
using UnityEngine;

public class NpcBubble : MonoBehaviour
{
	private Transform _Transform;

	public int PlayerClose;

	public Color _Color;

	public Transform NpcBubble_Idle;

	public Transform NpcBubble_Talking;

	public bool ShowBubble = true;

	private void Start()
	{
		_Transform = base.transform;
		NpcBubble_Idle.localPosition = Vector3.zero;
		NpcBubble_Talking.localPosition = Vector3.zero;
		foreach (Transform item in _Transform)
		{
			// Each tint multiplies the existing colour by _Color blended 80% toward white, for
			// children and their children's materials.
			item.GetComponent<Renderer>().material.color *= Color.Lerp(_Color, Color.white, 0.8f);
			foreach (Transform item2 in item)
			{
				Material[] materials = item2.GetComponent<Renderer>().materials;
				foreach (Material material in materials)
				{
					material.color *= Color.Lerp(_Color, Color.white, 0.8f);
				}
			}
		}
	}

	private void Update()
	{
		if (Npc.PlayerIsTalkingTo == null && ShowBubble)
		{
			NpcBubble_Talking.localScale = Vector3.one * 2f * PlayerClose;
			// PingPong(t × 4 + 4.5, 4) − 3 ranges from −3 to 1, and Lerp clamps that to 0–1, so
			// the idle bubble pulses between 2 and 2.7 only about a quarter of each 2-second
			// cycle. A close player forces it to zero, and the scale eases toward the target at 20
			// × deltaTime.
			NpcBubble_Idle.localScale = Vector3.Lerp(NpcBubble_Idle.localScale, Vector3.Lerp(Vector3.one * 2f, Vector3.one * 2.7f, -3f + Mathf.PingPong(Time.time * 4f + 4.5f, 4f)) * (1 - PlayerClose), 20f * Time.deltaTime);
		}
		else
		{
			NpcBubble_Talking.localScale = Vector3.zero;
			NpcBubble_Idle.localScale = Vector3.zero;
		}
	}
}
