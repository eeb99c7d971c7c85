/*
 * Runs a three-armed spawner whose owning client picks an arm every 2 to 6 s while fewer than 10
 * spawns are alive and fewer than 20 have been made, then sends DoSpawn to all clients. Each
 * client animates that arm and plays the sound. After 0.3 s, the master client
 * network-instantiates a beetle at the arm's first child. Position, EnemiesSpawned and HP are
 * synced through OnPhotonSerializeView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BugSpawnerBig : MonoBehaviour
{
	PhotonView _PhotonView;
	EnemyVars _EnemyVars;
	Transform _Transform;
	
	public Renderer _Renderer;
	public Animation _Animation;

	public Transform Spawn1;
	public Transform Spawn2;
	public Transform Spawn3;
	/// <summary>
	/// The arm used last; it is 0 before the first spawn, so any arm may come first.
	/// </summary>
	int LastSpawn;
	
	public AudioSource Audio_Spawn;

	LevelSettings _LevelSettings;
	

	int AnimState;
	
	float Timer;
	int EnemiesSpawned;

	List<GameObject> SpawnedList = new List<GameObject>();
	
	void Start()
	{
		//Setup enemy vars
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 20;
		_EnemyVars._Renderer = new Renderer[]{ _Renderer };
		_EnemyVars.DeathSoundPitch = 0.83f;

		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		// Level settings keyed by z rounded to the nearest 100.
		_LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100] as LevelSettings;


		_Animation["idle"].speed = 3;
		_Animation["idle"].normalizedTime = UnityEngine.Random.value;

		_Animation["spawn1"].speed = 4f;
		// Each spawn clip animates only its own arm, so it can blend over idle.
		_Animation["spawn1"].AddMixingTransform(Spawn1);
		_Animation["spawn2"].speed = 4f;
		_Animation["spawn2"].AddMixingTransform(Spawn2);
		_Animation["spawn3"].speed = 4f;
		_Animation["spawn3"].AddMixingTransform(Spawn3);
		_Animation.CrossFade("idle", 1f);


		Timer = UnityEngine.Random.Range(3f, 6f);

		RaycastHit hit;
		if(Physics.Raycast(_Transform.position, -Vector3.up, out hit, 2, LayerMask.GetMask("Default")))
		{
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.25f, _Transform.position.z);
		}
	}
	
	void Update()
	{
		if(_PhotonView.isMine && _EnemyVars.IsActive)
		{
			//Purge deleted enemies from the list
			for(int i = 0; i < SpawnedList.Count; i ++)
			{
				if(SpawnedList[i] == null)
				{
					SpawnedList.RemoveAt(i);
					// Steps back so the element shifted into slot i is checked too.
					i --;
				}
			}

			Timer -= Time.deltaTime;

			if(SpawnedList.Count < 10 && EnemiesSpawned < 20)
			{
				if(Timer <= 0)
				{
					Timer = (UnityEngine.Random.Range(1f, 3f)) * 2f;

					int Spawn = 0;

					// Random.Range with ints excludes 4, giving 1 to 3; it repeats until the arm
					// differs from the last one.
					while(Spawn == 0 || Spawn == LastSpawn)
					{
						Spawn = UnityEngine.Random.Range(1, 4);
					}

					_PhotonView.RPC("DoSpawn", PhotonTargets.All, Spawn);

					LastSpawn = Spawn;
				}
			}
			else
			{
				// At a cap the timer is held at 2, so spawning resumes 2 s after a slot frees.
				Timer = 2;
			}
		}
	}

	[PunRPC]
	IEnumerator DoSpawn(int spawn)
	{
		// Blends the arm clip toward weight 8 over 0.3 s, the same time the method waits before
		// spawning.
		_Animation.Blend("spawn" + spawn, 8, 0.3f);
		
		Audio_Spawn.Play();
		
		yield return new WaitForSeconds(0.3f);

		// Only the master client creates the beetle, so one beetle appears even though every
		// client runs this RPC.
		if(PhotonNetwork.isMasterClient)
		{
			List<string> Data = new List<string>();

			Data.Add("IsExtraSpawn");
			
			Transform SpawnPoint = null;

			if(spawn == 1)
			{
				// The tag's number differs per arm: -80, 0 and 80 for arms 1 to 3.
				Data.Add("BugSpawner:-80");
				SpawnPoint = Spawn1.GetChild(0);
			}
			
			if(spawn == 2)
			{
				Data.Add("BugSpawner:0");
				SpawnPoint = Spawn2.GetChild(0);
			}
			
			if(spawn == 3)
			{
				Data.Add("BugSpawner:80");
				SpawnPoint = Spawn3.GetChild(0);
			}

			if(_EnemyVars.StrongerEnemy)
			{
				Data.Add("StrongerEnemy");
			}

			// 70% LittleBeetle, 30% LittleBeetle2.
			if(UnityEngine.Random.value <= 0.7f)
			{
				GameObject Obj = PhotonNetwork.InstantiateSceneObject("LittleBeetle", SpawnPoint.position, Quaternion.identity, 0, Data.ToArray()) as GameObject;
				SpawnedList.Add(Obj);
			}
			else
			{
				GameObject Obj = PhotonNetwork.InstantiateSceneObject("LittleBeetle2", SpawnPoint.position, Quaternion.identity, 0, Data.ToArray()) as GameObject;
				SpawnedList.Add(Obj);
			}

			EnemiesSpawned ++;
		}
	}
	
	/// <summary>
	/// Order must match on both sides: position, EnemiesSpawned, HP.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(_Transform != null)
		{
			if(stream.isWriting)
			{
				//Send our info to the server/other players
				stream.SendNext(_Transform.position);
				stream.SendNext(EnemiesSpawned);
				stream.SendNext(_EnemyVars.HP);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				EnemiesSpawned = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
