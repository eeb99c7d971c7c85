using UnityEngine;

[RequireComponent (typeof(TextMesh))]
public class ShowStats : MonoBehaviour
{
	private Transform _Transform;

	public int State;
	public float Timer;
	public float TimerB;

	public Vector3 DefaultScale = Vector3.zero;

	void Awake ()
	{
		_Transform = transform;
		DefaultScale = _Transform.localScale;

		gameObject.SetActive (false);
	}

	void Update ()
	{
		if (State == 0) { //animate in
			Timer += 6 * Time.deltaTime;
			if (Timer >= 1.3f) {
				Timer = 1.3f;
				State = 1;
			}
		}

		if (State == 1) { //animate idle
			Timer -= 2 * Time.deltaTime;
			if (Timer <= 1) {
				Timer = 1;
			}
		}

		TimerB -= Time.deltaTime;
		_Transform.localScale = DefaultScale * Timer * Mathf.Clamp01 (TimerB * 7);

		if (_Transform.localScale.x <= 0) { //disable
			gameObject.SetActive (false);
		}
	}
}
