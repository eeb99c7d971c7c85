/*
 * Drives a networked boss through a timed state machine in LateUpdate. The owning client picks
 * attacks: chasing while firing projectiles, rounds of a bending laser, and a wall of projectiles
 * with gaps. Every client turns the synced AnimState into animations, laser geometry, audio and
 * the trail. Start reads the level's floor markers into FloorPos and FloorPosMid, and teleports,
 * chase targets and the projectile wall are placed from these. Position, AnimState, the laser
 * targets and HP travel through OnPhotonSerializeView, while one-off effects go through RPCs that
 * carry a seed so each client rebuilds the same random layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlitchBossV3 : MonoBehaviour
{
	public float bla;

	private PhotonView _PhotonView;

	private EnemyVars _EnemyVars;

	private Transform _Transform;

	public Animation _Animation;

	private Transform _Animation_Transform;

	public Renderer _Renderer;

	public Transform Pivot;

	public TrailRenderer _TrailRenderer;

	private float TrailRendererTime;

	public GameObject Laser_Parent;

	public SkinnedMeshRenderer Laser_Renderer;

	public Transform Laser_JointRoot;

	public Renderer LaserGlow;

	/// <summary>
	/// Target bend angle in degrees, written by the owner in state 202 or read from the stream;
	/// Laser_Bend_Lerp eases toward it each frame.
	/// </summary>
	public float Laser_Bend;

	/// <summary>
	/// Subtracted from the bend factor at each joint, so with 0.2 the joints bend by 1, 0.8, 0.6 …
	/// times the smoothed bend.
	/// </summary>
	public float Laser_BendReduce;

	private Vector3 LaserDir = Vector3.zero;

	/// <summary>
	/// Target length from 0 to 0.5; joints are spaced 3 × the smoothed length apart.
	/// </summary>
	public float Laser_Length = 1f;

	private float Laser_Rot;

	private float Laser_Bend_Lerp;

	private float Laser_Length_Lerp;

	private float Laser_Rot_Lerp;

	public AudioSource Audio_Laser;

	public AudioSource Audio_Appear;

	public AudioSource Audio_MassProj;

	public AudioSource Audio_Shoot;

	private float rndA;

	private float rndB;

	private float LaserChangeDirTimer;

	private float LaserRotSpeedTimer;

	private float Laser_BendMoveTowards;

	private int LaserRounds;

	private bool MassProjectilesDone;

	private int MassProjectilesSide;

	/// <summary>
	/// Filled in Start from "GlitchBossFloor" entities, with x shifted by -0.5 and z set to the
	/// boss's own z.
	/// </summary>
	private List<Vector3> FloorPos = new List<Vector3>();

	/// <summary>
	/// The floor marker tagged "mid"; the laser aims at it, the projectile wall is centred on it
	/// and the dropped item spawns above it.
	/// </summary>
	private Vector3 FloorPosMid = Vector3.zero;

	public Transform MouthPivot;

	/// <summary>
	/// Visual state, set by the owner and streamed to other clients: 0–4 idle and appear clips, 100
	/// chase, 200–202 laser phases, 300 mass projectiles.
	/// </summary>
	private int AnimState;

	/// <summary>
	/// Owner-only logic state: -10 hidden wait, -9 appearing, 0 idle, 100 chase, 200–202 laser,
	/// 300–301 mass projectiles.
	/// </summary>
	private int State;

	private float Timer;

	private float IdleTimer;

	/// <summary>
	/// Holds the previous attack state so the picker can reroll until it gets a different one.
	/// </summary>
	private int LastAttack;

	private LevelSettings _LevelSettings;

	private Vector3 ToFollowPos = Vector3.zero;

	private float ToFollowPosTimer;

	private float FollowRot;

	private float FollowMoveSpeed;

	private float FollowRotSpeed;

	private float FollowAttackTimer;

	private Vector3 LastPos = Vector3.zero;

	private float LastPosTimer;

	private void Start()
	{
		_EnemyVars = (base.gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars);
		// HP grows by 200 per level index above 3: LevelIndex 5 gives 700 + 400 = 1100, and index
		// 3 or lower stays at 700.
		_EnemyVars.HP = 700f + Mathf.Clamp(200f * (LevelMaster.LevelIndex - 3), 0f, 9999f);
		_EnemyVars.HPMax = _EnemyVars.HP;
		_EnemyVars._Renderer = new Renderer[1] { _Renderer };
		_EnemyVars.DeathSoundPitch = 0.3f;
		_EnemyVars.IsBoss = true;
		_EnemyVars.BombsInstakill = false;
		_EnemyVars.BossName = "The Glitch!";
		_PhotonView = GetComponent<PhotonView>();
		_Transform = base.transform;
		_Animation_Transform = _Animation.transform;
		_Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -1.01f, 0f));
		// Level settings are keyed by z rounded to the nearest 100, e.g. z 312 → 3.12 → 3 → 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
		foreach (MyFunctions.Entity entity in _LevelSettings._LevelData._Entities)
		{
			if (entity.type == "GlitchBossFloor")
			{
				FloorPos.Add(new Vector3(entity.pos.x - 0.5f, entity.pos.y, _Transform.position.z));
				if (entity.options == "mid")
				{
					FloorPosMid = new Vector3(entity.pos.x - 0.5f, entity.pos.y, _Transform.position.z);
				}
			}
		}
		_Animation["idleFloat"].speed = 3f;
		_Animation["idleFloor"].speed = 4f;
		_Animation["crazy"].speed = 3f;
		_Animation["appear"].speed = 1.3f;
		_Animation["follow"].speed = 6f;
		_Animation["laser"].speed = 10f;
		_Animation["laserStart"].speed = 3f;
		_Animation["laserAppear"].speed = 2f;
		// The boss starts hidden for 1.5 s and then plays its appear clip for 3 s before going
		// idle.
		State = -10;
		Timer = 0f;
		AnimState = 3;
		IdleTimer = 1f;
	}

	private void LateUpdate()
	{
		// Only the owner advances the state machine; the visual section after this block runs on
		// every client from AnimState and the streamed laser targets.
		if (_PhotonView.isMine && _EnemyVars.IsActive)
		{
			if (State <= 0)
			{
				// Bobbing: PingPong gives 0..1, so vertical speed swings between -3 and +3 units/s
				// while State is 0 or below.
				_Transform.position = _Transform.position + Vector3.up * (-0.5f + Mathf.PingPong(Time.time, 1f)) * 6f * Time.deltaTime;
			}
			if (State == -10)
			{
				AnimState = 3;
				Timer += Time.deltaTime;
				if (Timer >= 1.5f)
				{
					Timer = 0f;
					State = -9;
					_PhotonView.RPC("DoAudio", PhotonTargets.All, 1);
				}
			}
			if (State == -9)
			{
				AnimState = 4;
				Timer += Time.deltaTime;
				if (Timer >= 3f)
				{
					Timer = 0f;
					State = 0;
				}
			}
			if (State == 0)
			{
				AnimState = 0;
				// A zero IdleTimer on entering idle draws a fresh wait of 0.5–1 s.
				if (IdleTimer <= 0f)
				{
					IdleTimer = Random.Range(0.5f, 1f);
				}
				IdleTimer -= Time.deltaTime;
				if (IdleTimer <= 0f)
				{
					// 99999 forces at least one draw, and the loop rerolls while the draw equals
					// LastAttack, so with LastAttack 200 a roll of 0.5 is drawn again.
					State = 99999;
					while (State == LastAttack || State == 99999)
					{
						float value = Random.value;
						if (value <= 0.33f)
						{
							State = 100;
							Timer = 0f;
							Transform target = MainNetwork.PlayersComponents[Random.Range(0, MainNetwork.PlayersComponents.Length)]._Transform;
							FollowMoveSpeed = 50f;
							FollowRotSpeed = 200f;
							ToFollowPosTimer = 0f;
							// 57.29578 converts radians to degrees; the first heading points
							// straight at a randomly chosen player.
							FollowRot = Mathf.Atan2(target.position.y - _Transform.position.y, target.position.x - _Transform.position.x) * 57.29578f;
							FollowAttackTimer = 1f;
						}
						else if (value <= 0.66f)
						{
							State = 200;
							Timer = 0f;
							LaserRounds = Random.Range(3, 6);
						}
						else
						{
							State = 300;
							Timer = 0f;
							MassProjectilesSide = 0;
						}
					}
					LastAttack = State;
				}
			}
			if (State == 100)
			{
				AnimState = 100;
				Timer += Time.deltaTime;
				// The chase ends after 12 s; Timer is reset by whichever attack is picked next.
				if (Timer >= 12f)
				{
					State = 0;
				}
				ToFollowPosTimer -= Time.deltaTime;
				if (ToFollowPosTimer <= 0f)
				{
					ToFollowPosTimer = Random.Range(0.3f, 0.7f);
					// 30% of retargets pick any floor marker. The rest try up to 10 markers for
					// one whose closest player is within 20 units; i = 99 ends the loop, and if
					// none qualifies ToFollowPos keeps its previous value.
					if (Random.value <= 0.3f)
					{
						ToFollowPos = FloorPos[Random.Range(0, FloorPos.Count)] + Vector3.right * Random.Range(-1f, 1f) * 5f;
					}
					else
					{
						for (int i = 0; i < 10; i++)
						{
							int index = Random.Range(0, FloorPos.Count);
							Transform closestPlayer = MyFunctions.MyFunctions.GetClosestPlayer(FloorPos[index]);
							if (closestPlayer != null && Vector2.Distance(closestPlayer.position, FloorPos[index]) < 20f)
							{
								ToFollowPos = FloorPos[index] + Vector3.right * Random.Range(-1f, 1f) * 5f;
								i = 99;
							}
						}
					}
					// The first retarget drops the opening 50/200 speeds to a slower 22/140.
					FollowMoveSpeed = 22f;
					FollowRotSpeed = 140f;
				}
				FollowRot = Mathf.MoveTowardsAngle(FollowRot, Mathf.Atan2(ToFollowPos.y - _Transform.position.y, ToFollowPos.x - _Transform.position.x) * 57.29578f, FollowRotSpeed * Time.deltaTime);
				// Clamp01(Timer * 0.5) ramps speed up over the first 2 s, so at 1 s the boss moves
				// at half speed.
				_Transform.position = _Transform.position + (Quaternion.Euler(0f, 0f, FollowRot) * Vector3.right).normalized * FollowMoveSpeed * Mathf.Clamp01(Timer * 0.5f) * Time.deltaTime;
				FollowAttackTimer -= Time.deltaTime;
				if (FollowAttackTimer <= 0f)
				{
					FollowAttackTimer = 1.5f;
					// Time in milliseconds is sent as the seed so every client spawns the
					// projectile at the same offset and angle.
					_PhotonView.RPC("DoFollowProjectile", PhotonTargets.All, _Animation_Transform.position, Mathf.RoundToInt(Time.time * 1000f));
					_PhotonView.RPC("DoAudio", PhotonTargets.All, 2);
				}
			}
			if (State == 200)
			{
				AnimState = 200;
				// While hidden the laser targets are zeroed, so the smoothed laser shrinks away.
				Laser_Length = 0f;
				Laser_Bend = 0f;
				Laser_Rot = 0f;
				Timer += Time.deltaTime;
				if (Timer >= 0.5f)
				{
					Timer = 0f;
					State = 201;
					int floorIndex = -1;
					// Rerolls until the marker is at least 2 units from the middle floor, then
					// teleports 6 units above it.
					while (floorIndex == -1)
					{
						floorIndex = Random.Range(0, FloorPos.Count);
						if (Vector2.Distance(FloorPos[floorIndex], FloorPosMid) < 2f)
						{
							floorIndex = -1;
						}
					}
					_PhotonView.RPC("DoTeleport", PhotonTargets.All, FloorPos[floorIndex] + Vector3.up * 6f);
				}
			}
			if (State == 201)
			{
				AnimState = 201;
				Timer += Time.deltaTime;
				if (Timer >= 1.3f)
				{
					Timer = 0f;
					State = 202;
					rndA = Random.value;
					rndB = Random.value;
					Laser_Length = 0f;
					_PhotonView.RPC("DoAudio", PhotonTargets.All, 0);
				}
			}
			if (State == 202)
			{
				AnimState = 202;
				// Sweeps -1..1 with a period of 2 / 0.32 = 6.25 s; rndA shifts the phase per
				// round.
				Laser_Rot = -1f + Mathf.PingPong(Time.time * 0.32f + rndA, 1f) * 2f;
				// Until 2 s the length grows (full at about 0.77 s) and the bend fades in over the
				// first second. From 2 to 3 s both fade as 3 − Timer. Length is then clamped and
				// halved, e.g. Timer 2.5 gives 0.5 → 0.25.
				if (Timer <= 2f)
				{
					Laser_Length = Mathf.Clamp01(Timer * 1.3f);
					Laser_Bend = (-1f + Mathf.PingPong(Time.time * 0.8f + rndB, 1f) * 2f) * 7f * Mathf.Clamp01(Timer);
				}
				else
				{
					Laser_Length = 3f - Timer;
					Laser_Bend = (-1f + Mathf.PingPong(Time.time * 0.8f + rndB, 1f) * 2f) * 7f * Mathf.Clamp01(3f - Timer);
				}
				Laser_Length = Mathf.Clamp01(Laser_Length) * 0.5f;
				Timer += Time.deltaTime;
				if (Timer >= 3f)
				{
					Timer = 0f;
					State = 200;
					// Each 3 s round returns to 200 for another teleport, and after the 3–5 rounds
					// drawn on entry it returns to idle.
					LaserRounds--;
					if (LaserRounds <= 0)
					{
						State = 0;
					}
				}
			}
			if (State == 300)
			{
				AnimState = 300;
				// Side is drawn once per attack as 1 or -1 with even odds; the picker resets it to
				// 0.
				if (MassProjectilesSide == 0)
				{
					MassProjectilesSide = 1;
					if (Random.value <= 0.5f)
					{
						MassProjectilesSide = -1;
					}
				}
				Timer += Time.deltaTime;
				// The RPC fires once, because the state moves to 301 in the same frame.
				if (Timer >= 1f)
				{
					MassProjectilesDone = false;
					_PhotonView.RPC("DoMassProjectiles", PhotonTargets.All, MassProjectilesSide, Mathf.RoundToInt(Time.time * 1000f));
					State = 301;
				}
				// Heads at 15 units/s toward a point 37 units to the chosen side of the middle
				// floor, bobbing ±8 units vertically.
				_Transform.position = Vector3.MoveTowards(_Transform.position, FloorPosMid + Vector3.right * 37f * (float)MassProjectilesSide + Vector3.up * 8f * (-1f + Mathf.PingPong(Time.time * 0.5f, 2f)), 15f * Time.deltaTime);
			}
			if (State == 301)
			{
				AnimState = 300;
				_Transform.position = Vector3.MoveTowards(_Transform.position, FloorPosMid + Vector3.right * 37f * (float)MassProjectilesSide + Vector3.up * 8f * (-1f + Mathf.PingPong(Time.time * 0.5f, 2f)), 15f * Time.deltaTime);
				// Set by this client's own copy of the coroutine started through the RPC, after
				// the last row plus 4 s.
				if (MassProjectilesDone)
				{
					State = 0;
				}
			}
		}
		// Runs on every client, calling CrossFade each frame for the current AnimState.
		if (AnimState == 0)
		{
			_Animation.CrossFade("idleFloat", 0.3f);
		}
		if (AnimState == 1)
		{
			_Animation.CrossFade("idleFloor", 0.3f);
		}
		if (AnimState == 2)
		{
			_Animation.CrossFade("crazy", 0.3f);
		}
		if (AnimState == 3)
		{
			_Animation.CrossFade("hidden", 0.3f);
		}
		if (AnimState == 4)
		{
			_Animation.CrossFade("appear", 0.3f);
		}
		if (AnimState == 100)
		{
			_Animation.CrossFade("follow", 0.3f);
		}
		if (AnimState == 200)
		{
			_Animation.CrossFade("hidden", 0.4f);
		}
		if (AnimState == 201)
		{
			_Animation.CrossFade("laserAppear", 0.3f);
		}
		if (AnimState == 202)
		{
			_Animation.CrossFade("laser", 0.2f);
		}
		// Frame-rate-based easing toward the targets, which also smooths the values received on
		// remote clients.
		Laser_Bend_Lerp = Mathf.Lerp(Laser_Bend_Lerp, Laser_Bend, 10f * Time.deltaTime);
		Laser_Length_Lerp = Mathf.Lerp(Laser_Length_Lerp, Laser_Length, 15f * Time.deltaTime);
		Laser_Rot_Lerp = Mathf.Lerp(Laser_Rot_Lerp, Laser_Rot, 10f * Time.deltaTime);
		// The laser is shown only in the 202 range and hidden otherwise.
		if (AnimState >= 202 && AnimState <= 299)
		{
			if (!Laser_Parent.activeSelf)
			{
				Laser_Parent.SetActive(true);
			}
			// PingPong(Time.time * 10, 1) repeats every 0.2 s, flickering the blend shape and
			// colours; the outline uses a half-cycle phase shift.
			Laser_Renderer.SetBlendShapeWeight(0, Mathf.PingPong(Time.time * 10f, 1f) * 60f);
			Laser_Renderer.material.color = Color.Lerp(Color.white, _EnemyVars._Renderer_DefaultColor, Mathf.PingPong(Time.time * 10f, 1f));
			Laser_Renderer.materials[1].SetColor("_ASEOutlineColor", Color.Lerp(Color.white, _EnemyVars._Renderer_DefaultColor, Mathf.PingPong(Time.time * 10f - 0.5f, 1f)) * 0.5f);
			float bendFactor = 1f;
			Transform joint = Laser_JointRoot;
			Transform segment = null;
			// Walks the joint chain, where child 0 is the next joint and child 1 the segment. A
			// segment found on one joint is placed halfway along and stretched on the next pass,
			// and the walk stops at a joint with fewer than two children.
			while (joint != null)
			{
				joint.localEulerAngles = new Vector3(0f, 0f, Laser_Bend_Lerp * bendFactor);
				joint.localPosition = new Vector3(3f * Laser_Length_Lerp, 0f, 0f);
				bendFactor -= Laser_BendReduce;
				if (segment != null)
				{
					segment.localPosition = new Vector3(3f * Laser_Length_Lerp * 0.5f, 0f, 0f);
					segment.localScale = new Vector3(3f * Laser_Length_Lerp, segment.localScale.y, segment.localScale.z);
				}
				if (joint.childCount > 1)
				{
					segment = joint.GetChild(1);
					joint = joint.GetChild(0);
				}
				else
				{
					joint = null;
				}
			}
			// The root sits at the mouth, 4 units along negative z.
			Laser_JointRoot.position = MouthPivot.position - Vector3.forward * 4f;
			Vector3 laserDirection = FloorPosMid - _Transform.position;
			laserDirection.z = 0f;
			// Aims at the middle floor, rotated by up to ±50° from the smoothed sweep.
			laserDirection = Quaternion.Euler(0f, 0f, Laser_Rot_Lerp * 50f) * laserDirection.normalized;
			laserDirection = laserDirection.normalized;
			Laser_JointRoot.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(laserDirection.y, laserDirection.x) * 57.29578f);
			LaserGlow.material.color = Color.Lerp(LaserGlow.material.color, Laser_Renderer.material.color, 10f * Time.deltaTime);
		}
		else if (Laser_Parent.activeSelf)
		{
			Laser_Parent.SetActive(false);
		}
		// The mass-projectile clip is cross-faded here, and its audio loops with pitch 0.9–1.1.
		if (AnimState == 300)
		{
			_Animation.CrossFade("crazy", 0.3f);
			if (!Audio_MassProj.isPlaying)
			{
				Audio_MassProj.Play();
			}
			Audio_MassProj.pitch = 0.9f + Mathf.PingPong(Time.time * 0.4f, 1f) * 0.2f;
		}
		else if (Audio_MassProj.isPlaying)
		{
			Audio_MassProj.Stop();
		}
		if (_EnemyVars.HP > 0f)
		{
			Vector3 localScale = Pivot.localScale;
			// Each Pivot scale component is squared every frame while HP is above 0. A value of 1
			// stays 1 and 0.5 goes 0.25, 0.0625 …, while a component at 0 or beyond 9999 is first
			// set to 1e-6.
			if (localScale.x == 0f || Mathf.Abs(localScale.x) > 9999f)
			{
				localScale.x = 1E-06f;
			}
			if (localScale.y == 0f || Mathf.Abs(localScale.y) > 9999f)
			{
				localScale.y = 1E-06f;
			}
			if (localScale.z == 0f || Mathf.Abs(localScale.z) > 9999f)
			{
				localScale.z = 1E-06f;
			}
			Pivot.localScale = Vector3.Scale(localScale, localScale);
		}
		LastPosTimer -= Time.deltaTime;
		// Every 0.5 s the animated position is compared with the last sample, and moving 3 or more
		// units while chasing targets a 1.5 s trail.
		if (LastPosTimer <= 0f)
		{
			LastPosTimer = 0.5f;
			if (Vector2.Distance(LastPos, _Animation_Transform.position) >= 3f && AnimState == 100)
			{
				TrailRendererTime = 1.5f;
			}
			else
			{
				TrailRendererTime = 0f;
			}
			LastPos = _Animation_Transform.position;
		}
		_TrailRenderer.material.color = _EnemyVars._Renderer_DefaultColor;
		_TrailRenderer.time = Mathf.Lerp(_TrailRenderer.time, TrailRendererTime, 2f * Time.deltaTime);
	}

	/// <summary>
	/// Seeds Random so all clients place the shot 1.5 units from start in the same direction and
	/// aim it within ±90° of the level centre, then reseeds from time.
	/// </summary>
	[PunRPC]
	private void DoFollowProjectile(Vector3 start, int rnd)
	{
		Random.InitState(rnd);
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("NewProjectile"), start + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f).normalized * 1.5f, Quaternion.identity);
		NewProjectile component = obj.GetComponent<NewProjectile>();
		component._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
		component.Dir = _LevelSettings.LevelBounds.center - start;
		component.Dir.z = 0f;
		component.Dir = Quaternion.Euler(0f, 0f, Random.Range(-90f, 90f)) * component.Dir.normalized;
		component.Speed = 15f;
		component.Gravity = 0f;
		component.GravitySpeed = 0f;
		component.Size = 3f;
		component.GrowSpeed = 5f;
		component.RotateSpeed = 0f;
		component.Wiggle = 1f;
		component.StartRotation = Vector3.Angle(component.Dir, Vector3.up);
		component.CollideWithWorld = false;
		component.DestroyTime = 40f;
		component.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
		Random.InitState(Mathf.RoundToInt(Time.time * 10000f));
	}

	/// <summary>
	/// Builds 9 rows, each with a gap slot from 0 to 3 and a ±2 vertical jitter. A gap may not
	/// repeat the previous one, and after the first row it must differ by less than 3, so after gap
	/// 0 only 1 or 2 are allowed. The first row compares against 0 as well.
	/// </summary>
	[PunRPC]
	private void DoMassProjectiles(int Side, int rnd)
	{
		Random.InitState(rnd);
		List<float> list = new List<float>();
		List<int> list2 = new List<int>();
		int projAmount = 3;
		int lastGap = 0;
		for (int rows = 9; rows > 0; rows--)
		{
			rnd = -1;
			while (rnd == -1)
			{
				rnd = Random.Range(0, projAmount + 1);
				if (rnd == lastGap)
				{
					rnd = -1;
				}
				else if (list2.Count > 0 && Mathf.Abs(rnd - lastGap) >= 3)
				{
					rnd = -1;
				}
			}
			list2.Add(rnd);
			list.Add(Random.Range(-2f, 2f));
			lastGap = rnd;
		}
		Random.InitState(Mathf.RoundToInt(Time.time * 10000f));
		StartCoroutine(DoMassProjectilesStart(Side, list2, projAmount, list));
	}

	/// <summary>
	/// Each row spawns slots -3 to 5 except the gap, starting 100 units to the chosen side. The
	/// wait between rows falls from 1.9 s to about 1.37 s (1.9 − 8/9 × 0.6), and 4 s after the last
	/// row the attack is marked done.
	/// </summary>
	private IEnumerator DoMassProjectilesStart(int Side, List<int> ProjList, int ProjAmount, List<float> ProjListExtraY)
	{
		Vector3 StartPos = FloorPosMid + Vector3.right * 100f * (float)Side;
		int numb = 0;
		while (numb < ProjList.Count)
		{
			int AddedProjs = 3;
			int numb_Proj = -AddedProjs;
			while (numb_Proj < ProjAmount + AddedProjs)
			{
				if (numb_Proj != ProjList[numb])
				{
					// Slot height is 18 − 12 × slot plus jitter above StartPos, so slot -3 is 54
					// units up and slot 5 is 42 down.
					GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("NewProjectile"), StartPos + Vector3.up * 12f * (float)ProjAmount * 0.5f - Vector3.up * 12f * (float)numb_Proj + Vector3.up * ProjListExtraY[numb], Quaternion.identity);
					NewProjectile component = gameObject.GetComponent<NewProjectile>();
					component._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
					component.Dir = Vector3.left;
					// Negative speed for side -1 reverses the Vector3.left direction, so both
					// sides travel toward the middle.
					component.Speed = 21f * (float)Side;
					component.Gravity = 0f;
					component.GravitySpeed = 0f;
					component.Size = 12f;
					component.GrowSpeed = 5f;
					component.RotateSpeed = 0f;
					component.CollideWithWorld = false;
					component.DestroyTime = 40f;
					component.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
				}
				numb_Proj++;
			}
			yield return new WaitForSeconds(1.9f - (float)numb / (float)ProjList.Count * 0.6f);
			numb++;
		}
		yield return new WaitForSeconds(4f);
		MassProjectilesDone = true;
	}

	[PunRPC]
	private void DoTeleport(Vector3 pos)
	{
		_Transform.position = pos;
		_Animation_Transform.position = pos;
	}

	[PunRPC]
	private void DoAudio(int audio)
	{
		switch (audio)
		{
		case 0:
			Audio_Laser.Play();
			break;
		case 1:
			Audio_Appear.Play();
			break;
		case 2:
			Audio_Shoot.pitch = Random.Range(0.8f, 1.2f);
			Audio_Shoot.Play();
			break;
		}
	}

	/// <summary>
	/// Spawns the "GlitchLaser" item as a scene object 4 units above the middle floor when that
	/// name resolves to an ID.
	/// </summary>
	private void OnDestroy()
	{
		int itemId = ItemList.ItemNameToID("GlitchLaser");
		if (itemId != -1)
		{
			List<object> list = new List<object>();
			list.Add("ItemID:" + itemId);
			GameObject gameObject = PhotonNetwork.InstantiateSceneObject("ItemNew", FloorPosMid + Vector3.up * 4f, Quaternion.identity, 0, list.ToArray());
		}
	}

	/// <summary>
	/// The six values are written and read in the same order; the null check skips streaming before
	/// Start has run.
	/// </summary>
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (_Transform != null)
		{
			if (stream.isWriting)
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(Laser_Bend);
				stream.SendNext(Laser_Length);
				stream.SendNext(Laser_Rot);
				stream.SendNext(_EnemyVars.HP);
			}
			else
			{
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				Laser_Bend = (float)stream.ReceiveNext();
				Laser_Length = (float)stream.ReceiveNext();
				Laser_Rot = (float)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
