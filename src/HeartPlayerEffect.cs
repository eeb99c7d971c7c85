/*
 * Animates one heart icon after DoPlay. Type 0 is dim and translucent, while higher types pulse
 * red to white and grow, phase-shifted by HeartNumb. After 5 seconds the parent is hidden.
 */
using UnityEngine;

public class HeartPlayerEffect : MonoBehaviour
{
	public int AnimType;

	public int HeartNumb;

	private Transform _Transform;

	public Renderer _Renderer;

	private int state;

	private float val;

	private float HideDelay;

	private void Awake()
	{
		_Transform = base.transform;
	}

	private void Update()
	{
		if (AnimType > 0)
		{
			// The factor spans -0.75 to 0.75 and Lerp clamps it, so half of each cycle holds pure
			// red at base scale.
			_Renderer.material.color = Color.Lerp(new Color(1f, 0f, 0f, 1f), Color.white, (-0.5f + Mathf.PingPong((0f - Time.time) * 1.8f + (float)HeartNumb * 0.15f, 1f)) * 1.5f);
			_Transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.33f, (-0.5f + Mathf.PingPong((0f - Time.time) * 1.8f + (float)HeartNumb * 0.15f, 1f)) * 1.5f);
		}
		if (AnimType == 0)
		{
			_Renderer.material.color = new Color(0.75f, 0.4f, 0.4f, 0.3f);
		}
		HideDelay -= Time.deltaTime;
		// For AnimType 0 or above the colour is reset earlier each frame, so this fade over the
		// last second does not compound.
		_Renderer.material.color *= Mathf.Clamp01(HideDelay);
		if (HideDelay <= 0f)
		{
			_Transform.parent.gameObject.SetActive(false);
		}
	}

	public void DoPlay()
	{
		state = 0;
		val = 0f;
		HideDelay = 5f;
		if (AnimType == 0)
		{
			_Renderer.material.color = new Color(0.75f, 0.4f, 0.4f, 0.3f);
		}
		if (AnimType > 0)
		{
			_Renderer.material.color = new Color(1f, 0f, 0f, 1f);
		}
	}
}
