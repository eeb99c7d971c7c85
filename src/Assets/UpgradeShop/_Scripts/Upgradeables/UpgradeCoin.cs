/*
 * Wobbles the object by picking a random x/y tilt every 0.1–1 seconds and easing its facing toward
 * it each frame.
 */
using UnityEngine;

public class UpgradeCoin : MonoBehaviour {

	Transform _Transform;
	float RotTimer;
	public float RotAmount = 1;
	Vector3 RotVal = Vector3.zero;
	Vector3 RotValLerp = Vector3.zero;

	// Use this for initialization
	void Start () {
		_Transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		RotTimer -= Time.deltaTime;
		if(RotTimer <= 0) {
			RotTimer = Random.Range(0.1f, 1f);
			RotVal.x = Random.Range (-1f, 1f) * RotAmount;
			RotVal.y = Random.Range (-1f, 1f) * RotAmount;
			// z fixed at 1 keeps it facing near forward; RotAmount 1 caps each axis tilt at 45
			// degrees.
			RotVal.z = 1;
			RotValLerp.z = 1;
		}

		// Covers a deltaTime share of the gap per frame, about 1.6% at 60 fps.
		RotValLerp = Vector3.Lerp (RotValLerp, RotVal, 1 * Time.deltaTime);
		_Transform.LookAt(_Transform.position + RotValLerp);
	}
}
