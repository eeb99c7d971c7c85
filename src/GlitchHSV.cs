/*
 * Makes an object twitch around its start point, chasing a new random target 0.1 units away, with
 * occasional longer pauses. Once its level's start and end times are both set, it shrinks at 5
 * units per second and is destroyed.
 */
using UnityEngine;

public class GlitchHSV : MonoBehaviour
{
	private Transform _Transform;

	private Vector3 StartPos;

	private float Timer;

	private Vector3 WigglePos;

	private LevelSettings _LevelSettings;

	private void Start()
	{
		_Transform = base.transform;
		StartPos = _Transform.position;
		WigglePos = _Transform.position;
		LevelMaster.LocalLevelObjects.Add(base.gameObject);
		// Settings key example: z = 237 gives 2.37, which rounds to 2, so the key is 200.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
	}

	private void Update()
	{
		Timer -= Time.deltaTime;
		if (Timer <= 0f)
		{
			// The base interval is 0.015 to 0.05 seconds. A 1 to 2 second wait keeps Timer above
			// 0.1, so the slow approach below applies.
			Timer = Random.Range(0.03f, 0.1f) * 0.5f;
			if (Random.value <= 0.05f)
			{
				Timer = Random.Range(1f, 2f);
			}
			WigglePos = StartPos + Quaternion.Euler(0f, 0f, 360f * Random.value) * Vector3.up * 0.1f;
		}
		if (Timer <= 0.1f)
		{
			_Transform.position = Vector3.Lerp(_Transform.position, WigglePos, 50f * Time.deltaTime);
		}
		else
		{
			_Transform.position = Vector3.Lerp(_Transform.position, WigglePos, 2f * Time.deltaTime);
		}
		if (_LevelSettings.StartTimeSet && _LevelSettings.EndTimeSet)
		{
			_Transform.localScale = Vector3.MoveTowards(_Transform.localScale, Vector3.zero, 5f * Time.deltaTime);
			if (_Transform.localScale.x <= 0f)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
