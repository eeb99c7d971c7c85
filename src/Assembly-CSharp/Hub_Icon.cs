/*
 * Makes a hub icon breathe and wobble. SpeedLerp blends from a calm state (0) to an active state
 * (1).
 */
using UnityEngine;

public class Hub_Icon : MonoBehaviour
{
	private Transform _Transform;
	/// <summary>
	/// The hub scripts move this toward 1 while their menu is open and toward 0 otherwise.
	/// </summary>
	public float SpeedLerp;

	private void Awake()
	{
		this._Transform = base.transform;
	}

	private void Update()
	{
		// Blends a slow pulse with one four times faster, both between 0.94 and 1.06 scale. The x
		// position shifts the phase so icons pulse out of step.
		this._Transform.localScale = Vector3.Lerp(Vector3.Lerp(Vector3.one * 0.94f, Vector3.one * 1.06f, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1f + this._Transform.position.x * 0.04f, 1f))), Vector3.Lerp(Vector3.one * 0.94f, Vector3.one * 1.06f, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 4f + this._Transform.position.x * 0.04f, 1f))), this.SpeedLerp);
		// Swings ±9 degrees, weighted by SpeedLerp, so an idle icon stays upright.
		this._Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(0f, Mathf.LerpAngle(-9f, 9f, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 3f, 1f))), this.SpeedLerp));
	}
}
