/*
 * Drives an NPC whose movement, animation state and speech are computed on the master client and
 * copied to others through OnPhotonSerializeView. While its level slice has enemies, it flees from
 * the first player within 10 units and is pulled back once 5 units from its start. It also laughs
 * for a while after each scare. When the slice has no enemies, it floats up to 500 units above its
 * start. Talk runs on all clients: each spawns a chat text in the NPC's color and starts a wiggle
 * that squashes the model for one second.
 */
using UnityEngine;

public class SplitNpc : MonoBehaviour {
	
	private PhotonView _PhotonView;
	private Transform _Transform;
	public Renderer _Renderer;
	public Animation _Animation;
	private Transform _Animation_Transform;
	
	private Vector3 MoveDir = Vector3.zero;
	
	private float Speed;
	private int AnimState;
	private float AnimTimer;
	private LevelSettings _LevelSettings;
	
	private float WiggleTimer;
	
	private Vector3 StartPos = Vector3.zero;
	
	private bool FirstTalk;
	private float TalkTimer;
	
	void Start(){
		
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		
		_Animation["idle"].speed = 2;
		_Animation["laugh"].speed = 3;
		
		MyFunctions.MyFunctions.AddOutlines( _Renderer , _Renderer.material.color );
		
		_Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 2;
		
		StartPos = _Transform.position;
		
		LevelMaster.LevelObjects.Add(gameObject);
		
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];
		
		// TalkTimer only counts down while the local player is within 5 units in z, so the first
		// line comes one second after that.
		TalkTimer = 1;
		
	}
		
	void Update(){
		
		 //walk
		if( PhotonNetwork.isMasterClient ){
			
			if( _LevelSettings.EnemyCount > 0 ){
			
				foreach( MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents ){
					if( Vector3.Distance( _PlayerComponents._Transform.position , _Transform.position ) < 10 ){
						MoveDir = _Transform.position - _PlayerComponents._Transform.position;
						MoveDir.z = 0;
						// Sets a flee velocity of 160 units per second in x and y, away from that
						// player. Speed is reset to 1 every frame while a player stays within 10
						// units, and afterwards it decays to 0 in half a second.
						MoveDir = MoveDir.normalized * 160;
						Speed = 1;
						AnimTimer = 1;
						break;
					}
				}
				
				AnimState = 0;
				Speed = Mathf.Clamp01( Speed - 2 * Time.deltaTime );
				// AnimTimer drops by 0.3 per second from 1, so the laugh lasts about 3.3 seconds
				// after the last scare.
				AnimTimer = Mathf.Clamp01( AnimTimer - 0.3f * Time.deltaTime );
				if( AnimTimer > 0 ){
					AnimState = 1;
				}
				
				_Transform.position += MoveDir * Speed * Time.deltaTime;
				
				if( Vector2.Distance( _Transform.position , StartPos ) >= 5.0f ){
					// Pulls back at 20 units per second whenever the x-y distance from the start
					// reaches 5, working against the flee motion.
					_Transform.position += (StartPos - _Transform.position).normalized * 20 * Time.deltaTime;
				}
				
				if( Mathf.Abs( _Transform.position.z - MainNetwork.MyPlayer.position.z )<5 ){
				
					TalkTimer = TalkTimer - Time.deltaTime;
					
					// After the fixed first line, lines only come while the NPC is within 10 units
					// of its start. Each spoken line resets the timer to a random 5 to 30 seconds.
					if( !FirstTalk && TalkTimer <= 0 ){
						FirstTalk = true;
						TalkTimer = Random.Range(5.0f,30.0f);
						_PhotonView.RPC("Talk",PhotonTargets.All, _Transform.position + Vector3.up * 5 , "Your friend wont be able to help you here!! >:D" );
						
					}else if( TalkTimer <= 0 && Vector2.Distance( _Transform.position , StartPos ) <= 10 ){
						
						var _List = new System.Collections.Generic.List<string>();
						
						_List.Add("You're are all alone!");
						_List.Add("Always share some items!");
						_List.Add("Can yo do it!?");
						_List.Add("Clear the room and i'll release your friend!");
						
						TalkTimer = Random.Range(5.0f,30.0f);
						_PhotonView.RPC("Talk",PhotonTargets.All, _Transform.position + Vector3.up * 5 , _List[ Random.Range(0,_List.Count) ] );
						
					}
					
				}
				
			}else{
			
				if( Vector2.Distance( _Transform.position , StartPos + Vector3.up * 500.0f ) >= 5.0f ){
					_Transform.position += (StartPos + Vector3.up * 500.0f - _Transform.position).normalized * 50 * Time.deltaTime;
				}
			
			}
			
		}
		
		 //animation
		if( AnimState == 0 ){
			_Animation.CrossFade("idle", 0.3f );
		}
		if( AnimState == 1 ){
			_Animation.CrossFade("laugh", 0.3f );
		}
		
		
		 //wiggle
		WiggleTimer = Mathf.Clamp01( WiggleTimer - Time.deltaTime );
		// X and Y are rebuilt from the z scale plus ping-pong offsets of up to ±0.2, with the two
		// axes half a cycle apart, scaled by WiggleTimer. The squash therefore fades back to the
		// rest scale over one second.
		_Animation_Transform.localScale = new Vector3( _Animation_Transform.localScale.z + (-1 + Mathf.PingPong( Time.time*15 ,2) )*0.2f*WiggleTimer  , _Animation_Transform.localScale.z + (-1 + Mathf.PingPong( Time.time*15 + 1 ,2) )*0.2f*WiggleTimer , _Animation_Transform.localScale.z );
		
	}
	
	[PunRPC]
	void Talk( Vector3 Pos , string text ){
		
		GameObject _TextObj = (GameObject)Instantiate( Resources.Load("ChatMsg") , Pos , Quaternion.identity );
		_TextObj.GetComponent<TextMesh>().text = text;
		_TextObj.GetComponent<TextMesh>().color = _Renderer.material.color;
		
		WiggleTimer = 1.0f;
		
	}
	
	void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ) {
		// Skipped until Start has cached the transform. The writer sends position and then
		// AnimState, and the reader must read them in that order.
		if( _Transform != null ){
			if( stream.isWriting ){
				stream.SendNext( _Transform.position );
				stream.SendNext( AnimState );
			}else{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
			}
		}
	}
}
