/*
 * Draws a beam from _Start to _End as a stretched cube that flashes between white and _Color and
 * thins out before destroying itself.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

	public Color _Color;
	float _Length;

	public Vector3 _Start = Vector3.zero;
	public Vector3 _End = Vector3.zero;

	public Transform Cube_Transform;
	Renderer Cube_Renderer;
	public Transform Outline_Transform;
	Renderer Outline_Renderer;
	Collider _Collider;

	public float DestroyDelay = 2f;

	// Use this for initialization
	void Start () {
		Cube_Renderer = Cube_Transform.GetComponent<Renderer>();
		Outline_Renderer = Outline_Transform.GetComponent<Renderer>();

		// The cube is centered on the midpoint, 2 units nearer than _Start in z, and turned along
		// the line. For (0,0) to (4,3), the length is 5.
		Cube_Transform.position = Vector3.Lerp(_Start, _End, 0.5f);
		Cube_Transform.position = new Vector3(Cube_Transform.position.x, Cube_Transform.position.y, _Start.z - 2f);
		Cube_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(_Start.y - Cube_Transform.position.y, _Start.x - Cube_Transform.position.x) * Mathf.Rad2Deg);
		_Length = Vector2.Distance(_Start, _End);
		Cube_Transform.localScale = new Vector3(_Length, 1f, 1f);

		Outline_Transform.position = Cube_Transform.position;
		Outline_Transform.rotation = Cube_Transform.rotation;

		_Collider = Cube_Transform.GetComponent<Collider>();
		// The collider stays off until the first Update.
		_Collider.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		_Collider.enabled = true;

		DestroyDelay -= Time.deltaTime;

		// Height stays 1 until the last 0.5 seconds, then shrinks to 0. The outline is kept at
		// zero scale.
		Cube_Transform.localScale = new Vector3(_Length, 1f * Mathf.Clamp01(DestroyDelay * 2f), 1f);
		Outline_Transform.localScale = Vector3.zero;

		Cube_Renderer.material.color = Color.Lerp(Color.white, _Color, Mathf.PingPong(Time.time * 5f, 1f));
		Outline_Renderer.material.color = Color.Lerp(Color.white, _Color, Mathf.PingPong((Time.time + 0.5f) * 5f, 1f));

		if (DestroyDelay <= 0f) {
			DestroyImmediate(gameObject);
		}
	
	}
}
