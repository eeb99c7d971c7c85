/*
 * An enemy that patrols sideways and turns at walls, at ledges or when its walk timer runs out,
 * and sometimes stands idle. While the focused player is within 30 units and in sight, an attack
 * countdown runs; when it expires the enemy stops, sweeps its aim toward that player and then
 * fires a burst of six projectiles by RPC to every client. Only the owning client runs this logic;
 * OnPhotonSerializeView streams the fields it changes, and the visual half of Update rebuilds
 * animation, facing, rifle angle, laser length and flashing from them on every client. Start must
 * run first, because it adds the EnemyVars component that everything else reads.
 */
using UnityEngine;

public class Sniper : MonoBehaviour {

	PhotonView _PhotonView;
	EnemyVars _EnemyVars;
	Transform _Transform;
	public Renderer _Renderer;
	public Renderer _Renderer_Rifle;
	Transform _Rifle_Transform;
	float _RifleUpDownAnimRnd;
	public Transform Rifle_Laser;
	Renderer Rifle_Laser_Renderer;

	public Animation _Animation;
	Transform _Animation_Transform;
	public Renderer FrontColl;

	public Transform ShootPivot;
	RaycastHit hit;

	/// <summary>
	/// -1 while not aiming, otherwise the target's view ID; every client uses -1 versus any other
	/// value to switch the rifle between rest pose and aiming with laser.
	/// </summary>
	int IsAimingAtPlayer = -1;
	/// <summary>
	/// Aim point that the owner chases slowly and streams; the _Smooth copy is smoothed again
	/// locally and drives only the visuals.
	/// </summary>
	Vector3 AimingAtPlayerLerp = Vector3.zero;
	Vector3 AimingAtPlayerLerp_Smooth = Vector3.zero;

	int AnimState; //0=idle, 1=walk

	PhotonView AimingAtPlayer_PhotonView;
	Transform AimingAtPlayer_Transform;

	int OldWalkDir;

	/// <summary>
	/// Always 1 or -1: the sign of walking along x, and of the facing and front probe.
	/// </summary>
	int WalkDir = -1;
	float WalkTimer = 1.0f;
	/// <summary>
	/// Counts down only while the player is visible; reaching zero starts the aiming phase, in
	/// which AttackDelay counts down until the shot.
	/// </summary>
	float AttackTimer = 5.0f;
	float AttackDelay = 3.0f;

	float IdleTimer;

	bool DidAttack;
	void Start () {

		// Added at runtime, so fields such as HP and FocusedPlayer exist only after Start.
		_EnemyVars = (EnemyVars)gameObject.AddComponent(typeof (EnemyVars));
		_EnemyVars.HP = 25;
		_EnemyVars._Renderer = new Renderer[]{ _Renderer, _Renderer_Rifle };
		_EnemyVars.DeathSoundPitch = 1.0f;
		_PhotonView = GetComponent<PhotonView> ();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;

		_Rifle_Transform = _Renderer_Rifle.transform;
		Rifle_Laser_Renderer = Rifle_Laser.GetComponent<Renderer> ();

		FrontColl.enabled = false;

		ShootPivot.GetComponent<Renderer>().enabled = false;

		_RifleUpDownAnimRnd = Random.value;


		// The first attack comes after 0.5 to 1.5 seconds of line of sight.
		AttackTimer = Random.Range (0.5f, 1.5f);
		
		WalkDir = -1;
		if(Random.value <= 0.5f) {
			WalkDir = 1;
		}

		_Animation["walk"].speed = 6.0f;
		_Animation["idle"].speed = 4.0f;

		// Snaps the feet to ground found within one unit below, lifted 0.01 above the hit point.
		if(Physics.Raycast (_Transform.position, Vector3.down, out hit, 1.0f, LayerMask.GetMask(new string[]{"Default"}))) {
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.01f, _Transform.position.z);
		}
	}

	void Update () {

		// Other clients skip the whole AI block and rely on values from OnPhotonSerializeView.
		if (_PhotonView.isMine && _EnemyVars.IsActive) {

			// Visible means XY distance under 30 and no Default-layer hit on a ray from one unit
			// above the feet to the player; any hit pauses the countdown.
			if(Vector2.Distance (_EnemyVars.FocusedPlayer.position, _Transform.position) < 30.0f && !Physics.Raycast(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up), out hit, Vector3.Distance(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask(new string[]{"Default"}))) {
				AttackTimer -= Time.deltaTime;
			}

			if(AttackTimer > 0.0f) {

				// Reset on each patrol frame so the next aiming phase starts fresh: 1.2 s of
				// delay, of which 0.7 s tracks the player and the last 0.5 s keeps the aim still.
				AttackDelay = 1.2f;
				IsAimingAtPlayer = -1;
				DidAttack = false;


				if(IdleTimer <= 0.0f) {
					_Transform.position = _Transform.position + (Vector3.right * (3.0f * WalkDir) * Time.deltaTime);
					// Moves the front probe ahead of the walking side, mirrored by WalkDir.
					FrontColl.transform.localPosition = new Vector3(2.29f * WalkDir, 2.911546f, 0);

					AnimState = 1;
					WalkTimer -= Time.deltaTime;

					// Turns when the timer runs out, when the front box overlaps world geometry,
					// or when no ground lies within one unit below the front edge.
					if(WalkTimer <= 0.0f || Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask) || !Physics.Raycast (new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 1.0f, _EnemyVars.WorldLayerMask)) {

						if(WalkTimer <= 0.0f) {
							// Only an expired timer rerolls: walk 2 to 4.5 s, and with a 30%
							// chance idle 4 to 6.5 s first; a turn at a wall or ledge keeps the
							// timer.
							WalkTimer = 2.0f + (Random.value * 2.5f);

							if(Random.value <= 0.30f) {
								IdleTimer = 4.0f + (Random.value * 2.5f);
							}
						}

						WalkDir = WalkDir * -1;
					}
				}
				else {
					IdleTimer -= Time.deltaTime;
					AnimState = 0;
				}
			}
			else {

				// Locks onto the focused player once per aiming phase; the stored view ID is what
				// marks the phase as active.
				if(IsAimingAtPlayer == -1) {
					AimingAtPlayer_PhotonView = _EnemyVars.FocusedPlayer.GetComponent<PhotonView>();
					IsAimingAtPlayer = AimingAtPlayer_PhotonView.viewID;

					AimingAtPlayer_Transform = _EnemyVars.FocusedPlayer;


					// Both aim points start at the player, so the laser does not sweep in from an
					// old position.
					AimingAtPlayerLerp = AimingAtPlayer_Transform.position;
					AimingAtPlayerLerp_Smooth = AimingAtPlayerLerp;
				}

				// A target that is gone or more than 50 off in z sets the timer to 2, so the next
				// frame falls back to patrolling.
				if(AimingAtPlayer_PhotonView == null || Mathf.Abs(AimingAtPlayer_Transform.position.z - _EnemyVars.Zpos) > 50.0f) {
					AttackTimer = 2.0f;
				}



				if(AimingAtPlayer_PhotonView != null) {
					AnimState = 0;

					if(AttackDelay > 0.5f) {
						// Moves 2*deltaTime of the way toward a point on the line to the player,
						// capped at 45 units; a player 60 units away yields a point 45 units along
						// that line.
						AimingAtPlayerLerp = Vector3.Lerp(AimingAtPlayerLerp, _Transform.position + (AimingAtPlayer_Transform.position - _Transform.position).normalized * Mathf.Clamp(Vector3.Distance(_Transform.position, AimingAtPlayer_Transform.position), 0, 45), 2.0f * Time.deltaTime);
					
						// With line of sight blocked, an aim at or below 1.5 above the feet is
						// held at that height.
						if(AimingAtPlayerLerp.y <= _Transform.position.y + 1.5f && Physics.Raycast (_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up), out hit, Vector3.Distance(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask(new string[]{"Default"}))) {
							AimingAtPlayerLerp.y = _Transform.position.y + 1.5f;
						}
					}

					AttackDelay -= Time.deltaTime;

					if(AttackDelay <= 0.0f) {

						// The next attack needs 0.64 to 1.6 seconds of visibility.
						AttackTimer = Random.Range(0.4f, 1.0f) * 1.6f;

						// Sent to all, owner included; the rounded millisecond time becomes the
						// shared random seed of the burst.
						_PhotonView.RPC ("DoAttackProjectile", PhotonTargets.All, ShootPivot.position, (AimingAtPlayerLerp - ShootPivot.position).normalized, Mathf.RoundToInt(Time.time * 1000.0f));
					}
				}
			}
		}

		// From here on, every client runs this code on synced fields.
		if (AnimState == 0) {
			_Animation.CrossFade ("idle", 0.3f);
		}
		if (AnimState == 1) {
			_Animation.CrossFade ("walk", 0.2f);
		}

		if (AnimState == 0 || AnimState == 1) {
			// The x scale takes the magnitude of y with sign -WalkDir, so walking right mirrors
			// the model.
			_Animation_Transform.localScale = new Vector3 (_Animation_Transform.localScale.y * WalkDir * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
			// The rifle bobs between heights 2.58 and 3.58, phase-shifted by the random offset per
			// instance.
			_Rifle_Transform.localPosition = new Vector3 (-0.64f, 2.58f + Mathf.PingPong((Time.time + _RifleUpDownAnimRnd) * 2.0f, 1), -1.9f);
		}

		// On a turn the rifle x scale jumps to -1 and then eases back to 1 at 8*deltaTime, a quick
		// flip.
		if (OldWalkDir != WalkDir) {
			OldWalkDir = WalkDir;
			_Rifle_Transform.localScale = new Vector3 (-1, 1, 1);
		}
		_Rifle_Transform.localScale = new Vector3 (Mathf.Lerp (_Rifle_Transform.localScale.x, 1, Time.deltaTime * 8), 1, 1);

		if (IsAimingAtPlayer != -1) {
			AimingAtPlayerLerp_Smooth = Vector3.Lerp (AimingAtPlayerLerp_Smooth, AimingAtPlayerLerp, 10 * Time.deltaTime);
			// While aiming, facing follows the target and overrides the walk facing: a target to
			// the right gives a negative x scale.
			if (AimingAtPlayerLerp_Smooth.x > _Transform.position.x) {
				_Animation_Transform.localScale = new Vector3 (_Animation_Transform.localScale.y * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
			} else {
				_Animation_Transform.localScale = new Vector3 (_Animation_Transform.localScale.y * 1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
			}
		}

		if (IsAimingAtPlayer != -1) {

			// The angle uses absolute dx, as if facing right, and is negated for a target on the
			// left; dy=1, dx=-1 gives 45°, then -45°.
			_Rifle_Transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(AimingAtPlayerLerp_Smooth.y - _Rifle_Transform.position.y, Mathf.Abs(AimingAtPlayerLerp_Smooth.x - _Rifle_Transform.position.x)) * Mathf.Rad2Deg);

			if(AimingAtPlayerLerp_Smooth.x <= _Transform.position.x) {
				_Rifle_Transform.eulerAngles = new Vector3(0, 0, -_Rifle_Transform.eulerAngles.z);
			}
		}

		if (IsAimingAtPlayer == -1) {
			// With no target the laser shrinks to nothing and the rifle eases to a -10.075° rest
			// angle.
			Rifle_Laser.localScale = Vector3.zero;

			_Rifle_Transform.rotation = Quaternion.Lerp(_Rifle_Transform.rotation, Quaternion.Euler (0, 0, -10.075f), 3.0f * Time.deltaTime);
		} else {
			// Length is the distance from the laser to the aim point, divided by the root's x
			// scale.
			Rifle_Laser.localScale = new Vector3 ((1.0f / _Transform.localScale.x) * Vector2.Distance (AimingAtPlayerLerp_Smooth, Rifle_Laser.position), 0.25f, 1);
		}


		// After the spawn delay the rifle flashes during the last 0.5 s before the shot, toward
		// white at 1.5 brightness, five times per second.
		if (_EnemyVars.SpawnDelay_Timer <= 0.0f) {
			if (AttackDelay > 0.5f) {
				_Renderer_Rifle.material.color = _EnemyVars._Renderer_DefaultColor;
			} else {
				_Renderer_Rifle.material.color = Color.Lerp (_EnemyVars._Renderer_DefaultColor, new Color (1, 1, 1) * 1.5f, Mathf.PingPong (Time.time * 10.0f, 1));
			}
		}
	}


	[PunRPC]
	void DoLaser(Vector3 start, Vector3 end) {

		// Spawns a beam from start to end tinted with the enemy colour that removes itself after
		// 0.35 s, plus a shot sound at the midpoint that is destroyed after 10 s.
		GameObject clone = (GameObject)Instantiate(Resources.Load("Laser"), start, Quaternion.identity);
		Laser LaserComponent = clone.GetComponent<Laser>();
		LaserComponent._Color = _EnemyVars._Renderer_DefaultColor;
		LaserComponent._Start = start;
		LaserComponent._End = end;
		LaserComponent.DestroyDelay = 0.35f;


		GameObject clone2 = (GameObject)Instantiate(Resources.Load("Audio/Audio_SniperShot"), Vector3.Lerp(start, end, 0.5f), Quaternion.identity);
		Destroy (clone2, 10.0f);
		clone2.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
		clone2.GetComponent<AudioSource>().Play ();
	}

	[PunRPC]
	void DoAttackProjectile(Vector3 start, Vector3 dir, int rnd) {
		
		GameObject clone2 = (GameObject)Instantiate(Resources.Load("Audio/Audio_SniperShot"), start, Quaternion.identity);
		Destroy (clone2, 10.0f);
		clone2.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
		clone2.GetComponent<AudioSource>().Play ();

		// Every client seeds with the same value, so the six rotate speeds match everywhere.
		Random.InitState (rnd);
		for(int i = 0; i < 6; i++) {
			GameObject clone = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
			NewProjectile NewProjectileComponent = clone.GetComponent<NewProjectile>();
			NewProjectileComponent._Color = Color.Lerp (_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
			NewProjectileComponent.Dir = dir;
			NewProjectileComponent.Speed = 50.0f;
			NewProjectileComponent.Size = 1.1f;
			NewProjectileComponent.GrowSpeed = 20.0f;
			// Stagger of 0.04 s per projectile, 0 to 0.2 s across the burst.
			NewProjectileComponent.Delay = 0.04f * (float)i;
			NewProjectileComponent.RotateSpeed = Random.Range (-100.0f, 100.0f);
			NewProjectileComponent.DestroyTime = 3.0f;
			NewProjectileComponent.DestroyTime = 0.8f;
		}
		// Reseeds from local time so later Random calls do not repeat the shared sequence.
		Random.InitState (Mathf.RoundToInt (Time.time * 1000.0f));
	}

	/// <summary>
	/// The read order must match the write order exactly; the null check covers calls that arrive
	/// before Start.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

		if (_Transform != null) {
			if (stream.isWriting) {
				//Send
				stream.SendNext (_Transform.position);
				stream.SendNext (AnimState);
				stream.SendNext(WalkDir);
				stream.SendNext(AttackDelay);
				stream.SendNext(AimingAtPlayerLerp);
				stream.SendNext(IsAimingAtPlayer);
				stream.SendNext(_EnemyVars.HP);
			}
			else {
				//Set position
				_Transform.position = (Vector3) stream.ReceiveNext ();
				AnimState = (int) stream.ReceiveNext ();
				WalkDir = (int) stream.ReceiveNext ();
				AttackDelay = (float) stream.ReceiveNext ();
				AimingAtPlayerLerp = (Vector3) stream.ReceiveNext ();
				// When aiming was off before this packet, the smooth point jumps straight to the
				// received aim.
				if(IsAimingAtPlayer == -1) {
					AimingAtPlayerLerp_Smooth = AimingAtPlayerLerp;
				}
				IsAimingAtPlayer = (int) stream.ReceiveNext ();
				_EnemyVars.HP = (float) stream.ReceiveNext ();
			}
		}

	}
}
