/*
 * Drives a networked enemy that runs along the surfaces of block geometry, wrapping around
 * corners, reversing on lava, and switching between running and idling on random timers. Only the
 * Photon owner simulates; other clients receive position, floor direction, move direction,
 * animation state and HP. Movement is a parameter Val from 0 to 1 along a straight segment from
 * FloorStart to FloorEnd. When Val leaves that range, raycasts rebuild the segment, and after the
 * first build the runner snaps to the reached end and turns FloorDir by 90 degrees. CorPos snaps
 * positions to cell centres of the grid aligned with Blocks.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
		PhotonView _PhotonView;
		
		EnemyVars _EnemyVars;
		private Transform _Transform;
		public Renderer _Renderer;
		public Animation _Animation;
		private Transform _Animation_Transform;
		/// <summary>
		/// LavaColl_Delay stops further lava checks for up to one second after each reversal.
		/// </summary>
		public Collider LavaColl; float LavaColl_Delay;
		
		
		/// <summary>
		/// Blocks is the renderer of the floor the runner stands on; its bounds fix the grid used
		/// by CorPos.
		/// </summary>
		Renderer Blocks;
		/// <summary>
		/// FloorDir points from the runner toward its current floor, and bla stays false until the
		/// first segment is built.
		/// </summary>
		Vector3 FloorDir = Vector3.zero;
		Vector3 FloorStart = Vector3.zero;
		Vector3 FloorEnd = Vector3.zero;
		Vector3 FloorDirNext = Vector3.zero;
		float Val = 0;
		bool bla;
		
		int MoveDir = 1;
		float MoveSpeed = 1;
		float IdleTimer;
		
		int State = 0;
		int AnimState = 0;
		
	
		
		
		void Start ()
		{
				_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
				_EnemyVars.HP = 15f;
				_EnemyVars._Renderer = new Renderer[]{_Renderer};
				_EnemyVars.DeathSoundPitch = 1.12f;
				
				_PhotonView = GetComponent<PhotonView>();
				_Transform = transform;
				_Animation_Transform = _Animation.transform;
				_Animation["idle"].speed = 4f;
				_Animation["run"].speed = 9f;
				
				MoveDir = 1;
				// MoveSpeed ends up between 0.931 and 1.729.
				if(Random.value < 0.5f)
				{
						MoveDir = -1;
				}
				MoveSpeed = Random.Range(0.7f, 1.3f)*1.33f;
				IdleTimer = Random.Range(5f, 23f);
				State = 1;
				
				FloorDir = Vector3.down;
				RaycastHit hitInfo;
				// The runner is dropped onto ground found within 2 units below a point 0.5 above
				// it, resting 0.25 above the hit.
				if(Physics.Raycast(_Transform.position + Vector3.up*0.5f, Vector3.down, out hitInfo, 2f, LayerMask.GetMask(new string[]{"Default"})))
				{
						_Transform.position = new Vector3(_Transform.position.x, hitInfo.point.y+0.25f, _Transform.position.z);
				}
		}
		
		void Update ()
		{
				// Animation code further down still runs on every client, driven by the synced
				// AnimState.
				if(_PhotonView.isMine && _EnemyVars.IsActive)
				{
						// Idling lasts 3 to 4 seconds, and running lasts 5 to 23 seconds, before
						// the state switches.
						if(State == 0)
						{
								AnimState = 0;
								IdleTimer = IdleTimer-Time.deltaTime;
								if(IdleTimer <= 0)
								{
										State = 1;
										IdleTimer = Random.Range(5f, 23f);
								}
						}
						
						if(State == 1)
						{
								AnimState = 1;
								
								IdleTimer = IdleTimer-Time.deltaTime;
								if(IdleTimer <= 0)
								{
										State = 0;
										IdleTimer = Random.Range(3f, 4f);
								}
								

								LavaColl_Delay = Mathf.Clamp01(LavaColl_Delay-Time.deltaTime);
								if(LavaColl_Delay <= 0)
								{
										if(Physics.CheckBox(LavaColl.bounds.center, LavaColl.bounds.extents, Quaternion.identity, LayerMask.GetMask(new string[]{"Lava"})))
										{
												LavaColl_Delay = 1;
												MoveDir = MoveDir*-1;
										}
								}
								
								// A rebuild is needed when Val has run past either end of the
								// segment or no floor has been found yet.
								if(Val > 1 || Val < 0 || Blocks == null)
								{
										RaycastHit hitInfo;
										if(Blocks == null)
										{
												if(FloorDir == Vector3.zero){FloorDir = Vector3.down;}
												// The cast starts one unit on the far side from the
												// floor and reaches up to 10 units toward it.
												if(Physics.Raycast(_Transform.position-FloorDir, FloorDir, out hitInfo, 10, LayerMask.GetMask(new string[]{"Default"})))
												{
														Blocks = hitInfo.collider.transform.gameObject.GetComponent<Renderer>();
												}
										}
										// GRAB CURRENT FLOOR
										if(Blocks != null)
										{
												if(bla)
												{
														// SNAP
														if(MoveDir == 1)
														{
																// The runner snaps to the cell at the end it
																// reached.
																_Transform.position = CorPos(FloorEnd);
														}
														if(MoveDir == -1)
														{
																_Transform.position = CorPos(FloorStart);
														}
														
														
														
														
														// INTERPOLATE NEW FLOOR
														if(MoveDir == 1)
														{
																// The 1-unit ray looks forward from the end. For
																// example, with FloorDir down and MoveDir 1 it looks
																// along +x: open space makes the new floor direction
																// -x (wrapping down the outer edge), while a wall
																// makes it +x (climbing the wall).
																if(!Physics.Raycast(FloorEnd, Quaternion.Euler(0,0,-90)*-FloorDir, out hitInfo, 1, LayerMask.GetMask(new string[]{"Default"})))
																{
																		FloorDirNext = Quaternion.Euler(0,0,-90)*FloorDir;
																}
																else
																{
																		FloorDirNext = Quaternion.Euler(0,0,-90)*-FloorDir;
																}
														}
														if(MoveDir == -1)
														{
																if(!Physics.Raycast(FloorStart, Quaternion.Euler(0,0,90)*-FloorDir, out hitInfo, 1, LayerMask.GetMask(new string[]{"Default"})))
																{
																		FloorDirNext = Quaternion.Euler(0,0,90)*FloorDir;
																}
																else
																{
																		FloorDirNext = Quaternion.Euler(0,0,90)*-FloorDir;
																}
														}
														
														
														
														
														
														
														
														FloorDir = FloorDirNext;
												}
												else if(Physics.Raycast(_Transform.position-FloorDir, FloorDir, out hitInfo, 10, LayerMask.GetMask(new string[]{"Default"})))
												{
														// On the first build the runner is snapped onto the
														// floor, 0.25 off the hit point.
														_Transform.position = CorPos(hitInfo.point-FloorDir*0.25f);
												}
												
												
												int StartRecount = 0;
												if(MoveDir == -1)
												{
														StartRecount = -1;
												}
										
												// The loop steps backward one cell at a time while
												// there is floor beneath and no wall behind. It
												// stops at the first offset that fails, and moving
												// in the -1 direction starts the count one cell
												// back.
												while(Physics.Raycast(_Transform.position+(Quaternion.Euler(0,0,-90)*-FloorDir)*StartRecount, FloorDir, out hitInfo, 1, LayerMask.GetMask(new string[]{"Default"})) && !Physics.Raycast(_Transform.position+(Quaternion.Euler(0,0,-90)*-FloorDir)*StartRecount, Quaternion.Euler(0,0,-90)*FloorDir, out hitInfo, 1, LayerMask.GetMask(new string[]{"Default"})))
												{
														StartRecount = StartRecount-1;
												}
												FloorStart = _Transform.position+(Quaternion.Euler(0,0,-90)*-FloorDir)*StartRecount;
												
												
												int EndRecount = 0;
												if(MoveDir == 1)
												{
														EndRecount = 1;
												}
												// This mirrors the backward scan, stepping forward
												// until floor is missing or a wall is ahead.
												while(Physics.Raycast(_Transform.position+(Quaternion.Euler(0,0,-90)*-FloorDir)*EndRecount, FloorDir, out hitInfo, 1, LayerMask.GetMask(new string[]{"Default"})) && !Physics.Raycast(_Transform.position+(Quaternion.Euler(0,0,-90)*-FloorDir)*EndRecount, Quaternion.Euler(0,0,-90)*-FloorDir, out hitInfo, 1, LayerMask.GetMask(new string[]{"Default"})))
												{
														EndRecount = EndRecount+1;
												}
												FloorEnd = _Transform.position+(Quaternion.Euler(0,0,-90)*-FloorDir)*EndRecount;
												// This is the runner's fraction along the new
												// segment. For example, if FloorStart is 3 units
												// behind and FloorEnd 2 ahead, Val is 3/5 = 0.6.
												Val = Vector2.Distance(FloorStart, _Transform.position)/Vector2.Distance(FloorStart, FloorEnd);
												bla = true;
										}
								}
								if(Blocks != null)
								{
										// Dividing by the segment length makes the world speed
										// about 8×MoveSpeed units per second whatever the segment
										// length.
										Val = Val+((8f/Vector2.Distance(FloorStart, FloorEnd))*MoveDir*MoveSpeed*Time.deltaTime);
										// Vector3.Lerp clamps Val, so the runner stays on the
										// segment while an overshooting Val triggers a rebuild
										// next frame. It is shifted 0.4 units toward the floor.
										_Transform.position = Vector3.Lerp(FloorStart, FloorEnd, Val) + FloorDir*0.4f;
								}
						}
				}
				
				
				
				
				
				
				
				
				if(AnimState == 0)
				{
						_Animation.CrossFade("idle", 0.3f);
				}
				if(AnimState == 1)
				{
						// The run clip plays at 9 times the value halfway between MoveSpeed and 1.
						_Animation["run"].speed = 9f*Mathf.Lerp(MoveSpeed, 1f, 0.5f);
						_Animation.CrossFade("run", 0.3f);
				}
				
				
				// The y scale is used as the magnitude, and MoveDir flips x to face the direction
				// of travel.
				_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * MoveDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
				// Adding 90 to the floor angle keeps the body upright relative to its floor:
				// FloorDir down gives -90+90 = 0.
				_Animation_Transform.localEulerAngles = new Vector3(0,0, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, Mathf.Atan2(FloorDir.y, FloorDir.x)*Mathf.Rad2Deg + 90f, 4f*Time.deltaTime));
		}
		
		
		
		
		
	
	
		
		/// <summary>
		/// Snaps x and y to cell centres on a unit grid whose offset is the fractional part of
		/// Blocks' minimum corner, keeping z. For example, a corner at x 2.3 gives offset 0.3, so
		/// pos.x 5.9 becomes floor(5.6)+0.3+0.5 = 5.8.
		/// </summary>
		Vector3 CorPos (Vector3 pos)
		{
				Vector3 FloorPos = Blocks.bounds.center - new Vector3(Blocks.bounds.extents.x, Blocks.bounds.extents.y, 0);
				Debug.DrawRay(FloorPos, -Vector3.forward, Color.green);
				Vector3 FloorInt = new Vector3(FloorPos.x-Mathf.Floor(FloorPos.x), FloorPos.y-Mathf.Floor(FloorPos.y), 0);
				
				return new Vector3(Mathf.Floor(pos.x-FloorInt.x)+FloorInt.x+0.5f, Mathf.Floor(pos.y-FloorInt.y)+FloorInt.y+0.5f, pos.z);
		}
	
		
		
		
		/// <summary>
		/// The write and read branches must keep the same order and types: position, FloorDir,
		/// MoveDir, AnimState, HP.
		/// </summary>
		void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) // PUN SERIALIZATION
		{
				if(_Transform != null)
				{
						if(stream.isWriting)
						{
								//we own this player: send the others our data
								stream.SendNext(_Transform.position);
								stream.SendNext(FloorDir);
								
								stream.SendNext(MoveDir);
								stream.SendNext(AnimState);
								
								stream.SendNext(_EnemyVars.HP);
						}
						else
						{
								//Network player, receive data
								_Transform.position = (Vector3)stream.ReceiveNext();
								FloorDir = (Vector3)stream.ReceiveNext();
								
								MoveDir = (int)stream.ReceiveNext();
								AnimState = (int)stream.ReceiveNext();
								
								_EnemyVars.HP = (float)stream.ReceiveNext();
						}
				}
		}
}
