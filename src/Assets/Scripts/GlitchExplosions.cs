/*
 * Scatters decorative explosions across the level while enemies remain. Every 5–15 s the owning
 * client schedules a batch whose size scales with the level area. Each explosion first shows
 * synced particles, then a second later a zero-damage explosion RPC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GlitchExplosions : MonoBehaviour
{
	private LevelSettings _LevelSettings;

	private Transform _Transform;

	private PhotonView _PhotonView;

	/// <summary>
	/// -9999 marks the first pass, which only sets the interval without spawning.
	/// </summary>
	private float Timer = -9999f;

	private void Start()
	{
		_PhotonView = GetComponent<PhotonView>();
		LevelMaster.LevelObjects.Add(base.gameObject);
		LevelMaster.LocalLevelObjects.Add(base.gameObject);
		_Transform = base.transform;
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
	}

	private void Update()
	{
		if (MainNetwork.GamePaused)
		{
			return;
		}
		if (_PhotonView.isMine && _LevelSettings.EnemyCount > 0)
		{
			Timer -= Time.deltaTime;
			if (Timer <= 0f)
			{
				if (Timer > -9000f)
				{
					float delay = 0f;
					// One explosion per 27 × 27 area, e.g. 54 × 27 gives 1458 / 729 = 2; delays
					// accumulate 0.2–0.5 s each so they stagger.
					for (int count = Mathf.RoundToInt(_LevelSettings.LevelBounds.size.x * _LevelSettings.LevelBounds.size.y / 729f); count > 0; count--)
					{
						delay += UnityEngine.Random.Range(0.2f, 0.5f);
						StartCoroutine(DoExplosion(delay));
					}
				}
				Timer = UnityEngine.Random.Range(5f, 15f);
			}
		}
	}

	private IEnumerator DoExplosion(float _Delay)
	{
		yield return new WaitForSeconds(_Delay);
		// Enemies are checked again after the delay.
		if (_LevelSettings.EnemyCount <= 0)
		{
			yield break;
		}
		// Waits frame by frame while paused, then picks a point in the bounds at the level's z and
		// fires at most once.
		while (true)
		{
			if (!MainNetwork.GamePaused)
			{
				Vector3 _Pos = new Vector3(_LevelSettings.LevelBounds.center.x + _LevelSettings.LevelBounds.extents.x * UnityEngine.Random.Range(-1f, 1f), _LevelSettings.LevelBounds.center.y + _LevelSettings.LevelBounds.extents.y * UnityEngine.Random.Range(-1f, 1f), _LevelSettings.Zpos);
				float _Col = UnityEngine.Random.value;
				_PhotonView.RPC("DoParticles", PhotonTargets.All, _Pos, _Col);
				yield return new WaitForSeconds(1f);
				List<string> list = new List<string>();
				list.Add("Size:8");
				list.Add("Dmg:0");
				list.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", _Col));
				list.Add(string.Format(CultureInfo.InvariantCulture, "AudioPitch:{0}", UnityEngine.Random.Range(0.4f, 0.7f)));
				list.Add("DontDoClusterBombs");
				MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, MainNetwork.MyPlayerPhotonView.viewID, _Pos, list.ToArray());
				break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	[PunRPC]
	private void DoParticles(Vector3 _Pos, float _Col)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GlitchExplosions_Particles"), _Pos, Quaternion.identity);
		// _Col is used as hue at full saturation and value, and is shared with the explosion's
		// Color option.
		obj.GetComponent<ParticleSystem>().startColor = Color.HSVToRGB(_Col, 1f, 1f);
		obj.GetComponent<ParticleSystem>().Play();
		UnityEngine.Object.Destroy(obj, 3f);
		// The second effect sits 26 units along negative z and lasts 4 s.
		GameObject obj2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GlitchExplosions_Particles2"), _Pos - Vector3.forward * 26f, Quaternion.identity);
		UnityEngine.Object.Destroy(obj2, 4f);
	}
}
