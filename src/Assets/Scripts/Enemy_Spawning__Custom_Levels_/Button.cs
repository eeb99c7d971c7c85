/*
 * Lets a nearby local player press a networked level button once per level, which then starts
 * enemy spawning and a timed challenge. Update uses a room custom property keyed by the button's
 * position to choose the idle or pressed animation. While the button is unpressed, Update shows
 * the button guide and sends DoPress to the master client on confirm. DoPress on the master client
 * writes that property so all clients see the press.
 */
using UnityEngine;
using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Button : MonoBehaviour {
	
	private PhotonView _PhotonView;
	private Transform _Transform;
	public Animation _Animation;
	public Renderer[] _Renderer;
	private LevelSettings _LevelSettings;

	// Use this for initialization
	private void Start () {
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;

        // Sinks the button by half a unit; only y changes, so the z used for the settings lookup
        // below is unaffected.
        _Transform.position = _Transform.position - Vector3.up * 0.5f;

		LevelMaster.LevelObjects.Add(gameObject);

		// Settings are keyed by z rounded to the nearest 100, e.g. z = 347 gives 3.47, which
		// rounds to 3, so the key is 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100f) * 100];

		_Renderer[0].materials[0].color = Color.Lerp(Color.black, _LevelSettings.Blocks_Color, 0.7f);
		_Renderer[0].materials[1].color = Color.Lerp(Color.white, _LevelSettings.Blocks_Color, 0.5f);
		_Renderer[1].material = _Renderer[0].materials[0];

		_Animation["idle"].speed = 2f;
		_Animation["press"].speed = 2f;
	}
	
	// Update is called once per frame
	private void Update () {
		// The press key joins the level id with x*1000 + y + z rounded, e.g. position (1, 2, 300)
		// gives suffix 1302; DoPress must build the same string.
		if(!PhotonNetwork.room.CustomProperties.ContainsKey("ButtonPressed" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt(_Transform.position.x * 1000f + _Transform.position.y + _Transform.position.z))){
			_Animation.CrossFade("idle", 0.2f);

			bool ShowButtonGuide = false;

			foreach(MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents){
				if(_PlayerComponents._PhotonView.isMine && Vector3.Distance(_PlayerComponents._Transform.position, _Transform.position) < 5f){
					ShowButtonGuide = true;
					_PlayerComponents._Player._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
					_PlayerComponents._Player._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = _Transform.position + Vector3.up * 6f;
					_PlayerComponents._Player._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);
					if(MyInputManager.Input_ConfirmDown[_PlayerComponents._Player.LocalPlayer]){
						_PhotonView.RPC("DoPress", PhotonTargets.MasterClient, _PlayerComponents._PhotonView.viewID);
					}
					// Only the first local player within 5 units gets the guide and can press.
					break;
				}
			}
		}
		else{
			_Animation.CrossFade("press", 0.2f);
		}
	}

	[PunRPC]
	private void DoPress(int PlayerID){
		(Instantiate(Resources.Load("Audio/Audio_ButtonPress"), _Transform.position, Quaternion.identity) as GameObject).GetComponent<AudioSource>().Play();

		// The sound plays on whichever client receives the call, but only the master client checks
		// and writes room state, and the key check ignores presses once the property is set.
		if(PhotonNetwork.isMasterClient){
			if(!PhotonNetwork.room.CustomProperties.ContainsKey("ButtonPressed" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt(_Transform.position.x * 1000f + _Transform.position.y + _Transform.position.z))){

				Hashtable TilesetSettingsHash = new Hashtable();
				TilesetSettingsHash.Add("ButtonPressed" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt(_Transform.position.x * 1000f + _Transform.position.y + _Transform.position.z), 0);
				PhotonNetwork.room.SetCustomProperties(TilesetSettingsHash);


				_LevelSettings.DontAutoSpawnEnemies = false;
				MainNetwork.Do_SpawnLevelEnemys = true;

				// Do Timed Challenge
				Hashtable _Settings = new Hashtable();
				// The challenge start is stored as whole seconds of network time, keyed by the
				// button's rounded z rather than its full position.
				_Settings.Add("TimedChallengeStart" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt(_Transform.position.z), (int)PhotonNetwork.time);
				PhotonNetwork.room.SetCustomProperties(_Settings);

				if(_LevelSettings.Event == "TimedChallenge"){
					foreach(GameObject _LevelObjs in LevelMaster.LevelObjects){
						if(_LevelObjs != null && _LevelObjs.name.ToLower().Contains("musicplayer")){
							// Picks the first music player within 5 units of z and clears its
							// track on all clients, including later joiners through buffering.
							if(Mathf.Abs(_LevelObjs.transform.position.z - _Transform.position.z) < 5f){
								_LevelObjs.GetComponent<PhotonView>().RPC("SetTrack", PhotonTargets.AllBuffered, string.Empty);
								break;
							}
						}
					}
				}
			}
		}
	}
}
