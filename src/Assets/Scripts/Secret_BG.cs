/*
 * Background quad for a secret spot. It pulses between the level's camera colour and white, and on
 * the master client it turns into a Portal_Secret once its bomb trigger registers a hit.
 */
using UnityEngine;

public class Secret_BG : MonoBehaviour
{
	public LevelSettings _LevelSettings;
	private PhotonView _PhotonView;
	private Transform _Transform;
	public Renderer Quad_Renderer;
	public BombTrigger _BombTrigger;
	public int RndInit;
	private void Start()
	{
		_PhotonView = GetComponent<PhotonView>();
		LevelMaster.LevelObjects.Add(gameObject);
		_Transform = transform;
		// Level settings are keyed by z rounded to the nearest 100; for example z 347 → 3.47 → 3 →
		// key 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[(int)(Mathf.RoundToInt(_Transform.position.z / 100f) * 100)];
		Quad_Renderer.material.color = _LevelSettings.Cam_Color * 0.93f;
		_Transform.position = _Transform.position + Vector3.forward * 4f;
		_Transform.localScale = Vector3.one * 7.5f;
		_Transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(-20f, 20f));
	}
	private void Update()
	{
		// t = −1 + PingPong(time × 0.25, 1.3) is above 0 only while the PingPong exceeds 1, so the
		// quad flashes toward white briefly in each 10.4 s cycle.
		Quad_Renderer.material.color = Color.Lerp(_LevelSettings.Cam_Color * 0.93f, Color.white, -1f + Mathf.PingPong(Time.time * 0.25f, 1.3f));
		if (gameObject.name.Contains("Nibble"))
		{
			Quad_Renderer.material.color = Color.Lerp(_LevelSettings.Cam_Color * 0.8f, Color.white, -1f + Mathf.PingPong(Time.time * 0.25f, 1.3f));
		}
		if (PhotonNetwork.isMasterClient)
		{
			if (_BombTrigger.BombHits > 0)
			{
				// Only the master client spawns the portal. It passes on this object's first
				// instantiation datum as a Vector3 and then removes this background.
				GameObject pnew = PhotonNetwork.InstantiateSceneObject("Portal_Secret", _Transform.position, Quaternion.identity, 0, new object[] { (Vector3)_PhotonView.instantiationData[0] });
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
}
