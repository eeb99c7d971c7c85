/*
 * Turns a ground enemy into a spawner that, on its owning client, network-instantiates beetles
 * while fewer than 5 of its spawns are alive and fewer than 10 have been made in total. Update
 * drives a timer cycle and sets AnimState. Position, AnimState, EnemiesSpawned and HP reach other
 * clients through OnPhotonSerializeView, and the spawn sound goes out through an RPC.
 */
using UnityEngine;
using System.Collections.Generic;

public class BugSpawner : MonoBehaviour
{
	PhotonView _PhotonView;
	EnemyVars _EnemyVars;
	Transform _Transform;
	
	public Renderer _Renderer;
	public Animation _Animation;

	public Transform SpawnPoint;
	public AudioSource Audio_Spawn;

	LevelSettings _LevelSettings;
	

	int AnimState;
	
	float Timer;
	int EnemiesSpawned;

	bool DoAudio_Spawn = true;

	List<GameObject> SpawnedList = new List<GameObject>();
	
	void Start()
	{
		//Setup enemy vars
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 20;
		_EnemyVars._Renderer = new Renderer[]{ _Renderer };
		_EnemyVars.DeathSoundPitch = 1.32f;

		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		// Looks up level settings by z rounded to the nearest 100; for example, z 260 gives key
		// 300.
		_LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100] as LevelSettings;


		_Animation["idle"].speed = 2;
		// Starts the idle clip at a random phase.
		_Animation["idle"].normalizedTime = UnityEngine.Random.value;

		_Animation["spawn"].speed = 2f;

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
					// Steps back so the element shifted into slot i is checked too; destroyed
					// objects compare equal to null.
					i --;
				}
			}
			
			AnimState = 0;
			
			Timer -= Time.deltaTime;

			// Below both caps, one cycle runs past zero: at 0 the spawn animation, at -0.4 the
			// sound once, and at -0.8 the beetle and a new 4.2 to 8.4 s wait.
			if(SpawnedList.Count < 5 && EnemiesSpawned < 10)
			{
				if(Timer <= 0)
				{
					AnimState = 1;
				}

				if(Timer <= -0.4f)
				{
					if(DoAudio_Spawn)
					{
						DoAudio_Spawn = false;
						_PhotonView.RPC("DoAudio", PhotonTargets.All, 0);
					}
				}
				else
				{
					// Re-arms the sound for the next cycle while Timer is above -0.4.
					DoAudio_Spawn = true;
				}

				if(Timer <= -0.8f)
				{
					Timer = UnityEngine.Random.Range(3f, 6f) * 1.4f;

					// Instantiation data handed to the beetle: a BugSpawner tag, IsExtraSpawn and
					// this spawner's modifier flags.
					List<string> Data = new List<string>();
					Data.Add("BugSpawner:0");
					Data.Add("IsExtraSpawn");

					if(_EnemyVars.StrongerEnemy)
					{
						Data.Add("StrongerEnemy");
					}

					if(_EnemyVars.PloppingEnemy)
					{
						Data.Add("PloppingEnemy");
					}

					// 90% LittleBeetle, 10% LittleBeetle2.
					if(UnityEngine.Random.value <= 0.9f)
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
			else
			{
				// At a cap the timer is held at 2, so once a slot frees the next spawn animation
				// starts 2 s later.
				Timer = 2;
			}
		}
		
		//On every client for animation
		if(AnimState == 0)
		{
			_Animation.CrossFade("idle", 1.2f);
		}
		if(AnimState == 1)
		{
			_Animation.CrossFade("spawn", 0.3f);
		}
	}

	[PunRPC]
	void DoAudio(int audio)
	{
		if(audio == 0) Audio_Spawn.Play();
	}

	
	/// <summary>
	/// Order must match on both sides: position, AnimState, EnemiesSpawned, HP.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(_Transform != null)
		{
			if(stream.isWriting)
			{
				//Send our info to the server/other players
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(EnemiesSpawned);
				stream.SendNext(_EnemyVars.HP);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				EnemiesSpawned = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
