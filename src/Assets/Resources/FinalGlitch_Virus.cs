/*
 * Runs a networked virus object whose first instantiation value selects the behavior; with no data
 * it uses type 0. Type 0 holds a GUI override, glides from its spawn point to a bobbing spot above
 * the level centre, spawns a villain animation, and after the DoStartFlyAway RPC dips, climbs and
 * destroys itself. Type 1 hovers above the living players' average x while enemies remain, then
 * rises out of the level and is destroyed. Only the owner moves it, and the position is streamed
 * to the other clients.
 */
using UnityEngine;
using MyFunctions;

public class FinalGlitch_Virus : MonoBehaviour {
	private Transform _Transform;
	private PhotonView _PhotonView;
	
	private LevelSettings _LevelSettings;
	
	private Vector3 StartPos = Vector3.zero;
	private float StartPosLerpTimer = 0;
	public Transform Pivot;
	
	public bool FlyAway = false;
	private float FlyAwayY = 0;
	private float FlyAwaySpeed = -10;
	
	public bool SpawnVillain = true;
	
	private int Type = 0;
	
	void Start () {
		_Transform = transform;
		_PhotonView = GetComponent<PhotonView>();
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0) {	
			Type = (int)_PhotonView.instantiationData[0];
		}
		
		// Registers the object in LevelMaster.LevelObjects.
		LevelMaster.LevelObjects.Add(gameObject);
		
		StartPos = _Transform.position;
		
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt(_Transform.position.z/100) *100 ];
		Pivot.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 5;
		
		if (Type == 0) {
			Cam.CameraGlitchTimer = 3;
		}
		FlyAway = false;
		// The object is placed at the portal. For type 0, the owner's lerp from StartPos replaces
		// this position on the next Update.
		_Transform.position = new Vector3(_LevelSettings.Portal.position.x,_LevelSettings.Portal.position.y,_LevelSettings.Zpos);
	}
	
	void Update () {
		if (Type == 0) {
			IngameGui.VillainOverrideGui = 1;
			// At 0.3 per second, the glide finishes at about 3.3 s because Lerp clamps t at 1. The
			// villain spawns once the timer reaches 2, at about 6.7 s.
			StartPosLerpTimer += 0.3f*Time.deltaTime;
			
			if (SpawnVillain && StartPosLerpTimer >= 2) {
				SpawnVillain = false;
				if (_PhotonView.isMine) {
					PhotonNetwork.InstantiateSceneObject("VillainAnim",transform.position+Vector3.right*9999f,Quaternion.identity,0,new object[]{3});
				}
			}
			
			
			if (_PhotonView.isMine) {
				_Transform.position = Vector3.Lerp( StartPos , _LevelSettings.LevelBounds.center+Vector3.forward*_LevelSettings.Zpos+Vector3.up*10 + Vector3.up*2*(-1 + Mathf.PingPong(Time.time*3f,2)) + Vector3.right*18*(-1 + Mathf.PingPong(Time.time*0.5f,2)) , StartPosLerpTimer);
				
				if (FlyAway) {
					// Each frame, FlyAwayY is added on top of the freshly lerped position. With a
					// speed starting at -10 and growing by 8 per second, the object dips about 6
					// units before climbing to 40.
					FlyAwaySpeed += 8*Time.deltaTime;
					FlyAwayY += FlyAwaySpeed*Time.deltaTime;
					_Transform.position = _Transform.position + Vector3.up*FlyAwayY;
				}
				
				if (FlyAway && FlyAwayY >= 40) {
					IngameGui.VillainOverrideGui = 0;
					PhotonNetwork.Destroy(gameObject);
				}
			}
		}
		
		if (Type == 1) {
			if (_PhotonView.isMine) {
				// Acts only while the local player is within 5 units in z.
				if ( Mathf.Abs(MainNetwork.MyPlayer.position.z-_Transform.position.z) < 5) {
					
					if (_LevelSettings.EnemyCount > 0) {
						float PlayerAvgXPos = 0;
						int PlayerAvgCount = 0;
						foreach (PlayerComponents pc in MainNetwork.PlayersComponents) {
							if (pc._Player.isDead == false) {
								
								// Raises the object to at least 14 units above every living
								// player.
								if (pc._Transform.position.y+14 >= _Transform.position.y) {
									_Transform.position = new Vector3(_Transform.position.x,pc._Transform.position.y+14,_Transform.position.z);
								}
								
								PlayerAvgCount += 1;
								PlayerAvgXPos += pc._Transform.position.x;
							}
						}
						if (PlayerAvgCount > 0) {
							PlayerAvgXPos /= PlayerAvgCount;
							
							// Heads for the players' average x with a sway of ±25 and a bob of ±2,
							// at 10 units per second.
							_Transform.position = Vector3.MoveTowards(_Transform.position,new Vector3(PlayerAvgXPos,_Transform.position.y,_Transform.position.z)+Vector3.right*25*(-1 + Mathf.PingPong(Time.time*0.5f,2)) + Vector3.up*2*(-1 + Mathf.PingPong(Time.time*3f,2)),10*Time.deltaTime);
						}
					}else{
						_Transform.position = _Transform.position + Vector3.up*15*Time.deltaTime;
						// Once the enemies are gone, it rises until it is 100 units above the
						// level bounds, then it is destroyed.
						if (_Transform.position.y > _LevelSettings.LevelBounds.center.y+_LevelSettings.LevelBounds.extents.y + 100) {
							PhotonNetwork.Destroy(gameObject);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the climb so a repeat call starts a fresh dip.
	/// </summary>
	[PunRPC] void DoStartFlyAway() {
		FlyAway = true;
		FlyAwayY = 0;
		FlyAwaySpeed = -10;
	}
	
	void OnPhotonSerializeView ( PhotonStream stream , PhotonMessageInfo info  ){
		if (_Transform != null) {
			if (stream.isWriting == true) {
				stream.SendNext(_Transform.position);
			}else{
				_Transform.position = (Vector3)stream.ReceiveNext();
			}
		}
	}
}
