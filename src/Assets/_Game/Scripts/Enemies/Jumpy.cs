/*
 * Drives a hopping enemy that is simulated only on the owning client and mirrored elsewhere. Start
 * adds EnemyVars and a Rigidbody, sets the animation speeds and, on the owner, snaps the enemy to
 * the ground. FixedUpdate counts a jump delay down while grounded, then hops toward the focused
 * player once that player is within 15 units and in line of sight, and applies its own gravity.
 * AnimState, set there, drives the crossfades and the jump sound on every client.
 * OnPhotonSerializeView streams position, AnimState and HP from the owner to the other clients.
 */
using UnityEngine;

public class Jumpy : MonoBehaviour {

	public int _Type = 0; // 0 = normal, 1 = boss
	PhotonView _PhotonView;
	EnemyVars _EnemyVars;

	public float _HP = 1f;
	public float _JumpDelay = 1f;
	public float _Gravity = 1f;
	public float _JumpStrength = 1f;
	public float _JumpStrength2 = 1f;

	Transform _Transform;
	Rigidbody _Rigidbody;

	float JumpDelay;

	public Renderer GroundColl;
	public Renderer _Renderer;
	public Animation _Animation;

	public AudioSource Audio_Jump;
	bool DoJumpSound;
	bool HasSeenYou = false;

	int AnimState = 0; // 0 = idle, 1 = jump
	bool DidJump;

	// Use this for initialization
	void Start () {

		// EnemyVars is created at runtime, and HP scales from _HP; the default _HP of 1 gives 4
		// HP.
		_EnemyVars = this.gameObject.AddComponent (typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 4f * _HP;
		_EnemyVars._Renderer = new Renderer[1] { _Renderer };
		_EnemyVars.DeathSoundPitch = 1.2f;

		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;

		// Gravity is off because FixedUpdate applies its own downward force; Z movement and
		// rotation are frozen.
		_Rigidbody = this.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
		_Rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		_Rigidbody.useGravity = false;
		_Rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

		// instantiationData[0] must be a boxed int, and its sign picks the launch side; for
		// example -1 gives an x velocity between -7.5 and -25 and a y velocity between 20 and 25.
		if (_PhotonView.isMine && this.gameObject.name.Contains("CubeBoss_Jumpy")) {
			_EnemyVars.IsExtraSpawn = true;
			if (_PhotonView.instantiationData != null &&  _PhotonView.instantiationData.Length > 0) {
				_Rigidbody.AddForce(new Vector3(Random.Range(0.3f, 1f) * 25f * (int)_PhotonView.instantiationData[0], Random.Range(0.8f, 1f) * 25f, 0f), ForceMode.VelocityChange);
				GetComponent<SphereCollider>().material.dynamicFriction = 11f;
				GetComponent<SphereCollider>().material.staticFriction = 11f;
			}
		}

		// Each enemy starts with a random delay of 0 to 1.5 seconds before its first hop.
		JumpDelay = Random.value * 1.5f;

		// GroundColl is hidden and only its bounds are used, as the ground-check box.
		GroundColl.enabled = false;

		foreach (AnimationState _State in _Animation) {
			if (_State.name == "idle") {
				_State.speed = 2f;
				_State.normalizedTime = Random.value;
			}
			if (_State.name == "jump") {
				_State.speed = 6f;
			}
		}

		if (_PhotonView.isMine) {
			RaycastHit hit;
			// Only the owner snaps down, and only to ground within 1 unit below.
			if (Physics.Raycast(_Transform.position, -Vector3.up, out hit, 1f, _EnemyVars.WorldLayerMask)) {
				_Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
			}
		}
	}

	void FixedUpdate() {
		if (_PhotonView.isMine && _EnemyVars.IsActive) {

			// Z is pinned to EnemyVars.Zpos and rotation is reset every step.
			_Rigidbody.position = new Vector3(_Rigidbody.position.x, _Rigidbody.position.y, _EnemyVars.Zpos);
			_Rigidbody.rotation = Quaternion.identity;

			// While the box touches the world layers, the enemy counts as grounded: it returns to
			// idle and the delay counts down.
			if (Physics.CheckBox (GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask)) {
				AnimState = 0;
				if (JumpDelay > 0f) {
					JumpDelay -= Time.deltaTime;
				}
				if (DidJump == true) {
					DidJump = false;
				}
			}

			if (Vector3.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f) {
				RaycastHit hit;
				// The line-of-sight ray starts one unit above the enemy; once HasSeenYou is true,
				// the ray is skipped for good.
				if (HasSeenYou == true || !Physics.Raycast(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up), out hit, Vector3.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position + Vector3.up), _EnemyVars.WorldLayerMask)) {
					// AnimState switches to jump even in mid-air, but force is applied only when
					// grounded. The next delay is 0.5 to 1.2 times _JumpDelay, so 0.5 to 1.2
					// seconds with the default.
					if (JumpDelay <= 0f) {
						HasSeenYou = true;
						AnimState = 1;
						DidJump = true;
						if (Physics.CheckBox (GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask)) {
							JumpDelay = (0.5f + Random.value * 0.7f) * _JumpDelay;
							// The upward change is 25 times _JumpStrength, and the sideways change
							// is 10 times _JumpStrength2 toward the player's x.
							_Rigidbody.AddForce (Vector3.up * 25f * _JumpStrength, ForceMode.VelocityChange);
							if (_EnemyVars.FocusedPlayer.position.x > _Transform.position.x) {
								_Rigidbody.AddForce (new Vector3 (10f * _JumpStrength2, 0f, 0f), ForceMode.VelocityChange);
							}else{
								_Rigidbody.AddForce (new Vector3 (-10f * _JumpStrength2, 0f, 0f), ForceMode.VelocityChange);
							}
						}
					}
				}
				
			}
			// The custom gravity removes 50 times _Gravity units of upward speed per second.
			_Rigidbody.AddForce (-Vector3.up * Time.deltaTime * 50f * _Gravity, ForceMode.VelocityChange);
		}else{
			// Non-owners hold still, so their position comes only from the stream.
			_Rigidbody.velocity = Vector3.zero;
		}
        
		// DoJumpSound is re-armed while idle, so the sound plays once per jump.
		if (AnimState == 0) { // idle
			_Animation.CrossFade ("idle", 0.2f);
			DoJumpSound = true;
		}
		if (AnimState == 1) { // jump
			_Animation.CrossFade ("jump", 0.05f);
			if (DoJumpSound == true) {

				DoJumpSound = false;
				Audio_Jump.pitch = Random.Range(0.8f, 1.2f);
				Audio_Jump.Stop();
				Audio_Jump.Play();
			}
		}

	}

	void OnCollisionEnter(Collision collision) {
		// Player contact destroys type 0 across the network; type 1 bounces up by 100 and sideways
		// toward the player instead.
		if (_Type == 0 && collision.gameObject.layer == 10) { // 10 = Player
			PhotonNetwork.Destroy(gameObject);
		}
		if (_Type == 1 && collision.gameObject.layer == 10) { // 10 = Player
			_Rigidbody.AddForce (Vector3.up * 100f, ForceMode.VelocityChange);
			if (_EnemyVars.FocusedPlayer.position.x > _Transform.position.x) {
				_Rigidbody.AddForce (new Vector3 (10f, 0f, 0f), ForceMode.VelocityChange);
			}else{
				_Rigidbody.AddForce (new Vector3 (-10f, 0f, 0f), ForceMode.VelocityChange);
			}
		}
	}

	[PunRPC]
	void DoAttackProjectile(Vector3 start, Vector3 dir, int rnd) {
		// Random is seeded with the sender's value for the spawn, then reseeded from Time.time in
		// milliseconds.
		Random.InitState (rnd);
		GameObject obj = Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity) as GameObject;
		NewProjectile _NewProjectile = obj.GetComponent<NewProjectile> ();
		// The projectile color is halfway between the enemy's default color and white.
		_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
		_NewProjectile.Dir = dir.normalized;
		_NewProjectile.Speed = 0f;
		_NewProjectile.Size = 1.5f;
		_NewProjectile.GrowSpeed = 4f;
		_NewProjectile.Gravity = 30f;
		_NewProjectile.GravitySpeed = -40f;

		Random.InitState ((int)(Mathf.Round (Time.time * 1000f)));
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Reads must follow the write order of position, AnimState, HP; nothing is sent before
		// Start has cached _Transform.
		if (_Transform != null) {
			if (stream.isWriting)
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(_EnemyVars.HP);
			}else{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
