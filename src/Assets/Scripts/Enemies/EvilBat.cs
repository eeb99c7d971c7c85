/*
 * A networked bat enemy whose owner moves it between the section's spawn points while a player is
 * near, has it taunt, and sends it away after eight seconds of flying. Other clients receive its
 * position, animation state and HP through OnPhotonSerializeView, and every client runs the wing
 * animation and tilt. When the bat dies normally, nearby clients show a parting line and the
 * master client may spawn EvilBatBoss above the boss section. Fleeing bats call
 * DoDisableDeathEffect first, so their destruction skips that.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class EvilBat : MonoBehaviour
{
	//Photon
	PhotonView _PhotonView;
	
	//Components
	EnemyVars _EnemyVars;
	
	Transform _Transform;
	public Renderer _Renderer;
	Color _Color;
	
	public Animation _Animation;
	Transform _Animation_Transform;
	
	//Other
	bool DoFlee;
	
	Vector3 NextTravelPoint = Vector3.zero;
	float Speed = 1.0f;
	
	int AnimState; //Idle0 Fly1
	Vector3 LocalMoveDirLastPos = Vector3.zero;
	
	List<Vector2> EnemySpawnPoints;
	
	float LocalMoveDirTimer;
	float LocalMoveDir;
	
	Vector3 IdleDir = Vector3.zero;
	float IdleTimer;
	
	bool GetAway;
	/// <summary>
	/// This counts down only while the bat is flying and is never reset, so it measures total
	/// flight time.
	/// </summary>
	float GetAwayTimer = 8;
	
	float TalkTimer = 3;
	
	
	void Start(){
		
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		
		// HP grows by 20 per level: level 1 gives 20 and level 3 gives 60.
		_EnemyVars.HP = 20 + 20 * (LevelMaster.LevelIndex - 1);
		_EnemyVars._Renderer = new Renderer[]{_Renderer};
		_EnemyVars.DeathSoundPitch = 1.0f;
		
		_PhotonView = GetComponent<PhotonView>();
		
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		_Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4.0f;
		
		_Animation["fly"].speed = 5.0f;
		
		EnemySpawnPoints = ((LevelSettings)LevelMaster._LevelSettings_Hash[(int)Mathf.RoundToInt(_Transform.position.z / 100)*100]).EnemySpawnPoints;
		
		// Starting at its own position puts the target within 4 units, so a new target is picked
		// on the first frame a player comes within 15 units.
		NextTravelPoint = _Transform.position;
		_Color = _Renderer.material.color;
	}
	
	
	void Update(){
		if(_PhotonView.isMine && _EnemyVars.IsActive){
			
			// Vector2.Distance ignores z. A new point is chosen only when the focused player is
			// within 15 units, the bat is not fleeing, and the current point has been reached.
			if(Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15 && !GetAway && Vector2.Distance(NextTravelPoint, _Transform.position) < 4){
				NextTravelPoint = EnemySpawnPoints[Random.Range(0, EnemySpawnPoints.Count)];
				NextTravelPoint.z = _Transform.position.z;
				
				RaycastHit Hit;
				// If a Default-layer surface lies within 7.5 units above the point, the bat stops
				// 3 units below it; for example, a hit at 5 raises the point by 2. With no hit it
				// rises a full 7.
				if(Physics.Raycast(NextTravelPoint, Vector3.up, out Hit, 7.5f, LayerMask.GetMask("Default"))){
					NextTravelPoint += Vector3.up * (Hit.distance - 3f);
				}
				else{
					NextTravelPoint += Vector3.up * 7;
				}
			}
			
			if(Vector2.Distance(NextTravelPoint, _Transform.position) >= 4){
				_Transform.position += ((NextTravelPoint - _Transform.position).normalized * 15 * Time.deltaTime);
				AnimState = 1;
				
				GetAwayTimer -= Time.deltaTime;
				// After 8 seconds of flight the bat picks a point 100 units away, at up to 30
				// degrees from straight up.
				if(GetAwayTimer <= 0 && !GetAway){
					_PhotonView.RPC("Talk", PhotonTargets.All, "You are too slow, Fool!");
					GetAway = true;
					
					NextTravelPoint = _Transform.position + (Quaternion.Euler(0, 0, Random.Range(-30f, 30f)) * Vector3.up) * 100;
				}
			}
			else{
				AnimState = 0;
				
				IdleTimer -= Time.deltaTime;
				if(IdleTimer <= 0){
					IdleTimer = 0.5f;
					IdleDir = Quaternion.Euler(0, 0, 360 * Random.value) * Vector3.up;
				}
				_Transform.position += IdleDir.normalized * 5 * Time.deltaTime;
				
				// A fleeing bat reaches this branch only after arriving at its far point. Every
				// client flags DisableDeathEffect before the network destroy, so OnDestroy shows
				// no message and spawns no boss.
				if(GetAway){
					_PhotonView.RPC("DoDisableDeathEffect", PhotonTargets.All);
					PhotonNetwork.Destroy(gameObject);
				}
			}
			
			
			// The first taunt comes 3 seconds after the player first comes near, and later ones
			// come every 2 to 6 seconds.
			if(Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15 && !GetAway){
				TalkTimer -= Time.deltaTime;
				
				if(TalkTimer <= 0){
					TalkTimer = Random.Range(2f, 6f);
					int RndTalk = Random.Range(0, 3);
					if(RndTalk == 0){ _PhotonView.RPC("Talk", PhotonTargets.All, "Get away from me!"); }
					if(RndTalk == 1){ _PhotonView.RPC("Talk", PhotonTargets.All, "You will regret that!"); }
					if(RndTalk == 2){ _PhotonView.RPC("Talk", PhotonTargets.All, "Pha!"); }
				}
			}
		}
		
		
		
		// These lines run on every client, using AnimState set by the owner or received from the
		// stream.
		if(AnimState == 0){ _Animation["fly"].speed=10;
			_Animation.CrossFade("fly", 0.3f); }
		if(AnimState == 1){ _Animation["fly"].speed=18;
			_Animation.CrossFade("fly", 0.3f); }
		
		// Every 0.2 seconds this samples the x movement since the last sample, taken as last minus
		// current. For example, moving +1 in x gives a tilt target of -10 degrees.
		LocalMoveDirTimer -= Time.deltaTime;
		if(LocalMoveDirTimer <= 0){
			LocalMoveDirTimer = 0.2f;
			LocalMoveDir = LocalMoveDirLastPos.x - _Transform.position.x;
			LocalMoveDirLastPos = _Transform.position;
		}
		
		// A lerp factor of deltaTime eases the tilt toward its target over roughly a second.
		_Animation_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, LocalMoveDir * 10, 1 * Time.deltaTime));
	}
	
	
	void OnDestroy(){
		if(_EnemyVars.DisableDeathEffect == false){
			// Only clients whose own player is within 5 units in z show the message and can reach
			// the boss spawn.
			if(Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) < 5){
				GameObject G = (GameObject)Instantiate(Resources.Load("ChatMsg"), _Animation_Transform.position + Vector3.up*1 - Vector3.forward * 11, Quaternion.identity);
				G.GetComponent<TextMesh>().text = "This is not over...";
				G.GetComponent<TextMesh>().color = _Color + Color.white * 0.3f;
				G.GetComponent<TextMesh>().fontSize = 20;
				
				// The master client takes the first child section whose Event is "Boss". If that
				// section still has enemies, it sets the room's "EvilBat" property and spawns the
				// boss 200 units above it. The loop stops at that first boss section either way.
				if(PhotonNetwork.isMasterClient){
					foreach(Transform T in LevelMaster._Transform){
						if(T.GetComponent<LevelSettings>().Event == "Boss"){
							LevelSettings BossLevelSettings = T.GetComponent<LevelSettings>();
							if(BossLevelSettings.EnemyCount > 0){
								ExitGames.Client.Photon.Hashtable Hash = new ExitGames.Client.Photon.Hashtable();
								Hash.Add("EvilBat", true);
								PhotonNetwork.room.SetCustomProperties(Hash);
								List<object> PhotonUserData = new List<object>();
								PhotonNetwork.InstantiateSceneObject("EvilBatBoss", T.position + Vector3.up*200, Quaternion.identity, 0, PhotonUserData.ToArray());
							}
							break;
						}
					}
				}
			}
		}
	}
	
	[PunRPC]
	void Talk(string text){
		// Runs on every client through the RPC. The text appears 1 unit above the model and 11
		// units toward -z, tinted lighter by 0.3 white.
		GameObject G = (GameObject)Instantiate(Resources.Load("ChatMsg"), _Animation_Transform.position + Vector3.up*1 - Vector3.forward * 11, Quaternion.identity);
		G.GetComponent<TextMesh>().text = text;
		G.GetComponent<TextMesh>().color = _Color + Color.white * 0.3f;
		G.GetComponent<TextMesh>().fontSize = 20;
	}
	
	
	[PunRPC]
	void DoDisableDeathEffect(){
		_EnemyVars.DisableDeathEffect = true;
	}
	
	
	/// <summary>
	/// The reads must follow the write order exactly: position, AnimState, then HP, which is cast
	/// back to float.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(_Transform != null){
			if (stream.isWriting)
			{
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
