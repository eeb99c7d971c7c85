/*
 * On the master client only, this starts the room's challenge once its TreasureChestsCount is at
 * most zero and some player's room property "<viewID>CurrentLevel" equals this room's Level_Pos.
 * It then allows enemy auto-spawn, flags enemy spawning, broadcasts SetChallengeStarted, and sends
 * an empty track to the first music player within 5 z-units.
 */
using UnityEngine;

public class ChallengeRoomSpawner : MonoBehaviour {
	private PhotonView _PhotonView;
	private LevelSettings _LevelSettings;

	private bool ChallengeStarted;

	// Use this for initialization
	void Start () {
		// Settings are looked up by this object's z rounded to the nearest 100, the same bucketing
		// the cameras use.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt (transform.position.z / 100) * 100];
		_PhotonView = GetComponent<PhotonView>();
		LevelMaster.LevelObjects.Add (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (PhotonNetwork.isMasterClient) {
			if (!ChallengeStarted) {
				if (_LevelSettings.TreasureChestsCount <= 0) {
					foreach (MyFunctions.PlayerComponents _PC in MainNetwork.PlayersComponents) {
						if (_LevelSettings.Level_Pos == (Vector2)PhotonNetwork.room.CustomProperties [_PC._PhotonView.viewID.ToString () + "CurrentLevel"]) {
							_LevelSettings.DontAutoSpawnEnemies = false;
							ChallengeStarted = true;
							_PhotonView.RPC ("SetChallengeStarted", PhotonTargets.AllBuffered);
							MainNetwork.Do_SpawnLevelEnemys = true;

							foreach (GameObject g in LevelMaster.LevelObjects) {
								if (g != null && g.name.ToLower ().Contains ("musicplayer")) {
									if (Mathf.Abs (g.transform.position.z - transform.position.z) < 5) {
										g.GetComponent<PhotonView> ().RPC ("SetTrack", PhotonTargets.AllBuffered, "");
										break;
									}
								}
							}

							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sent AllBuffered, so it runs on every client, the master included, and on players who join
	/// later.
	/// </summary>
	[PunRPC]
	private void SetChallengeStarted () {
		ChallengeStarted = true;
		_LevelSettings.AlwaysKeepObstaclesEnabled = false;
	}
}
