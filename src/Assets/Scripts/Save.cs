/*
 * Save-and-quit point. When the local player is within 2.9 units it plays its save animation,
 * grows its label and shows the button guide above it. Pressing confirm writes a continue record
 * through ES3 and disconnects from Photon. The record combines level state from LevelMaster, room
 * custom properties, the player's own properties keyed by PhotonView id, every CorruptPickup type
 * and the time since StartTime. DoSaveAndQuit stays true afterwards, so one instance writes only
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Save : MonoBehaviour
{
	private Transform _Transform;
	public Transform _Text;
	public Renderer _Renderer;
	public Animation _Animation;
	public float bla;
	private bool DoSaveAndQuit;
	private void Start()
	{
		_Transform = transform;
	}
	private void Update()
	{
		if (Vector3.Distance(_Transform.position + Vector3.left * 0.5f, MainNetwork.MyPlayer.position + Vector3.down * 0.5f) < 2.9f)
		{
			_Animation.CrossFade("save", 0.5f);
			_Text.localScale = Vector3.Lerp(_Text.localScale, Vector3.one * 0.63586f, 10f * Time.deltaTime);
			MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
			MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = _Transform.position + Vector3.up * 11.5f + Vector3.left * 0.5f;
			MainNetwork.MyPlayerScript._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);
			if (MyInputManager.Input_ConfirmDown[MainNetwork.MyPlayerScript.LocalPlayer] && DoSaveAndQuit == false)
			{
				// Clears the press so that later reads of this flag in the same frame see no
				// confirm.
				MyInputManager.Input_ConfirmDown[MainNetwork.MyPlayerScript.LocalPlayer] = false;
				DoSaveAndQuit = true;
				ES3.Save<int>("Continue2", 1, MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_LevelIndex", LevelMaster.LevelIndex, MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_Level", LevelMaster.Level_ID, MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_Seed", (int)PhotonNetwork.room.CustomProperties["Seed"], MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_WinStreak", LevelMaster.WinStreak, MainNetwork._ES3Settings);
				// These mode flags are saved from whether the room key exists, not from its value.
				ES3.Save<bool>("Continue_RandomEnemies2", PhotonNetwork.room.CustomProperties.ContainsKey("RandomEnemies"), MainNetwork._ES3Settings);
				ES3.Save<bool>("Continue_GlitchesOnly2", PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly"), MainNetwork._ES3Settings);
				ES3.Save<bool>("Continue_YourFavoriteEnemy2", PhotonNetwork.room.CustomProperties.ContainsKey("YourFavoriteEnemy"), MainNetwork._ES3Settings);
				// Per-player keys are the view id followed by a suffix; for example view 1001
				// reads "1001ItemList".
				ES3.Save<short[]>("Continue_ItemList", (short[])PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "ItemList"], MainNetwork._ES3Settings);
				// A CorruptData entry absent from the room is saved as -1.
				if (PhotonNetwork.room.CustomProperties.ContainsKey("CorruptData_1"))
				{
					ES3.Save<int>("Continue_CorruptData_1", (int)PhotonNetwork.room.CustomProperties["CorruptData_1"], MainNetwork._ES3Settings);
				}
				else
				{
					ES3.Save<int>("Continue_CorruptData_1", -1, MainNetwork._ES3Settings);
				}
				if (PhotonNetwork.room.CustomProperties.ContainsKey("CorruptData_2"))
				{
					ES3.Save<int>("Continue_CorruptData_2", (int)PhotonNetwork.room.CustomProperties["CorruptData_2"], MainNetwork._ES3Settings);
				}
				else
				{
					ES3.Save<int>("Continue_CorruptData_2", -1, MainNetwork._ES3Settings);
				}
				if (PhotonNetwork.room.CustomProperties.ContainsKey("CorruptData_3"))
				{
					ES3.Save<int>("Continue_CorruptData_3", (int)PhotonNetwork.room.CustomProperties["CorruptData_3"], MainNetwork._ES3Settings);
				}
				else
				{
					ES3.Save<int>("Continue_CorruptData_3", -1, MainNetwork._ES3Settings);
				}
				ES3.Save<int>("Continue_Health", (int)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "Health"], MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_HealthMax", (int)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "HealthMax"], MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_Coins", (int)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "Coins"], MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_Bombs", (int)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "Bombs"], MainNetwork._ES3Settings);
				List<string> _List = new List<string>();
				foreach (Transform t in CorruptPickup._List)
				{
					_List.Add(t.GetComponent<CorruptPickup>().Type);
				}
				ES3.Save<string[]>("Continue_CorruptPickupList", _List.ToArray(), MainNetwork._ES3Settings);
				// StartTime is read as six comma-separated integers in DateTime constructor order:
				// year, month, day, hour, minute, second. The elapsed time is then saved as whole
				// days plus the remaining hours, minutes and seconds.
				System.DateTime oldDate = new System.DateTime(int.Parse(PlayerPrefs.GetString("StartTime").Split(","[0])[0]), int.Parse(PlayerPrefs.GetString("StartTime").Split(","[0])[1]), int.Parse(PlayerPrefs.GetString("StartTime").Split(","[0])[2]), int.Parse(PlayerPrefs.GetString("StartTime").Split(","[0])[3]), int.Parse(PlayerPrefs.GetString("StartTime").Split(","[0])[4]), int.Parse(PlayerPrefs.GetString("StartTime").Split(","[0])[5]));
				System.DateTime newDate = System.DateTime.Now;
				var interval = newDate - oldDate;
				ES3.Save<int>("Continue_TimeInterval_Days", interval.Days, MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_TimeInterval_Hours", interval.Hours, MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_TimeInterval_Minutes", interval.Minutes, MainNetwork._ES3Settings);
				ES3.Save<int>("Continue_TimeInterval_Seconds", interval.Seconds, MainNetwork._ES3Settings);
				MainNetwork.SuddenRoomDisconnect_PlayerCount = 0;
				// RoomsCleared is zeroed only when not all players are dead.
				if (MainNetwork.AllPlayersDead == false)
				{
					MainNetwork.RoomsCleared = 0;
				}
				PhotonNetwork.Disconnect();
			}
		}
		else
		{
			_Animation.CrossFade("idle", 0.5f);
			_Text.localScale = Vector3.zero;
		}
		// Removes the point once the player is more than 5 units away in z.
		if (Mathf.Abs(_Transform.position.z - MainNetwork.MyPlayer.position.z) > 5f)
		{
			PhotonNetwork.Destroy(gameObject);
		}
	}
}
