/*
 * A projectile that moves each frame along a normalized direction, either arcing under its own
 * vertical velocity or steering toward a target, and sweeps its path with a box cast and two
 * raycasts to find hits. Start turns the inspector flags into per-shot state, rolling chances for
 * exploding and shielded shots and sharing one material per color through the static UsedColors
 * table. Update moves the shot, detects collisions and applies on-hit effects, where damage and
 * networked effects run only for the owner's shot. Once DoDestroy is set, it detaches lingering
 * particles, spawns child missiles, and either removes the object or leaves it as a stuck stake.
 * Child missiles get their fields set right after Instantiate, before their own Start reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


public class Missile : MonoBehaviour {

	public int PlayerID = 0;
	public bool isMine = false;

	public Transform _Player;
	public Player _PlayerScript;
	public LevelSettings _LevelSettings;

	public float ShotSpeed = 1;
	public float Damage = 5;
	public float Range = 20;
	public bool DoPlayShootSound = true;
	public Transform Target;
	public Vector3 TargetDir = Vector3.zero;
	public Color _Color;
	public float _HSV_Value;

	public float Gravity = 0;
	public float GravitySpeed = 0;

	public bool DoCrit = false;
	public bool PiercingShots = false;
	public bool SplitShots = false;
	public Transform IgnoredEnemy;
	public bool HomingShots = false;
	/// <summary>
	/// Seconds before homing begins; Update counts it down, and if it is already at or below zero
	/// in Start, a shot with a Target aims straight at it from the first frame.
	/// </summary>
	public float HomingShots_Delayed = 1;
	public bool ShortRangePowerShots = false;
	public bool ShieldedShots = false;
	public Renderer ShieldedShots_Renderer;
	public bool IceCube = false;
	public bool ExplodingShots = false;
	/// <summary>
	/// StakeLauncher_Hitbox holds the collider transform last hit, so the stake can attach to it
	/// when the shot ends.
	/// </summary>
	public bool StakeLauncher = false; Transform StakeLauncher_Hitbox;
	public bool FastShots = false;
	public bool PlopShots = false;
	public bool PlopShotsB = false;
	public Transform PlopShots_IgnoredEnemy;
	public bool ElectricShots = false;
	public bool PoisonShots = false;
	public bool CritRing = false;
	public bool ExplosiveSplashes = false;
	public bool SomersaultShots = false;
	public Transform SomersaultShots_Transform;
	public Renderer SomersaultShots_Renderer;

	public Vector3 DefaultSize = Vector3.one;
	/// <summary>
	/// DoDestroy is set by hits or by running out of range and is checked once near the end of
	/// Update, so the rest of that frame's steps still run first.
	/// </summary>
	private bool DoDestroy = false; private Transform _Transform;
	public Renderer Default_Renderer; Transform Default_Transform;
	public Renderer PiercingShots_Renderer;
	/// <summary>
	/// Names of enemies this piercing shot has already hit, so each is damaged once; because it is
	/// keyed by GameObject name, enemies sharing a name count as one.
	/// </summary>
	private HashSet<string> PiercingShots_Hash = new HashSet<string>();

	public ParticleSystem _ParticleTrail;
	public Transform _ParticleTrail_Transform;
	public ParticleSystem _ParticleSnowFlake;

	public AudioSource Audio_Shoot;
	public bool MoneyPower = false; public float MoneyPower_Amount = 0;
	public ParticleSystem MoneyDamage_Particles;

	// Use this for initialization
	void Start () {
		_Transform = transform;
		LastPos = _Transform.position;
		StartPos = _Transform.position;
		// The body is forced thin in depth; the box sweep derives its half-extents from this
		// scale.
		DefaultSize.z = 0.1f;

		Default_Transform = Default_Renderer.transform;


		// The first missile of a color gets its own material instance and registers it; later
		// missiles of that color share it, so the sharedMaterial tint in Update changes every
		// missile of that color at once.
		if(!UsedColors.Contains(_Color)){
			Default_Renderer.material.color = _Color;
			UsedColors.Add(_Color,Default_Renderer.material);
		}
		else
			Default_Renderer.sharedMaterial = (Material)UsedColors[_Color];



		if(PiercingShots || StakeLauncher){
			PiercingShots_Renderer.enabled = true;
			PiercingShots_Renderer.material = Default_Renderer.material;
		}

		// Exploding shots survive a 25% roll and are otherwise switched off; the empty branch only
		// keeps the flag.
		if(ExplodingShots && Random.value <= 0.25f){

		}
		else
			ExplodingShots = false;

		// Fast shots travel at five times base speed and never home.
		if(FastShots){
			ShotSpeed = 5;
			HomingShots = false;
		}

		// The shield appears on a 50% roll, and its sphere is 2.5 units larger than the shot on
		// each axis.
		if(ShieldedShots && Random.value <= 0.50f){
			ShieldedShots_Renderer.enabled = true;
			ShieldedShots_Renderer.transform.localScale = DefaultSize + Vector3.one * 2.5f;
		}
		else
			ShieldedShots = false;

		if(MoneyPower){
			ParticleSystem.EmissionModule module = MoneyDamage_Particles.emission;

			// Particle density and tint scale with MoneyPower_Amount; for example, 0.5 emits one
			// particle per unit travelled and tints the particles halfway to yellow.
			module.rateOverDistance = 2 * MoneyPower_Amount;
			MoneyDamage_Particles.startColor = Color.Lerp(_Color, Color.yellow, MoneyPower_Amount);
			MoneyDamage_Particles.Play();
		}


		// From here on, _Color carries alpha 0.2, so the trail, the explosion tint, child shots
		// and the stake recolor all inherit it; the somersault material adds 1 to the alpha to
		// stay opaque.
		_Color.a = 0.2f;
		_ParticleTrail.startColor = _Color;
		_ParticleTrail.startSize = DefaultSize.y * 1.3f;

		if(IceCube)
			_ParticleSnowFlake.Play();


		Default_Transform.localScale = DefaultSize;

		// Other players' shots are offset 0.5 units along local z.
		if(!isMine)
		Default_Transform.localPosition = Vector3.forward * 0.5f;


		// Faces the launch direction: atan2(y, x) in degrees, so a TargetDir of (0,1) gives 90.
		_Transform.localEulerAngles = new Vector3(0,0, Mathf.Atan2(TargetDir.y, TargetDir.x) * Mathf.Rad2Deg);

		// Motion is kept in the XY plane and normalized, so speed depends only on ShotSpeed.
		MoveDir = TargetDir; MoveDir.z = 0;
		MoveDir = MoveDir.normalized;

		// This check does not look at HomingShots, so any shot with a target and no delay left
		// starts out aimed straight at that target.
		if(Target!=null && HomingShots_Delayed<=0){
			_Transform.localEulerAngles = new Vector3(0,0,Mathf.Atan2(Target.position.y - _Transform.position.y, Target.position.x - _Transform.position.x)* Mathf.Rad2Deg);
			MoveDir = Target.position - _Transform.position;
			MoveDir.z = 0;
			MoveDir = MoveDir.normalized;
		}

		if(DoPlayShootSound){
			Audio_Shoot.pitch = Random.Range(0.7f,1.3f);
			Audio_Shoot.Play();
		}

		if(SomersaultShots){
			SomersaultShots_Renderer.enabled = true;
			SomersaultShots_Renderer.material.color = _Color + new Color(0,0,0,1);
			SomersaultShots_Transform.localScale = DefaultSize + Vector3.one * 2f;
		}
	}

	/// <summary>
	/// LastPos is the position at the end of the previous frame; the collision sweeps run from it
	/// to the current position, and the heading is derived from the difference.
	/// </summary>
	private Vector3 LastPos;

	private Vector3 StartPos;
	private Vector3 MoveDir;

	/// <summary>
	/// TravelDistance accumulates the distance actually moved, including gravity and the snap to a
	/// hit point, and is compared against Range.
	/// </summary>
	private float TravelDistance = 0;

	private RaycastHit hit;

	// Update is called once per frame
	void Update () {
		// While the game is paused, the shot is frozen in place.
		if(MainNetwork.GamePaused) return;

		if(!isMine && _LevelSettings!=null){
			// Other players' shots blend from the camera color at the local player to full color
			// at 25 units or more; for example, at 12.5 units the blend is halfway.
			Default_Renderer.sharedMaterial.color = (Color.Lerp(_LevelSettings.Cam_Color, _Color, Mathf.Clamp01(Vector2.Distance(_Transform.position, MainNetwork.MyPlayer.position)/25)));
			_ParticleTrail.startColor = (Color.Lerp(_Color * 0.1f, _Color, Mathf.Clamp01(Vector2.Distance(_Transform.position, MainNetwork.MyPlayer.position)/25)));
		}


		HomingShots_Delayed -= Time.deltaTime;
		// Speed is 22.5 units per second per unit of ShotSpeed, so a fast shot at 5 covers 112.5
		// units per second.
		_Transform.Translate(MoveDir * (22.5f * ShotSpeed)* Time.deltaTime, Space.World);

		// Non-homing shots arc: GravitySpeed changes the vertical velocity Gravity each frame. The
		// plop pieces start at 10 and lose 40 per second, so they rise for 0.25 s and then fall.
		if(!HomingShots){
			Gravity += GravitySpeed* Time.deltaTime;
			_Transform.position += Vector3.up * (Gravity* Time.deltaTime);
		}

		// A homing shot re-aims at its target every frame; otherwise the sprite follows the real
		// displacement, arc included.
		if(HomingShots && HomingShots_Delayed<=0 && Target!=null){
			_Transform.localEulerAngles = new Vector3(0,0,Mathf.Atan2(Target.position.y - _Transform.position.y, Target.position.x - _Transform.position.x)* Mathf.Rad2Deg);
			MoveDir = Target.position - _Transform.position;
			MoveDir.z = 0;
			MoveDir = MoveDir.normalized;
		}
		else{
			_Transform.localEulerAngles = new Vector3(0,0,Mathf.Atan2(_Transform.position.y - LastPos.y, _Transform.position.x - LastPos.x)* Mathf.Rad2Deg);
		}

		// The scale starts at 3 and drops by 5 per second, clamped to 1..3 for size. Damage uses
		// the same value clamped to 1..2, so hits in the first 0.2 s deal double damage, fading to
		// normal by 0.4 s. When the perk is off, the value is 1.
		if(ShortRangePowerShots){
			ShortRangePowerShots_Scale -= 5 * Time.deltaTime;
			Default_Transform.localScale = DefaultSize * Mathf.Clamp(ShortRangePowerShots_Scale,1,3);
		}
		else
			ShortRangePowerShots_Scale = 1;


		if(ShieldedShots){
			// A radius-1 sphere is swept along +z from 20 units in front through 30 units,
			// catching enemy projectiles at any nearby depth. The first hit whose parent name
			// contains "Projectile" is destroyed, and the shield is used up.
			if( Physics.SphereCast(_Transform.position - Vector3.forward * 20, 1, Vector3.forward, out hit, 30, LayerMask.GetMask("EnemyProjectile"))
				&& hit.collider.transform.parent!=null && hit.collider.transform.parent.gameObject.name.Contains("Projectile")) {
				GameObject.DestroyImmediate(hit.collider.transform.parent.gameObject);
				ShieldedShots_Renderer.enabled = false;
				ShieldedShots = false;
			}
		}

		if(SomersaultShots){
			// Spin direction follows the horizontal launch direction, and leftward shots also
			// mirror the sprite on x.
			if(TargetDir.x > 0){
				SomersaultShots_Transform.Rotate(0,0, -400* Time.deltaTime, Space.Self);
				SomersaultShots_Transform.localScale = DefaultSize + Vector3.one * 2f;
			}
			else{
				SomersaultShots_Transform.Rotate(0,0, 400* Time.deltaTime, Space.Self);
				SomersaultShots_Transform.localScale = Vector3.Scale(new Vector3(-1,1,1), (DefaultSize + Vector3.one * 2f));
			}

		}
		

		// The first successful cast fills hit. A box sweep along this frame's path checks enemy
		// hitboxes, padded by 0.3 on each axis. An 11-unit probe along +z checks the current point
		// for walls, enemies, lava and shot blockers. A ray along the path catches walls and lava
		// the shot would otherwise skip past.
		if(
			     Physics.BoxCast(LastPos, Default_Transform.localScale * 0.5f + Vector3.one * 0.3f, _Transform.position - LastPos, out  hit, _Transform.rotation, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("EnemyHitBox")) ||
		    Physics.Raycast(_Transform.position - new Vector3(0,0,10), Vector3.forward, out hit, 11, LayerMask.GetMask("Default","EnemyHitBox", "Lava", "PlayerShotsBlock")) ||
		    Physics.Raycast(LastPos, _Transform.position - LastPos, out hit, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("Default","Lava"))
			) {
			// The shot snaps to the contact point so effects spawn there.
			_Transform.position = hit.point;




			// Destroy takes effect at the end of the frame, so the rest of Update still runs. A
			// blocker hit then reaches the range branches below like any other non-enemy, non-wall
			// layer.
			if(hit.transform.gameObject.layer == LayerMask.NameToLayer("PlayerShotsBlock")){
				
				GameObject Explo_Obj = (GameObject)Instantiate(Resources.Load("ShotsBlockEff"), _Transform.position, Quaternion.identity);
				Destroy(Explo_Obj, 2);
				GameObject.Destroy(gameObject);

			}
			// SplashAllowed is false only when an enemy hit is skipped, which keeps explosive
			// splashes off ignored or already-pierced enemies.
			bool SplashAllowed = true;
			if(hit.transform.gameObject.layer == LayerMask.NameToLayer("EnemyHitBox")){
			
			Transform Enemy = hit.collider.transform.GetComponent<HitBox>().Enemy;

				EnemyVars thisEnemiesEnemyVars = Enemy.GetComponent<EnemyVars>();

			bool CanHit = true;
			// An enemy is skipped if this piercing shot already hit it, or if it is the enemy a
			// parent shot passed down through IgnoredEnemy.
			if(PiercingShots && PiercingShots_Hash.Contains(Enemy.gameObject.name))
				CanHit = false;

			if(IgnoredEnemy!=null && IgnoredEnemy == Enemy)
				CanHit = false;
			SplashAllowed = CanHit;

			if(CanHit){

					// This enemy is recorded so the plop child does not hit it again.
					if(PlopShots)
						PlopShots_IgnoredEnemy = Enemy;

				if(PiercingShots){
					PiercingShots_Hash.Add(Enemy.gameObject.name);

					// A piercing shot keeps flying, so its plop fires on the first counted hit and
					// is then disabled; a non-piercing shot's plop fires in the destroy block
					// instead.
					if(PlopShots){
						DoPlopShots();
						PlopShots = false;
					}
				}
					
				// Clearing the target ends steering after a hit.
				if(HomingShots)
					Target = null;

					// A critical hit with crit ring sets the player's timer to 8. It also raises
					// the fire-rate scale by 0.2 while that scale is below 1, then refreshes the
					// player's stats; for example, 0.9 becomes 1.1, after which there are no
					// further increases.
					if(DoCrit && CritRing){
						_PlayerScript.CritRing_Timer = 8;
						if(_PlayerScript.CritRing_FireRateScale < 1){
							_PlayerScript.CritRing_FireRateScale += 0.2f;
							_PlayerScript._PlayerStats.SetStats(false);
						}
					}
									
				// Damage and RPC-triggered effects run only for the owner's shot; other copies
				// play only the local visuals below.
				if(isMine){
						thisEnemiesEnemyVars.DealDamage(Damage * Mathf.Clamp(ShortRangePowerShots_Scale,1, 2));


						// Freezes on a 10% roll, but only when the enemy is not frozen and its
						// freeze timer has passed.
						if(IceCube && Random.value <= 0.1f && thisEnemiesEnemyVars.Freeze <= 0 && Time.time >= thisEnemiesEnemyVars.FreezeTimer)
							thisEnemiesEnemyVars._PhotonView.RPC("DoFreeze",PhotonTargets.All, 2f);
					
						// Parameters travel as "Key:value" strings. The hue is shifted by 0.145
						// and wrapped into 0..1, so 0.9 becomes 0.045, and it is formatted with
						// the invariant culture so the decimal separator is always a point.
						if(ExplodingShots){
							List<string> Params = new List<string>();
							Params.Add("Size:" + 5);
							Params.Add("Dmg:"  + 4);
							Params.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", Mathf.Repeat(_HSV_Value + 0.145f, 1)));
							Params.Add("AudioPitch:1.1");

							MainNetwork._PhotonView.RPC("DoExplodeNew",PhotonTargets.All, PlayerID, _Transform.position, Params.ToArray() );
						}

						if(ElectricShots && Random.value <= 0.75f){
							// On a 75% roll, enemy hitboxes within 10 units are gathered. If there
							// is more than one, up to 15 random picks look for one that belongs to
							// another enemy and is at least 4 units away; RandIndex stays -1 if
							// none qualifies.
							Collider[] colliders = Physics.OverlapSphere(_Transform.position, 10, (LayerMask.GetMask("EnemyHitBox")));
							if(colliders.Length > 1){
								
								int RandIndex = -1;
								for(int j = 0; RandIndex == -1 && j < 15; j++){
									RandIndex = Random.Range(0, colliders.Length);

									if(colliders[RandIndex].GetComponent<HitBox>().Enemy == Enemy || Vector2.Distance(_Transform.position, colliders[RandIndex].transform.position) < 4){
										RandIndex = -1;
									}

								}

								if(RandIndex>=0)
								MainNetwork._PhotonView.RPC("DoElectricShots",PhotonTargets.All, hit.collider.transform.position, _HSV_Value, PlayerID ,
									colliders[RandIndex].GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID);


							}

						}

						// On a 25% roll, poison is sent in a random direction around z.
						if(PoisonShots && Random.value < 0.25f)
							MainNetwork._PhotonView.RPC("DoPoisonShots",PhotonTargets.All, _Transform.position, Quaternion.Euler(0,0,360 * Random.value) * Vector3.up, PlayerID);

				}
					
				
					// Visual and audio feedback run on every copy of the shot, owned or not.
					thisEnemiesEnemyVars.DoHitEffect();
					
				GameObject Explosion = (GameObject)Instantiate(Resources.Load("Missile_Explosion"), _Transform.position, _Transform.rotation);
				// The explosion faces the direction the shot actually travelled this frame.
				Explosion.transform.localEulerAngles = new Vector3(0,0,Mathf.Atan2(_Transform.position.y - LastPos.y, _Transform.position.x - LastPos.x)* Mathf.Rad2Deg);
				Explosion.GetComponent<Missile_Explosion>()._Color = Color.Lerp(_Color, Color.white, 0.6f);

					if(DoCrit){
						// The crit flash uses the complementary hue, shifted by 0.5 and wrapped so
						// 0.7 gives 0.2, blended 40% toward white.
						Explosion.GetComponent<Missile_Explosion>()._ColorCrit = Color.Lerp(Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.5f, 1),1,1), Color.white, 0.4f);
						Explosion.GetComponent<Missile_Explosion>().DoCrit = true;

						GameObject Audio_Crit = (GameObject)Instantiate(Resources.Load("Audio/Audio_EnemyCritHit"), _Transform.position, Quaternion.identity);
						Destroy(Audio_Crit, 3);
						Audio_Crit.GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
						Audio_Crit.GetComponent<AudioSource>().Play();
					}
					

				GameObject _Audio = (GameObject)Instantiate(Resources.Load("Audio/Audio_EnemyHit"), _Transform.position, Quaternion.identity);
				Destroy(_Audio, 3);
				_Audio.GetComponent<AudioSource>().pitch = Random.Range(1f, 1.9f);
				_Audio.GetComponent<AudioSource>().Play();


				// Two half-damage children fan out at about ±31° (atan 0.6) around the current
				// heading, skip this enemy, and travel 22 units.
				if(SplitShots){


						Vector3 SplitDir = new Vector3(1,0.6f,0);



						GameObject Shot1 = (GameObject)Instantiate(Resources.Load("Missile"), _Transform.position, Quaternion.identity);
						Missile Shot1_Missile = Shot1.GetComponent<Missile>();
						Shot1_Missile.isMine = isMine;
						Shot1_Missile._Color = Color.Lerp(_Color, Color.white, 0.4f);
						Shot1_Missile.TargetDir = _Transform.TransformDirection( new Vector3(SplitDir.x, SplitDir.y,0));
						Shot1_Missile.DefaultSize = DefaultSize*0.9f;
						Shot1_Missile.ShotSpeed = 1;
						Shot1_Missile.Damage = Damage * 0.5f;
						Shot1_Missile.IgnoredEnemy = Enemy;
						Shot1_Missile.Range = 22;


						GameObject Shot2 = (GameObject)Instantiate(Resources.Load("Missile"), _Transform.position, Quaternion.identity);
						Missile Shot2_Missile = Shot2.GetComponent<Missile>();
						Shot2_Missile.isMine = isMine;
						Shot2_Missile._Color = Color.Lerp(_Color, Color.white, 0.4f);
						Shot2_Missile.TargetDir = _Transform.TransformDirection( new Vector3(SplitDir.x, -SplitDir.y,0));
						Shot2_Missile.DefaultSize = DefaultSize*0.9f;
						Shot2_Missile.ShotSpeed = 1;
						Shot2_Missile.Damage = Damage * 0.5f;
						Shot2_Missile.IgnoredEnemy = Enemy;
						Shot2_Missile.Range = 22;
						
					}

					// The enemy hitbox is kept so the stake can stick into it.
					if(StakeLauncher)
						StakeLauncher_Hitbox = hit.collider.transform;

				// Non-piercing shots end at the first counted enemy. Stakes end there even when
				// piercing; the destroy block then clones a piercing copy to fly on.
				if(!PiercingShots || StakeLauncher){
					DoDestroy = true;

				}
			}
		}
			else if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Default")){

				// Walls end every shot, and a stake records the wall to stick into. Other layers,
				// such as lava or blockers, end the shot only after it has travelled at least 3
				// units.
				if(StakeLauncher)
					StakeLauncher_Hitbox = hit.collider.transform;

				DoDestroy = true;
			}
			else if(TravelDistance>=3)
				DoDestroy = true;

			// Explosive splashes fire on any hit except a skipped enemy, only for the owner, using
			// the unshifted hue.
			if(isMine && ExplosiveSplashes && SplashAllowed){
				List<string> Params = new List<string>();
				Params.Add("Size:" + 4);
				Params.Add("Dmg:"  + 4);
				Params.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", Mathf.Repeat(_HSV_Value , 1)));
				Params.Add("AudioPitch:1.14");


				MainNetwork._PhotonView.RPC("DoExplodeNew",PhotonTargets.All, PlayerID, _Transform.position, Params.ToArray() );

			}
		}


		// Reaching Range ends the shot; for example, Range 20 at ShotSpeed 1 lasts about 0.89 s.
		TravelDistance += Vector3.Distance(LastPos, _Transform.position);
		if(TravelDistance >= Range)
			DoDestroy = true;

		if(DoDestroy){
			// The trail is unparented and left for 1.5 s so it fades out instead of vanishing with
			// the shot.
			_ParticleTrail.Stop();
			_ParticleTrail_Transform.parent = null;
			Destroy(_ParticleTrail_Transform.gameObject,1.5f);

			if(FastShots){
				// Fast shots leave a streak from the end point back to the player, rotated toward
				// the player and stretched along x to the distance between them.
				GameObject BulletTimeTrail = (GameObject)Instantiate(Resources.Load("FastShots"), _Transform.position, Quaternion.identity) ;
				BulletTimeTrail.transform.localEulerAngles = new Vector3(0,0,Mathf.Atan2(_Player.position.y - _Transform.position.y, _Player.position.x - _Transform.position.x)* Mathf.Rad2Deg);
				BulletTimeTrail.transform.localScale = new Vector3(Vector2.Distance(_Player.position, _Transform.position),0.3f,0.3f);
				BulletTimeTrail.GetComponent<FastShots>()._Color = _Color;
			}

			if(PlopShots){
				DoPlopShots();
			}

			if(PlopShotsB){
				// Three pieces fly 120° apart from a random offset. Each deals 25% damage and has
				// range 13, and they arc up and then down. They are not PlopShotsB themselves, so
				// the splitting stops here.
				float Offset_rot = 360 * Random.value;
				for(int i = 0; i < 3; i++){
					GameObject Shot1 = (GameObject)Instantiate(Resources.Load("Missile"), _Transform.position, Quaternion.identity);
					Missile Shot1_Missile = Shot1.GetComponent<Missile>();
					Shot1_Missile.isMine = isMine;
					Shot1_Missile._Color = Color.Lerp(_Color, Color.black, 0.2f);
					Shot1_Missile.TargetDir = Quaternion.Euler(0,0,Offset_rot + 360 * (i/3f)) * Vector3.up;
					Shot1_Missile.DefaultSize = DefaultSize*0.6f;
					Shot1_Missile.ShotSpeed = 0.6f;
					Shot1_Missile.Damage = Damage * 0.25f;
					Shot1_Missile.Range = 13;
					Shot1_Missile.Gravity = 10;
					Shot1_Missile.GravitySpeed = -40;
				}

			}

			// The snowflake effect is detached so it outlives the shot by 3 s.
			if(_ParticleSnowFlake.isPlaying){
				_ParticleSnowFlake.transform.parent = null;
				Destroy(_ParticleSnowFlake.gameObject, 3);
			}

			if(MoneyPower){
				MoneyDamage_Particles.transform.parent = null;
				Destroy(MoneyDamage_Particles.gameObject, 2);
			}

			if(StakeLauncher && StakeLauncher_Hitbox!=null){

				// A piercing stake that hit an enemy clones itself to keep flying. Its stake
				// fields are cleared during Instantiate so the copy flies as an ordinary piercing
				// shot. The copy gets its own copy of the hit set so it skips the same enemies,
				// and the fields are then restored here.
				if(PiercingShots && hit.transform.gameObject.layer == LayerMask.NameToLayer("EnemyHitBox")) {
					
					Transform Temp_Hitbox = StakeLauncher_Hitbox;
					StakeLauncher_Hitbox = null;
					StakeLauncher = false;
					GameObject Stake_Copy = GameObject.Instantiate(gameObject, _Transform.position, Quaternion.identity);
					Stake_Copy.GetComponent<Missile>().PiercingShots_Hash = new HashSet<string>(PiercingShots_Hash);
					StakeLauncher = true;
					StakeLauncher_Hitbox = Temp_Hitbox;
				}

				// This component stops updating; the object remains as the stake.
				enabled  = false;
				if(StakeLauncher_Hitbox!=null){ 

					// On an enemy, the stake moves 0.5 units further along its path and a
					// StakeLauncher component takes over with this shot's damage and the hitbox.
					// On a wall, it lingers for 3 s.
					if(StakeLauncher_Hitbox.gameObject.layer == LayerMask.NameToLayer("EnemyHitBox")){
						
						_Transform.Translate((_Transform.position - LastPos).normalized * 0.5f, Space.World);
						StakeLauncher S_Script = gameObject.AddComponent<StakeLauncher>();
						S_Script.isMine = isMine;
						S_Script._EnemyVars = StakeLauncher_Hitbox.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
						S_Script.Damage = Damage;
						S_Script._DefaulScale = _Transform.localScale;
						S_Script._Parent = StakeLauncher_Hitbox;
						
					}
					else
						Destroy(gameObject,3);
						
					
					// The stake is parented to the hitbox's parent when it has one, otherwise to
					// the hitbox itself, so it moves with what it hit.
					if(StakeLauncher_Hitbox.transform.parent!=null)
						_Transform.parent = StakeLauncher_Hitbox.parent;
					else
						_Transform.parent = StakeLauncher_Hitbox;
						
					
					// Reading material gives this renderer its own instance, so darkening it
					// leaves the shared color material untouched.
					Default_Renderer.material.color = _Color * 0.7f;
					ShieldedShots_Renderer.enabled = false;
				}
			}
			else
			Destroy(gameObject);
		}

		
		// LastPos must be updated last, because the next frame's sweeps and heading start from
		// here.
		LastPos = _Transform.position;

	}

	/// <summary>
	/// Spawns one piece heading against the launch direction plus one unit up; for example,
	/// TargetDir (1,0) gives (-1,1), which is 135°. It has triple speed, 25% damage and range 5,
	/// and skips the recorded enemy. It is marked PlopShotsB so it bursts into three pieces when it
	/// ends.
	/// </summary>
	void DoPlopShots(){
		GameObject Shot1 = (GameObject)Instantiate(Resources.Load("Missile"), _Transform.position, Quaternion.identity);
		Missile Shot1_Missile = Shot1.GetComponent<Missile>();
		Shot1_Missile.isMine = isMine;
		Shot1_Missile._Color = Color.Lerp(_Color, Color.black, 0.2f);
		Shot1_Missile.TargetDir = -TargetDir + Vector3.up;
		Shot1_Missile.DefaultSize = DefaultSize;
		Shot1_Missile.ShotSpeed = 3;
		Shot1_Missile.Damage = Damage * 0.25f;
		Shot1_Missile.IgnoredEnemy = PlopShots_IgnoredEnemy;
		Shot1_Missile.Range = 5;
		Shot1_Missile.Gravity = 10;
		Shot1_Missile.GravitySpeed = -40;
		Shot1_Missile.PlopShotsB = true;
	}


	/// <summary>
	/// The short-range bonus starts at 3; Update resets it to 1 each frame when the perk is off.
	/// </summary>
	private float ShortRangePowerShots_Scale = 3;

	/// <summary>
	/// This table is static, so it is shared by every missile and never cleared here.
	/// </summary>
	public static Hashtable UsedColors = new Hashtable();
}
