using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class Player : MonoBehaviour
{
	[PunRPC]
	void DoHeadPlant(int EnemyID)
	{
		if (PhotonView.Find(EnemyID) != null)
		{
			// Assumes the enemy has at least one entry in HitBox_List.
			_PlayerItems.HeadPlant_ToAttack = PhotonView.Find(EnemyID).GetComponent<EnemyVars>().HitBox_List[0].transform;
			_PlayerItems.HeadPlant_DoAttackAnim = 1f;

			// Mirrors the plant on x so it faces the targeted enemy.
			if (_Animation_Transform.position.x > _PlayerItems.HeadPlant_ToAttack.position.x)
			{
				_PlayerItems.HeadPlantParent_Transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
			}
			else
			{
				_PlayerItems.HeadPlantParent_Transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			}
		}
	}

	[PunRPC]
	void DoLavaEruption()
	{
		ActiveItemCooldownType = "Rooms";
		ActiveItemCooldownMax = 2;
		// While SetInitialItemCD is set, the call only records the cooldown type and length and
		// clears the flag. The effect fires on later calls.
		if (SetInitialItemCD)
		{
			SetInitialItemCD = false;
		}
		else
		{
			if (_PhotonView.isMine)
			{
				// Only the owner rolls the seed and then broadcasts it to everyone, itself
				// included, so all clients spawn the same lava.
				_PhotonView.RPC("DoLavaEruptionB", PhotonTargets.All, UnityEngine.Random.Range(0, 99999));
			}
		}
	}

	[PunRPC]
	IEnumerator DoLavaEruptionB(int rnd)
	{
		List<Vector3> LavaPoints = new List<Vector3>();

		if (Current_LevelSettings != null)
		{
			foreach (Transform child in Current_LevelSettings.transform)
			{
				GameObject Lava_Parent = null;

				if (child.gameObject.name.Contains("Kitbash"))
				{
					foreach(Transform child2 in child)
					{
						if (child2.gameObject.name == "Lava_Blocks")
						{
							Lava_Parent = child2.gameObject;
							break;
						}
					}
				}

				if (child.gameObject.name == "LavaSea_Blocks" || child.gameObject.name == "Lava_Blocks")
				{
					Lava_Parent = child.gameObject;
				}

				if (Lava_Parent != null)
				{
					Mesh mesh = Lava_Parent.GetComponent<MeshFilter>().mesh;
					Vector3 Temp = Vector3.zero;
					// Z is zeroed before the lookup, so vertices that share x and y but differ in
					// depth spawn only one point per column.
					HashSet<Vector3> Vertices = new HashSet<Vector3>();
					foreach (Vector3 Pos in mesh.vertices)
					{
						Temp.x = Pos.x;
						Temp.y = Pos.y;
						Temp.z = 0f;

						if (!Vertices.Contains(Temp))
						{
							Vertices.Add(Temp);

							Vector3 Lava_Pos = Lava_Parent.transform.TransformPoint(Pos) + new Vector3(0f, 0.6f, -5f);

							// Casts 3 units forward from 0.6 above the vertex and 5 units toward
							// -z. Points covered by Default or Lava geometry are skipped.
							if (!Physics.Raycast(Lava_Pos, Vector3.forward, 3f, LayerMask.GetMask(new string[] { "Default", "Lava" })))
							{
								Lava_Pos = Lava_Parent.transform.TransformPoint(Pos) + Vector3.up;
								Lava_Pos.z = Current_LevelSettings.Zpos;
								LavaPoints.Add(Lava_Pos);
							}
						}
					}
				}
			}
		}

		// This guard is needed because Random.Range(0, 0) returns 0, and indexing an empty
		// LavaPoints would throw.
		if (LavaPoints.Count > 0)
		{
			int rndnumb = 0;
			float TimerErupt = 0f;
			// Runs for 4 seconds with at most one burst per frame and one burst every 0.1 s. That
			// gives about 40 bursts of 10 missiles at high frame rates and fewer at low ones.
			for (float Timer = 4f; Timer > 0f; Timer -= Time.deltaTime)
			{
				TimerErupt -= Time.deltaTime;
				if (TimerErupt <= 0f)
				{
					TimerErupt = 0.1f;
					// Reseeding with the shared rnd plus a burst counter makes burst n draw the
					// same spawn points, directions and speeds on every client, whatever other
					// Random calls ran in between.
					UnityEngine.Random.InitState(rnd + rndnumb);
					rndnumb ++;
					for (int i = 10; i > 0; i--)
					{
						GameObject Lava_Missile = (GameObject)Instantiate(Resources.Load("Missile"), LavaPoints[UnityEngine.Random.Range(0, LavaPoints.Count)], Quaternion.identity);
						Missile _Missile = Lava_Missile.GetComponent<Missile>();
						_Missile.isMine = _PhotonView.isMine;
						_Missile._Color = Current_LevelSettings.Lava_Blocks_Color;
						_Missile.TargetDir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 1f, 0f);
						_Missile.DefaultSize = Vector3.one * 2f;
						_Missile.ShotSpeed = UnityEngine.Random.Range(1f, 3f);
						_Missile.Damage = 10f;
						_Missile._HSV_Value = 1f;
						_Missile.Gravity = 10f;
						_Missile.GravitySpeed = -30f;
						_Missile.Range = 200f;
						_Missile.DoPlayShootSound = false;
					}
					// Reseed from the clock so the global Random does not stay predictable after
					// the synced burst.
					UnityEngine.Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10f));
				}
				
				yield return new WaitForEndOfFrame();
			}
		}

		yield return new WaitForEndOfFrame();
	}

	[PunRPC]
	void DoHookRope()
	{
		ActiveItemCooldownType = "Time";
		ActiveItemCooldownMax = 1;
		if (SetInitialItemCD)
		{
			SetInitialItemCD = false;
		}
		else
		{
			ActiveItemCooldownTimer = 0.25f;
			Audio_ActiveItem.pitch = 1.4f;
			if (_PhotonView.isMine)
			{
				Vector3 pos;

				pos = Vector3.zero;

				// The fan widens in steps: straight up, then slopes of ±0.2, ±0.5 and ±1. Within
				// each pair the right side is tried first because || short-circuits.
				if (Physics.Raycast(_Transform.position, Vector3.up, out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })))
				{
					pos = hit.point;
				}
				else
				{
					if (Physics.Raycast(_Transform.position, new Vector3(0.2f, 1f, 0f), out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })) || Physics.Raycast(_Transform.position, new Vector3(-0.2f, 1f, 0f), out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })))
					{
						pos = hit.point;
					}
					else
					{
						if (Physics.Raycast(_Transform.position, new Vector3(0.5f, 1f, 0f), out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })) || Physics.Raycast(_Transform.position, new Vector3(-0.5f, 1f, 0f), out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })))
						{
							pos = hit.point;
						}
						else
						{
							if (Physics.Raycast(_Transform.position, new Vector3(1f, 1f, 0f), out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })) || Physics.Raycast(_Transform.position, new Vector3(-1f, 1f, 0f), out hit, 1000f, LayerMask.GetMask(new string[] { "Default" })))
							{
								pos = hit.point;
							}
						}
					}
				}

				
				// Vector3.zero is the "no hit" marker, so a hit exactly at the origin counts as a
				// miss. DoHookRopeEnd uses the same zero to mean no rope.
				if (pos != Vector3.zero)
				{
					DoDiveDelay = 0.5f;
					DoDive = false;
					_PhotonView.RPC("DoHookRopeStart", PhotonTargets.All, pos);
				}
			}
		}
	}

	[PunRPC]
	void DoHookRopeStart(Vector3 _Rope_Pos){
		Rope_Pos = _Rope_Pos;
		Rope_Anim = 0f;
		Rope_Dist = 0f;
	}

	[PunRPC]
	void DoHookRopeEnd(){
		Rope_Pos = Vector3.zero;
		Rope_Anim = 0f;
		Rope_Dist = 0f;
		_PlayerItems.HookRope_GameObject.SetActive(false);
	}

	[PunRPC]
	IEnumerator DoSafetyBubble()
	{
		_PlayerItems.SafetyBubble_GameObject.SetActive(true);
		float Timer = 5f;
		while (Timer > 0f)
		{
			Timer -= Time.deltaTime;
			if (Timer <= 1f)
			{
				// t runs from -0.2 to 1.0 and Color.Lerp clamps it, so the bubble stays fully
				// clear for part of each cycle. It blinks at 6x in the last 2 s and 11x in the
				// last 1 s.
				_PlayerItems.SafetyBubble_Renderer.material.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, -0.2f + Mathf.PingPong(Time.time * 11f, 1f) * 1.2f);
				
			}
			else if (Timer <= 2f)
			{
				_PlayerItems.SafetyBubble_Renderer.material.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, -0.2f + Mathf.PingPong(Time.time * 6f, 1f) * 1.2f);
				
			}
			else
			{
				_PlayerItems.SafetyBubble_Renderer.material.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, 0.8f + Mathf.PingPong(Time.time * 1f, 1f) * 0.2f);
			}
			// X and y pulse between 2.65 and 3.35, with y phase-shifted by 0.6 so the bubble
			// wobbles rather than scaling uniformly.
			_PlayerItems.SafetyBubble_GameObject.transform.localScale = new Vector3(3f + (-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 3f, 1f))) * 0.7f, 3f + (-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 3f + 0.6f, 1f))) * 0.7f, 3f);
			_PlayerItems.SafetyBubble_GameObject.transform.position = _Animation_Renderer.bounds.center - Vector3.forward * 20f;

			// This is reapplied every frame, so anything that lowers Invincible cannot end the
			// bubble early.
			Invincible = 1f;
			
			yield return new WaitForEndOfFrame();
		}

		Invincible = 0f;
		_PlayerItems.SafetyBubble_GameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
	}

	[PunRPC]
	void DoMasterKey()
	{
		ActiveItemCooldownType = "Rooms";
		ActiveItemCooldownMax = 6;
		if (SetInitialItemCD)
		{
			SetInitialItemCD = false;
		}
		else
		{
			if (_PhotonView.isMine)
			{
				GameObject ClosestChest = null;
				foreach (GameObject _Obj in LevelMaster.LevelObjects)
				{
					if (_Obj != null && _Obj.GetComponent<TreasureChest>() != null)
					{
						// The z check keeps the search to the player's layer, and the distance is
						// measured in the xy plane only. With <=, ties go to the later entry in
						// LevelObjects.
						if (Mathf.Abs(_Obj.transform.position.z - _Transform.position.z) < 5f && Vector2.Distance(_Obj.transform.position, _Transform.position) <= 6f)
						{
							if (ClosestChest == null)
							{
								ClosestChest = _Obj;
							}
							else if (Vector2.Distance(_Obj.transform.position, _Transform.position) <= Vector2.Distance(ClosestChest.transform.position, _Transform.position))
							{
								ClosestChest = _Obj;
							}
						}
					}
				}

				// Only chests with a cost are opened. Otherwise the cooldown is refilled and the
				// error sound plays.
				if (ClosestChest != null && ClosestChest.GetComponent<TreasureChest>().Cost > 0)
				{
					ClosestChest.GetComponent<PhotonView>().RPC("DoOpen", PhotonTargets.MasterClient, _PhotonView.viewID, true);
				}
				else
				{
					ActiveItemCooldown = ActiveItemCooldownMax;
					Audio_ActiveItemError.PlayDelayed(0.2f);
				}
			}
		}
	}

	[PunRPC]
	void DoSplashStomps(Vector3 _pos, int _rnd)
	{
		UnityEngine.Random.InitState(_rnd);
		for (int i = 12; i > 0; i--)
		{
			GameObject _Missile_GameObject = (GameObject)Instantiate(Resources.Load("Missile"), _pos, Quaternion.identity);
			Missile _Missile = _Missile_GameObject.GetComponent<Missile>();
			_Missile.isMine = _PhotonView.isMine;
			_Missile._Color = _Color * 1.3f;
			// The base angle is -120 + i*20, so i=12 gives 120° and i=1 gives -100°, plus up to
			// ±20° of jitter around up.
			_Missile.TargetDir = (Quaternion.Euler(0f, 0f, -120f + i * 20f + UnityEngine.Random.Range(-20f, 20f))) * Vector3.up;
			_Missile.DefaultSize = new Vector3(1.4f, 1.4f, 1f);
			_Missile.ShotSpeed = 1.4f;
			_Missile.Damage = _PlayerStats.Damage;
			_Missile.Range = 35f;
			_Missile.Gravity = UnityEngine.Random.Range(10f, 30f);
			_Missile.GravitySpeed = UnityEngine.Random.Range(-150f, -170f);
			// Only the last three missiles (i = 1..3) play the shoot sound.
			if (i > 3)
			{
				_Missile.DoPlayShootSound = false;
			}

			// Only the owner's copy explodes, so the other clients' copies stay visual.
			if (_PhotonView.isMine && _PlayerStats.ExplosiveSplashes)
			{
				_Missile.ExplosiveSplashes = true;
			}
		}
		UnityEngine.Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10f));
	}

	[PunRPC]
	void DoCacophony(Vector3 _pos, Vector3 _dir)
	{
		GameObject _Cacophony_GameObject = (GameObject)Instantiate(Resources.Load("Cacophony"), _pos, Quaternion.identity);
		Cacophony _Cacophony = _Cacophony_GameObject.GetComponent<Cacophony>();
		_Cacophony.isMine = _PhotonView.isMine;
		_Cacophony.Dir = _dir;
		_Cacophony._Color = _Color;
	}

	[PunRPC]
	void DoGlitchLaser()
	{
		ActiveItemCooldownType = "Rooms";
		ActiveItemCooldownMax = 2;
		if (SetInitialItemCD)
		{
			SetInitialItemCD = false;
		}
		else
		{
			_PlayerItems.GlitchBossLaser_Timer = 5f;
			_PlayerItems.GlitchBossLaser_RotLerp = 90f;
			_PlayerItems.GlitchBossLaser_Rot = 90f;
			_PlayerItems.GlitchBossLaser_Audio.Play();
			// Every client starts the laser visuals, but only the owner tracks targets and sends
			// directions.
			if (_PhotonView.isMine)
			{
				StartCoroutine(DoGlitchLaserB());
			}
		}
	}

	[PunRPC]
	IEnumerator DoGlitchLaserB()
	{
		if (_PhotonView.isMine)
		{
			float NewPosTimer = 0f;
			// Exits only once GlitchBossLaser_Timer reaches zero, and this method never decreases
			// it.
			while(_PlayerItems.GlitchBossLaser_Timer > 0f)
			{
				NewPosTimer -= Time.deltaTime;
				if (NewPosTimer <= 0f)
				{
					// Retargets every 0.25 s. The angle is sent in degrees, measured from the
					// laser's position to the enemy hitbox.
					NewPosTimer = 0.25f;
					Transform HitBox = MyFunctions.MyFunctions.GetEnemyHitboxInRange(_Transform.position, 27f, true, false);
					if (HitBox != null)
					{
						_PhotonView.RPC("DoGlitchLaser_Dir", PhotonTargets.All, Mathf.Atan2(HitBox.position.y - _PlayerItems.GlitchBossLaser_Transform.position.y, HitBox.position.x - _PlayerItems.GlitchBossLaser_Transform.position.x) * Mathf.Rad2Deg);
					}
					
				}
				yield return new WaitForEndOfFrame();
			}
		}
		yield return new WaitForEndOfFrame();
	}

	[PunRPC]
	void DoGlitchLaser_Dir(float _Rot)
	{
		_PlayerItems.GlitchBossLaser_Rot = _Rot;
	}

	[PunRPC]
	void DoSafetyDuck(Vector3 _Pos)
	{
		GameObject _SafetyDuck = (GameObject)(Instantiate(Resources.Load("SafetyDuck"), _Pos - Vector3.forward * 22f , Quaternion.identity));
		_SafetyDuck.GetComponent<SafetyDuck>()._Color = _Color;
	}

	[PunRPC]
	void DoCrazyBombs(bool _Activate)
	{
		CrazyBombs = _Activate;
	}

	[PunRPC]
	void InitJump(Vector3 Dir)
	{
		DoJump = 1;
		DoJumpStop = 1f;
		jumpspeed = 35f;
		fallspeed = 0;
		moveDirection = Dir;
		JumpIncrease = 0f;
		DoDoubleJump += 1;
		DoDive_PressedDown = -1;
		DidDive = false;
	}

	[PunRPC]
	void DoHealthShield()
	{
		GameObject HealthShield = (GameObject)Instantiate(Resources.Load("HealthShieldEff"), _Animation_Transform.position - Vector3.forward * 22f, Quaternion.identity);
		HealthShield.GetComponent<ParticleSystem>().startColor = Color.Lerp(_Color, Color.white, 0.3f);
		HealthShield.GetComponent<ParticleSystem>().Play();
		Destroy(HealthShield, 4f);
	}
	
	[PunRPC]
	void DoDeath()
	{
		ActiveItemCooldownType = "Rooms";
		ActiveItemCooldownMax = 6;
		if (SetInitialItemCD)
		{
			SetInitialItemCD = false;
		}
		else
		{
			StartCoroutine(DoDeathB());
		}
	}

	[PunRPC]
	IEnumerator DoDeathB()
	{
		// Only the master client destroys enemies.
		if (PhotonNetwork.isMasterClient)
		{
			float DeathTimer = 0f;
			while (Current_LevelSettings.EnemyCount > 0)
			{
				DeathTimer -= Time.deltaTime;
				if (DeathTimer <= 0f)
				{
					// Removes one non-boss enemy from the player's layer every 0.1 s until
					// EnemyCount reaches zero. Bosses are never destroyed here.
					DeathTimer = 0.1f;
					foreach (GameObject _Object in LevelMaster.LevelObjects)
					{
						if (_Object != null && _Object.GetComponent<EnemyVars>() && !_Object.GetComponent<EnemyVars>().IsBoss)
						{
							if (Mathf.Abs(_Object.transform.position.z - _Transform.position.z) < 5f)
							{
								_PhotonView.RPC("DoDeathParticles", PhotonTargets.All, _Object.transform.position);
								PhotonNetwork.Destroy(_Object);
								break;
							}
						}
					}
				}

				yield return new WaitForEndOfFrame();
			}
		}
		yield return new WaitForEndOfFrame();
	}

	[PunRPC]
	void DoDeathParticles(Vector3 _pos)
	{
		GameObject DeathParticles = (GameObject)Instantiate(Resources.Load("DeathActiveItemParticles"), _pos - Vector3.forward * 22f, Quaternion.identity);
		Destroy(DeathParticles, 20f);
	}

	void DoSomersaultShots()
	{
		Collider[] hitboxes = Physics.OverlapSphere(_Transform.position, 12.5f, LayerMask.GetMask(new string[] { "EnemyHitBox" }));

		Vector3 Dir = Vector3.zero;
		if (hitboxes.Length > 0)
		{
			Dir = hitboxes[UnityEngine.Random.Range(0, hitboxes.Length)].transform.position - _Transform.position;
			// Z is zeroed before normalizing, so the shot stays in the play plane.
			Dir.z = 0f;
			Dir = Dir.normalized;
		}
		else
		{
			Dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 1f, 0f).normalized;
		}
		// The owner chooses the direction and sends it, so all clients fire the same shot.
		_PhotonView.RPC("DoSomersaultShotsB", PhotonTargets.All, Dir);
	}

	[PunRPC]
	void DoSomersaultShotsB(Vector3 _Dir)
	{
		GameObject _Missile_GameObject = (GameObject)Instantiate(Resources.Load("Missile"), _Animation_Pivot.position, Quaternion.identity);
		Missile _Missile = _Missile_GameObject.GetComponent<Missile>();
		_Missile.PlayerID = _PhotonView.viewID;
		_Missile.isMine = _PhotonView.isMine;
		_Missile._Color = Color.Lerp(_Color, Color.white, 0.5f);
		_Missile.TargetDir = _Dir;
		_Missile.DefaultSize = new Vector3(2.5f, 2.5f, 1f);
		_Missile.ShotSpeed = 1f;
		_Missile.Damage = _PlayerStats.Damage * 3f;
		_Missile._HSV_Value = _HSV_Value;
		_Missile.Gravity = 10f;
		_Missile.GravitySpeed = -40f;
		_Missile.Range = 40f;
		_Missile._LevelSettings = Current_LevelSettings;
		_Missile._Player = _Transform;
		_Missile._PlayerScript = this;
		_Missile.SomersaultShots = true;
	}

	[PunRPC]
	void DoElectricGun(Vector3 _Pos, float _Rot, int _rnd)
	{
		GameObject _ElectricGun_GameObject = (GameObject)Instantiate(Resources.Load("ElectricGun"), _Pos, Quaternion.identity);
		ElectricGun _ElectricGun = _ElectricGun_GameObject.GetComponent<ElectricGun>();
		_ElectricGun._rnd = _rnd;
		_ElectricGun._Rot = _Rot;
		_ElectricGun._HSV_Value = _HSV_Value;
		_ElectricGun.isMine = _PhotonView.isMine;
		_ElectricGun.Dmg = _PlayerStats.Damage;
	}

	IEnumerator TeleportDelayed(Vector3 pos, float Delay)
	{
		yield return new WaitForEndOfFrame();
		
		Rope_Pos = Vector3.zero;

		ZPos = pos.z;
		transform.position = pos;
		_Animation.transform.parent.position = pos;
		LastPos = transform.position;

		WentThroughPortalAnim = true;
		WentThroughPortalAnim_Timer = 1f;
		WentThroughPortalAnim_Pos = transform.position;

		Portal_Boss.PlayerIsPorting = false;
		Portal.PlayerIsPorting = false;

		Invincible = 2f;
		HasTakenDamage = false;

		SpiderStickToCeiling = Vector3.zero;
		SpiderStickToCeilingDelay = Time.time;
		SpiderStickToCeilingAnim = false;

		bool EventRoom = false;
		// Rooms are keyed by z rounded to the nearest hundred. For example, z=237 gives 2.37,
		// which rounds to 2 and becomes key 200.
		if (LevelMaster._LevelSettings_Hash.Contains(Mathf.RoundToInt(pos.z / 100) * 100))
		{
			if (((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(pos.z / 100) * 100]).Event == "Villain")
			{
				EventRoom = true;
			}
		}

		if (this.GetComponent<PhotonView>().isMine)
		{
			GameObject Temp = (GameObject)Instantiate(Resources.Load("Audio/Audio_Teleport"), this.transform.position, Quaternion.identity);
			Temp.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f, 1.1f);
			Destroy(Temp, 10f);
			Temp.GetComponent<AudioSource>().PlayDelayed(0.1f);
		}

		Color TrailCol = Color.Lerp(_Color, ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(pos.z / 100) * 100]).Cam_Color, 0.3f) * 0.7f;
		TrailCol.a = 0.3f;
		PlayerTrail.material.color = TrailCol;
		// Zeroing the trail time and clearing it keeps the trail from drawing a streak across the
		// teleport.
		PlayerTrail.time = 0f;
		PlayerTrail.Clear();

		if (LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(pos.z / 100) * 100))
		{
			Current_LevelSettings = ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(pos.z / 100) * 100]);
		}

		if (this.GetComponent<PhotonView>().isMine)
		{
			LastTouchY = this.transform.position.y;
			LastStablePos = pos;

			IngameGui.ShowBossHP = false;
			DisableLava = 1.5f;
			DoJump = 0;
			DoJumpStop = 1f;
			jumpspeed = 0f;
			JumpIncrease = 0f;
			JumpIncreaseTime = 0f;
			fallspeed = 0;
			moveDirection.x = 0;
			DoDoubleJump = 0;

			if (LocalPlayer > 0)
			{
				// Each additional local player is held 0.25 s longer. For example, LocalPlayer 2
				// is held 1.5 s.
				StartCoroutine(TeleportHold(pos, 1f + (0.25f * LocalPlayer)));
			}

			Current_LevelSettings = ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(pos.z / 100) * 100]);
			LevelMaster._LevelSettings = Current_LevelSettings;

			ExitGames.Client.Photon.Hashtable MyCustomProperties = new ExitGames.Client.Photon.Hashtable();
			MyCustomProperties.Add(this.GetComponent<PhotonView>().viewID.ToString() + "CurrentLevel", Current_LevelSettings.Level_Pos);

			if (!IngameGui.LevelArray_Visited_Hash.Contains((Current_LevelSettings.Level_Pos)))
			{
				// AllBuffered makes players who join later also receive the visited level.
				MainNetwork._PhotonView.RPC("SetVisitedLevels", PhotonTargets.AllBuffered, Current_LevelSettings.Level_Pos);
			}

			if (PhotonNetwork.room.CustomProperties.ContainsKey(this.GetComponent<PhotonView>().viewID.ToString() + "ItemList"))
			{
				bool TutorialItem = false;
				List<short> NewList = new List<short>();
				foreach(short i in (short[])PhotonNetwork.room.CustomProperties[this.GetComponent<PhotonView>().viewID.ToString() + "ItemList"])
				{
					// Outside tutorial rooms, items whose icon contains "Tutorial" are dropped.
					// The list is rewritten only if at least one was found.
					if (!Current_LevelSettings.IsTutorial)
					{
						if (((string)ItemList.Items[i]["Icon"]).Contains("Tutorial"))
						{
							TutorialItem = true;
						}
						else
						{
							NewList.Add(i);
						}
					}
				}

				if (TutorialItem)
				{
					MyCustomProperties.Add(this.GetComponent<PhotonView>().viewID.ToString() + "ItemList", NewList.ToArray());
				}
			}
			// One call publishes the current level together with any rewritten item list.
			PhotonNetwork.room.SetCustomProperties(MyCustomProperties, null, false);

			if (LevelMaster.LevelIndex == 0)
			{
				DoSetStats(true);
			}
			
			MainNetwork.SetLevelObjectsActive();
			
			if (LocalPlayer == 0)
			{
				LevelHeadline.ChangedRoom = true;
			}
			
			if (Current_LevelSettings.Glitch != "" && Current_LevelSettings.EnemyWave < Current_LevelSettings.EnemyList.Count)
			{
				Cam.CameraGlitchTimer = 1f;
			}

			//Pickups
			if (_PlayerStats.CrazyBombs)
			{
				// There is a 15% chance per room entry, and only in non-special rooms with enemy
				// waves left. Otherwise false is sent so the previous room's state is cleared on
				// all clients.
				if (Current_LevelSettings.EnemyWave < Current_LevelSettings.EnemyList.Count && !Current_LevelSettings.IsSpecialRoom && UnityEngine.Random.value < 0.15f)
				{
					_PhotonView.RPC("DoCrazyBombs", PhotonTargets.All, true);
				}
				else
				{
					_PhotonView.RPC("DoCrazyBombs", PhotonTargets.All, false);
				}
			}
			else
			{
				CrazyBombs = false;
			}

			if (_PlayerStats.RandomUpgrade)
			{
				List<string> BonusList = new List<string>();

				BonusList.Add("Damage Up");
				BonusList.Add("FireRate Up");
				BonusList.Add("MoveSpeed Up");
				BonusList.Add("CritChance Up");
				BonusList.Add("ShotSpeed Up");
				BonusList.Add("All Stats Up!");

				RandomUpgradeWhat = BonusList[UnityEngine.Random.Range(0, BonusList.Count)];

				MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, _PhotonView.viewID, RandomUpgradeWhat, 1f, false);
				_PlayerStats.SetStats(false);
			}
			else
			{
				// Stats are recomputed once after the upgrade is dropped, and the string is
				// emptied so this does not repeat on every later teleport.
				if (RandomUpgradeWhat != "")
				{
					RandomUpgradeWhat = "";
					_PlayerStats.SetStats(false);
				}
			}
		}
	}
}
