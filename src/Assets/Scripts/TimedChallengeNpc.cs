/*
 * Runs a timed fight near an NPC, using room custom properties keyed by level ID and rounded z as
 * the start and end flags. Once started, the timer counts down from 60 and is streamed to other
 * clients. The master client clears leftover enemies when time runs out. When no enemies remain,
 * the master sets the end flag and picks a reward tier from the time left. The tier reaches every
 * client, including late joiners, as a buffered text state shown through NpcNew.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimedChallengeNpc : MonoBehaviour {
	
	private PhotonView _PhotonView;
	private Transform _Transform;
	private NpcNew _Npc;
	
	public Renderer _Renderer;
	public Animation _Animation;
	public Transform _TextMesh_Transform;
	private TextMesh _TextMesh;
	
	private int AnimState;//0 - Idle, 1 - Talk
	
	private LevelSettings _LevelSettings;
	
	private float timer;
	/// <summary>
	/// Counts down on the master from 1 once the challenge starts, so the end cannot be declared
	/// within about the first second.
	/// </summary>
	private float SetDelay = 1;
	private int FinishTextState;
	/// <summary>
	/// Seconds left. It is frozen once the end flag exists, so its final value decides the reward
	/// tier.
	/// </summary>
	private float Timer = 60;
	// Use this for initialization
	void Start () {
		_Transform = transform;
		
		_Animation["idle"].speed = 4f;
		_Animation["talk"].speed = 7f;
		
		_Npc = GetComponent<NpcNew> ();
		_PhotonView = GetComponent<PhotonView> ();
		
		_TextMesh = _TextMesh_Transform.GetComponent<TextMesh>();
		
		// Level settings are keyed by z rounded to the nearest 100: z = 347 gives 3.47, which
		// rounds to 3 and yields key 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[(int)(Mathf.RoundToInt(transform.position.z / 100) * 100)];
		
		RaycastHit hit;
		// Snaps the NPC down onto ground found within 1 unit below it.
		if(Physics.Raycast(_Transform.position, Vector3.down, out hit, 1, LayerMask.GetMask(new string[] {"Default"})))
		{
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(PhotonNetwork.room.CustomProperties.ContainsKey("TimedChallengeStart" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString()))
		{
			if(!PhotonNetwork.room.CustomProperties.ContainsKey("TimedChallengeEnd" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString()))
			{
				if(!MainNetwork.GamePaused)Timer -= Time.deltaTime;
				if(Timer <= 0) Timer = 0;
			}
			_TextMesh.text = Mathf.Floor(Timer).ToString();
			_TextMesh_Transform.localScale = Vector3.one;
			_Npc.TextState = 1;
			
			if(PhotonNetwork.isMasterClient){
				//Destroy enemies left
				if(Timer <= 0 && _LevelSettings.EnemyCount > 0){
					//Destroy all these enemies
					foreach(GameObject obj in LevelMaster.LevelObjects)
					{
						if(obj == null) continue;
						else if(obj.GetComponent<EnemyVars>())
						{
							if(Mathf.Abs(obj.transform.position.z - _Transform.position.z) < 5)
							{	
								PhotonNetwork.Destroy(obj);
							}
						}
					}
				}
				
				//Spawning rewards
				SetDelay -= Time.deltaTime;
				if(_LevelSettings.EnemyCount <= 0 && (SetDelay <= 0))
				{
					// The end-flag check makes the reward spawn only once, even though this block
					// runs every frame after the enemies are gone.
					if(!PhotonNetwork.room.CustomProperties.ContainsKey("TimedChallengeEnd" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString()))
					{
						ExitGames.Client.Photon.Hashtable _Hash = new ExitGames.Client.Photon.Hashtable();
						// The end flag stores the network time as an int, and SpawnRewards casts
						// it back to int.
						_Hash.Add("TimedChallengeEnd" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString(), (int)PhotonNetwork.time);
						PhotonNetwork.room.SetCustomProperties(_Hash);
					
						SpawnRewards();
					}
				}
			}
			
			if(PhotonNetwork.room.CustomProperties.ContainsKey("TimedChallengeEnd" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString()))
			{
				_TextMesh.text = Mathf.Floor(Timer).ToString();
				_TextMesh_Transform.localScale = Vector3.one;
				// Shows the tier message set by SetTextState. Before that RPC arrives,
				// FinishTextState is 0.
				_Npc.TextState = FinishTextState;
			}
		}
		else
		{
			_TextMesh_Transform.localScale = Vector3.zero;
			_Npc.TextState = 0;
		}
		
		if(_Npc.DoNextMsg)
		{
			_Npc.DoNextMsg = false;
			// Each new message plays the talk animation for one second.
			timer = 1;
		}
		
		if(timer > 0)
		{
			AnimState = 1;
			timer -= Time.deltaTime;
		}
		else
		{
			AnimState = 0;
		}
		

		if(AnimState == 0) _Animation.CrossFade("idle", 0.5f);
		if(AnimState == 1) _Animation.CrossFade("talk", 0.2f);
	}
	
	void SpawnRewards()
	{
		Vector2 Pos = new Vector2(9999, 9999);
		foreach(Vector2 _Pos in _LevelSettings.EnemySpawnPoints)
		{
			if(Vector2.Distance(_Transform.position, _Pos) < Vector2.Distance(_Transform.position, Pos))
			{
				Pos = _Pos;
			}
		}
		
		
		int _StartTime = (int)PhotonNetwork.room.CustomProperties["TimedChallengeStart" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString()];
		int _EndTime = (int)PhotonNetwork.room.CustomProperties["TimedChallengeEnd" + LevelMaster.Level_ID.ToString() + "_" + Mathf.RoundToInt(_Transform.position.z).ToString()];
				
		List<object> _Vars = new List<object>();
		// The tier comes from the time left: 25 s gives the medium chest and text state 3, while
		// 0.5 s gives no chest and state 5. Larger chests spawn farther left.
		if(Timer >= 30)
		{
			PhotonNetwork.InstantiateSceneObject("ChestLarge", _Transform.position - Vector3.right * 11 + Vector3.up * 0.5f, Quaternion.identity, 0, _Vars.ToArray());
			// AllBuffered replays the state to players who join later, so they show the same
			// finish message.
			_PhotonView.RPC("SetTextState", PhotonTargets.AllBuffered, new object[]{2});
		}
		else if(Timer >= 20)
		{
			PhotonNetwork.InstantiateSceneObject("ChestMedium", _Transform.position - Vector3.right * 8 + Vector3.up * 0.5f, Quaternion.identity, 0, _Vars.ToArray());
			_PhotonView.RPC("SetTextState", PhotonTargets.AllBuffered, new object[]{3});
		}
		else if(Timer >= 1)
		{
			PhotonNetwork.InstantiateSceneObject("ChestSmall", _Transform.position - Vector3.right * 6 + Vector3.up * 0.5f, Quaternion.identity, 0, _Vars.ToArray());
			_PhotonView.RPC("SetTextState", PhotonTargets.AllBuffered, new object[]{4});
		}
		else
		{
			_PhotonView.RPC("SetTextState", PhotonTargets.AllBuffered, new object[]{5});
		}
		
		//Trigger Teamwork needed Challenge
		if(Timer >= 45)
		{
			_PhotonView.RPC("TeamworkNeededChallenge", PhotonTargets.All);
		}
	}
	
	[PunRPC] void TeamworkNeededChallenge()
	{
		MainNetwork._ChallengesManager.DoUnlock("Teamwork Needed!");
	}
	
	[PunRPC] void SetTextState(int State)
	{
	   FinishTextState = State;
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(_Transform != null) 
		{
			if (stream.isWriting)
			{
				stream.SendNext(Timer);
			}
			else
			{
				Timer = (float) stream.ReceiveNext();
			}
		}
	}
}
