/*
 * Runs the boss fight for one dragon: the client that owns its PhotonView runs a state machine in
 * LateUpdate. After a random idle pause it picks bite, slam, laser or a two-dive attack, and each
 * state writes an AnimState code. The animation, sound, laser and lava-fade code below that runs
 * on every client and reads only AnimState and position, which OnPhotonSerializeView sends to the
 * other clients along with XSide and HP. Dive projectiles are spawned through an RPC that carries
 * a random seed, so each client builds the same volley.
 */
using UnityEngine;

public class Dragon : MonoBehaviour
{		
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	public Animation _Animation;
	private Transform _Animation_Transform;
	public Renderer _Renderer;
	public Renderer _LavaFade;
	public Transform RootJoint;
	public Transform MouthPivot;
	public GameObject Laser_GameObject;
	private Renderer Laser_Renderer;
	public AudioSource Audio_Bite;
	private bool DoAudioBite;
	public AudioSource Audio_Laser;
	private bool DoAudioLaser;
	public AudioSource Audio_Slam;
	private bool DoAudioSlam;
	public AudioSource Audio_DiveAttack;
	private bool DoAudioDiveAttack;
	
	private LevelSettings _LevelSettings;
	
	/// <summary>
	/// Numeric animation code read by the animation block: 0, 100, 200, 300 and 400 pick the attack
	/// clips, 1000 dives under, 1001 rises and 1100 hides the model. The owner sets it from State,
	/// and remote clients receive it from the stream.
	/// </summary>
	private int AnimState;
	private int State;
	//0 = idle
	//100 = bite - bites at players that are not in cover
	//200 = slam - slams and spawns an invulnerable laser platform
	//300 = dive attack - dives into the lava two times and shoot projectiles upwards
	//301 = dive attack - select pos
	//302 = dive attack - dive into lava
	//1000 = dive attack - dive under lava
	//1001 = dive attack - up from lava
	//1100 = dive attack - hidden under lava
	//400 = laser - shoot a big laser in the middle
	
	private float IdleTimer;
	private float Timer;
	/// <summary>
	/// A value of 1 parks the dragon at PosRight and any other value parks it at PosLeft; it is
	/// re-rolled at the end of each dive attack.
	/// </summary>
	public  int XSide = 1;
	private Transform Bite_ToAttack;
	
	private Vector3 PosLeft = Vector3.zero;
	private Vector3 PosRight = Vector3.zero;
	
	private float DiveAttack_PosTimer;
	private int DiveAttack_Count;
	private Vector3 DiveAttack_Pos = Vector3.zero;
	private bool DoDiveAttack;
	
	/// <summary>
	/// Seconds since the last dive attack ended, or since spawn; once it reaches 20, the next
	/// choice in idle is forced to be a dive attack.
	/// </summary>
	private float DoDiveAttackAgainTimer;

	void Start(){	
		_EnemyVars = (EnemyVars)gameObject.AddComponent(typeof(EnemyVars));
		_EnemyVars.HP = 1900;
		_EnemyVars.HPMax = _EnemyVars.HP;
		_EnemyVars._Renderer = new Renderer[]{_Renderer};
		_EnemyVars.DeathSoundPitch = 0.3f;
		_EnemyVars.IsBoss = true;
		_EnemyVars.BossName = "Function Dragon";
		_EnemyVars.BombsInstakill = false;
		_EnemyVars.FocusPlayerTimerScale = 0.15f;
		
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		
		_Renderer.material.SetVector("_Position",new Vector4(0,0,-1.01f,0));
		
		// Level settings are keyed by z rounded to the nearest hundred, e.g. z = 349 gives 3.49,
		// rounds to 3, and looks up key 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt(_Transform.position.z/100) * 100 ];
		
		Laser_Renderer = Laser_GameObject.GetComponent<Renderer>();
		
		_Animation["idle"].speed = 3;
		_Animation["bite"].speed = 1.85f;
		_Animation["slam"].speed = 2.5f;
		_Animation["diveUnder"].speed = 2.5f;
		_Animation["diveUp"].speed = 2.5f;
		_Animation["diveAttack"].speed = 3;
		_Animation["laser"].speed = 1.9f;
		
		// Anchor points come from the level's "dragonleft" and "dragonright" entities, lowered by
		// 2.5 and moved to the level's z; if either is missing it stays at the origin.
		foreach(MyFunctions.Entity _Entity in _LevelSettings._LevelData._Entities){
			if(_Entity.type == "dragonleft"){
				PosLeft = new Vector3(_Entity.pos.x, _Entity.pos.y-2.5f, _LevelSettings.Zpos);
			}
			if(_Entity.type == "dragonright"){
				PosRight = new Vector3(_Entity.pos.x, _Entity.pos.y-2.5f, _LevelSettings.Zpos);
			}
		}
		
		_LavaFade.material.color = _LevelSettings.Lava_Blocks_Color;
		
		IdleTimer = 3;
		_Transform.position = PosRight;
		
		if(_EnemyVars.IsBossAsGlitchedVariant){
			IdleTimer = 1;
		}
	}
	
	void LateUpdate(){
		// Only the owner advances the state machine; other clients skip it and animate from the
		// synced AnimState and position.
		if(_PhotonView.isMine && _EnemyVars.IsActive){
			DoDiveAttackAgainTimer += Time.deltaTime;
			if(State == 0){//idle
				AnimState = 0;
				// When an attack has just handed back to idle, IdleTimer is already spent, so a
				// fresh pause of 0.5 to 2 s is drawn here before the countdown.
				if(IdleTimer <= 0){
					IdleTimer = Random.Range(0.5f, 2f);
				}
				
				if(XSide == 1){
					_Transform.position = Vector3.MoveTowards(_Transform.position, PosRight, 10f*Time.deltaTime);
				}else{
					_Transform.position = Vector3.MoveTowards(_Transform.position, PosLeft, 10f*Time.deltaTime);
				}
				
				IdleTimer -= Time.deltaTime;
				
				if(IdleTimer <= 0){
					float rnd = Random.value;
					float MaxDiveAttackAgainTime = 20;
					// With no forced dive, 88% of choices go to an attack: 40% bite, 35% slam, 25%
					// laser; the other 12%, or any choice after 20 s without a dive, starts a dive
					// attack.
					if(rnd <= 0.88f && DoDiveAttackAgainTimer < MaxDiveAttackAgainTime){
						rnd = Random.value;
						if(rnd < 0.4f){//bite
							State = 100;
							Timer = 1;
							Bite_ToAttack = _EnemyVars.FocusedPlayer;
						}else if(rnd < 0.75f){//slam
							State = 200;
							Timer = 2.7f;
						}else{//laser
							State = 400;
							Timer = 3.2f;
							// The glitched variant never enters the laser state; it drops back to
							// idle and draws a new pause on the next frame.
							if(_EnemyVars.IsBossAsGlitchedVariant){
								print("BJHNJHB");
								IdleTimer = 0;
								State = 0;
							}
						}
					}else{//dive attack
						State = 300;
						Timer = 1.5f;
						if(DoDiveAttackAgainTimer >= MaxDiveAttackAgainTime){
							print("DoDiveAttackAgainTimer");
						}
					}
				}
			}
			// The state blocks are separate ifs in ascending order, so a state set earlier in the
			// frame also runs its own block in the same frame.
			if(State == 100){//bite
				AnimState = 100;
				if(Bite_ToAttack == null){
					State = 0;
				}else{
					// For its 1 s, the bite drifts the dragon at 10 units/s toward the focused
					// player's x whenever the mouth is more than 2 units off; if that player is
					// gone it returns to idle at once.
					if(Bite_ToAttack.position.x < MouthPivot.position.x-2){
						_Transform.position += Vector3.left * 10f*Time.deltaTime;
					}
					if(Bite_ToAttack.position.x > MouthPivot.position.x+2){
						_Transform.position += Vector3.right * 10f*Time.deltaTime;
					}
				}
				
				Timer -= Time.deltaTime;
				
				if(Timer <= 0){
					State = 0;
				}
				
			}
			if(State == 200){//slam
				AnimState = 200;
				
				Timer -= Time.deltaTime;
				
				if(Timer <= 0){
					State = 0;
				}
			}
			if(State == 300){//dive attack
				AnimState = 1000;
				
				Timer -= Time.deltaTime;
				
				// After 1.5 s of the dive-under clip, the dragon hides and two dives are queued; a
				// zero PosTimer makes it pick a target spot on the first hidden frame.
				if(Timer <= 0){
					State = 301;
					Timer = 1;
					
					DiveAttack_PosTimer = 0;
					DiveAttack_Count = 2;
				}
			}
			if(State == 301){//dive attack select pos
				AnimState = 1100;//under map
				
				DiveAttack_PosTimer -= Time.deltaTime;
				// While hidden, it picks a new spot every 0.15 to 0.5 s at 10% to 90% of the way
				// from PosLeft to PosRight and slides there at 160 units/s.
				if(DiveAttack_PosTimer <= 0){
					DiveAttack_PosTimer = Random.Range(0.3f, 1f)*0.5f;
					DiveAttack_Pos = Vector3.Lerp(PosLeft, PosRight, Random.Range(0.1f,0.9f));
				}
				
				_Transform.position = Vector3.MoveTowards(_Transform.position, DiveAttack_Pos, 160f*Time.deltaTime);
				
				Timer -= Time.deltaTime;
				
				if(Timer <= 0){
					State = 302;
					Timer = 1.5f;
					DoDiveAttack = false;
				}
			}
			if(State == 302){//dive attack dive into lava
				AnimState = 300;
				Timer -= Time.deltaTime;
				
				// The volley is fired once per dive, 0.7 s into the 1.5 s clip, and Time.time in
				// milliseconds is passed as the shared seed.
				if(!DoDiveAttack && Timer <= 0.8f){
					DoDiveAttack = true;
					_PhotonView.RPC("DoDiveAttackProjectiles", PhotonTargets.All,MouthPivot.position, Mathf.RoundToInt(Time.time*1000));
				}
				
				if(Timer <= 0){
					State = 301;
					Timer = Random.Range(0.85f, 1.3f)*0.7f*0.5f;
					DiveAttack_PosTimer = 0;
					DiveAttack_Count--;
				}
				
				// This check runs after the decrement in the same frame. The first dive ends with
				// the count at 1 and goes back to hiding, and the second ends at 0 and goes
				// straight to 303, so the dragon dives exactly twice.
				if(DiveAttack_Count <= 0){
					State = 303;
					Timer = 1.5f;
					
					XSide = Random.value >= 0.5f ? 1 : -1;
				}
			}
			// State 303 moves the hidden dragon at 30 units/s to its newly chosen side. Only
			// within 2 units in x does it play diveUp for the 1.5 s timer, then it returns to idle
			// and restarts the 20 s dive clock.
			if(State == 303){//dive attack return to side
				float ResetPos_X = 0;
				if(XSide == 1){
					_Transform.position = Vector3.MoveTowards(_Transform.position, PosRight, 30f*Time.deltaTime);
					ResetPos_X = PosRight.x;
				}else{
					_Transform.position = Vector3.MoveTowards(_Transform.position, PosLeft, 30f*Time.deltaTime);
					ResetPos_X = PosLeft.x;
				}
				
				if(Mathf.Abs(_Transform.position.x - ResetPos_X) < 2){
					AnimState = 1001;
					
					Timer -= Time.deltaTime;
					if(Timer <= 0){
						State = 0;
						
						DoDiveAttackAgainTimer = 0;
					}
				}else{
					AnimState = 1100;
				}
			}
			if(State == 400){//laser
				AnimState = 400;
				
				Timer -= Time.deltaTime;
				
				if(Timer <= 0){
					State = 0;
				}
			}
		}
		
		//animations
		if(AnimState == 0){
			_Animation.CrossFade("idle", 0.3f);	
		}
		// Each sound flag is re-armed whenever AnimState is anything else, so a sound plays once
		// per entry into its clip, when normalizedTime passes the given fraction.
		if(AnimState == 100){
			_Animation.CrossFade("bite", 0.3f);	
			if(DoAudioBite && _Animation["bite"].normalizedTime >= 0.35f){
				DoAudioBite = false;
				Audio_Bite.Play();
			}
		}else{
			DoAudioBite = true;
		}
		if(AnimState == 200){
			_Animation.CrossFade("slam", 0.3f);
			if(DoAudioSlam && _Animation["slam"].normalizedTime >= 0.36f){
				DoAudioSlam = false;
				Audio_Slam.Play();
				Cam.Shake_Timer = 0.4f;
				Cam.Shake_Intensity = 0.2f;
			}
		}else{
			DoAudioSlam = true;
		}
		if(AnimState == 300){
			_Animation.CrossFade("diveAttack", 0.3f);
			if(DoAudioDiveAttack && _Animation["diveAttack"].normalizedTime >= 0.46f){
				DoAudioDiveAttack = false;
				Audio_DiveAttack.pitch = Random.Range(0.9f,1.1f);
				Audio_DiveAttack.Play();
			}
		}else{
			DoAudioDiveAttack = true;
		}
		if(AnimState == 400){
			_Animation.CrossFade("laser", 0.3f);
			// The beam is only shown between 24% and 74.5% of the laser clip and is hidden again
			// outside that window or in any other state.
			if(_Animation["laser"].normalizedTime >= 0.24f && _Animation["laser"].normalizedTime <= 0.745f){
				if(Laser_GameObject.activeSelf == false){Laser_GameObject.SetActive(true);}
				if(DoAudioLaser){
					DoAudioLaser = false;
					Audio_Laser.Play();
				}
				
				// PingPong(Time.time*20, 1) sweeps 0 to 1 and back every 0.1 s, so the beam width
				// pulses between 4 and 8 while its color flickers between white and the enemy's
				// default color.
				Laser_GameObject.transform.localScale = new Vector3(4 + Mathf.PingPong(Time.time*20,1)*4, 400,1);
				Laser_GameObject.transform.localPosition = new Vector3(0,197,0);
				
				// After the local position is set, the beam is pushed 2.5 units along world z.
				Laser_GameObject.transform.position = Laser_GameObject.transform.position + Vector3.forward*2.5f;
				
				Laser_Renderer.material.color = Color.Lerp(Color.white, _EnemyVars._Renderer_DefaultColor, Mathf.PingPong(Time.time*20,1));
			}else{
				if(Laser_GameObject.activeSelf){Laser_GameObject.SetActive(false);}
			}
		}else{
			if(Laser_GameObject.activeSelf){Laser_GameObject.SetActive(false);}
			DoAudioLaser = true;
		}
		//dive animations
		if(AnimState == 1000){
			_Animation.CrossFade("diveUnder", 0.3f);	
		}
		if(AnimState == 1001){
			_Animation.CrossFade("diveUp", 0.3f);	
		}
		if(AnimState == 1100){
			_Animation.CrossFade("nothing", 0.1f);	
		}
		// The lava fade follows the root joint's x, eases its y toward the dragon at rate 5, and
		// sits 20 units lower in z; while hidden it targets one unit below the dragon.
		if(AnimState < 1100){
			_LavaFade.transform.position = new Vector3(RootJoint.position.x, Mathf.Lerp(_LavaFade.transform.position.y, _Transform.position.y, 5*Time.deltaTime), _Transform.position.z - 20f);
		}else{
			_LavaFade.transform.position = new Vector3(RootJoint.position.x, Mathf.Lerp(_LavaFade.transform.position.y, _Transform.position.y - 1, 5*Time.deltaTime), _Transform.position.z - 20f);
		}
		
		//rotate dragon if on opposite side of screen
		if(_Transform.position.x > 0){
			_Animation_Transform.localEulerAngles = Vector3.zero;
			// When the dragon is mirrored to the left half, the z of the shader's _Position vector
			// flips sign to match.
			_Renderer.material.SetVector("_Position",new Vector4(0,0,-1.01f,0));
		}else{
			_Animation_Transform.localEulerAngles = new Vector3(0,180,0);
			_Renderer.material.SetVector("_Position",new Vector4(0,0,1.01f,0));
		}
	}
	/// <summary>
	/// RPC run on every client that spawns 33 rising projectiles around the mouth position passed
	/// in.
	/// </summary>
	[PunRPC]
	private void DoDiveAttackProjectiles(Vector3 start, int rnd){
		// Seeding with the owner's value makes every client draw the same offsets, directions and
		// spins.
		Random.InitState(rnd);
		
		for(int i = 0; i < 33; i++){
			// Each projectile starts 1.5 units from the start point in a random direction; its
			// heading keeps x within ±0.5 against y of 1.5, about 18° either side of straight up.
			GameObject NewPlayerProjectile = (GameObject)GameObject.Instantiate(Resources.Load("NewProjectile"), start + new Vector3(Random.Range(-1f,1),Random.Range(-1f,1),0).normalized*1.5f, Quaternion.identity);
			NewProjectile _NewProjectile = NewPlayerProjectile.GetComponent<NewProjectile>();
			_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
			_NewProjectile.Dir = new Vector3(Random.Range(-1f,1)*0.5f,1.5f,0).normalized;
			_NewProjectile.Speed = 6+i*0.1f;
			_NewProjectile.Gravity = 120;
			_NewProjectile.GravitySpeed = -20;
			// The values step with the index: projectile 0 has speed 6, no delay and limit -50,
			// while projectile 32 has speed 9.2, a 0.64 s delay and limit -24.4.
			_NewProjectile.MaxNegativeGravity = -50+i*0.8f;
			_NewProjectile.Size = 2.2f;
			_NewProjectile.GrowSpeed = 17;
			_NewProjectile.Delay = i*0.02f;
			_NewProjectile.RotateSpeed = Random.Range(-220f,220f);
			_NewProjectile.DestroyTime = 140;
			_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
		}
		// The random generator is reseeded from real time so that later random draws no longer
		// follow the shared seed.
		Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup*20000f));
	}
	
	//sync
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		// The write and read order must match: position, AnimState, XSide, HP, with HP read back
		// as a float.
		if(_Transform != null){
			if(stream.isWriting){
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(XSide);
				
				stream.SendNext(_EnemyVars.HP);
			}else{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				XSide = (int)stream.ReceiveNext();
				
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
