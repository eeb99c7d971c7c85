/*
 * Runs a networked boss as a state machine that only the owning client advances in LateUpdate. The
 * boss rises during an intro, floats with random side drift, and then plays one of five attacks
 * picked at random, each of which ends back in the floating state. State values double as
 * animation keys through AnimState. Position, AnimState, State, ChaseDir and HP are streamed to
 * the other clients, so every client runs the same hitbox, glitch, jitter and animation code. Each
 * attack sound is sent once to all clients by RPC, gated by a flag that re-arms when the boss
 * leaves that attack. When the owner's boss dies, it spawns the virus object and sets a room
 * property.
 */
using UnityEngine;
using System.Collections;
using MyFunctions;

public class FinalGlitch_Form2 : MonoBehaviour {
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	public Renderer[] _Renderer;
	public Animation _Animation;
	
	private int AnimState = 0;
	
	
	private int State = 0;
	
	private Vector3 LevelLeftBorder = Vector3.zero;
	private Vector3 LevelRightBorder = Vector3.zero;
	private Vector3 FloorCenter = Vector3.zero;
	
	private LevelSettings _LevelSettings;
	
	public Transform JointMain;
	private Vector3[] JointMain_Startpos;
	
	private float JointMain_Timer = 0;
	
	private float GlitchTimer = 4;
	
	void Start () {
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 3000;
		_EnemyVars.HPMax = _EnemyVars.HP;
		_EnemyVars._Renderer = _Renderer;
		_EnemyVars.DeathSoundPitch = 0.2f;
		
		_EnemyVars.IsBoss = true;
		_EnemyVars.BossName = "Snag Mutated";
		_EnemyVars.BombsInstakill = false;
		_EnemyVars.FocusPlayerTimerScale = 0.3f;
		_EnemyVars.IsFinalGlitch = true;
		
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		
		
		// Settings are keyed by z rounded to the nearest hundred; for example, z 347 gives 3.47,
		// which rounds to 3, so the key is 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt(_Transform.position.z/100) *100 ];
		foreach (MyFunctions.Entity Ent in _LevelSettings._LevelData._Entities ) {
			// If no "left" or "right" entity exists, that border stays at zero.
			if (Ent.type == "left") {
				LevelLeftBorder = (Vector3)Ent.pos;
				LevelLeftBorder.z = _LevelSettings.Zpos;
			}
			if (Ent.type == "right") {
				LevelRightBorder = (Vector3)Ent.pos;
				LevelRightBorder.z = _LevelSettings.Zpos;
			}
		}
		
		// FloorCenter.y is the baseline for every hover, swing and chase height below.
		FloorCenter = Vector3.Lerp(LevelLeftBorder,LevelRightBorder,0.5f);
		FloorCenter.z = _LevelSettings.Zpos;
		
		_Animation["spawn"].speed = 1f;
		_Animation["idle"].speed = 1.5f;
		_Animation["armAttackLeft"].speed = 1.8f;
		_Animation["armAttackRight"].speed = 1.8f;
		_Animation["swingAttack"].speed = 1.8f;
		_Animation["dropAttack"].speed = 2f;
		_Animation["chaseAttack"].speed = 15f;
		
		_Animation.transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 6f;
		
		// Rest positions are kept so the jitter in LateUpdate offsets from them instead of piling
		// up.
		JointMain_Startpos = new Vector3[JointMain.childCount];
		for (int i = 0; i < JointMain_Startpos.Length; i++) {
			JointMain_Startpos[i] = JointMain.GetChild(i).localPosition;
		}
		
	}
	
	private float Timer = 0;
	private float IdleMovingTimer = 4;
	private bool IdleMoving = false;
	private int WalkDir = 1;
	private float WalkDirTimer = 0;
	private float ChooseAttackTimer = 0;
	private float AttackTimer = 0;
	private float ChaseY = 0;
	private int ChaseDir = 1;
	private int ChaseCount = 0;
	private int LastAttackState = 0;
	void LateUpdate () {
		// Non-owners skip this block and take State and AnimState from the stream.
		if (_PhotonView.isMine && _EnemyVars.IsActive) {
			//INTRO
			if (State == 0) {
				AnimState = 0;
				Timer += Time.deltaTime;
				// The boss climbs 6 units per second for 4 seconds, 24 units in all.
				_Transform.position = _Transform.position + Vector3.up*6*Time.deltaTime;
				if (Timer >= 4) {
					State = 1;
					IdleMovingTimer = 1;
					IdleMoving = false;
					
					ChooseAttackTimer = 5;
				}
			}
			
			//FLOATING
			if (State == 1 || State == 2) {
				// State 1 (after the intro) crossfades to idle over 1.5 s, while state 2 (after an
				// attack) takes 0.3 s.
				AnimState = State;
				
				//Idle Movement Shit
				IdleMovingTimer -= Time.deltaTime;
				if (IdleMovingTimer <= 0) {
					IdleMovingTimer = 2;
					// Every 2 seconds there is a 30% chance the boss stops drifting.
					if (Random.value <= 0.3f) {
						IdleMoving = false;
						
					}else{
						IdleMoving = true;
					}
				}
				
				//Floating
				_Transform.position = new Vector3(_Transform.position.x,FloorCenter.y+33f,_Transform.position.z) + Vector3.up * ( (-1 + Mathf.PingPong(Time.time,1)*2))*5;
				
				
				//Idle Movement
				if (IdleMoving) {
					WalkDirTimer -= Time.deltaTime;
					if (WalkDirTimer <= 0) {
						WalkDirTimer = Random.Range(1f,7f);
						WalkDir = WalkDir*-1;
					}
					// Drift speed grows as HP falls: 15 at full HP, 17.5 at 1500 of 3000, and 20
					// at zero.
					_Transform.position = _Transform.position + Vector3.right*WalkDir*(15 + (1-_EnemyVars.HP/_EnemyVars.HPMax)*5 )*Time.deltaTime;
					
					// The drift bounces 3 units inside each border.
					if (_Transform.position.x >= LevelRightBorder.x-3) {
						WalkDir = -1;
					}
					if (_Transform.position.x <= LevelLeftBorder.x+3) {
						WalkDir = 1;
					}
				}
				
				//Choose Attacks
				ChooseAttackTimer -= Time.deltaTime;
				if (ChooseAttackTimer <= 0) {
					// The base delay of 1 to 4 s is scaled by Lerp, which clamps t. At 75% HP, t
					// is 0.5 and the factor is 0.7. At half HP or less, the factor stays 0.4.
					ChooseAttackTimer = Random.Range(1f,4f)*Mathf.Lerp(1f,0.4f,(1-_EnemyVars.HP/_EnemyVars.HPMax)*2);
					
					float RndAttack = -1;
					// The roll repeats until the pick differs from the last attack, so no attack
					// runs twice in a row. Bands: 0.2125 for each of the four attacks, and 0.15
					// for the chase.
					while (RndAttack <= -1 || LastAttackState == State) {
						RndAttack = Random.value;
						
						if (RndAttack <= 0.2125f) {
							State = 100;
							AttackTimer = 1.6f;
						}else if(RndAttack <= 0.425f) {
							State = 200;
							AttackTimer = 1.6f;
						}else if(RndAttack <= 0.6375f) {
							State = 300;
							AttackTimer = 2;
						}else if(RndAttack <= 0.85f) {
							State = 400;
							AttackTimer = 2;
						}else{
							State = 500;
							AttackTimer = 2;
						}
					}
					LastAttackState = State;
				}
			}
			
			if (State == 100 || State == 200) {
				AnimState = State;
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) {
					State = 2;
				}
				// For the first 0.75 of the 1.6 s, the boss tracks the focused player's x at 27
				// above the floor. It then holds still and sends the hit sound once.
				if (AttackTimer > 0.85f) {
					_Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(_EnemyVars.FocusedPlayer.position.x, FloorCenter.y + 27f, _Transform.position.z), 25 * Time.deltaTime);
				}else{
					if (DoHitAudio == true) {
						DoHitAudio = false;
						_PhotonView.RPC("DoAudio",PhotonTargets.All,100);
					}
				}
				
			}else{
				// Re-arms the hit sound for the next arm attack.
				DoHitAudio = true;
			}
			
			if (State == 300) {
				AnimState = 300;
				
				// The swing sinks 16 units per second for the first second and climbs back over
				// the last second. The swing sounds fire at 0.7 s and 0.2 s left.
				if (AttackTimer > 1) {
					_Transform.position = _Transform.position + Vector3.down*16*Time.deltaTime;
				}else{
					_Transform.position = _Transform.position + Vector3.up*16*Time.deltaTime;
				}
				
				if (DoSwingAudio == 0 && AttackTimer <= 0.7f) {
					DoSwingAudio = 1;
					_PhotonView.RPC("DoAudio",PhotonTargets.All,300);
				}
				if (DoSwingAudio == 1 && AttackTimer <= 0.2f) {
					DoSwingAudio = 2;
					_PhotonView.RPC("DoAudio",PhotonTargets.All,301);
				}
				
				
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) {
					State = 2;
				}
			}else{
				DoSwingAudio = 0;
			}
			
			if (State == 400) {
				AnimState = 400;
				// The drop attack falls to floor height at 70 units per second, and the slam sound
				// fires with 0.8 s left.
				_Transform.position = Vector3.MoveTowards(_Transform.position,new Vector3(_Transform.position.x,FloorCenter.y,_Transform.position.z),70*Time.deltaTime);
				
				if (AttackTimer <= 0.8f && DoSlamAudio == true) {
					DoSlamAudio = false;
					_PhotonView.RPC("DoAudio",PhotonTargets.All,400);
				}
				
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) {
					State = 401;
					AttackTimer = 1.9f;
				}
				
			}else{
				DoSlamAudio = true;
			}
			//after slam
			if (State == 401) {
				AnimState = 2;
				_Transform.position = _Transform.position + Vector3.up * 15*Time.deltaTime;
				
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) {
					State = 2;
				}
			}
			
			// State 500 lasts a single frame and only picks the side. Because the target is
			// FloorCenter.x minus ChaseDir*150, the boss first moves to the edge on its own side.
			if (State == 500) {
				//say what direction
				if (_Transform.position.x < FloorCenter.x ) {
					ChaseDir = 1;
					
				}else{
					ChaseDir = -1;
				}
				State = 501;
				ChaseY = 0;
				ChaseCount = 0;
			}
			
			//move to one side
			if (State == 501) {
				// Moves at 50 units per second to 23 above the floor, under the idle animation.
				AnimState = 2;
				_Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(FloorCenter.x + ChaseDir*-1*150,FloorCenter.y+23,_Transform.position.z)  , 50 * Time.deltaTime);
				
				if (ChaseDir == 1) {
					if (_Transform.position.x <= FloorCenter.x + ChaseDir*-1*150) {
						State = 502;
					}
				}
				if (ChaseDir == -1) {
					if (_Transform.position.x >= FloorCenter.x + ChaseDir*-1*150) {
						State = 502;
					}
				}
			}
			
			//chase attack
			if (State == 502) {
				AnimState = 500;
				
				// In state 502, the boss sweeps edge to edge at 200 units per second. On entry it
				// already stands at the target edge, so the first turn counts at once.
				_Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(FloorCenter.x + ChaseDir*-1*150,FloorCenter.y+ChaseY,_Transform.position.z)  , 200 * Time.deltaTime );
				
				bool TransitionState = false;
				// The second check sees the flipped ChaseDir but fails because the boss is at the
				// other edge, so only one flip happens per arrival.
				if (ChaseDir == 1) {
					if (_Transform.position.x <= FloorCenter.x + ChaseDir*-1*150) {
						ChaseDir = -1;
						TransitionState = true;
					}
				}
				if (ChaseDir == -1) {
					if (_Transform.position.x >= FloorCenter.x + ChaseDir*-1*150) {
						ChaseDir = 1;
						TransitionState = true;
					}
				}
				
				if (TransitionState) {
					int RndChaseY = Random.Range(0,4);
					if (RndChaseY == 0) {
						ChaseY = 0;
					}
					if (RndChaseY == 1) {
						ChaseY = 18;
					}
					if (RndChaseY == 2) {
						ChaseY = 27;
					}
					if (RndChaseY == 3) {
						ChaseY = 5;
					}
					
					// The new height is set at once, not eased.
					_Transform.position = new Vector3(_Transform.position.x,FloorCenter.y+ChaseY,_Transform.position.z);
					
					// If this sets 503 and the count check then sets 504, the return wins.
					if (Random.value <= 0.3f) {
						State = 503;
						AttackTimer = Random.Range(1f,2f);
					}
					
					ChaseCount++;
					// Random.Range(3,5) returns 3 or 4 and is re-rolled at each check. So at count
					// 3 the chase ends half the time, and at count 4 it always ends.
					if (ChaseCount >= Random.Range(3,5) ) {
						State = 504;
					}
				}
				
			}
			
			//wait after lunge attack
			if (State == 503) {
				// The pause leaves AnimState at 500, so the chase pose, rotation and loop sound
				// carry on.
				AttackTimer -= Time.deltaTime;
				if (AttackTimer <= 0) {
					State = 502;
				}
			}
			
			if (State == 504) {
				AnimState = 2;
				
				_Transform.position = Vector3.MoveTowards(_Transform.position, new Vector3(FloorCenter.x,FloorCenter.y+25 ,_Transform.position.z)  , 70 * Time.deltaTime );
				
				// The Vector2 conversion drops z, so this measures only the x/y distance to the
				// return point.
				if ( Vector2.Distance(_Transform.position, new Vector3(FloorCenter.x,FloorCenter.y+25 ,_Transform.position.z) ) < 10) {
					State = 2;
				}
			}
			
		
		}
		
		
		// Hitboxes are off during the intro and on otherwise. Hitbox_Main's active flag is checked
		// so the list is toggled only on a change.
		if (_EnemyVars.Hitbox_Main != null) {
			if (State == 0) {
				if (_EnemyVars.Hitbox_Main.gameObject.activeSelf == true) {
					foreach (Transform h in _EnemyVars.HitBox_List) {
						h.gameObject.SetActive(false);
					}
				}
			}else{
				if (_EnemyVars.Hitbox_Main.gameObject.activeSelf == false) {
					foreach (Transform h in _EnemyVars.HitBox_List) {
						h.gameObject.SetActive(true);
					}
				}
			}
		}
		
		// Rnd_amount falls from 1 to 0 over 4 s, while visibility's lower clamp keeps it at 1.
		// After that these fields are no longer written.
		GlitchTimer -= Time.deltaTime;
		if (GlitchTimer > 0) {
			Cam._MyRgbSplit.Rnd_amount = Mathf.Clamp( GlitchTimer/4f, 0, 1.5f);
			Cam._MyRgbSplit.visibility = Mathf.Clamp( GlitchTimer/4f, 1f, 1.5f);
		}
		
		JointMain_Timer -= Time.deltaTime;
		// Every 0.3 s, each JointMain child is moved up to 0.4 units from its rest position and
		// given a random z tilt of ±35°.
		if (JointMain_Timer <= 0) {
			JointMain_Timer = 0.3f;
			for (int i =0; i < JointMain.childCount; i++) {
				
				JointMain.GetChild(i).localPosition = JointMain_Startpos[i] + (Vector3)Random.insideUnitCircle*0.4f;
				JointMain.GetChild(i).localEulerAngles = Vector3.forward*Random.Range(-35f,35f);
			}
		}
		
		if (AnimState == 0) {
			// SetPosIfTooFarAway is on only during the intro, when the glitch shader value is 0.66
			// instead of 0.2.
			_Animation.transform.GetComponent<MoveInterpolate>().SetPosIfTooFarAway	= true;
			_Animation.CrossFade("spawn",0.3f);
			_EnemyVars._Renderer_SharedMaterial.SetFloat("_GlitchEff",0.66f);
		}else{
			_EnemyVars._Renderer_SharedMaterial.SetFloat("_GlitchEff",0.2f);
			_Animation.transform.GetComponent<MoveInterpolate>().SetPosIfTooFarAway = false;
		}
		
		if (AnimState == 1) {
			_Animation.CrossFade("idle",1.5f);
		}
		if (AnimState == 2) {
			_Animation.CrossFade("idle",0.3f);
		}
		if (AnimState == 100) {
			_Animation.CrossFade("armAttackLeft",0.3f);
		}
		if (AnimState == 200) {
			_Animation.CrossFade("armAttackRight",0.3f);
		}
		if (AnimState == 300) {
			_Animation.CrossFade("swingAttack",0.3f);
		}
		if (AnimState == 400) {
			_Animation.CrossFade("dropAttack",0.3f);
		}
		if (AnimState == 500) {
			_Animation.CrossFade("chaseAttack",0.3f);
			if (Audio_Chase.isPlaying == false) {
				Audio_Chase.Play();
			}
			// The chase lays the model 90° on its side, facing according to ChaseDir.
			_Animation.transform.localEulerAngles = new Vector3(0,0,90*ChaseDir);
		}else{
			_Animation.transform.localEulerAngles = Vector3.zero;
			if (Audio_Chase.isPlaying == true) {
				Audio_Chase.Stop();
			}
		}
	}
	
	
	public AudioSource Audio_Hit;
	public AudioSource Audio_Slam;
	public AudioSource Audio_Swing;
	public AudioSource Audio_Chase;
	
	private bool DoSlamAudio = true;
	private bool DoHitAudio= true;
	private int DoSwingAudio = 0;
	/// <summary>
	/// Codes 100 and 200 play the hit sound, 300 and 301 play the swing at two pitches, and 400
	/// plays the slam with a camera shake.
	/// </summary>
	[PunRPC] private void DoAudio(int _type) {
		if (_type == 100 || _type == 200) {
			Audio_Hit.Play();
		}
		if (_type == 400) {
			Audio_Slam.Play();
			Cam.Shake_Timer = 0.4f;
			Cam.Shake_Intensity = 1;
		}
		if (_type == 300) {
			Audio_Swing.pitch = 1f;
			Audio_Swing.Play();
		}
		if (_type == 301) {
			Audio_Swing.pitch = 1.4f;
			Audio_Swing.Play();
		}
	}
	
	/// <summary>
	/// The write order must match the read order: position, AnimState, State, ChaseDir, HP.
	/// </summary>
	void OnPhotonSerializeView ( PhotonStream stream , PhotonMessageInfo info  ){
		if (_Transform != null) {
			if (stream.isWriting == true) {
				stream.SendNext(_Transform.position);
				
				stream.SendNext(AnimState);
				stream.SendNext(State);
				stream.SendNext(ChaseDir);
				stream.SendNext(_EnemyVars.HP);
			}else{
				_Transform.position = (Vector3)stream.ReceiveNext();
				
				AnimState = (int)stream.ReceiveNext();
				State = (int)stream.ReceiveNext();
				ChaseDir = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
	void OnDestroy() {
		// Only the owner, and only when HP is at or below zero, spawns the virus and sets
		// VillainStarter.
		if (_PhotonView.isMine && _EnemyVars.HP <= 0) {
			PhotonNetwork.InstantiateSceneObject("FinalGlitch_Virus",transform.position,Quaternion.identity,0,null);
			
			ExitGames.Client.Photon.Hashtable ExitProps = new ExitGames.Client.Photon.Hashtable();
			ExitProps.Add("VillainStarter",true);
			PhotonNetwork.room.SetCustomProperties(ExitProps);
		}
	}
}
