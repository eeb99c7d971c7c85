/*
 * Enemy drone with 35 HP. On its owner, it flies between the level's EnemySpawnPoints in a
 * wandering direction and periodically fires a three-projectile volley through an RPC. Position,
 * AnimState and HP are streamed to other clients, and every client animates fly/attack, tilts the
 * model with sideways motion, and tints its trails.
 */
using UnityEngine;
using System.Collections.Generic;

public class WanderDrone : MonoBehaviour {
	PhotonView _PhotonView;
	EnemyVars _EnemyVars;
	Transform _Transform;
	public Renderer _Renderer;
	public Animation _Animation;
	Transform _Animation_Transform;
	public AudioSource Audio_Attack;
	public ParticleSystem Trail1;
	public ParticleSystem Trail2;

	int AnimState;
	List<Vector2> EnemySpawnPoints;
	bool DoAttack;

	float Speed = 1.0f;
	float AttackTimer = 1.0f;

	Vector3 NextTravelPoint = Vector3.zero;
	int Dir = 1;

	float LocalMoveDirTimer;
	float LocalMoveDir;
	Vector3 LocalMoveDirLastPos = Vector3.zero;
	void Start () {
		//EnemyVars
			_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
			_EnemyVars.HP = 35;
			_EnemyVars._Renderer = new Renderer[]{_Renderer};
			_EnemyVars.DeathSoundPitch = 0.5f;
		//EnemyVars
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		_Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4.0f;

		_Animation["fly"].speed = 4.0f;
		_Animation["attack"].speed = 2.0f;

		EnemySpawnPoints = (LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100.0f)*100] as LevelSettings).EnemySpawnPoints;

		Dir = 1;
		if(Random.value<=0.5f) Dir = -1;

		Speed = Random.Range(0.8f,1.2f);

		NextTravelPoint = _Transform.position;
		LocalMoveDirLastPos = _Transform.position;
	}
	
	void Update () {
		if(_PhotonView.isMine && _EnemyVars.IsActive) {
			// Moves at Speed×10 units/s toward the target; since Speed is 0.8–1.2, that is 8–12
			// units/s.
			_Transform.position += (NextTravelPoint-_Transform.position).normalized*(Speed*10.0f*Time.deltaTime);
			// The distance check ignores z. Within 2 units a new target is chosen, with a 25%
			// chance of reversing direction first.
			if(Vector2.Distance(_Transform.position,NextTravelPoint)<=2.0f) {
				if(Random.value<0.25f) Dir *= -1;

				NextTravelPoint = GetNextTravelPoint();
			}

			//Attack
			AnimState = 0;
			// The countdown only runs while neither the body nor the model overlaps world
			// geometry, tested as a 4-unit box. Once the countdown is below zero it keeps running
			// regardless. The attack animation shows for 0.5 s before firing, and the timer then
			// resets to 0.4–0.7 s, or 1.5 s a quarter of the time.
			if(AttackTimer<0 || (!Physics.CheckBox(_Transform.position,Vector3.one*2.0f,Quaternion.identity,_EnemyVars.WorldLayerMask) && !Physics.CheckBox(_Animation_Transform.position,Vector3.one*2.0f,Quaternion.identity,_EnemyVars.WorldLayerMask))) {
				AttackTimer -= Time.deltaTime;
				if(AttackTimer<0) {
					AnimState = 1;

					if(AttackTimer<-0.5f) {
						AttackTimer = 0.4f+Random.value*0.3f;
						if(Random.value<=0.25f) AttackTimer = 1.5f;

						// Sends the spawn point and a seed taken from the time in milliseconds.
						_PhotonView.RPC("DoAttackProjectile",PhotonTargets.All,_Animation_Transform.position,Mathf.RoundToInt(Time.time*1000) );
					}
				}
				else {
					DoAttack = true;
				}
			}
			//Attack
		}

		if(AnimState == 0) _Animation.CrossFade("fly",0.3f);
		if(AnimState == 1) _Animation.CrossFade("attack",0.2f);

		//MoveAnim
		LocalMoveDirTimer -= Time.deltaTime;
		if(LocalMoveDirTimer<=0) {
			LocalMoveDirTimer = 0.2f;
			LocalMoveDir = LocalMoveDirLastPos.x-_Transform.position.x;
			LocalMoveDirLastPos = _Transform.position;
		}

		_Animation_Transform.localEulerAngles = new Vector3(0.0f,0.0f,Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z,LocalMoveDir*10.0f,1.0f*Time.deltaTime));
		//MoveAnim

		Trail1.startColor = _EnemyVars._Renderer_DefaultColor;
		Trail2.startColor = _EnemyVars._Renderer_DefaultColor;
	}

	/// <summary>
	/// Candidates are spawn points more than 4 units past the drone's x in Dir. Only the two
	/// nearest are kept, by repeatedly removing the farthest. If none qualify, Dir flips and the
	/// search repeats, up to 4 passes; if every pass fails, Vector3.zero is returned.
	/// </summary>
	Vector3 GetNextTravelPoint() {
		Vector3 retval = Vector3.zero;

		int counter = 0;
		List<Vector2> Chosables = new List<Vector2>();
		while(Chosables.Count == 0 && counter < 4) {
			foreach(Vector2 x in EnemySpawnPoints) {
				if(Dir == 1) {
					if(x.x-4.0f > _Transform.position.x) {
						Chosables.Add(x);
					}
				}
				if(Dir == -1) {
					if(x.x+4.0f < _Transform.position.x) {
						Chosables.Add(x);
					}
				}
			}

			while(Chosables.Count>2) {
				float highest = 0;
				int hightest_id = 0;
				for(int i=0; i<Chosables.Count; i++) {
					if(Vector2.Distance(_Transform.position,Chosables[i]) > highest) {
						highest = Vector2.Distance(_Transform.position,Chosables[i]);
						hightest_id = i;
					}
				}

				Chosables.RemoveAt(hightest_id);
			}

			if(Chosables.Count == 0) {
				Dir *= -1;
			}
			else {
				int rnd = Random.Range(0,Chosables.Count);
				// newgener stays true only when no spawn point lies further in Dir than the pick,
				// meaning the pick is the outermost point.
				bool newgener = true;
				foreach(Vector2 x in EnemySpawnPoints) {
					if(Dir == 1) {
						if(x.x>Chosables[rnd].x) {
							newgener = false;
							break;
						}
					}
					if(Dir == -1) {
						if(x.x<Chosables[rnd].x) {
							newgener = false;
							break;
						}
					}
				}

				retval = Chosables[rnd];
				retval.z = _Transform.position.z;

				if(!newgener) {
					RaycastHit hit;
					// A ceiling within 19 units sets the height at 60–100% of the gap. With no
					// ceiling the height is 12–19 units, and the outermost point uses a fixed 10.
					if(Physics.Raycast(retval, Vector3.up, out hit, 19.0f,_EnemyVars.WorldLayerMask)) {
						retval += Vector3.up*Random.Range(hit.distance*0.6f,hit.distance);
					}
					else {
						retval += Vector3.up*Random.Range(12.0f,19.0f);
					}
				}
				else {
					retval += Vector3.up*10.0f;
				}
			}

			counter++;
		}

		return retval;
	}

	[PunRPC]
	void DoAttackProjectile(Vector3 start, int rnd) {
		Audio_Attack.pitch = Random.Range(0.9f, 1.1f);
		Audio_Attack.Play();

		Random.InitState(rnd);
		for(int i=0; i < 3; i++) {
			GameObject Projectile = Instantiate(Resources.Load("NewProjectile"),start,Quaternion.identity) as GameObject;
			NewProjectile _NewProjectile = Projectile.GetComponent<NewProjectile>();
			_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor,Color.white,0.5f);
			_NewProjectile.Dir = Vector3.down;
			_NewProjectile.Speed = 10.0f;
			_NewProjectile.Size = 2.5f;
			_NewProjectile.GrowSpeed = 8.0f;
			
			_NewProjectile.Delay = 0.1f*i;
		}
		Random.InitState(Mathf.RoundToInt(Time.time*1000));
	}

	/// <summary>
	/// The read order must match the write order: position, AnimState, then HP as a float.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(this._Transform != null) {
			if (stream.isWriting) {
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(_EnemyVars.HP);
			}	
			else {
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
