/*
 * Runs a glitch that creeps in from the screen edges as Visibility rises. It places three particle
 * systems below, left and right of the camera at the level's z minus 45. Type comes from the first
 * instantiation value, as an int or a numeric string. Type 0 waits for the DoStartType0 RPC, then
 * grows with camera shake and periodic camera glitches. Type 1 flags the ending scene and, on the
 * owner, sets off zero-damage explosions around random players. Everything runs only while the
 * local player is within 5 z units.
 */
using UnityEngine;
using System.Globalization;

public class GlitchWorldInfection : MonoBehaviour
{
	public float bla;

	public float Visibility = -0.25f;

	private Transform _Transform;

	private PhotonView _PhotonView;

	private LevelSettings _LevelSettings;

	public ParticleSystem Lower;

	public ParticleSystem Left;

	public ParticleSystem Right;

	private int Type;

	public bool StartType0;

	private float CamGlitchTimer;

	public float VelocityDown;

	private float ExploTimer;

	private void Start()
	{
		_Transform = base.transform;
		_PhotonView = base.GetComponent<PhotonView>();
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
		{
			if (_PhotonView.instantiationData[0].GetType().ToString() == "System.String")
			{
				Type = int.Parse((string)_PhotonView.instantiationData[0]);
			}
			else
			{
				Type = (int)_PhotonView.instantiationData[0];
			}
		}
		if (Type == 1)
		{
			Visibility = 0.05f;
		}
		LevelMaster.LevelObjects.Add(base.gameObject);
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
		Visibility = -0.25f;
	}

	private void Update()
	{
		if (!(Mathf.Abs(_Transform.position.z - MainNetwork.MyPlayer.position.z) < 5f))
		{
			return;
		}
		if (Type == 0 && StartType0)
		{
			Visibility += 0.04f * Time.deltaTime;
			if (Visibility >= 0.33f)
			{
				Visibility = 0.33f;
			}
			Cam.Shake_Timer = 0.1f;
			// Shake scales with Visibility and is full at 0.33; for example, Visibility 0.1 gives
			// 0.9. Starting from -0.25 at 0.04 per second, the cap is reached after 14.5 seconds.
			Cam.Shake_Intensity = 3f * Mathf.Clamp01(Visibility * 3f);
			CamGlitchTimer -= Time.deltaTime;
			if (CamGlitchTimer <= 0f)
			{
				CamGlitchTimer = Random.Range(3f, 6f);
				Cam.CameraGlitchTimer = 1.5f;
			}
		}
		if (Type == 1)
		{
			MainNetwork.IsEndingScene = true;
			Cam.Shake_Timer = 0.4f;
			Cam.Shake_Intensity = 1f;
			Visibility += 0.05f * Time.deltaTime;
			if (Visibility >= 0.55f)
			{
				Visibility = 0.55f;
			}
			if (_PhotonView.isMine)
			{
				ExploTimer -= Time.deltaTime;
				if (ExploTimer <= 0f)
				{
					// Fires every 0.09 to 0.3 seconds. Each explosion lands 16 to 90 units from a
					// random player and passes the DontDoClusterBombs option.
					ExploTimer = Random.Range(0.3f, 1f) * 0.3f;
					float value = Random.value;
					MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, MainNetwork.MyPlayerPhotonView.viewID, MainNetwork.PlayersComponents[Random.Range(0, MainNetwork.PlayersComponents.Length)]._Transform.position + Quaternion.Euler(0f, 0f, Random.value * 360f) * Vector3.up * Random.Range(16f, 90f), new string[5]
					{
						string.Format(CultureInfo.InvariantCulture, "Size:{0}", Random.Range(12f, 24f)),
						"Dmg:0",
						string.Format(CultureInfo.InvariantCulture, "Color:{0}", value),
						string.Format(CultureInfo.InvariantCulture, "AudioPitch:{0}", Random.Range(0.4f, 0.7f)),
						"DontDoClusterBombs"
					});
				}
			}
		}
		// Higher Visibility pulls the edges inward. At 0 the lower system sits a full CamBounds.y
		// plus 50 under the camera, and at 0.55 only 0.45 of it plus 50. At -0.25 or below, all
		// three are parked 10000 units above.
		if (Visibility > -0.25f)
		{
			Lower.transform.position = new Vector3(Cam._Transform.position.x, Cam._Transform.position.y - Cam.CamBounds.y * (1f - Visibility) - 50f, _LevelSettings.Zpos - 45f);
			Left.transform.position = new Vector3(Cam._Transform.position.x - Cam.CamBounds.x * (1f - Visibility) - 100f, Cam._Transform.position.y, _LevelSettings.Zpos - 45f);
			Right.transform.position = new Vector3(Cam._Transform.position.x + Cam.CamBounds.x * (1f - Visibility) + 100f, Cam._Transform.position.y, _LevelSettings.Zpos - 45f);
		}
		else
		{
			Lower.transform.position = new Vector3(Cam._Transform.position.x, Cam._Transform.position.y + 10000f, _LevelSettings.Zpos - 45f);
			Left.transform.position = new Vector3(Cam._Transform.position.x, Cam._Transform.position.y + 10000f, _LevelSettings.Zpos - 45f);
			Right.transform.position = new Vector3(Cam._Transform.position.x, Cam._Transform.position.y + 10000f, _LevelSettings.Zpos - 45f);
		}
		// VelocityDown is applied every frame to each edge system and its first child's system, so
		// changes take effect immediately.
		Lower.gravityModifier = VelocityDown;
		Lower.transform.GetChild(0).GetComponent<ParticleSystem>().gravityModifier = VelocityDown;
		Left.gravityModifier = VelocityDown;
		Left.transform.GetChild(0).GetComponent<ParticleSystem>().gravityModifier = VelocityDown;
		Right.gravityModifier = VelocityDown;
		Right.transform.GetChild(0).GetComponent<ParticleSystem>().gravityModifier = VelocityDown;
	}

	[PunRPC]
	private void DoStartType0()
	{
		StartType0 = true;
	}
}
