/*
 * Drives a networked enemy that waits until it can see its focused player, then chases that player
 * sideways, jumps at random or at ledges, and climbs walls. It destroys itself when its random
 * fuse runs out or when it touches lava. Only the owning client (PhotonView.isMine) runs movement
 * and physics checks. OnPhotonSerializeView sends position, animation state, facing, fuse timer, a
 * jump-sound flag and HP to the other clients, which feed the same fields into the animation block
 * at the end of Update. GroundColl and WallColl are hidden renderers whose bounds serve as boxes
 * for Physics.CheckBox ground and wall tests.
 */
using UnityEngine;

public class RunningBombDude : MonoBehaviour
{
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	private MyCharController _MyCharController;
	public Renderer _Renderer;
	public Animation _Animation;
	private Transform _Animation_Transform;
	public ParticleSystem FuseParticles;
	public AudioSource Audio_Jump;
	/// <summary>
	/// Jump-sound flag: 1 means a jump started and its sound is still due, -1 means it was already
	/// played here, and 0 means nothing is pending. The writer sends the absolute value and then
	/// clears it, so remote clients still receive 1.
	/// </summary>
	private int DoPlayAudioJump = 0;
	public Renderer WallColl;
	public Renderer GroundColl;
	private int AnimState = 0;
	/*
    // 0 = idle
    // 1 = run
    // 2 = jump
    // 3 = run up = grab wall
    */
	private RaycastHit hit;
	/// <summary>
	/// Latches true; nothing in this class sets it back to false.
	/// </summary>
	private bool HasSeenAnyPlayer = false;
	/// <summary>
	/// Random phase in [0,1] for the pulsing scale, so several of these do not pulse in step.
	/// </summary>
	private float ExplodeRnd;
	private float ExplodeTimer = 5f;
	/// <summary>
	/// The chase target is the player's x plus PlayerPosOffset, a random shift of up to 3 units
	/// either way. It is re-rolled every 0.2 s, or sooner once the enemy gets within 0.1 of it.
	/// </summary>
	private float PlayerPosOffsetDelay = 0f;
	private float PlayerPosOffset = 0f;
	private float MoveSpeed = 0f;
	private float DefaultRunSpeed = 10f;
	private float FallSpeed = 0f;
	private float JumpSpeed = 0f;
	private float JumpDelay = 0f;
	private float DefaulJumpHeight = 10f;
	private float RandomJumpTimer;
	private int LookDir = 1;
	/// <summary>
	/// True while airborne; the scale code then mirrors with LookDirLast, so facing stays fixed in
	/// mid-air.
	/// </summary>
	private bool DirFixed = false;
	private float LookDirLast = -1f;
	private void Start()
	{
		// Adds EnemyVars at runtime and fills in HP, the renderer to tint and the death sound
		// pitch.
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 20f;
		_EnemyVars._Renderer = new Renderer[]{
			_Renderer
		};
		_EnemyVars.DeathSoundPitch = 1.4f;
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		_Animation_Transform = _Animation.transform;
		_MyCharController = GetComponent<MyCharController>();
		WallColl.enabled = false;
		GroundColl.enabled = false;
		// Per-instance random stats: run speed 8–12 × 1.4 = 11.2–16.8, jump height 40–60 × 1.3 =
		// 52–78, first random hop after 1–2.5 s, fuse 4–8 s.
		DefaultRunSpeed = UnityEngine.Random.Range(8f, 12f) * 1.4f;
		DefaulJumpHeight = UnityEngine.Random.Range(40f, 60f) * 1.3f;
		RandomJumpTimer = UnityEngine.Random.Range(1f, 2.5f);
		FuseParticles.startColor = _Renderer.material.color;
		ExplodeRnd = UnityEngine.Random.value;
		ExplodeTimer = UnityEngine.Random.Range(4f, 8f);
		_Animation["run"].speed = 16f;
		_Animation["idle"].speed = 4f;
		_Animation["jump"].speed = 8f;
		_Animation["runUp"].speed = 18f;
		_Animation["idle"].normalizedTime = UnityEngine.Random.value;
		// Snaps the enemy onto ground found up to 1 unit below, placing it 0.01 above the hit
		// point.
		if (UnityEngine.Physics.Raycast(_Transform.position, Vector3.down, out hit, 1f, LayerMask.GetMask("Default")))
		{
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.01f, _Transform.position.z);
		}
	}
	private void Update()
	{
		if (_PhotonView.isMine && _EnemyVars.IsActive)
		{
			if (HasSeenAnyPlayer == false)
			{
				AnimState = 0;
				// Sight test: within 15 units in x/y (the Vector2 conversion drops z), and no
				// Default-layer hit on a ray from 1 unit above the feet to the player.
				if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f &&
				!UnityEngine.Physics.Raycast(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up), out hit, UnityEngine.Vector3.Distance(_Transform.position + Vector3.up, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask("Default")))
				{
					HasSeenAnyPlayer = true;
				}
			}
			if (HasSeenAnyPlayer == true)
			{
				PlayerPosOffsetDelay -= Time.deltaTime;
				if (PlayerPosOffsetDelay <= 0f || Mathf.Abs(_Transform.position.x - (_EnemyVars.FocusedPlayer.position.x + PlayerPosOffset)) < 0.1f)
				{
					PlayerPosOffsetDelay = 0.2f;
					PlayerPosOffset = UnityEngine.Random.Range(-3f, 3f);
				}
				AnimState = 1;
				Vector3 target = Vector3.zero;
				// Direction is only chosen while touching ground or wall; in the air MoveSpeed
				// keeps its last value, so jumps carry their momentum. MoveSpeed starts at 0, so
				// there is no sideways motion before the first contact.
				if (UnityEngine.Physics.CheckBox(GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask) ||
				UnityEngine.Physics.CheckBox(WallColl.bounds.center, WallColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
				{
					if (_EnemyVars.FocusedPlayer.position.x + PlayerPosOffset > _Transform.position.x)
					{
						MoveSpeed = DefaultRunSpeed;
						LookDir = 1;
					}
					else
					{
						MoveSpeed = -DefaultRunSpeed;
						LookDir = -1;
					}
				}
				target.x = MoveSpeed * Time.deltaTime;
				// Moves the wall probe to the side the enemy is facing.
				WallColl.transform.localPosition = new UnityEngine.Vector3(2.35f * LookDir, 3.19f, 0f);
				JumpDelay -= Time.deltaTime;
				// A new jump needs all of these: not already rising, the 0.4 s post-air JumpDelay
				// elapsed, the player no more than 3 units below, ground underfoot and no wall
				// ahead.
				if (JumpSpeed <= 0f && JumpDelay <= 0f)
				{
					if (_Transform.position.y - 3f < _EnemyVars.FocusedPlayer.position.y)
					{
						if (UnityEngine.Physics.CheckBox(GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask) &&
						!UnityEngine.Physics.CheckBox(WallColl.bounds.center, WallColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
						{
							RandomJumpTimer -= Time.deltaTime;
							if (RandomJumpTimer <= 0f)
							{
								RandomJumpTimer = UnityEngine.Random.Range(1f, 2.5f);
								JumpSpeed = DefaulJumpHeight * 0.75f;
								DoPlayAudioJump = 1;
							}
							// Ledge test: if there is no ground within 1.1 units below a point 2
							// units ahead, take a full-height jump. This overrides a random 75%
							// hop chosen in the same frame.
							if (!UnityEngine.Physics.Raycast(_Transform.position + Vector3.up * 0.5f + Vector3.right * (2f * LookDir), Vector3.down, out hit, 1.1f, _EnemyVars.WorldLayerMask))
							{
								JumpSpeed = DefaulJumpHeight;
								DoPlayAudioJump = 1;
							}
						}
					}
				}
				if (JumpSpeed <= 0f)
				{
					if (!UnityEngine.Physics.CheckBox(GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
					{
						// Gravity is 70 units/s², capped at 60 units/s downward; from rest the cap
						// is reached after about 0.86 s.
						FallSpeed -= 70f * Time.deltaTime;
						if (FallSpeed <= -60f)
						{
							FallSpeed = -60f;
						}
						target.y = FallSpeed * Time.deltaTime;
					}
					else
					{
						target.y = 0f;
						FallSpeed = 0f;
					}
					// Touching a wall while the player is not more than 3 units below replaces
					// falling with a steady 8 units/s climb.
					if (UnityEngine.Physics.CheckBox(WallColl.bounds.center, WallColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
					{
						if (_Transform.position.y - 3f < _EnemyVars.FocusedPlayer.position.y)
						{
							target.y = 8f * Time.deltaTime;
							FallSpeed = 0f;
							AnimState = 3;
						}
					}
				}
				// JumpSpeed is the upward velocity and decays at 220 units/s², so a 78-high jump
				// rises for about 0.35 s.
				if (JumpSpeed > 0f)
				{
					FallSpeed = 0f;
					JumpSpeed -= 220f * Time.deltaTime;
					if (JumpSpeed <= 0f)
					{
						JumpSpeed = 0f;
					}								
					target.y = JumpSpeed * Time.deltaTime;
				}
				// Touching neither ground nor wall counts as airborne. That sets the jump
				// animation, the 0.4 s jump cooldown and fixed facing.
				DirFixed = false;
				if (!UnityEngine.Physics.CheckBox(GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
				{
					if (!UnityEngine.Physics.CheckBox(WallColl.bounds.center, WallColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
					{
						AnimState = 2;
						JumpDelay = 0.4f;
						DirFixed = true;
					}
				}
				_MyCharController.Move(target);
				// A ray along +z from 4 units behind the enemy, 5.1 units long, detects lava at
				// the enemy's x/y position.
				if (UnityEngine.Physics.Raycast(_Transform.position - Vector3.forward * 4f, Vector3.forward, out hit, 5.1f, LayerMask.GetMask("Lava")))
				{
					if (_PhotonView.isMine)
					{
						PhotonNetwork.Destroy(gameObject);
					}
				}
				ExplodeTimer -= Time.deltaTime;
				if (ExplodeTimer <= 0f)
				{
					if (_PhotonView.isMine)
					{
						PhotonNetwork.Destroy(gameObject);
					}
				}
			}
		}
		// Runs on every client; on remote clients AnimState, LookDir, DirFixed and ExplodeTimer
		// come from the stream.
		if (AnimState == 0)
		{
			_Animation.CrossFade("idle", 0.3f);
		}
		if (AnimState == 1)
		{
			_Animation.CrossFade("run", 0.1f);
			if (FuseParticles.isPlaying == false)
			{
				FuseParticles.Play();
			}
		}
		if (AnimState == 2)
		{
			_Animation.CrossFade("jump", 0.3f);
			if (DoPlayAudioJump == 1)
			{
				DoPlayAudioJump = -1;
				Audio_Jump.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
				Audio_Jump.Play();
			}
		}
		if (AnimState == 3)
		{
			_Animation.CrossFade("runUp", 0.3f);
		}
		if (DirFixed == false)
		{
			// Squash and stretch based on the z scale. X and y each scale by 0.6 + PingPong(…,
			// 0.8), so 0.6–1.4. Their inputs differ by 4, which is half of the 1.6 PingPong
			// period, so x and y pulse in opposite phase. The Lerp t = ExplodeTimer × 0.5 holds
			// the scale at 1 while 2 s or more remain, then blends into the pulse. The x sign
			// mirrors the facing.
			_Animation_Transform.localScale = new UnityEngine.Vector3(_Animation_Transform.localScale.z * UnityEngine.Mathf.Lerp(0.6f + UnityEngine.Mathf.PingPong((Time.time + 0.5f) * 8f + ExplodeRnd, 0.8f), 1f, ExplodeTimer * 0.5f) * LookDir, _Animation_Transform.localScale.z * UnityEngine.Mathf.Lerp(0.6f + UnityEngine.Mathf.PingPong(Time.time * 8f + ExplodeRnd, 0.8f), 1f, ExplodeTimer * 0.5f), _Animation_Transform.localScale.z);
			LookDirLast = LookDir;
		}
		else
		{
			_Animation_Transform.localScale = new UnityEngine.Vector3(_Animation_Transform.localScale.z * UnityEngine.Mathf.Lerp(0.6f + UnityEngine.Mathf.PingPong((Time.time + 0.5f) * 8f + ExplodeRnd, 0.8f), 1f, ExplodeTimer * 0.5f) * LookDirLast, _Animation_Transform.localScale.z * UnityEngine.Mathf.Lerp(0.6f + UnityEngine.Mathf.PingPong(Time.time * 8f + ExplodeRnd, 0.8f), 1f, ExplodeTimer * 0.5f), _Animation_Transform.localScale.z);
		}
	}
	/// <summary>
	/// Spawns four projectiles at 45°, 135°, 225° and 315°, tinted halfway between the default
	/// colour and white.
	/// </summary>
	private void OnDestroy()
	{
		for (int i = 0; i < 4; i++)
		{
			GameObject _NewProjectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), _Animation_Transform.position + Vector3.up, Quaternion.identity);
			NewProjectile _NewProjectile_Script = _NewProjectile.GetComponent<NewProjectile>();
			_NewProjectile_Script._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
			_NewProjectile_Script.Dir = Quaternion.Euler(0, 0, 90 * i) * new Vector3(1f, 1f, 0f).normalized;
			_NewProjectile_Script.Speed = 10f;
			_NewProjectile_Script.Size = 1.5f;
			_NewProjectile_Script.GrowSpeed = 20f;
			_NewProjectile_Script.DestroyTime = 1f;
		}
	}
	/// <summary>
	/// Write and read order must match field for field, and each value is cast back to the type it
	/// was sent as.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null)
		{
			if (stream.isWriting)
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(this.AnimState);
				stream.SendNext(this.LookDir);
				stream.SendNext(this.DirFixed);
				stream.SendNext(this.ExplodeTimer);
				stream.SendNext(System.Math.Abs(this.DoPlayAudioJump));
				this.DoPlayAudioJump = 0;
				stream.SendNext(_EnemyVars.HP);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				this.AnimState = (int)stream.ReceiveNext();
				this.LookDir = (int)stream.ReceiveNext();
				this.DirFixed = (bool)stream.ReceiveNext();
				this.ExplodeTimer = (float)stream.ReceiveNext();
				this.DoPlayAudioJump = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
