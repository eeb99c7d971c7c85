/*
 * Animates a pivot only while the local player is within 5 units of it along z: type 0 swings it
 * about z, and type 1 jitters it around its starting local position.
 */
using UnityEngine;

public class PivotForEndingRotate : MonoBehaviour {

	Transform _Transform;

	public int Type = 0;
	float Timer = -1f;
	int RotDir = -1;

	float RndPosTimer;
	Vector3 RndPos;
	Vector3 StartPos;


	// Use this for initialization
	void Start () {
		_Transform = transform;

		if(_Transform.position.x < 0f)
		{
			RotDir = 1;
		}
		StartPos = _Transform.localPosition;
		LevelMaster.LocalLevelObjects.Add(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if(Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) < 5f)
		{
			if(Type == 0)
			{
				Timer += Time.deltaTime;
				// Timer starts at -1, so the swing holds at 0 for a second and then ramps in over
				// about 3.3 s; the angle sweeps from -40 to 40 degrees, one way per 10 s, and
				// RotDir mirrors it for pivots with negative x.
				_Transform.localEulerAngles = new Vector3(0f,0,(-40f + Mathf.PingPong(Mathf.Clamp(Timer * 0.1f,0f,99999f), 1f) * 80f) * RotDir * Mathf.Clamp01(Timer*0.3f));
			}

			if(Type == 1)
			{
				Timer += Time.deltaTime;
				
				RndPosTimer -= Time.deltaTime;
				
				if(RndPosTimer <= 0f)
				{
					RndPosTimer = 0.2f;
					
					RndPos = Random.insideUnitCircle * Mathf.Clamp(Timer * 0.5f,0f,99999f) * 1f; 
				}

				_Transform.localPosition = Vector3.Lerp(_Transform.localPosition, StartPos + RndPos,5f * Time.deltaTime);
			}
		}
	}
}
