/*
 * Drives a glitch shader on a plane. Every few seconds the plane jumps to a new random spot and
 * size and picks a colour channel. Each frame it feeds that channel an offset whose direction is
 * re-rolled every 0.03 to 0.1 seconds and smoothed, and whose length spikes and then decays.
 */
using UnityEngine;

public class GlitchPlane : MonoBehaviour
{
	public float DistScale = 1f;

	public float Size = 1f;

	public float Intensity = 2f;

	public float GlitchDistScale = 1f;

	public float RndLocTimerScale = 1f;

	public bool RndLocation;

	public Transform Target;

	private Transform _Transform;

	private Renderer _Renderer;

	private LevelSettings _LevelSettings;

	private float Zpos;

	private string GlitchColChan = "_Red";

	private Vector2 GlitchDirLerped = Vector2.zero;

	private Vector2 GlitchDir = Vector2.zero;

	private float GlitchTimer;

	private float GlitchDistTimer;

	private float GlitchDist;

	private float RndLocationTimer;

	private void Start()
	{
		_Transform = base.transform;
		_Renderer = base.GetComponent<Renderer>();
		Zpos = Mathf.RoundToInt(_Transform.position.z / 100f) * 100;
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100f) * 100];
		if (_Transform.parent == null)
		{
			LevelMaster.LocalLevelObjects.Add(base.gameObject);
		}
		_Renderer.material.SetFloat("_Intensity", Intensity);
	}

	private void LateUpdate()
	{
		// RndLocTimerScale speeds up or slows the relocation countdown. At 0 the plane freezes
		// after its first relocation.
		RndLocationTimer -= RndLocTimerScale * Time.deltaTime;
		if (RndLocationTimer <= 0f)
		{
			RndLocationTimer = Random.Range(2f, 5f);
			float value = Random.value;
			if (value <= 0.33f)
			{
				GlitchColChan = "_Red";
			}
			else if (value <= 0.66f)
			{
				GlitchColChan = "_Green";
			}
			else
			{
				GlitchColChan = "_Blue";
			}
			// Placement prefers the Target, then a random enemy spawn point, then a random point
			// within the level bounds. Each choice is scaled by DistScale.
			if (Target != null)
			{
				_Transform.position = (Vector2)Target.position + Random.insideUnitCircle * 10f * DistScale;
			}
			else if (_LevelSettings.EnemySpawnPoints.Count > 0)
			{
				_Transform.position = _LevelSettings.EnemySpawnPoints[Random.Range(0, _LevelSettings.EnemySpawnPoints.Count)] + Random.insideUnitCircle * 10f * DistScale;
			}
			else if (_LevelSettings.Portal_Boss != null)
			{
				_Transform.position = new Vector2(_LevelSettings.LevelBounds.center.x + _LevelSettings.LevelBounds.extents.x * Random.Range(-1f, 1f) * DistScale, _LevelSettings.LevelBounds.center.y + _LevelSettings.LevelBounds.extents.y * Random.Range(-1f, 1f) * DistScale);
			}
			else
			{
				_Transform.position = new Vector2(_LevelSettings.LevelBounds.center.x + _LevelSettings.LevelBounds.extents.x * Random.Range(-1f, 1f) * DistScale, _LevelSettings.LevelBounds.center.y + _LevelSettings.LevelBounds.extents.y * Random.Range(-1f, 1f) * DistScale);
			}
			// In the Target case the Vector2 assignment leaves z at 0, so z ends at Zpos - 45.
			_Transform.position = _Transform.position + Vector3.forward * Zpos - Vector3.forward * 45f;
			_Transform.localScale = new Vector3(Random.Range(2f, 8f), Random.Range(2f, 8f), 1f) * Size;
		}
		GlitchTimer -= Time.deltaTime;
		if (GlitchTimer <= 0f)
		{
			GlitchTimer = Random.Range(0.3f, 1f) * 0.1f;
			GlitchDir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * 2f;
			// Flattens the vertical jitter: a length-2 direction keeps at most 0.6 in y.
			GlitchDir.y *= 0.3f;
		}
		GlitchDirLerped = Vector2.Lerp(GlitchDirLerped, GlitchDir, 7f * Time.deltaTime);
		GlitchDistTimer -= Time.deltaTime;
		if (GlitchDistTimer <= 0f)
		{
			GlitchDistTimer = Random.Range(0.5f, 3f);
			GlitchDist = Random.Range(0.5f, 1f) * 0.9f;
			if (Random.value < 0.3f)
			{
				GlitchDist = Random.Range(0.5f, 1.5f) * 2f;
			}
		}
		// Spikes of 1 to 3 are clamped to 1 at once. Decaying toward -0.3 rather than 0 lets the
		// clamp reach exactly 0 in finite time.
		GlitchDist = Mathf.Clamp01(Mathf.Lerp(GlitchDist, -0.3f, 1.3f * Time.deltaTime));
		// Only the current channel is written, so a channel switched away from keeps its last
		// vector.
		_Renderer.material.SetVector(GlitchColChan, GlitchDirLerped * GlitchDist * GlitchDistScale);
	}
}
