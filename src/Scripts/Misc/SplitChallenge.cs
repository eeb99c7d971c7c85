/*
 * Runs a challenge only while the room has more than one player. The master client starts it once
 * its own player is within 5 units in z of this object and the level slice still has waves or
 * enemies left. It picks at random among the players holding the most items whose Icon is not
 * "Malbyte", and sends that view ID through the buffered SetChallengeStarted RPC. While enemies
 * remain, the chosen player is pulled from the portal toward a circle above this object, and the
 * particles follow that player. When the slice is cleared, the master teleports the player to the
 * ground below the portal and sends SetChallengeEnded.
 */
using UnityEngine;
using System.Collections;

public class SplitChallenge : MonoBehaviour {
	
	private PhotonView _PhotonView;
	private Transform _Transform;
	private LevelSettings _LevelSettings;
	
	public ParticleSystem Particles;
	private Transform Particles_Transform;
	
	public int PlayerID = -1;
	/// <summary>
	/// Starting below zero keeps the chosen player at the portal for about two seconds (0.6 at 0.3
	/// per second) before the Lerp moves away from it. The player reaches the circle after about
	/// 5.3 seconds in total.
	/// </summary>
	private float SplitTimer = -0.6f;
	
	private bool ChallengeStarted;
	private bool ChallengeEnded;
	void Start(){
		
		_Transform = transform;
		_PhotonView = GetComponent<PhotonView>();
		Particles_Transform = Particles.transform;
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];
		
	}
	void LateUpdate(){
		
		if( PhotonNetwork.playerList.Length > 1){
		
			 //start
			if( !ChallengeStarted && PhotonNetwork.isMasterClient ){
				
				if( Mathf.Abs( MainNetwork.MyPlayer.position.z - _Transform.position.z )<5 ){
					if( _LevelSettings.EnemyWave<_LevelSettings.EnemyList.Count || _LevelSettings.EnemyCount > 0 ){
							
							// The first pass finds the highest count of non-Malbyte items among
							// all players; a player with no ItemList property counts as 0.
							int ItemCount = 0;
							
							foreach( MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents ){
								
								int ItemCountA = 0;
								
								if( PhotonNetwork.room.CustomProperties.ContainsKey( _PlayerComponents._PhotonView.viewID + "ItemList" ) ){
									foreach( short ID in (short[])PhotonNetwork.room.CustomProperties[ _PlayerComponents._PhotonView.viewID + "ItemList" ] ){
										if( ItemList.Items[ID]["Icon"] != "Malbyte" ){ 
											ItemCountA += 1;
										}
									}
								}
								
								if( ItemCount < ItemCountA ){
									ItemCount = ItemCountA;
								}
								
							}
							
							// The second pass collects every player tied at that maximum, so
							// counts of 3, 5 and 5 give two candidates for the random pick.
							var TargetPlayers = new System.Collections.Generic.List<MyFunctions.PlayerComponents>();
							
							foreach( MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents ){
								
								int ItemCountA = 0;
								
								if( PhotonNetwork.room.CustomProperties.ContainsKey( _PlayerComponents._PhotonView.viewID + "ItemList" ) ){
									foreach( short ID in (short[])PhotonNetwork.room.CustomProperties[ _PlayerComponents._PhotonView.viewID + "ItemList" ] ){
										if( ItemList.Items[ID]["Icon"] != "Malbyte" ){ 
											ItemCountA += 1;
										}
									}
								}
								
								if( ItemCountA == ItemCount ){
									TargetPlayers.Add(_PlayerComponents);
								}
								
							}
							
							// ChallengeStarted is set only through this RPC, including on the
							// master, and that keeps this block from picking a second player.
							_PhotonView.RPC("SetChallengeStarted" , PhotonTargets.AllBuffered , TargetPlayers[ Random.Range(0,TargetPlayers.Count) ]._PhotonView.viewID );
							
					}
				}
				
			}
			
			 //end
			if( !ChallengeEnded && ChallengeStarted && ( PhotonNetwork.isMasterClient && _LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count && _LevelSettings.EnemyCount <= 0 ) ){
				
				foreach( MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents ){
					if( _PlayerComponents._PhotonView.viewID == PlayerID ){
						RaycastHit hit;
						// Casts up to 20 units down from the portal to place the player one unit
						// above the ground; if nothing is hit, the portal position itself is used.
						if( Physics.Raycast( _LevelSettings.Portal.position , Vector3.down , out hit , 20 , LayerMask.GetMask("Default")) ){
							_PlayerComponents._PhotonView.RPC("DoTeleportTo", PhotonTargets.All , hit.point + Vector3.up );
						}else{
							_PlayerComponents._PhotonView.RPC("DoTeleportTo", PhotonTargets.All , _LevelSettings.Portal.position );
						}
						_PhotonView.RPC( "SetChallengeEnded" , PhotonTargets.AllBuffered );
						break;
					}
				}
				
			}
			
			 //split players
			if( ChallengeStarted && !ChallengeEnded ){
				
				if( _LevelSettings.EnemyWave<_LevelSettings.EnemyList.Count || _LevelSettings.EnemyCount > 0 ){
					
					// Advances on every client while waves or enemies remain, and the Lerp clamps
					// it once it passes 1.
					SplitTimer += 0.3f * Time.deltaTime;
					
					foreach( MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents ){
						
						if( _PlayerComponents._PhotonView.viewID == PlayerID ){
							
							if( _PlayerComponents._PhotonView.isMine ){
								
								if( (int)PhotonNetwork.room.CustomProperties[ _PlayerComponents._PhotonView.viewID + "Health" ] > 0 ){
									
									// Only the owning client moves its own player. The target
									// circles at a radius of 1.7 units, 4 units above this object,
									// once every 1/0.6 ≈ 1.67 seconds.
									_PlayerComponents._Transform.position = Vector3.Lerp( _LevelSettings.Portal.position , _Transform.position + Vector3.up * 4 + Quaternion.Euler(0,0,360 * Mathf.Repeat( Time.time * 0.6f , 1 )) * Vector3.right * 1.7f , SplitTimer ); //split the players
									
									 //kill player if last alive
									bool DoKill = true;
									// Players whose owner is inactive are skipped. The chosen
									// player's health is therefore set to 0 when every other
									// active player has zero health.
									foreach( MyFunctions.PlayerComponents _PlayerComponentsA in MainNetwork.PlayersComponents ){
										if( !_PlayerComponentsA._PhotonView.owner.IsInactive ){
											if( (int)PhotonNetwork.room.CustomProperties[ _PlayerComponentsA._PhotonView.viewID + "Health" ] > 0 && _PlayerComponentsA._PhotonView != _PlayerComponents._PhotonView ){
												DoKill = false;
											}
										}
									}
									if( DoKill ){
										
										if( (int)PhotonNetwork.room.CustomProperties[ _PlayerComponents._PhotonView.viewID + "Health" ] > 0 ){
											ExitGames.Client.Photon.Hashtable _H = new ExitGames.Client.Photon.Hashtable();
											_H.Add( _PlayerComponents._PhotonView.viewID + "Health" , 0 );
											PhotonNetwork.room.SetCustomProperties( _H );
										}
										
									}
									
								}
							}
							
							if( !Particles.isPlaying ){
								Particles.Play();
							}
							
							// The particles track the chosen player on every client, not only the
							// owner.
							Particles_Transform.position = _PlayerComponents._Transform.position;
							break;
							
						}
						
					}
					
				}
				
			}else{
				if( Particles.isPlaying ){
					Particles.Stop();
				}
			}
			
			
		}else{
			if( Particles.isPlaying ){
				Particles.Stop();
			}
		}
			
	}
	
	[PunRPC]
	void SetChallengeStarted( int _PlayerID ){
		
		ChallengeStarted = true;
		PlayerID = _PlayerID;
		print("SetChallengeStarted");
		
	}
	
	[PunRPC]
	void SetChallengeEnded(){
		
		ChallengeEnded = true;
		
	}
	
}
