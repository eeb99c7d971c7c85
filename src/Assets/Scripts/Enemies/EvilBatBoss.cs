/*
 * A networked boss bat whose owner keeps it hovering at random points above its section's floor.
 * After a greeting it fires three-shot spreads and taunts. Once the section's enemy count drops to
 * 1, it moves lower and fires fast single shots in random directions. Projectiles are created on
 * every client by RPC, and the owner sends a time-based seed with each shot, so the random shot
 * direction comes out the same on every client. Position, AnimState and HP are streamed to the
 * other clients.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class EvilBatBoss : MonoBehaviour
{
	//Photon
	PhotonView _PhotonView;
	
	//Components
	EnemyVars _EnemyVars;
	
	Transform _Transform;
	LevelSettings _LevelSettings;
	public Renderer _Renderer;
	Color _Color;
	
	public Animation _Animation;
	Transform _Animation_Transform;
	
	public AudioSource Audio_Attack;
	
	//Other
	Vector3 FloorCenter = Vector3.zero;
	Vector3 NextTravelPoint = Vector3.zero;
	
	int AnimState; //Idle0 Fly1
	
	float LocalMoveDirTimer;
	Vector3 LocalMoveDirLastPos = Vector3.zero;
	float LocalMoveDir;
	
	Vector3 IdleDir = Vector3.zero;
	float IdleTimer;
	
	float PosTimer;
	
	float TalkTimer = 3;
	
	float AttackTimer = 2;
	
	bool SayHello = true;

	int AttackProj2Sound;
	
	bool BossDead;
	

	
	void Start(){
		
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		
		// HP grows by 100 per level: level 1 gives 100 and level 2 gives 200.
		_EnemyVars.HP = 100 + 100 * (LevelMaster.LevelIndex - 1);
		_EnemyVars._Renderer = new Renderer[]{_Renderer};
		_EnemyVars.DeathSoundPitch = 1.0f;
		
		_EnemyVars.BombsInstakill = false;
		
		_PhotonView = GetComponent<PhotonView>();
		
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		_Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4.0f;
		
		_Animation["fly"].speed = 5.0f;
		
		NextTravelPoint = _Transform.position;
		_Color = _Renderer.material.color;
		
		_LevelSettings = ((LevelSettings)LevelMaster._LevelSettings_Hash[(int)Mathf.RoundToInt(_Transform.position.z / 100)*100]);
		
		FloorCenter = _LevelSettings.LevelBounds.center;
		// The floor center starts at the centre of the level bounds, with z set to the section
		// key. A raycast from 100 units above searches 400 units down for the Default floor; if it
		// misses, the bounds centre is kept.
		FloorCenter.z = (int)Mathf.RoundToInt(_Transform.position.z / 100)*100;
		
		RaycastHit hit;
		if(Physics.Raycast(FloorCenter + Vector3.up * 100, Vector3.down, out hit, 400, LayerMask.GetMask("Default"))){
			FloorCenter = hit.point;
		}
		else{
			print("Bat no floor");
		}
	}
	
	
	void Update(){
		if(_PhotonView.isMine && _EnemyVars.IsActive){
			
			PosTimer -= Time.deltaTime;
			if(PosTimer <= 0){
				// Every 0.5 to 3 seconds the boss picks a point 23 ± 2 above the floor, within 70%
				// of the bounds' half-width on either side. For example, an extents.x of 20 allows
				// up to ±14.
				PosTimer = Random.Range(0.5f, 3);
				
				NextTravelPoint = FloorCenter + Vector3.up * (23 + Random.Range(-2f, 2f)) + Vector3.right * 0.7f * Random.Range(-1f, 1f) * _LevelSettings.LevelBounds.extents.x;
				
				// With a single enemy left in the section, the boss hovers lower, at 13 ± 2.
				if(_LevelSettings.EnemyCount == 1){
					NextTravelPoint = FloorCenter + Vector3.up * (13 + Random.Range(-2f, 2f)) + Vector3.right * 0.7f * Random.Range(-1f, 1f) * _LevelSettings.LevelBounds.extents.x;
				}
			}
			
			if(Vector2.Distance(NextTravelPoint, _Transform.position) >= 4){
				_Transform.position += ((NextTravelPoint - _Transform.position).normalized * 14 * Time.deltaTime);
				AnimState = 1;
			}
			else{
				AnimState = 0;
				
				IdleTimer -= Time.deltaTime;
				if(IdleTimer <= 0){
					IdleTimer = 0.5f;
					IdleDir = Quaternion.Euler(0, 0, 360 * Random.value) * Vector3.up;
				}
				_Transform.position += IdleDir.normalized * 5 * Time.deltaTime;
			}
			
			
			
			// Taunts start only after the greeting and stop once the last-enemy phase begins,
			// coming every 5 to 9 seconds.
			if(SayHello == false && BossDead == false){
				TalkTimer -= Time.deltaTime;
				
				if(TalkTimer <= 0){
					TalkTimer = Random.Range(5f, 9f);
					int RndTalk = Random.Range(0, 5);
					if(RndTalk == 0){ _PhotonView.RPC("Talk", PhotonTargets.All, "Wuhaha!"); }
					if(RndTalk == 1){ _PhotonView.RPC("Talk", PhotonTargets.All, "You Suck!"); }
					if(RndTalk == 2){ _PhotonView.RPC("Talk", PhotonTargets.All, "You Boon!!"); }
					if(RndTalk == 3){ _PhotonView.RPC("Talk", PhotonTargets.All, "Take this!"); }
					if(RndTalk == 4){ _PhotonView.RPC("Talk", PhotonTargets.All, "Bam bam!!"); }
				}
			}
			
			// The boss is spawned far above, so the greeting fires when the model first descends
			// to within 26 units of the floor. Attacks are held back until then as well.
			if(SayHello == true){
				if(_Animation_Transform.position.y <= FloorCenter.y + 26){
					SayHello = false;
					
					int RndHello = Random.Range(0, 3);
					if(RndHello == 0){ _PhotonView.RPC("Talk", PhotonTargets.All, "Hello!"); }
					if(RndHello == 1){ _PhotonView.RPC("Talk", PhotonTargets.All, "Happy to see me?! haha!"); }
					if(RndHello == 2){ _PhotonView.RPC("Talk", PhotonTargets.All, "Revenge!"); }
				}
			}
			
			
			// BossDead is set only once. Resetting AttackTimer to 3 gives a pause before the rapid
			// fire starts.
			if(BossDead == false && _LevelSettings.EnemyCount == 1){
				BossDead = true;
				
				AttackTimer = 3;
				
				int RndTalk = Random.Range(0, 3);
				if(RndTalk == 0){ _PhotonView.RPC("Talk", PhotonTargets.All, "I'm not done yet!"); }
				if(RndTalk == 1){ _PhotonView.RPC("Talk", PhotonTargets.All, "Bring it on!!"); }
				if(RndTalk == 2){ _PhotonView.RPC("Talk", PhotonTargets.All, "Die Die Die!"); }
			}
			
			if(SayHello == false){
				AttackTimer -= Time.deltaTime;
				
				if(AttackTimer <= 0){
					if(BossDead == false){
						// In the normal phase shots come every 0.6 to 1.4 seconds, with a 10%
						// chance of a 3-second break.
						AttackTimer = Random.Range(0.6f, 1.4f);
						if(Random.value < 0.1f){
							AttackTimer = 3;
						}
						
						// Sends the model's position and a seed taken from the owner's time in
						// milliseconds.
						_PhotonView.RPC("DoAttackProjectile", PhotonTargets.All, _Animation_Transform.position, Mathf.RoundToInt(Time.time * 1000));
					}
					else{
						// In the last phase shots come every 0.133 seconds, about 7.5 per second,
						// with a 10% chance of a 0.6-second gap.
						AttackTimer = 0.133f;
						
						if(Random.value < 0.1f){
							AttackTimer = 0.6f;
						}
						
						_PhotonView.RPC("DoAttackProjectile2", PhotonTargets.All, _Animation_Transform.position, Mathf.RoundToInt(Time.time * 1000));
					}
				}
			}
		}
		
		
		
		if(AnimState == 0){ _Animation["fly"].speed=10;
			_Animation.CrossFade("fly", 0.3f); }
		if(AnimState == 1){ _Animation["fly"].speed=18;
			_Animation.CrossFade("fly", 0.3f); }
		
		LocalMoveDirTimer -= Time.deltaTime;
		if(LocalMoveDirTimer <= 0){
			LocalMoveDirTimer = 0.2f;
			LocalMoveDir = LocalMoveDirLastPos.x - _Transform.position.x;
			LocalMoveDirLastPos = _Transform.position;
		}
		
		_Animation_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, LocalMoveDir * 10, 1 * Time.deltaTime));
	}
	
	[PunRPC]
	void Talk(string text){
		GameObject G = (GameObject)Instantiate(Resources.Load("ChatMsg"), _Animation_Transform.position + Vector3.up*1 - Vector3.forward * 11, Quaternion.identity);
		G.GetComponent<TextMesh>().text = text;
		G.GetComponent<TextMesh>().color = _Color + Color.white * 0.3f;
		G.GetComponent<TextMesh>().fontSize = 20;
	}
	
	[PunRPC]
	void DoAttackProjectile(Vector3 start, int rnd){
		Audio_Attack.pitch = Random.Range(0.9f, 1.1f);
		Audio_Attack.Play();
		
		Random.InitState(rnd);
		for(int i=0; i<3; i++){
			GameObject G = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
			NewProjectile Proj = G.GetComponent<NewProjectile>();
			
			Proj._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
			Proj.Dir = Quaternion.Euler(0f, 0f, (-30 + (30*i))) * Vector3.down;
			Proj.Speed = 13;
			Proj.Size = 1.4f;
			Proj.GrowSpeed = 8;
		}
		// Reseeds from local time so that later Random calls on this client do not follow the
		// shared sequence.
		Random.InitState(Mathf.RoundToInt(Time.time * 1000));
	}
	
	[PunRPC]
	void DoAttackProjectile2(Vector3 start, int rnd){
		Audio_Attack.pitch = Random.Range(0.9f, 1.1f);
		// The sound plays only on every third shot: the counter runs 0, 1, 2 and wraps to 0, and
		// only 0 plays.
		if(AttackProj2Sound == 0){
			Audio_Attack.Play();
		}
		AttackProj2Sound += 1;
		if(AttackProj2Sound >= 3){
			AttackProj2Sound = 0;
		}
		
		
		Random.InitState(rnd);
		GameObject G = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
		NewProjectile Proj = G.GetComponent<NewProjectile>();
		
		Proj._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
		// The direction comes from Random after seeding with rnd, so clients given the same seed
		// produce the same angle.
		Proj.Dir = Quaternion.Euler(0f, 0f, (360 * Random.value)) * Vector3.down;
		Proj.Speed = 13;
		Proj.Size = 1.8f;
		Proj.GrowSpeed = 8;
		Random.InitState(Mathf.RoundToInt(Time.time * 1000));
	}
	
	
	/// <summary>
	/// The reads must follow the write order: position, AnimState, then HP.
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
