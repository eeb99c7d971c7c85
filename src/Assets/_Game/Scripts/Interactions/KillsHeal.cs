/*
 * Grows from zero scale by one unit per second while rocking ±12.5°, and fades as it grows.
 */
using UnityEngine;

public class KillsHeal : MonoBehaviour {

	Transform _Transform;
	public Renderer _Renderer;

	// Use this for initialization
	void Start () {
		_Transform = transform;
		_Transform.localScale = Vector3.zero;
		GetComponent<Animation>()["Bite"].speed = 12f;
	}
	
	// Update is called once per frame
	void Update () {
		_Transform.localScale = _Transform.localScale + Vector3.one * 1f * Time.deltaTime;
		_Transform.localEulerAngles = new Vector3(0f, 0f, 25f * (-0.5f + Mathf.PingPong(Time.time * 4f, 1f)));

		// Alpha falls from 1 to 0 as scale reaches 2, at which point the object is destroyed,
		// after about two seconds.
		_Renderer.material.color = new Color(1f, 0f, 0f, 1f - _Transform.localScale.x / 2f);

		if (_Transform.localScale.x > 2f) {
			Destroy(gameObject);
		}
	}
}
