/*
 * Drives a networked enemy that runs left and right along the platform under it, now and then
 * jumps to a nearby spawn point, and now and then plays a fall animation. Movement runs in Update
 * only on the client that owns the PhotonView, and only while EnemyVars.IsActive. Every client
 * then turns AnimState into a crossfaded clip. OnPhotonSerializeView copies position, AnimState
 * and HP from the owner to the other clients. GetFloor measures the platform with stepped
 * raycasts, and GetNextWalkPoint picks jump targets from the level's spawn points, so Start must
 * first build the mirrored clips and load the level data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyFunctions;
public class LittleBuffDude : MonoBehaviour
{
		private PhotonView _PhotonView;
		
		private EnemyVars _EnemyVars;
		private Transform _Transform;
		public Renderer _Renderer;
		public Animation _Animation;
		private Transform _Animation_Transform;
		public Transform _Animation_rootJoint;
		
		private int Audio_State;
		public AudioSource Audio_Jump;
		
		private LevelSettings _LevelSettings;
		private List<Vector2> EnemySpawnPoints;
		
		
		/// <summary>
		/// Seconds until Dir flips; it is re-rolled to 5–10 s in Start and after each flip.
		/// </summary>
		private float ChangeDirTimer = 1;
		
		private float ChangeDirYTimer = 1;
		
		private float NewFloorTimer = 1;
		
		/// <summary>
		/// Dir is +1 for right or -1 for left, and DirY (+1 or -1) tells GetNextWalkPoint whether
		/// to look above or below.
		/// </summary>
		private int Dir;
		public int DirY;
		/// <summary>
		/// FloorPos is the middle of the current platform and FloorWidth its length; only GetFloor
		/// writes them.
		/// </summary>
		private Vector3 FloorPos = Vector3.zero;
		/// <summary>
		/// Seconds of fall animation left; while it is above zero the walking block is skipped.
		/// </summary>
		private float DoFall;
		private float FallTimer = 1;
		private float FloorWidth;
		
		/// <summary>
		/// 0 walking, 1 jump requested, 2 crouch for 0.3 s, 3 in the air, 4 landing for 0.3 s.
		/// </summary>
		private int JumpState;
		private float JumpTimer;
		private Vector3 JumpStartPos = Vector3.zero;
		private Vector3 JumpEndPos = Vector3.zero;
		private RaycastHit hit;
		
		
		/// <summary>
		/// Codes read at the end of Update: ±1 run, 20/21/22 jump phases, ±30 fall, and -10/-9 the
		/// fall pose picked in Start.
		/// </summary>
		private int AnimState;
		
		public float bla = 1;
		
		float RunSpeed = 1;
		
		
		void Start()
		{
				
				_EnemyVars = base.gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
				_EnemyVars.HP = 10;
				_EnemyVars._Renderer = new Renderer[] {_Renderer};
				_EnemyVars.DeathSoundPitch = 1;
				
				_PhotonView = GetComponent<PhotonView>();
				
				_Transform = transform;
				_Animation_Transform = _Animation.transform;
				_Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 30;
				
				RunSpeed = UnityEngine.Random.Range(0.8f,1.2f);
				
				_Animation["runRight"].speed = 10;
				// The left-facing clips are mirrored copies of the right-facing ones, added under
				// the names that Update later crossfades to.
				_Animation.AddClip(MyFunctions.MyFunctions.MirrorAnimationClip(_Animation, _Animation_rootJoint, _Animation["runRight"].clip), "runLeft");
				_Animation["runLeft"].speed = 10;
				_Animation["fallRight"].speed = 5;
				_Animation.AddClip(MyFunctions.MyFunctions.MirrorAnimationClip(_Animation, _Animation_rootJoint, _Animation["fallRight"].clip), "fallLeft");
				_Animation["fallLeft"].speed = 5;
				
				_Animation["jumpStart"].speed = 20;
				_Animation["jumpMid"].speed = 20;
				_Animation["jumpEnd"].speed = 10;
				
				// Level settings are keyed by z rounded to the nearest 100, so z = 240 gives 2.4 →
				// 2 → key 200.
				_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt(_Transform.position.z/100)*100];
				EnemySpawnPoints = ((LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt(_Transform.position.z/100)*100]).EnemySpawnPoints;
				
				Dir = 1;
				if (UnityEngine.Random.value <= 0.5f) {
						Dir = -1;
				}
				DirY = 1;
				if (UnityEngine.Random.value <= 0.5f) {
						DirY = -1;
				}
				
				ChangeDirTimer = UnityEngine.Random.Range(5f,10f);
				ChangeDirYTimer = UnityEngine.Random.Range(5f,10f);
				NewFloorTimer = UnityEngine.Random.Range(5f,10f);
				FallTimer = UnityEngine.Random.Range(5f,30f);
				
				
				// This holds a fall pose with no blend until AnimState is first set by the owner's
				// movement or by a received value.
				AnimState = -10;
				if (UnityEngine.Random.value <= 0.5f) {
						AnimState = -9;
				}
		}
		
		void Update()
		{
				if (_PhotonView.isMine && _EnemyVars.IsActive) {
						// FloorPos starts at zero, so at spawn, or after any depth change of more
						// than 5, the floor just above the enemy is read again and the enemy snaps
						// to its height and depth.
						if (Mathf.Abs(FloorPos.z - _Transform.position.z)>5) {
								GetFloor(_Transform.position+Vector3.up*0.2f);
								_Transform.position = new Vector3(_Transform.position.x, FloorPos.y, FloorPos.z);
						}
						if (JumpState == 0 && DoFall <= 0) {
								
								ChangeDirTimer -= Time.deltaTime;
								if (ChangeDirTimer <= 0) {
										ChangeDirTimer = UnityEngine.Random.Range(5f,10f);
										Dir *= -1;
								}
								
								ChangeDirYTimer -= Time.deltaTime;
								if (ChangeDirYTimer <= 0) {
										ChangeDirYTimer = UnityEngine.Random.Range(5f,10f);
										DirY *= -1;
								}
								
								// 15 units per second scaled by RunSpeed (0.8–1.2).
								_Transform.position += Vector3.right * 15 * RunSpeed* Dir* Time.deltaTime;
								// A jump is sought within 2 units of the platform edge ahead, or
								// once NewFloorTimer runs out; with FloorPos.x 10, width 20 and
								// Dir 1 the edge is at 20, so this triggers from x 18.
								if (Mathf.Abs(_Transform.position.x-(FloorPos.x+FloorWidth*0.5f*Dir))<2 || NewFloorTimer <= 0) {
										NewFloorTimer = UnityEngine.Random.Range(3f,7f);
										Vector3 NextPoint = GetNextWalkPoint();
										// A z of -1 is GetNextWalkPoint's "nothing found" result,
										// so the enemy turns round instead.
										if (NextPoint.z <= -1) {
												Dir *= -1;
										} else {
										GetFloor(NextPoint);
										// The landing point is the new platform's end on the side
										// it comes from. If that is not ahead, it is moved to 2
										// units ahead, so each jump goes in the direction of
										// travel.
										Vector3 EndPos = FloorPos+Vector3.right*FloorWidth*0.5f*Dir*-1;
										if (Dir == 1) {
												if (EndPos.x < _Transform.position.x) {
														EndPos.x = _Transform.position.x+2;
												}
										}
										if (Dir == -1) {
												if (EndPos.x > _Transform.position.x) {
														EndPos.x = _Transform.position.x-2;
												}
										}
										
										JumpState = 1;
										JumpEndPos = EndPos;
										}
								}
								NewFloorTimer -= Time.deltaTime;
								FallTimer -= Time.deltaTime;
								// Every 5–30 s of walking the enemy starts a 4 s fall animation.
								if (FallTimer <= 0) {
										FallTimer = UnityEngine.Random.Range(5f,30f);
										DoFall = 4;	
								}
								
								AnimState = Dir;
						}
		
						// State 1 lasts one frame and only starts the 0.3 s crouch.
						if (JumpState == 1) {
								JumpState = 2;
								JumpTimer = 0.3f;		
						}
						if (JumpState == 2) {
								AnimState = 20;
								
								JumpTimer -= Time.deltaTime;
								if (JumpTimer <= 0) {
										JumpState = 3;
										JumpTimer = 0;
										JumpStartPos = _Transform.position;
								}
						}
						if (JumpState == 3) {
								AnimState = 21;
								
								// JumpTimer goes from 0 to 1 at 20 divided by the 2D distance per
								// second, capped at 1.4. A 10-unit jump gives 2, clamped to 1.4
								// (about 0.71 s), and a 40-unit jump gives 0.5 (2 s).
								JumpTimer += Mathf.Clamp((20)/Vector2.Distance(JumpStartPos, JumpEndPos), 0,1.4f)*Time.deltaTime;
								
								// Lerp(1,0,|1-2t|) is 0 at t = 0 and t = 1 and 1 at t = 0.5, so
								// the arc peaks 10 units above the straight path.
								_Transform.position = Vector3.Lerp(JumpStartPos, JumpEndPos, JumpTimer) + Vector3.up*10*Mathf.Lerp(1,0,Mathf.Abs(1-JumpTimer*2));
								if (JumpTimer >= 1) {
										JumpState = 4;
										JumpTimer = 0.3f;
								}
						}
						if (JumpState == 4) {
								AnimState = 22;
								JumpTimer -= Time.deltaTime;
								if (JumpTimer <= 0) {
										JumpState = 0;
										_Transform.position = JumpEndPos;
								}
								
						}
						
						if (DoFall > 0) {
								AnimState = 30*Dir;
								DoFall -= Time.deltaTime;
						}
				}
		
		// This mapping runs on every client, so remote copies animate from the AnimState they
		// receive.
		if (AnimState == 1){
				_Animation.CrossFade("runRight", 0.3f);
		}
		if (AnimState == -1){
				_Animation.CrossFade("runLeft", 0.3f);
		}
		// Any state below 20 rearms the jump sound, so it plays once per jump as jumpMid starts.
		if (AnimState < 20) {
				Audio_State = 0;
		}
		if (AnimState == 20) {
				_Animation.CrossFade("jumpStart", 0.1f);
		}
		if (AnimState == 21) {
				_Animation.CrossFade("jumpMid", 0.1f);
		if (Audio_State == 0) {
				Audio_State = 1;
				Audio_Jump.Play();
		}
		}
		if (AnimState == 22) {
				_Animation.CrossFade("jumpEnd", 0.1f);
		} 
		if (AnimState == 30) {
				_Animation.CrossFade("fallRight", 0.1f);
		}
		if (AnimState == -30) {
				_Animation.CrossFade("fallLeft", 0.1f);
		}
		if (AnimState == -10) {
				_Animation.CrossFade("fallRight", 0);
		}
		else if (AnimState == -9) {
				_Animation.CrossFade("fallLeft", 0);
		}
		}
		
		/// <summary>
		/// Scans the spawn points and keeps the last one that is no farther than the current pick
		/// and passes every test: ahead in Dir, above or below per DirY, and 2D distance over 5 and
		/// under 36. Returns (0,0,-1) if none passes; a found Vector2 point comes back with z 0. On
		/// a miss there is a 20% chance to flip DirY so later searches try the other way.
		/// </summary>
		Vector3 GetNextWalkPoint()
		{
				Vector3 NextWalkPoint = new Vector3(0,0,-1);
		
				foreach (Vector2 _point in EnemySpawnPoints) {
						if (NextWalkPoint.z <= -1 || Vector2.Distance(_point, _Transform.position) <= Vector2.Distance(_Transform.position, NextWalkPoint)) {
								if (Dir == 1 && _point.x > _Transform.position.x || 
								    Dir == -1 && _point.x < _Transform.position.x) {
										if (Vector2.Distance(_point, _Transform.position) < 36) {
												if (DirY == 1 && _point.y > _Transform.position.y || 
												    DirY == -1 && _point.y < _Transform.position.y) {
														if (Vector2.Distance(_point, _Transform.position) > 5) {
																NextWalkPoint = _point;
														}
												}
										}
								}
						}
				}
				if (NextWalkPoint.z <= -1 && UnityEngine.Random.value <= 0.2f) {
						DirY *= -1;
				}
				return NextWalkPoint;
		}
		
		
		
		void GetFloor(Vector3 _pos)
		{
				// The platform is always measured at the enemy's own depth.
				_pos.z = _Transform.position.z;
				
				Vector3 bla = Vector3.zero;
				if (Physics.Raycast (_pos, Vector3.down, out hit, 999, LayerMask.GetMask ("Default"))) {
						bla = hit.point;
				} else {
						// Fallback when nothing lies below: the spawn point nearest the enemy,
						// then a 1-unit ray under it. An empty spawn list throws at this index.
						bla = EnemySpawnPoints[0];
						foreach (Vector2 v1 in EnemySpawnPoints) {
								if (Vector2.Distance(v1, _Transform.position) <= Vector2.Distance(v1, bla)) {
										bla = v1;
								}
						}
						bla.z = _Transform.position.z;
						
						if (Physics.Raycast (bla, Vector3.down, out hit, 1, LayerMask.GetMask ("Default"))) {
								bla = hit.point;
						}
				}
				
				
				
				bool foundEnd = false;
				Vector3 pos1 = bla;
				// Steps 1 unit left until there is a wall within 1 unit or no ground within 1 unit
				// below the next step. With ground at -1 and -2 but not at -3, it stops at -2. The
				// loop ends only when one of those tests hits.
				while (!foundEnd) {
						if (Physics.Raycast (pos1 + Vector3.up*0.1f, Vector3.left, out hit, 1, LayerMask.GetMask ("Default"))) {
								foundEnd = true;
						}
						if (!Physics.Raycast (pos1 + Vector3.up*0.1f + Vector3.left, Vector3.down, out hit, 1, LayerMask.GetMask ("Default"))) {
								foundEnd = true;
						}
						if (!foundEnd) {
								pos1 += Vector3.left;
						}
				}
				
				
				
				foundEnd = false;
				Vector3 pos2 = bla;
				while (!foundEnd) {
						if (Physics.Raycast (pos2 + Vector3.up*0.1f, Vector3.right, out hit, 1, LayerMask.GetMask ("Default"))) {
								foundEnd = true;
						}
						if (!Physics.Raycast (pos2 + Vector3.up*0.1f + Vector3.right, Vector3.down, out hit, 1, LayerMask.GetMask ("Default"))) {
								foundEnd = true;
						}
						if (!foundEnd) {
								pos2 += Vector3.right;
						}
				}
				
				
				// With ends at -2 and +3, FloorPos.x is 0.5 and FloorWidth is 5.
				FloorPos = Vector3.Lerp(pos1, pos2, 0.5f);
				FloorWidth = Vector2.Distance(pos1, pos2);
		}
		
		
		
		/// <summary>
		/// The owner writes position, AnimState and HP, and the others read them back in the same
		/// order and types, so HP is read as a float. Nothing is sent or read until Start has set
		/// _Transform.
		/// </summary>
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
				
				if (_Transform != null) {
						if (stream.isWriting) {
								stream.SendNext(_Transform.position);
								stream.SendNext(AnimState);
								stream.SendNext(_EnemyVars.HP);
						} else {
								_Transform.position = (Vector3)stream.ReceiveNext();
								AnimState = (int)stream.ReceiveNext();
								_EnemyVars.HP = (float)stream.ReceiveNext();
						}
				}
		}
}
