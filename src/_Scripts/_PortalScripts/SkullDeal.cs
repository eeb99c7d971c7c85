using UnityEngine;
using System.Collections.Generic;
using MyFunctions;

using Hashtable = ExitGames.Client.Photon.Hashtable;

// NPC of the "SkullDeal" room: a player close to the skull confirms the deal, pays one max health and gets a unique item;
// portals stay closed while the deal is played (IsAnim), then the skull fades away
public class SkullDeal : MonoBehaviour
{
	public static bool IsAnim = false;

	public Animation _Animation;
	public Renderer _Renderer;
	public Transform ItemSpawn;
	public AudioSource Audio_Deal, Audio_Item;

	private Transform _Transform;
	private PhotonView _PhotonView;
	private int State; // 0 wait, 1 deal, 2 item, 20 fade away
	private int AnimState;
	private float Timer;
	private int DealPlayerID;

	private void Start ()
	{
		_Transform = transform;
		_PhotonView = GetComponent<PhotonView>();
		MyFunctions.MyFunctions.AddOutlines(_Renderer, _Renderer.material.color);
		LevelMaster.LevelObjects.Add(gameObject);

		_Animation["idle"].speed = 2f;
		_Animation["deal"].speed = 3f;
		_Animation["item"].speed = 3f;
		_Animation["disappear"].speed = 2f;
	}

	private void Update ()
	{
		if (AnimState == 0) {
			foreach (PlayerComponents _Player in MainNetwork.PlayersComponents) {
				if (_Player._PhotonView.isMine && Vector3.Distance(_Player._Transform.position, _Transform.position) < 5f
				    && (int)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID + "HealthMax"] > 1
				    && MyInputManager.Input_ConfirmDown[_Player._Player.LocalPlayer]) {
					_PhotonView.RPC("DoDeal", PhotonTargets.MasterClient, _Player._PhotonView.viewID);
					break;
				}
			}
		}

		if (_PhotonView.isMine) {
			IsAnim = State != 0 && State != 20;

			if (State == 1) {
				AnimState = 1;
				Timer -= Time.deltaTime;
				if (Timer <= 0f) {
					State = 2;
					Timer = 1.5f;
					DoSpawnItem();
				}
			}
			if (State == 2) {
				AnimState = 2;
				Timer -= Time.deltaTime;
				if (Timer <= 0f) {
					State = 20;
					Timer = 3f;
				}
			}
			if (State == 20) {
				AnimState = 3;
				Timer -= Time.deltaTime;
				if (Timer <= 0f) {
					PhotonNetwork.Destroy(gameObject);
				}
			}
		}

		if (AnimState == 0) {
			_Animation.CrossFade("idle", 0.5f);
		}
		if (AnimState == 1) {
			_Animation.CrossFade("deal", 0.3f);
		}
		if (AnimState == 2) {
			_Animation.CrossFade("item", 0.3f);
		}
		if (AnimState == 3) {
			_Animation.CrossFade("disappear", 0.3f);
		}
	}

	[PunRPC]
	private void DoDeal (int PlayerID)
	{
		if (State != 0) {
			return;
		}
		State = 1;
		Timer = 1.2f;
		DealPlayerID = PlayerID;
		_PhotonView.RPC("DoTakeHealth", PhotonTargets.All, PlayerID);
	}

	[PunRPC]
	private void DoTakeHealth (int PlayerID)
	{
		Audio_Deal.Play();
		foreach (PlayerComponents _PC in MainNetwork.PlayersComponents) {
			if (_PC._PhotonView.viewID == PlayerID && _PC._PhotonView.isMine) {
				int HealthMax = Mathf.Max((int)PhotonNetwork.room.CustomProperties[PlayerID + "HealthMax"] - 1, 1);
				int Health = Mathf.Min((int)PhotonNetwork.room.CustomProperties[PlayerID + "Health"], HealthMax);
				Hashtable PlayerProperties = new Hashtable();
				PlayerProperties.Add(PlayerID + "HealthMax", HealthMax);
				PlayerProperties.Add(PlayerID + "Health", Health);
				PhotonNetwork.room.SetCustomProperties(PlayerProperties);
				_PC._Player.Hit = 2;
				_PC._Player.Invincible = 3;
				_PC._Player.DoHeartsEffect();
				MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, PlayerID, "- 1 MaxHealth", 0f, false);
				break;
			}
		}
	}

	private void DoSpawnItem ()
	{
		Random.InitState((int)PhotonNetwork.room.CustomProperties["Seed"] + Mathf.RoundToInt(_Transform.position.x + _Transform.position.y + _Transform.position.z));
		int _Rarity = 2;
		int ItemID = MyFunctions.MyFunctions.GetRandomItem(ref _Rarity);
		if (ItemID != -1) {
			List<object> _Data = new List<object>();
			_Data.Add("ItemID:" + ItemID);
			_Data.Add("OnlyForPlayerID:" + DealPlayerID);
			_Data.Add("LockedTimer:6");
			PhotonNetwork.InstantiateSceneObject("ItemNew", ItemSpawn.position, Quaternion.identity, 0, _Data.ToArray());

			Hashtable RoomProperties = new Hashtable();
			RoomProperties.Add("ItemSpawned" + ItemID, 0);
			PhotonNetwork.room.SetCustomProperties(RoomProperties);
			_PhotonView.RPC("DoAudio_Item", PhotonTargets.All);
		}
		Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000f));
	}

	[PunRPC]
	private void DoAudio_Item ()
	{
		Audio_Item.Play();
	}

	private void OnDestroy ()
	{
		IsAnim = false;
	}

	private void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null) {
			if (stream.isWriting) {
				stream.SendNext(AnimState);
				stream.SendNext(IsAnim);
			} else {
				AnimState = (int)stream.ReceiveNext();
				IsAnim = (bool)stream.ReceiveNext();
			}
		}
	}
}
