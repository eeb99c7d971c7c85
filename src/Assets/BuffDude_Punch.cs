/*
 * Moves a punch shape along x at Dir × 30 units per second, growing from zero to Scale over 0.25
 * s, tinted with _Color, and destroys it once it is 50 units from its start.
 */
using UnityEngine;

public class BuffDude_Punch : MonoBehaviour
{
	public float Dir;
	public Vector3 Scale;
	Transform _Transform;
	float Scale_Timer;
	float StartX;
	public Color _Color;

	void Start()
	{
		_Transform = transform;
		StartX = _Transform.position.x;
		gameObject.GetComponent<Renderer>().material.color = _Color;
	}

	void Update()
	{
		Scale_Timer += 4 * Time.deltaTime;

		if(Scale_Timer >= 1)
		{
			Scale_Timer = 1;
		}

		_Transform.localScale = Vector3.Lerp(Vector3.zero, Scale, Scale_Timer);

		_Transform.position += Vector3.right * (Dir * 30f * Time.deltaTime);

		if(Mathf.Abs(StartX - _Transform.position.x) >= 50)
		{
			Destroy(gameObject);
		}


	}

}
