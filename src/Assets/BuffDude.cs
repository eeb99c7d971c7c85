/*
 * Drives a boss that runs along its platform between computed edges, jumps and throws punch
 * projectiles. The owning client runs a numbered state machine in FixedUpdate, and every client
 * plays animations from the shared AnimState. Start creates the EnemyVars record, snaps the boss
 * onto the ground and scans for the platform ends to set MoveMin and MoveMax. Only the owner
 * changes state and position. Effects travel as RPCs sent to all clients, while position,
 * AnimState and HP reach others through OnPhotonSerializeView. States are 0 and 1 idle, 10 and 11
 * running left and right, 20 to 22 a jump, and 30 and 31 a punch.
 */
using UnityEngine;
using System;

public class BuffDude : MonoBehaviour
{
	PhotonView _PhotonView;
	EnemyVars _EnemyVars;
	Transform _Transform;
	Rigidbody _Rigidbody;
	public Renderer _Renderer;
	public Animation _Animation;
	public Transform _Animation_rootJoint;
	public Renderer GroundColl;
	public Renderer LeftColl;
	public Renderer RightColl;
	public AudioSource Audio_Attack1;
	public AudioSource Audio_Jump1;
	public AudioSource Audio_JumpLand1;
	public AudioSource Audio_Run1;




	RaycastHit hit; //for the raycast hit on the ground

	//Movement Variables
	Vector3 moveDirection = Vector3.zero; //the direction the enemy will be moving in
	/// <summary>
	/// Only the owner advances this; other clients see its effect through AnimState alone.
	/// </summary>
	int state;

	/// <summary>
	/// Countdowns in seconds. Jumptimer and Punchtimer count down only while running, and Jumptimer
	/// is reused as the wind-up and landing delay inside a jump.
	/// </summary>
	float Runtimer;
	float Idletimer;
	float Jumptimer;
	float Punchtimer;
	/// <summary>
	/// Makes each punch fire its projectiles once; it is cleared whenever the state is outside 30
	/// and 31.
	/// </summary>
	bool DidPunch;

	public Transform Punch_Left;
	public Transform Punch_Right;

	/// <summary>
	/// Horizontal speed, changing by 1000 per second and clamped to ±900, so reaching full speed
	/// from rest takes 0.9 s.
	/// </summary>
	float Movespeed;
	Vector3 JumpEndTarget;
	Vector3 JumpStart;
	int JumpDir;
	/// <summary>
	/// Vertical step added to y on each physics step of a jump; it starts at 3.75 and falls by 10
	/// per second.
	/// </summary>
	float JumpVal;
	float JumpXSpeed;
	/// <summary>
	/// Horizontal bounds found in Start; the position is clamped to them on every owner step.
	/// </summary>
	Vector3 MoveMax;
	Vector3 MoveMin;
	/// <summary>
	/// Copy of state used for animation; on the owner it follows state, on other clients it arrives
	/// through OnPhotonSerializeView.
	/// </summary>
	int AnimState;

	void Start()
	{
		//Setup enemy vars
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 1000;
		_EnemyVars.HPMax = _EnemyVars.HP;
		_EnemyVars._Renderer = new Renderer[]{ _Renderer };
		_EnemyVars.DeathSoundPitch = 0.3f;
		_EnemyVars.IsBoss = true;
		_EnemyVars.BossName = "Vector Defender";
		_EnemyVars.BombsInstakill = false;

		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		// The boss ignores collisions with every object named PlatformCube.
		GameObject[] AllObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		foreach (GameObject ThisObject in AllObjects)
		{
			if(ThisObject.name == "PlatformCube")
				Physics.IgnoreCollision(GetComponent<Collider>(), ThisObject.GetComponent<Collider>());
		}

		GroundColl.enabled = false;
		LeftColl.enabled = false;
		RightColl.enabled = false;

		//Setup animations

		_Animation["showOff"].speed = 1.8f;
		_Animation["idle"].speed = 5.5f;


		_Animation["run_right"].speed = 13f;
		// The left run and right punch are made by mirroring the existing clips about the root
		// joint, and they get the same speeds.
		_Animation.AddClip(MyFunctions.MyFunctions.MirrorAnimationClip(_Animation, _Animation_rootJoint, _Animation["run_right"].clip), "run_left");
		_Animation["run_left"].speed = 13f;

		_Animation["punch_left"].speed = 2f;
		_Animation.AddClip(MyFunctions.MyFunctions.MirrorAnimationClip(_Animation, _Animation_rootJoint, _Animation["punch_left"].clip), "punch_right");
		_Animation["punch_right"].speed = 2f;

		_Animation["jump_start"].speed = 1.5f;
		_Animation["jump_between"].speed = 8f;
		_Animation["jump_end"].speed = 1f;

		//Find the center
		if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1f, LayerMask.GetMask("Default")))
		{
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.1f, _Transform.position.z);
		}

		// Steps right one unit at a time, casting down from 0.5 above, until a ray finds no ground
		// within 1.5; Add ends as the first offset past the edge.
		bool Cont = false;
		int Add = 0;
		while(!Cont)
		{
			if(!Physics.Raycast(_Transform.position + Vector3.up * 0.5f + Vector3.right * Add, Vector3.down, out hit, 1.5f, LayerMask.GetMask("Default")))
			{
				Cont = true;
			}
			else
			{
				Add ++;
			}
		}

		// The right bound sits half the GroundColl width plus 1 inside the edge; for example, Add
		// 8 and width 4 give x + 8 - 2 - 1 = x + 5.
		MoveMax = _Transform.position +  new Vector3(Add - (GroundColl.transform.lossyScale.x * 0.5f) - 1f, 0, 0);

		Cont = false;
		Add = 0;
		while(!Cont)
		{
			if(!Physics.Raycast(_Transform.position + Vector3.up * 0.5f + Vector3.left * Add, Vector3.down, out hit, 1.5f, LayerMask.GetMask("Default")))
			{
				Cont = true;
			}
			else
			{
				Add ++;
			}
		}

		// Mirror of the right bound: x - Add + half width + 1.
		MoveMin = _Transform.position +  new Vector3(-Add + (GroundColl.transform.lossyScale.x * 0.5f) + 1f, 0, 0);

		// State 1 shows off for 2.8 s before the first run; the first jump and punch come after 6
		// and 10 s of running.
		Jumptimer = 6;
		Punchtimer = 10;
		state = 1;
		Idletimer = 2.8f;
		Runtimer = 2f;

		// The glitched variant starts running at once and randomises its first jump and punch
		// between 2 and 10 s.
		if (_EnemyVars.IsBossAsGlitchedVariant)
		{
			Idletimer = 0;
			Jumptimer = UnityEngine.Random.Range(2f, 10f);
			Punchtimer = UnityEngine.Random.Range(2f, 10f);
		}
	}
	
	void FixedUpdate()
	{
		// Only the owning client advances the state machine and moves the boss.
		if(_PhotonView.isMine && _EnemyVars.IsActive)
		{
			//Reset the move direction
			moveDirection = Vector3.zero;

			if(state == 0 || state == 1)
			{
				AnimState = state;
				
				Idletimer -= Time.deltaTime;

				
				// Leaving idle heads toward the focused player and re-arms Idletimer with 6 to 10
				// s, which the running states spend before idling again.
				if(Idletimer <= 0)
				{
					Idletimer = 6 + (UnityEngine.Random.value * 4);
					
					if(_EnemyVars.FocusedPlayer.position.x < _Transform.position.x)
					{
						state = 10;
					}
					else
					{
						state = 11;
					}
				}
			}
			
			// Checked after the idle block, so a switch from idle to running takes effect in the
			// same step.
			if(state == 10 || state == 11)
			{
				AnimState = state;

				Runtimer -= Time.deltaTime;

				
				if(Runtimer <= 0)
				{
					// Every 2 to 4 s of running, the direction is chosen again toward the focused
					// player.
					Runtimer = 2f + (UnityEngine.Random.value * 2);
					
					if(_EnemyVars.FocusedPlayer.position.x < _Transform.position.x)
					{
						state = 10;
					}
					else
					{
						state = 11;
					}
				}


				if(state == 10)
				{
					// Reaching MoveMin turns the boss right and zeroes speed, so the turn starts
					// from rest.
					Movespeed = Mathf.Clamp(Movespeed - (1000 * Time.deltaTime), -900f, 900f);

					if(_Transform.position.x <= MoveMin.x)
					{
						state = 11;
						Movespeed = 0;
					}
				}
				else if(state == 11)
				{
					Movespeed = Mathf.Clamp(Movespeed + (1000 * Time.deltaTime), -900f, 900f);

					if(_Transform.position.x >= MoveMax.x)
					{
						state = 10;
						Movespeed = 0;
					}
				}

				// Speed is scaled by deltaTime here and again in Translate below; with a 0.02 s
				// step and speed 900, the boss moves 900 × 0.02 × 0.02 = 0.36 units per step.
				moveDirection.x = Movespeed * Time.deltaTime;






			
				Idletimer -= Time.deltaTime;

				
				
				// Running ends in a coin flip between show-off for 1.5 s and idle for 2 s.
				if(Idletimer <= 0)
				{
					if(UnityEngine.Random.value < 0.5f)
					{
						state = 1;
						Idletimer = 1.5f;
					}
					else
					{
						state = 0;
						Idletimer = 2f;
					}


				}



				Jumptimer -= Time.deltaTime;

				
				
				// A jump interrupts running with a 0.6 s wind-up held in Jumptimer.
				if(Jumptimer <= 0)
				{
					Jumptimer = 0.6f;
					state = 20;
				}

				

				Punchtimer -= Time.deltaTime;

				
				// Runs after the jump check in the same step, so when both timers expire together
				// the punch state wins.
				if(Punchtimer <= 0)
				{
					// A punch lasts 1 s, and its projectile fires when Punchtimer reaches 0.5.
					Punchtimer = 1;

					if(_EnemyVars.FocusedPlayer.position.x < _Transform.position.x)
					{
						state = 30;
					}
					else
					{
						state = 31;
					}

					
				}
			}
			else
			{
				// Any state outside running drops the built-up speed, so running restarts from
				// rest.
				Movespeed = 0;
			}

			if(state == 20)
			{
				AnimState = state;




				Jumptimer -= Time.deltaTime;
				
				if(Jumptimer <= 0)
				{
					// The jump faces the focused player; horizontal speed is 15 to 40 times 1.3,
					// that is 19.5 to 52 units per second.
					if(_EnemyVars.FocusedPlayer.position.x < _Transform.position.x)
					{
						JumpDir = -1;
					}
					else
					{
						JumpDir = 1;
					}
					
					JumpXSpeed = UnityEngine.Random.Range(15f, 40f) * 1.3f;
					
					state = 21;
					
					// With a 0.02 s step, JumpVal falls by 0.2 each step, so the boss rises for
					// about 18 steps and then falls until it drops below its take-off height.
					JumpVal = 3.75f;
					
					JumpStart = _Transform.position;

					_PhotonView.RPC("DoAudio", PhotonTargets.All, 2);
				}
			}

			if(state == 21)
			{
				AnimState = state;

				JumpVal -= (10 * Time.deltaTime);
				
				_Transform.position += Vector3.right * JumpDir * JumpXSpeed * Time.deltaTime;
				
				_Transform.position = new Vector3(_Transform.position.x, _Transform.position.y + JumpVal, _Transform.position.z);
				
				// Landing snaps y back to the take-off height, records it as Slow_LastPos, sends
				// the landing projectiles and sound, and waits 0.7 s.
				if(_Transform.position.y < JumpStart.y)
				{
					_Transform.position = new Vector3(_Transform.position.x, JumpStart.y, _Transform.position.z);
					
					_EnemyVars.Slow_LastPos = _Transform.position;
					
					state = 22;
					
					Jumptimer = 0.7f;

					_PhotonView.RPC("DoJumpProjectiles", PhotonTargets.All, _Transform.position);
					_PhotonView.RPC("DoAudio", PhotonTargets.All, 1);
					

				}
			}

			if(state == 22)
			{
				AnimState = state;

				Jumptimer -= Time.deltaTime;
				
				if(Jumptimer <= 0)
				{
					// After landing, half the time the boss jumps again at once; otherwise it
					// idles for 1 s and the next jump waits 4 to 8 s of running.
					if(UnityEngine.Random.value < 0.5f)
					{
						Jumptimer = 0.6f;
						state = 20;
					}
					else
					{
						Jumptimer = 4 + UnityEngine.Random.value * 4;
						
						state = 0;
						
						Idletimer = 1;
					}
				}
			}


			if(state == 30 || state == 31)
			{
				AnimState = state;

				if(!DidPunch)
				{
					if(Punchtimer <= 0.5f)
					{
						DidPunch = true;

						if(state == 30)
						{
							_PhotonView.RPC("DoAttackProjectiles", PhotonTargets.All, new Vector3(Punch_Left.position.x, _Transform.position.y, _Transform.position.z), Vector3.left);
						}
						if(state == 31)
						{
							_PhotonView.RPC("DoAttackProjectiles", PhotonTargets.All, new Vector3(Punch_Right.position.x, _Transform.position.y, _Transform.position.z), Vector3.right);
						}

						_PhotonView.RPC("DoAudio", PhotonTargets.All, 0);
					}
				}

				
				Punchtimer -= Time.deltaTime;

				
				if(Punchtimer <= 0)
				{
					// After a punch, the next one waits 2 to 5 s of running.
					Punchtimer = 2 + (UnityEngine.Random.value * 3);
					
					if(_EnemyVars.FocusedPlayer.position.x < _Transform.position.x)
					{
						state = 10;
					}
					else
					{
						state = 11;
					}
				}
			}
			else
			{
				DidPunch = false;
			}
			
			_Transform.Translate(moveDirection * Time.deltaTime);



			// Clamped after all movement, jumps included, so each owner step ends inside MoveMin
			// to MoveMax.
			if(_Transform.position.x >= MoveMax.x)
			{
				_Transform.position = new Vector3(MoveMax.x, _Transform.position.y, _Transform.position.z);
			}

			if(_Transform.position.x <= MoveMin.x)
			{
				_Transform.position = new Vector3(MoveMin.x, _Transform.position.y, _Transform.position.z);
			}
		}

		//On every client for animation
		if(AnimState == 0)
		{
			// Jump and punch clips use a 0.1 s fade, shorter than the 0.3 s used for idle and
			// running.
			_Animation.CrossFade("idle", 0.3f);
		}
		if(AnimState == 1)
		{
			_Animation.CrossFade("showOff", 0.3f);
		}
		if(AnimState == 10)
		{
			_Animation.CrossFade("run_left", 0.3f);
		}
		if(AnimState == 11)
		{
			_Animation.CrossFade("run_right", 0.3f);
		}
		if(AnimState == 20)
		{
			_Animation.CrossFade("jump_start", 0.3f);
		}
		if(AnimState == 21)
		{
			_Animation.CrossFade("jump_between", 0.1f);
		}
		if(AnimState == 22)
		{
			_Animation.CrossFade("jump_end", 0.1f);
		}
		if(AnimState == 30)
		{
			_Animation.CrossFade("punch_left", 0.1f);
		}
		if(AnimState == 31)
		{
			_Animation.CrossFade("punch_right", 0.1f);
		}
	}


	/// <summary>
	/// Spawns a local BuffDude_Punch from Resources, passing direction, target scale and the boss's
	/// default colour.
	/// </summary>
	[PunRPC]
	void DoPunch(Vector3 pos, float dir, Vector3 Scale)
	{
		GameObject Obj = Instantiate(Resources.Load("BuffDude_Punch"), pos, Quaternion.identity) as GameObject;
		BuffDude_Punch Script = Obj.GetComponent<BuffDude_Punch>();
		Script.Dir = dir;
		Script.Scale = Scale;
		Script._Color = _EnemyVars._Renderer_DefaultColor;
	}


	/// <summary>
	/// Runs on every client and creates local projectiles. On each side, one starts 2.5 above and 1
	/// to the side of the landing point and heads outward, with a copy 2.5 higher still.
	/// </summary>
	[PunRPC]
	void DoJumpProjectiles(Vector3 start)
	{
		GameObject Obj; NewProjectile Script;
		
		Obj = Instantiate(Resources.Load("NewProjectile"), start + (Vector3.up * 2.5f) + Vector3.left, Quaternion.identity) as GameObject;
		Script = Obj.GetComponent<NewProjectile>();
		
		// The colour is halfway between the boss's default colour and white.
		Script._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
		Script.Dir = Vector3.left;
		Script.Speed = 30;
		Script.Size = 3f;
		Script.GrowSpeed = 20;
		
		Instantiate(Obj, Obj.transform.position + (Vector3.up * 2.5f), Quaternion.identity);
		
		Obj = Instantiate(Resources.Load("NewProjectile"), start + (Vector3.up * 2.5f) + Vector3.right, Quaternion.identity) as GameObject;
		Script = Obj.GetComponent<NewProjectile>();
		
		Script._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
		Script.Dir = Vector3.right;
		Script.Speed = 30;
		Script.Size = 3f;
		Script.GrowSpeed = 20;
		
		Instantiate(Obj, Obj.transform.position + (Vector3.up * 2.5f), Quaternion.identity);
	}


	/// <summary>
	/// Works like one side of the landing burst, with the side given by dir; the caller passes the
	/// punching hand's x at the boss's height.
	/// </summary>
	[PunRPC]
	void DoAttackProjectiles(Vector3 start, Vector3 dir)
	{
		GameObject Obj; NewProjectile Script;
		
		Obj = Instantiate(Resources.Load("NewProjectile"), start + (Vector3.up * 2.5f) + dir, Quaternion.identity) as GameObject;
		Script = Obj.GetComponent<NewProjectile>();
		
		Script._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
		Script.Dir = dir;
		Script.Speed = 30;
		Script.Size = 3f;
		Script.GrowSpeed = 20;
		
		Instantiate(Obj, Obj.transform.position + (Vector3.up * 2.5f), Quaternion.identity);
	}

	/// <summary>
	/// Sound codes: 0 punch, 1 landing, 2 jump take-off.
	/// </summary>
	[PunRPC]
	void DoAudio(int type)
	{
		if(type == 0) Audio_Attack1.Play();
		if(type == 1) Audio_JumpLand1.Play();
		if(type == 2) Audio_Jump1.Play();
	}

	
	/// <summary>
	/// Write and read order must match: position, AnimState, HP. Skipped while _Transform is unset,
	/// before Start.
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
				stream.SendNext(_EnemyVars.HP);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
