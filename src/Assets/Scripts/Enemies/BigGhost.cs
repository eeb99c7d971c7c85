using UnityEngine;

public class BigGhost : MonoBehaviour 
{


	//public vars - use these to edit the attributes of the object.
	//note that they aren't set in the script itself, but rather in the editor.
	public float MaxPosR;
	public float MaxPosL;
	public float FloorY;


	//component refs
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	public Animation _Animation;
	private Transform _Animation_Transform;
	public Renderer _Renderer;
	public ParticleSystemRenderer Trail_Renderer;
	public Transform MouthPivot;
	public AudioSource Audio_Projectile;
	public AudioSource Audio_Smash;
	public AudioSource Audio_Scream1;
	public AudioSource Audio_Scream2;


	//local vars
	private bool DoSound;
	private int AnimState = 0;
	private LevelSettings _LevelSettings;
	private int LastState = -1;
	private int State;
	private int Dir = 1;
	private float Speed;
	private RaycastHit hit;
	private float AttackTimer;
	private float SpawnGhostTimer = 1;
	private float State30AttackTimer;
	private float State30Time;
	


	//------------------
	//"Start()" is done just once as the game/level starts (after "Awake()").
	private void Start () 
	{
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars; //this script will handle all the networking/enemy-vars for us
		_EnemyVars.HP = 3500;
		_EnemyVars.HPMax = _EnemyVars.HP;
		_EnemyVars._Renderer = new Renderer[]{_Renderer}; //you need to tell us what spr_enemy renderer so we can make it flash red and so we can have unique colorings etc
		_EnemyVars.DeathSoundPitch = 0.2f;
		_EnemyVars.IsBoss = true;
		_EnemyVars.BossName = "The Null Slug";
		_EnemyVars.BombsInstakill = false; //bombs won't instantly kill
		  
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		LevelMaster.LevelObjects.Add(gameObject); //important to just add this here so that at spooky levels the phone blocks dissapear when the boss that spawned them dies :)
		
		//get the mouth set up
		_Renderer.material.SetVector("_Position", new Vector4(0, 0, -1.01f, 0));
		MouthPivot.GetComponent<Renderer>().enabled = false;

		//get your range based on the level
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[(Mathf.RoundToInt(_Transform.position.z/100) * 100)];
		
		//get anims ready..
		_Animation["anim1"].speed = 4;
		_Animation["anim2"].speed = 6;
		_Animation["anim3"].speed = 7;
		_Animation["AttackA"].speed = 1.1f;


		int RaycastOffset = 0;
		while(Physics.Raycast(_Transform.position + Vector3.up + (Vector3.right * RaycastOffset), Vector3.down, out hit, 2, LayerMask.GetMask("Default")))
		{
			RaycastOffset += 1;
		}
		MaxPosR = _Transform.position.x + RaycastOffset;

		RaycastOffset = 0;
		while(Physics.Raycast(_Transform.position + Vector3.up + (Vector3.right * RaycastOffset), Vector3.down, out hit, 2, LayerMask.GetMask("Default")))
		{
			RaycastOffset += -1;
		}
		MaxPosL = _Transform.position.x + RaycastOffset;

		if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1, LayerMask.GetMask("Default")))
		{
			FloorY = hit.point.y;
		}

		SpawnGhostTimer = 9;
		State = 0;
		AttackTimer = 6;

		if (_EnemyVars.IsBossAsGlitchedVariant == true) 
		{
			AttackTimer = 1;
		}

	}
	


	//------------------
	//"Update()" is done frequently for the active client that's hosting this game object.
	private void Update () 
	{ 
		if (_PhotonView.isMine == true && _EnemyVars.IsActive == true) //this is important because "Update()" will still happen for all players if we don't stop it, so we need to make sure it's only running for the client/person who created it
		{
			//spawn dash ghosts
			SpawnGhostTimer -= Time.deltaTime;
			if (SpawnGhostTimer <= 0) 
			{
				SpawnGhostTimer = _LevelSettings.EnemyCount * 2;
				System.Collections.Generic.List<object> dataToSendWithPacket_6 = new System.Collections.Generic.List<object>();dataToSendWithPacket_6.Add("SpawnDelay:1.5");dataToSendWithPacket_6.Add("IsExtraSpawn");PhotonNetwork.InstantiateSceneObject("DashGhost2", new Vector3(Mathf.Lerp(MaxPosL, MaxPosR, Random.Range(0.25f, 0.75f)), FloorY + Random.Range(6.0f, 14.0f), _Transform.position.z), Quaternion.identity, 0, dataToSendWithPacket_6.ToArray());
				if (Random.value <= 0.25f) 
				{
					System.Collections.Generic.List<object> dataToSendWithPacket_7 = new System.Collections.Generic.List<object>();dataToSendWithPacket_7.Add("SpawnDelay:1.5");dataToSendWithPacket_7.Add("IsExtraSpawn");PhotonNetwork.InstantiateSceneObject("DashGhost2", new Vector3(Mathf.Lerp(MaxPosL, MaxPosR, Random.Range(0.25f, 0.75f)), FloorY + Random.Range(6.0f, 14.0f), _Transform.position.z), Quaternion.identity, 0, dataToSendWithPacket_7.ToArray());
				}
			}

			//idle state - then an even chance of sweeping side to side (state 10),
			//a top-down smash (state 20) or a 360 projectile attack (state 30)
			if (State == 0) 
			{
				AnimState = 0;
				DoSound = true;

				Speed = Mathf.Clamp(Speed + (2.5f * Dir * Time.deltaTime), -1.0f, 1.0f);
				_Transform.position += (Vector3.up * 10 * Speed * Time.deltaTime);

				if (_Transform.position.y > FloorY + 7) 
				{
					Dir = -1;
				} 
				else if (_Transform.position.y < FloorY + 2) 
				{
					Dir = 1;
				}

				//pick an attack after idling
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) 
				{
					Speed = 0;

					//don't pick the same attack twice
					bool NoRandomDupe = false;
					while(NoRandomDupe == false)
					{
						float Rnd = Random.value;
						
						if (Rnd <= (0.33f))
						{
							State = 10;
							AttackTimer = 8;
						}
						
						else if (Rnd <= (0.66f))
						{
							State = 20;
							AttackTimer = 1.0f + Random.Range(1.0f, 2.0f);
						}
						else
						{
							State = 30;
							AttackTimer = 8 + Random.Range(0.0f, 5.0f);
						}

						if (State != LastState) 
						{
							NoRandomDupe = true;
						}

					}
				}


			}

			///
			if (State == 10)		//sweep side to side
			{
				AnimState = 1;
				LastState = State;

				if (DoSound == true) 
				{
					DoSound = false;
					_PhotonView.RPC("DoPlaySound", PhotonTargets.All, 1);
				}

				AttackTimer -= Time.deltaTime;
				if (_Transform.position.x > MaxPosR || _Transform.position.x < MaxPosL) 
				{
					if (AttackTimer <= 0) 
					{
						//go back to idle after as long as your attack timer allows as long as you've reached the end of the level
						GoIdle();
					}
				}

				Speed = Mathf.Clamp(Speed + (1.3f * Dir * Time.deltaTime), -1.0f, 1.0f);
				_Transform.position += (Vector3.right * 36 * Speed * Time.deltaTime);

				if (_Transform.position.x > MaxPosR) 
				{
					Dir = -1;
				} 
				else if (_Transform.position.x < MaxPosL) 
				{
					Dir = 1;
				}
				_Transform.position = new Vector3(_Transform.position.x, 
				                                  Mathf.Lerp(_Transform.position.y, 
				                                             (FloorY - 10) + ((0.5f + Mathf.PingPong(Time.time * 2, 1)) * 12), 
				                                             10 * Time.deltaTime), 
				                                  _Transform.position.z);
			}

			///
			if (State == 20)		//smash to top down attack
			{
				AnimState = 2;
				LastState = State;

				if (DoSound == true) 
				{
					DoSound = false;
					_PhotonView.RPC("DoPlaySound", PhotonTargets.All, 2);
				}
				
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) 
				{
					//go on to the smash once the attack timer runs out
					AttackTimer = 2;
					State = 21;
					DoSound = true;
				}


				//go toward player
				if (Mathf.Abs(_EnemyVars.FocusedPlayer.position.x - _Transform.position.x) > 2) 
				{
					if (_EnemyVars.FocusedPlayer.position.x > _Transform.position.x) 
					{
						_Transform.position += Vector3.right * 15 * Time.deltaTime;
					}
					else 
					{
						_Transform.position -= Vector3.right * 15 * Time.deltaTime;
					}
				}

				_Transform.position = new Vector3(_Transform.position.x, 
				                                  Mathf.Lerp(_Transform.position.y, 
				                                             	FloorY + 15 + Mathf.PingPong(Time.time * 2, 1), 
				                                             	10 * Time.deltaTime), 
				                                  _Transform.position.z);

      
			}

			if (State == 21)		//smash to top down attack - smash down
			{
				AnimState = 3;

				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) 
				{
					//go back to idle once the attack timer runs out
					GoIdle();
				}

				if (DoSound == true && AttackTimer <= 1.1f) 
				{
					DoSound = false;
					_PhotonView.RPC("DoPlaySound", PhotonTargets.All, 0);
				}

				_Transform.position -= (Vector3.up * 23 * Time.deltaTime);
				
				//hit ground
				if (_Transform.position.y <= FloorY) 
				{
					_Transform.position = new Vector3(_Transform.position.x, FloorY, _Transform.position.z);
				}

			}
			
			///
			if (State == 30)		//360 attack
			{
				AnimState = 1;
				LastState = State;

				_Transform.position -= ((_Transform.position 
				                         - new Vector3(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f), 
				              				       FloorY + (Mathf.Abs(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f) - MaxPosR)), 
				                                       _Transform.position.z)).normalized 
				        * 20 * Time.deltaTime);

				//close in
				if (Vector3.Distance(_Transform.position, 
				                    (new Vector3(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f), 
				                                 FloorY + (Mathf.Abs(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f) - MaxPosR)), 
				                                 _Transform.position.z))) <= 1) 
				{
					State = 31;
					State30Time = Time.time;
					State30AttackTimer = (0.3f);
				}
			}

			///
			if (State == 31)		//360 attack
			{
				AnimState = 4;

				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) 
				{
					//go back to idle once the attack timer runs out
					GoIdle();
				}

				//stay central and spin
				_Transform.position = Vector3.Lerp(_Transform.position,
				                                   (new Vector3(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f), FloorY, _Transform.position.z)) + 
				                                   Quaternion.Euler(0.0f, 0.0f, 180 * Mathf.PingPong((Time.time - State30Time) * 0.4f + 0.5f, 1)) * Vector3.right * Mathf.Abs(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f) - MaxPosR),
				                                   (5 * Time.deltaTime));


				//attack loop
				State30AttackTimer -= Time.deltaTime;
				if (State30AttackTimer <= 0) 
				{
					State30AttackTimer = (0.25f);
					
					//35% chance of staying simpler for a bit longer
					if (Random.value <= 0.35f) 
					{
						State30AttackTimer = (0.65f);
					}
					
					if (_EnemyVars.IsBossAsGlitchedVariant == true) 
					{
						State30AttackTimer = (0.5f);
						
						//35% chance of staying simpler for a bit longer
						if (Random.value <= 0.35f) 
						{
							State30AttackTimer = (1.0f);
						}
					}

					//spawn a projectile that aims toward a random point near the middle of the level
					_PhotonView.RPC("DoAttack1", PhotonTargets.All, 
					                MouthPivot.position, 
					                -(_Transform.position - new Vector3(Mathf.Lerp(MaxPosL, MaxPosR, 0.5f) + Random.Range(-6.0f, 6.0f), FloorY + 1, _Transform.position.z)), 
					                Mathf.RoundToInt(Time.time * 1000));
				}
			}


		}



		Trail_Renderer.material.color = _Renderer.material.color; //adjust Trail-color to match enemy spr color

		if (AnimState == 0)
		{
			_Animation["anim1"].speed = 4;
			_Animation.CrossFade("anim1", 0.30f);
		}

		
		if (AnimState == 1)
		{
			_Animation["anim1"].speed = 7;
			_Animation.CrossFade("anim1", 0.30f);
		}
		else
		{
			if (Audio_Scream1.isPlaying == true) 
			{
				Audio_Scream1.Stop();
			}
		}

		if(AnimState == 2)
		{
			_Animation.CrossFade("anim3", 0.30f);
		}
		else
		{
			if (Audio_Scream2.isPlaying == true) 
			{
				Audio_Scream2.Stop();
			}
		}

		if(AnimState == 3)
		{
			_Animation.CrossFade("AttackA", 0.20f);
		}
		
		if(AnimState == 4)
		{
			_Animation.CrossFade("anim2", 0.30f);
		}


	}



	//------------------
	//"GoIdle()" Go back to everyday state.
	private void GoIdle()
	{
		State = 0;
		AttackTimer = Random.Range(2.0f, 4.0f);
		Speed = 0;
	}


	//------------------
	//"DoAttack1() is a way for the active client to tell other clients what's going on - in most cases you should pair one of these with a public variable or any other thing that needs "@PunRPC" to come before it.
	[PunRPC] //remote procedure call - a way of getting every client to run a script at the same time
	void DoAttack1(Vector3 start, Vector3 dir, int rnd)
	{
		//sound
		Audio_Projectile.pitch = Random.Range(0.7f,1.3f);
		Audio_Projectile.Play();
		
		//spawn proj
		Random.InitState(rnd); //force the rnd to happen symetrically between all players regardless of ping
		GameObject spawnedProj = ((GameObject)Object.Instantiate(Resources.Load("NewProjectile"), start + (new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0).normalized * 0.5f), Quaternion.identity));
		NewProjectile _NewProjectile = spawnedProj.GetComponent<NewProjectile>();
		_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f); //projectile same color shade of enemy
		_NewProjectile.Dir = dir.normalized;
		_NewProjectile.Speed = Random.Range(4.0f, 8.0f) * 2.5f;
		_NewProjectile.Gravity = 0;
		_NewProjectile.GravitySpeed = 0;
		_NewProjectile.Size = Random.Range(1.75f, 2.5f);
		_NewProjectile.GrowSpeed = 17.0f;
		_NewProjectile.RotateSpeed = Random.Range(-120.0f, 120.0f);
		_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigGhostProjectileParticles");
		
		
		Random.InitState(Mathf.RoundToInt(Time.time * 1000)); //unresync the rnd else each bullet will go same way
	}

	[PunRPC] //remote procedure call - a way of getting every client to run a script at the same time
	void DoPlaySound(int type)
	{
		if (type == 0) 
		{
			//sound
			Audio_Smash.pitch = 1;
			Audio_Smash.Play();
		}
		
		if (type == 1) 
		{
			//sound
			Audio_Scream1.pitch = 1;
			Audio_Scream1.Play();
		}
		
		if (type == 2) 
		{
			//sound
			Audio_Scream2.pitch = 1;
			Audio_Scream2.Play();
		}

	}




	//------------------
	//"OnPhotonSerializeView()" is where all network-info is sent between clients, and you should send ALL needed vars/info.
	//if you don't, other people won't see what you see, they will be out of sync.
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null) 
		{ 
			if (stream.isWriting == true) //is writing = we're sending info/the active client
			{
				//stuff to send..
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(Dir);
				stream.SendNext(State);
				stream.SendNext(AttackTimer);
				stream.SendNext(_EnemyVars.HP);
				
			}
			else //if it's zero or false, it means we're reading the info and NOT writing it
			{
				//..receive that stuff, here.
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				Dir = (int)stream.ReceiveNext();
				State = (int)stream.ReceiveNext();
				AttackTimer = (float)stream.ReceiveNext();
				_EnemyVars.HP = ((float)stream.ReceiveNext());
			}
		}
	}





	//------------------
	//"OnDestroy() is done when the object is destroyed (as suggested by the name).
	private void OnDestroy()
	{
	}
	
}
