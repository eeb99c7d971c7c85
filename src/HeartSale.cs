/*
 * Runs a heart shop whose icon bobs and pulses. When the local player stands within 2 units, is
 * missing health and has at least 5 coins, it trades 5 coins for 1 health through room custom
 * properties. The purchase animation is broadcast by RPC, and while AnimVal counts down, no
 * further purchase is made. At start it moves to 7 units above any ground within 1 unit below.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class HeartSale : MonoBehaviour
{
	private PhotonView _PhotonView;

	private Transform _Transform;

	public Transform Icon_Transform;

	private Renderer Icon_Renderer;

	public ParticleSystem HeartParticles;

	private float AnimVal;

	private void Start()
	{
		_Transform = base.transform;
		_PhotonView = base.GetComponent<PhotonView>();
		Icon_Renderer = Icon_Transform.GetComponent<Renderer>();
		LevelMaster.LevelObjects.Add(base.gameObject);
		LevelMaster.LocalLevelObjects.Add(base.gameObject);
		if (Physics.Raycast(_Transform.position, Vector3.down, out var hitInfo, 1f, LayerMask.GetMask("Default")))
		{
			_Transform.position = new Vector3(_Transform.position.x, hitInfo.point.y + 7f, _Transform.position.z);
		}
	}

	private void Update()
	{
		// The icon rocks ±8 degrees and bobs ±0.3 units, both eased with SmoothStep.
		Icon_Transform.localEulerAngles = new Vector3(0f, 0f, 16f * (-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1.333f, 1f))));
		Icon_Transform.localPosition = new Vector3(0f, (-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 0.5f, 1f))) * 0.6f, 0f);
		Icon_Renderer.material.color = Color.Lerp(Color.red, Color.white, -1f + Mathf.PingPong(Time.time, 1f) * 1.5f);
		if (AnimVal <= 0f)
		{
			// The factor runs from -1 to 0.3 and Lerp clamps it, so the idle target stays at 5.5
			// for most of the cycle and peaks at 6.1.
			Icon_Transform.localScale = Vector3.Lerp(Icon_Transform.localScale, Vector3.Lerp(Vector3.one * 5.5f, Vector3.one * 7.5f, -1f + Mathf.PingPong(Time.time, 1f) * 1.3f), 4f * Time.deltaTime);
		}
		else
		{
			AnimVal -= Time.deltaTime;
			// After a purchase, the target shrinks from 10 back toward 5.5 over one second as
			// AnimVal counts down.
			Icon_Transform.localScale = Vector3.Lerp(Icon_Transform.localScale, Vector3.Lerp(Vector3.one * 5.5f, Vector3.one * 10f, AnimVal), 4f * Time.deltaTime);
		}
		if (!(AnimVal <= 0f))
		{
			return;
		}
		MyFunctions.PlayerComponents[] playersComponents = MainNetwork.PlayersComponents;
		foreach (MyFunctions.PlayerComponents playerComponents in playersComponents)
		{
			// Room properties are keyed by view ID plus Health, HealthMax or Coins. The break
			// stops a second purchase in the same frame.
			if (playerComponents._PhotonView.isMine && !(Vector3.Distance(_Transform.position, playerComponents._Transform.position) >= 2f) && (int)PhotonNetwork.room.CustomProperties[playerComponents._PhotonView.viewID + "Health"] < (int)PhotonNetwork.room.CustomProperties[playerComponents._PhotonView.viewID + "HealthMax"] && (int)PhotonNetwork.room.CustomProperties[playerComponents._PhotonView.viewID + "Coins"] >= 5)
			{
				_PhotonView.RPC("DoAnim", PhotonTargets.All);
				Hashtable hashtable = new Hashtable();
				hashtable.Add(playerComponents._PhotonView.viewID + "Health", (int)PhotonNetwork.room.CustomProperties[playerComponents._PhotonView.viewID + "Health"] + 1);
				hashtable.Add(playerComponents._PhotonView.viewID + "Coins", (int)PhotonNetwork.room.CustomProperties[playerComponents._PhotonView.viewID + "Coins"] - 5);
				PhotonNetwork.room.SetCustomProperties(hashtable, null, false);
				break;
			}
		}
	}

	[PunRPC]
	private void DoAnim()
	{
		AnimVal = 1f;
		HeartParticles.Play();
		GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("Audio/Audio_Heart"), base.transform.position, Quaternion.identity);
		Object.Destroy(gameObject, 10f);
		gameObject.GetComponent<AudioSource>().pitch = Random.Range(1f, 1.2f);
		gameObject.GetComponent<AudioSource>().Play();
		ChallengesManager.AddState("BuyHeart", 1);
	}
}
