/*
 * Runs the per-frame behaviour of a networked player character. The copy that owns the PhotonView
 * reads input, checks for hazards (lava, enemy contact, glitch zones), probes for ground, walls
 * and ceiling, and resolves jumps, wall jumps, dives and dashes into moveDirection. It then moves
 * the CharacterController and picks an AnimState code. Other copies only follow platforms and the
 * master's portal flag. Every copy then handles death and revival, picks the nearest visible
 * enemy, auto-fires missiles shaped by the _PlayerStats flags, keeps the item objects in sync with
 * those flags, and drives animation, tint, squeeze and audio. Flags such as Hit, Invincible,
 * DoJump, walltouch and Do_Audio are written early in the frame and read later in it, so the order
 * of the sections matters. Shared effects go out as RPCs or PhotonNetwork.Instantiate, while
 * ordinary missiles are created locally on each client.
 */
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon;
using UnityEngine;

public partial class Player : MonoBehaviour
{
	/// <summary>
	/// Unity calls this once per frame on every copy of the player, both the local owner's copy and
	/// the copies that mirror remote players.
	/// </summary>
	private void Update()
	{
		// Pausing returns early only for owned copies, so remote copies keep running and keep
		// following network state; a paused owner also stops firing and updating items.
		if (MainNetwork.GamePaused && _PhotonView.isMine)
		{
			return;
		}
		// Each frame, the master client's first local input slot (index 0) is published through
		// the MainNetwork statics, so other scripts can reach that player without a search.
		if (_PhotonView.owner.IsMasterClient && LocalPlayer == 0)
		{
			MainNetwork.MasterClientPlayer = _Transform;
			MainNetwork.MasterClientPlayerScript = this;
		}
		// Owner-only simulation: input, hazards, collision probes and velocity integration all run
		// inside this block.
		if (_PhotonView.isMine)
		{
			// The stick's x axis is clamped to [-1, 1]; analog values below 1 scale the target
			// speed in the movement code further down.
			Input_MoveDir = Mathf.Clamp(MyInputManager.Input_MoveDir[LocalPlayer].x, -1f, 1f);
			if (MainMenu.Open)
			{
				// An open menu only zeroes horizontal input; jump, bomb and item presses are still
				// handled below.
				Input_MoveDir = 0f;
			}

			// IsTyping is cleared and rebuilt each frame, and only slot 0 can be typing; the
			// ShowIsTyping toggle near the end of Update reads it.
			IsTyping = false;
			if (MainNetwork.DoChat > 0 && LocalPlayer == 0)
			{
				IsTyping = true;
			}
			// While chatting, dropping an item or after everyone has died, movement and any
			// pending jump press are discarded and a spider clinging to the ceiling lets go.
			if (MainNetwork.DoDropItem > 0 || MainNetwork.DoChat > 0 ||
				MainNetwork.AllPlayersDead)
			{
				Input_MoveDir = 0f;
				MyInputManager.Input_JumpDown[LocalPlayer] = false;
				SpiderStickToCeiling = Vector3.zero;
				// Setting the delay to the current time blocks the ceiling grab for 0.2 s, because
				// the grab test needs Time.time >= delay + 0.2.
				SpiderStickToCeilingDelay = Time.time;
				SpiderStickToCeilingAnim = false;
			}
			// During an NPC conversation the player is eased toward the NPC's stand point at 9 ×
			// deltaTime per frame; any enemy hitbox within 20 units ends the conversation.
			if (Npc.PlayerIsTalkingTo != null && LocalPlayer == 0)
			{
				Input_MoveDir = 0f;
				_Transform.position = Vector3.Lerp(_Transform.position, Npc.ClosePosToNpc, 9f * Time.deltaTime);
				if (Physics.OverlapSphere(_Transform.position, 20f, LayerMask.GetMask(new string[]
				{
					"EnemyHitBox"
				})).Length > 0)
				{
					Npc.PlayerIsTalkingTo = null;
				}
			}
			// While porting, customizing or after everyone has died, every velocity component and
			// jump counter is zeroed so the player stays in place.
			if (Portal.PlayerIsPorting || Portal_Boss.PlayerIsPorting ||
				MainNetwork.DoCustomize == _Transform || MainNetwork.AllPlayersDead)
			{
				DoJump = 0;
				DoJumpStop = 1f;
				jumpspeed = 0f;
				JumpIncrease = 0f;
				JumpIncreaseTime = 0f;
				fallspeed = 0f;
				moveDirection.x = 0f;
				moveDirection.y = 0f;
				// Invincible is refreshed to 1 every frame in this state and only counts down at
				// the end of Update, so the lava-contact and enemy-hit checks, which need
				// Invincible <= 0, stay off; customization clears it again.
				Invincible = 1f;
				if (MainNetwork.DoCustomize == _Transform)
				{
					Invincible = 0f;
				}
				SpiderStickToCeiling = Vector3.zero;
				SpiderStickToCeilingDelay = Time.time;
				SpiderStickToCeilingAnim = false;
			}
			// Debounce for the stats button: after one press, repeats are ignored for 0.3 s.
			ShowStats_Timer -= Time.deltaTime;
			if (MyInputManager.Input_ShowStatsDown[LocalPlayer] && ShowStats_Timer <= 0f)
			{
				ShowStats_Timer = 0.3f;
				// The stats display and a squeeze pop are sent as RPCs so every client shows them.
				_PhotonView.RPC("DoShowStats", PhotonTargets.All, new object[0]);
				_PhotonView.RPC("DoSqueeze", PhotonTargets.All, new object[]
				{
					1.5f
				});
			}

			// With the "Time" cooldown type the item gains one charge per second up to
			// ActiveItemCooldownMax; for example, a max of 5 is full 5 s after use.
			if (ActiveItemCooldownType == "Time")
			{
				ActiveItemCooldownTimer -= Time.deltaTime;
				if (ActiveItemCooldownTimer <= 0f)
				{
					ActiveItemCooldownTimer = 1f;
					ActiveItemCooldown++;
					if (ActiveItemCooldown > ActiveItemCooldownMax)
					{
						ActiveItemCooldown = ActiveItemCooldownMax;
					}
				}
			}
			// ShowActiveItemReady works as a latch. It stays true while charging, and on the first
			// frame the cooldown is full it drops to false and shows the ready cue once, provided
			// an item is held.
			if (ActiveItemCooldown < ActiveItemCooldownMax)
			{
				ShowActiveItemReady = true;
			}
			else if (ShowActiveItemReady)
			{
				ShowActiveItemReady = false;
				if (_PlayerStats.CurrentActiveItem != string.Empty)
				{
					DoShowActiveItemReady();
				}
			}

			// Hazard checks are skipped while already sinking in lava, during the DisableLava
			// grace period, while porting, or during the ending scene. The three branches are
			// exclusive and are tried in order: lava below, lava touching, then an enemy.
			if (!IsInLava && DisableLava <= 0f && !Portal.PlayerIsPorting && !MainNetwork.IsEndingSceneAlsoPlayersDownTakeDmg)
			{
				// A 1.1-unit ray down onto the Lava layer catches landing on a lava surface.
				if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1.1f, LayerMask.GetMask(new string[]
				{
					"Lava"
				})))
				{
					// Lava boots give three free lava bounces. LavaBootsNumb counts them and
					// resets whenever the player touches ground or a wall, and the message shows
					// the uses left, for example "3" on the first touch.
					if (_PlayerStats.LavaBoots && LavaBootsNumb < 3)
					{
						MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, new object[]
						{
							_PhotonView.viewID,
							(3 - LavaBootsNumb).ToString(),
							0f,
							false
						});
					}
					else
					{
						// Without boots, or after three booted bounces, lava hurts: Hit drives 2 s
						// of flashing, Invincible gives 3 s of immunity, and Do_Audio 3 queues the
						// hit sound.
						Hit = 2f;
						Invincible = 3f;
						TakeDmg();
						Do_Audio = 3;
					}
					// Every lava landing ends with a forced bounce: 70 up with a random sideways
					// push of up to ±30, and an active dive, dash, saw move or extra-jump count is
					// cancelled.
					DoJump = 1;
					DoJumpStop = 1f;
					jumpspeed = 70f;
					fallspeed = 0f;
					moveDirection.x = 30f * Random.Range(-1f, 1f);
					DoDiveDelay = 0.5f;
					DoDive = false;
					DoDoubleJump = 0;
					Do_SawMassacre = 0f;
					DashVal = 0f;
					JumpIncrease = 0f;
					// With boots still available, the bounce is overridden to a gentler 40 and the
					// rest of the jump state is reset again.
					if (_PlayerStats.LavaBoots && LavaBootsNumb < 3)
					{
						IsInLava = false;
						DoJump = 1;
						DoJumpStop = 1f;
						jumpspeed = 40f;
						fallspeed = 0f;
						DoDiveDelay = 0.5f;
						DoDive = false;
						DoDoubleJump = 0;
					}
					// The counter rises on every booted touch, so the fourth lava landing before
					// touching ground or a wall deals damage.
					if (_PlayerStats.LavaBoots)
					{
						LavaBootsNumb++;
					}
					MainNetwork.GameOverStats("LavaBaths", 1);
				}
				else if (Physics.CheckSphere(_Transform.position, 1f, LayerMask.GetMask(new string[]
				{
					"Lava"
				})) && Invincible <= 0f && !Portal.PlayerIsPorting)
				{
					// Lava that only touches the player's 1-unit sphere (from the side or above)
					// and reaches this branch deals damage only without boots; with boots, only
					// the knockback applies.
					if (!_PlayerStats.LavaBoots)
					{
						Hit = 2f;
						Invincible = 3f;
						TakeDmg();
						Do_Audio = 3;
					}
					DoJump = 1;
					DoJumpStop = 1f;
					// The bounce speed is randomized between 20 and 28.
					jumpspeed = 20f * Random.Range(1f, 1.4f);
					fallspeed = 0f;
					// Probing one unit to the right decides the push direction: lava on the right
					// sends the player left at 30, otherwise right at 30.
					if (Physics.CheckSphere(_Transform.position + Vector3.right, 1f, LayerMask.GetMask(new string[]
					{
						"Lava"
					})))
					{
						moveDirection.x = -30f;
					}
					else
					{
						moveDirection.x = 30f;
					}
					Do_SawMassacre = 0f;
					JumpIncrease = 0f;
					MainNetwork.GameOverStats("LavaBaths", 1);
					DashVal = 0f;
				}
				else if (Physics.SphereCast(_Transform.position - new Vector3(0f, 0f, 30f), 0.5f, Vector3.forward,
				                            out hit, 35.5f, LayerMask.GetMask(new string[]
				                            {
					                            "EnemyHitBox",
					                            "EnemyProjectile"
				                            })) && Invincible <= 0f && !Portal.PlayerIsPorting && Hit == 0f &&
				                                                             hit.collider.transform.gameObject.name !=
				                                                             "VirusBossHitBox")
				{
					// Enemy contact: a 0.5-radius sphere starts 30 units behind on z and sweeps
					// 35.5 units forward, so hitboxes at any depth in that band count. The hit
					// also needs Invincible at 0, Hit at 0 and a collider not named
					// "VirusBossHitBox".
					Hit = 2f;
					Invincible = 3f;
					TakeDmg();
					// DoMoneyOnHit is called on enemy and glitch hits, never on lava hits.
					DoMoneyOnHit();
					Do_Audio = 3;
					DoJump = 1;
					DoJumpStop = 1f;
					jumpspeed = 50f;
					fallspeed = 0f;
					// The knockback points away from the contact: a contact point left of the
					// player pushes right by a random 0 to 40, and otherwise left.
					if (hit.point.x < _Transform.position.x)
					{
						moveDirection.x = 20f * Random.Range(0f, 2f);
					}
					else
					{
						moveDirection.x = -20f * Random.Range(0f, 2f);
					}
					JumpIncrease = 0f;
					DoDiveDelay = 0.5f;
					DoDive = false;
					// Getting hit knocks a clinging spider off the ceiling and restarts its 0.2 s
					// re-grab delay.
					if (SpiderStickToCeiling != Vector3.zero)
					{
						SpiderStickToCeilingDelay = Time.time;
						SpiderStickToCeiling = Vector3.zero;
					}
				}
			}
			// Hit counts down to zero. While it is above zero and the player is not in lava, it
			// drives the camera's RGB split, and it cancels any NPC conversation.
			if (Hit > 0f)
			{
				Hit -= Time.deltaTime;
				if (Hit <= 0f)
				{
					Hit = 0f;
				}
				if (!IsInLava)
				{
					// Rnd_amount is Hit − 1.2 clamped to [0, 1.5], so it is active only in the
					// first 0.8 s of a 2 s hit: Hit 2 gives 0.8, Hit 1.5 gives 0.3, Hit 1.2 or
					// less gives 0. visibility clamps Hit into [1, 1.5].
					Cam._MyRgbSplit.Rnd_amount = Mathf.Clamp(Hit - 1.2f, 0f, 1.5f);
					Cam._MyRgbSplit.visibility = Mathf.Clamp(Hit, 1f, 1.5f);
				}
				Npc.PlayerIsTalkingTo = null;
			}

			// DisableLava counts down one unit per second and never drops below 0; while it is
			// above 0, the lava checks above are skipped.
			DisableLava = Mathf.Clamp01(DisableLava - Time.deltaTime);
			if (!isDead)
			{
				// Bombs are blocked while porting or customizing. The press is consumed right
				// away, so holding the button doesn't drop another bomb each frame.
				if (!Portal.PlayerIsPorting && !Portal_Boss.PlayerIsPorting &&
					MainNetwork.DoCustomize != _Transform && MyInputManager.Input_BombDown[LocalPlayer])
				{
					MyInputManager.Input_BombDown[LocalPlayer] = false;
					// Bomb counts live in the room's custom properties under viewID + "Bombs", so
					// every client reads the same count. Tutorials and CrazyBombs ignore the
					// count.
					if ((int)PhotonNetwork.room.CustomProperties[_PhotonView.viewID + "Bombs"] > 0 ||
						Current_LevelSettings.IsTutorial || CrazyBombs)
					{
						_PhotonView.RPC("DoBomb", PhotonTargets.All, new object[]
						{
							_Transform.position,
							2f,
							1f
						});
						// SuperBombs adds eight more bombs, each at a random offset of up to ±30
						// on x and y and with its second argument randomized between 0.8 and 1.8.
						if (_PlayerStats.AbilitiesCount["SuperBombs"] > 0)
						{
							for (int i = 8; i > 0; i--)
							{
								_PhotonView.RPC("DoBomb", PhotonTargets.All, new object[]
								{
									_Transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * 30f,
									Random.Range(0.8f, 1.8f),
									1f
								});
							}
						}
						// The count is spent only outside tutorials, the "Hub" event and
						// CrazyBombs. The new value is written back as the old value minus one
						// through SetCustomProperties.
						if (!Current_LevelSettings.IsTutorial && Current_LevelSettings.Event != "Hub" && !CrazyBombs)
						{
							Hashtable bombProps = new Hashtable();
							bombProps.Add(_PhotonView.viewID + "Bombs",
							              (int)PhotonNetwork.room.CustomProperties[_PhotonView.viewID + "Bombs"] - 1);
							PhotonNetwork.room.SetCustomProperties(bombProps, null, false);
							MainNetwork.GameOverStats("BombsUsed", 1);
						}
						if (!CrazyBombs)
						{
							// The remaining-bombs message is skipped under CrazyBombs; that mode
							// shows its own message near the end of Update.
							MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, new object[]
							{
								_PhotonView.viewID,
								"Bombs left: " + PhotonNetwork.room.CustomProperties[_PhotonView.viewID + "Bombs"],
								0f,
								false
							});
						}
					}
				}
				// The active item fires only when its cooldown is full and an item is held. Using
				// it resets the cooldown to 0, and the item name is sent to all clients.
				if (!Portal.PlayerIsPorting && !Portal_Boss.PlayerIsPorting &&
					MainNetwork.DoCustomize != _Transform && MyInputManager.Input_ActiveItemDown[LocalPlayer])
				{
					MyInputManager.Input_ActiveItemDown[LocalPlayer] = false;
					if (ActiveItemCooldown >= ActiveItemCooldownMax &&
						_PlayerStats.CurrentActiveItem != string.Empty)
					{
						ActiveItemCooldown = 0;
						_PhotonView.RPC("DoActiveItem", PhotonTargets.All, new object[]
						{
							_PlayerStats.CurrentActiveItem
						});
					}
				}
			}
			// Ground probe: a box centred 0.5 below the position with half extents 0.98 × 0.52 ×
			// 0.2, so it spans from 1.02 below to 0.02 above the pivot. Layer mask 1 is the
			// Default layer.
			if (Physics.CheckBox(_Transform.position - new Vector3(0f, 0.5f, 0f), new Vector3(0.98f, 0.52f, 0.2f),
			                     Quaternion.identity, 1))
			{
				// On the first grounded frame a landing squash, a 0.2 s JumpIncrease window and
				// the landing sound (Do_Audio 2) are queued.
				if (!isGrounded)
				{
					LandingSqueezeTime = 0.2f;
					JumpIncreaseTime = 0.2f;
					Do_Audio = 2;
				}
				isGrounded = true;
				fallspeed = 0f;
				moveDirection.y = 0f;
				if (!Portal.PlayerIsPorting)
				{
					// LastStablePos, the respawn point after lava, is refreshed at most once a
					// second, and only when rays one unit left and one unit right of the player
					// both hit ground within 1.1. This keeps respawns off ledge edges.
					LastStablePos_Timer -= Time.deltaTime;
					if (!IsInLava && LastStablePos_Timer <= 0f &&
						Physics.Raycast(_Transform.position + Vector3.left, Vector3.down, out hit, 1.1f, 1) &&
						Physics.Raycast(_Transform.position + Vector3.right, Vector3.down, out hit, 1.1f, 1))
					{
						LastStablePos_Timer = 1f;
						LastStablePos = _Transform.position;
					}
				}
				// The owner clears the platform ID every frame; the non-owner branch further down
				// reads this field.
				IsStandingOnPlatform_ID = -1;
			}
			else
			{
				isGrounded = false;
				LastStablePos_Timer = 0f;
				IsStandingOnPlatform_ID = -1;
			}
			// Two upward rays at ±0.49 on x detect a ceiling while airborne. Hitting one ends the
			// upward phase (DoJump 0), so gravity takes over on the next frame.
			if (!isGrounded &&
				(Physics.Raycast(_Transform.position - new Vector3(0.49f, 0f, 0f), Vector3.up, out hit, 1.1f, 1) ||
				 Physics.Raycast(_Transform.position + new Vector3(0.49f, 0f, 0f), Vector3.up, out hit, 1.1f, 1)))
			{
				DoJump = 0;
				// A Spider clings when the 0.2 s re-grab delay has passed, horizontal input is
				// within ±0.5 and a centre ray finds the ceiling. The anchor is placed 1.2 below
				// the ceiling hit point.
				if (_CharacterName == "Spider" && Time.time >= SpiderStickToCeilingDelay + 0.2f &&
					Input_MoveDir > -0.5f && Input_MoveDir < 0.5f &&
					Physics.Raycast(_Transform.position, Vector3.up, out hit, 1.1f, 1))
				{
					SpiderStickToCeiling = hit.point - Vector3.up * 1.2f;
				}
			}
			// Wall probes reach 1.04 units to each side. The left box is tested first, so when
			// both sides touch, the left wall wins.
			walltouch_forAnim = 0;
			if (Physics.CheckBox(_Transform.position + new Vector3(-0.5f, 0f, 0f), new Vector3(0.54f, 0.7f, 0.2f),
			                     Quaternion.identity, 1))
			{
				// Only airborne wall contact counts as a wall cling. It stops horizontal velocity,
				// and on first contact it starts the 0.2 s release delay; walltouch is −1 for a
				// left wall and 1 for a right wall.
				if (!isGrounded)
				{
					moveDirection.x = 0f;
					if (walltouch == 0)
					{
						wallreleaseDelay = 0.2f;
					}
					walltouch = -1;
				}
				// walltouch_forAnim is set even on the ground, so the idle pose and Nibble's 90°
				// turn can react to a wall beside a standing player.
				walltouch_forAnim = -1;
			}
			else if (Physics.CheckBox(_Transform.position + new Vector3(0.5f, 0f, 0f), new Vector3(0.54f, 0.7f, 0.2f),
			                          Quaternion.identity, 1))
			{
				if (!isGrounded)
				{
					moveDirection.x = 0f;
					if (walltouch == 0)
					{
						wallreleaseDelay = 0.2f;
					}
					walltouch = 1;
				}
				walltouch_forAnim = 1;
			}
			else
			{
				// walltouch clears only when neither side touches a wall. While grounded, the
				// probe doesn't set it and the grounded reset below clears it.
				walltouch = 0;
			}
			// Any surface contact records LastTouchY and restores all three lava-boot uses.
			if (isGrounded || walltouch != 0)
			{
				LastTouchY = _Transform.position.y;
				LavaBootsNumb = 0;
			}
			// The release delay counts down and snaps to 0 once off the wall. While it is
			// positive, horizontal velocity stays 0, and the movement code below needs it at
			// exactly 0, so input away from a wall takes 0.2 s to detach.
			wallreleaseDelay -= Time.deltaTime;
			if (wallreleaseDelay <= 0f || walltouch == 0)
			{
				wallreleaseDelay = 0f;
			}
			if (wallreleaseDelay > 0f)
			{
				moveDirection.x = 0f;
			}
			// JumpIncreaseTime is a short window opened on landing; JumpIncrease is cleared when
			// it runs out.
			if (JumpIncreaseTime > 0f)
			{
				JumpIncreaseTime -= Time.deltaTime;
				if (JumpIncreaseTime <= 0f)
				{
					JumpIncreaseTime = 0f;
					JumpIncrease = 0f;
				}
			}
			// Touching ground resets the air-jump count and the wall state; touching a wall also
			// resets the air-jump count.
			if (isGrounded)
			{
				DoDoubleJump = 0;
				walltouch = 0;
			}
			if (walltouch != 0)
			{
				DoDoubleJump = 0;
			}
			// The boosted-jump ramp is hidden at the start of every frame and shown again only
			// while charging.
			if (_PlayerStats.BoostedJumps)
			{
				_PlayerItems.BoostedJumpsRamp_Renderer.enabled = false;
				if (DoJump == 0)
				{
					BoostedJumps_Active = false;
				}
				// Charging only grows on frames with DoJump 0, so while rising from a jump started
				// by the same press it stays at 0. The value grows 1.2 per second, so a full
				// charge takes about 0.83 s, and _Cutoff = 1 − value reveals the ramp as it fills.
				if (DoJump == 0 && MyInputManager.Input_Jump[LocalPlayer])
				{
					BoostedJumps_Val += 1.2f * Time.deltaTime;
					_PlayerItems.BoostedJumpsRamp_Renderer.enabled = true;
					_PlayerItems.BoostedJumpsRamp_Renderer.material.SetFloat("_Cutoff", 1f - BoostedJumps_Val);
					_PlayerItems.BoostedJumpsRamp_Renderer.material.color = Color.Lerp(_Color, Color.white, 0.5f);
					if (BoostedJumps_Val >= 1f)
					{
						// Once full, the ramp colour pulses 12 times a second between 30% and 80%
						// of the way toward white.
						_PlayerItems.BoostedJumpsRamp_Renderer.material.color = Color.Lerp(_Color, Color.white, 0.3f + Mathf.PingPong(Time.time * 12f, 1f) * 0.5f);
					}
				}
				else if (BoostedJumps_Val >= 1f && MyInputManager.Input_JumpUp[LocalPlayer])
				{
					// Releasing jump at full charge launches at 95, the highest jump speed in this
					// method. BoostedJumps_Active keeps an early release from cutting the rise
					// short.
					BoostedJumps_Active = true;
					_PhotonView.RPC("DoBoostedJumps", PhotonTargets.All, new object[0]);
					DoJump = 1;
					DoJumpStop = 1f;
					jumpspeed = 95f;
					// −1 blocks diving until the stick returns to neutral, so holding down through
					// the launch doesn't start a dive.
					DoDive_PressedDown = -1;
					DidDive = false;
					fallspeed = 0f;
					Do_Audio = 1;
				}
				// Any active rise, or letting go of jump, drops the charge back to 0.
				if (DoJump >= 1)
				{
					BoostedJumps_Val = 0f;
				}
				if (!MyInputManager.Input_Jump[LocalPlayer])
				{
					BoostedJumps_Val = 0f;
				}
			}
			else
			{
				_PlayerItems.BoostedJumpsRamp_Renderer.enabled = false;
			}

			// The EmitSpikes cooldown drains one unit per second and is clamped to [0, 1].
			_PlayerItems.EmitSpikes_Timer = Mathf.Clamp01(_PlayerItems.EmitSpikes_Timer - Time.deltaTime);
			// Jumps are blocked while porting, customizing, near or talking to an NPC, during the
			// saw move, and while clinging to a ceiling.
			if (!Portal.PlayerIsPorting && !Portal_Boss.PlayerIsPorting && 
				MainNetwork.DoCustomize != _Transform && !Npc.PlayerCloseToNpc && Npc.PlayerIsTalkingTo == null &&
				Do_SawMassacre <= 0f && SpiderStickToCeiling == Vector3.zero)
			{
				if (MyInputManager.Input_JumpDown[LocalPlayer] && !IsInLava && walltouch == 0)
				{
					// Without ExtraJump, counts 0 and 1 pass, so from a fresh count two presses
					// are accepted (ground plus one air jump). With ExtraJump at 2 stacks, counts
					// up to 3 pass, which allows four.
					if ((!_PlayerStats.ExtraJump && DoDoubleJump <= 1) ||
						(_PlayerStats.ExtraJump &&
						 DoDoubleJump <= 1 + _PlayerStats.AbilitiesCount["ExtraJump"]))
					{
						MyInputManager.Input_JumpDown[LocalPlayer] = false;
						DoDoubleJump++;
						DoJump = 1;
						DoJumpStop = 1f;
						// The jump speed is raised to at least 60, or 65 for the first jump, but a
						// faster ongoing rise such as a boosted jump is kept.
						if (jumpspeed <= 60f)
						{
							jumpspeed = 60f;
						}
						if (DoDoubleJump == 1 && jumpspeed <= 65f)
						{
							jumpspeed = 65f;
						}
						DoDive_PressedDown = -1;
						DidDive = false;
						fallspeed = 0f;
						Do_Audio = 1;
						// Jumps after the first queue Do_Audio 4, which plays the jump sound at
						// the higher fixed pitch of 1.23.
						if (DoDoubleJump > 1)
						{
							Do_Audio = 4;
						}
						BoostedJumps_Active = false;
						if (_PlayerStats.JumpShots || _PlayerStats.SpikyJumpShots)
						{
							// Jump shots fire only when there is no ground within 2 below, which
							// means air jumps. A tenths-of-a-second timestamp from this client
							// goes along in the RPC.
							if (!Physics.Raycast(_Transform.position, Vector3.down, out hit, 2f, 1))
							{
								_PhotonView.RPC("DoJumpShots", PhotonTargets.All, new object[]
								{
									_Transform.position,
									Mathf.RoundToInt(Time.realtimeSinceStartup * 10f)
								});
							}
						}
						// SpikyJumpShots replaces the normal spike rule: spikes go up from 0.4
						// above on every jump with no cooldown. Otherwise EmitSpikes fires only on
						// grounded jumps, from 0.9 below, with a 1 s cooldown.
						if (!_PlayerStats.SpikyJumpShots)
						{
							if (_PlayerStats.EmitSpikes && isGrounded && _PlayerItems.EmitSpikes_Timer <= 0f)
							{
								_PlayerItems.EmitSpikes_Timer = 1f;
								_PhotonView.RPC("DoEmitSpikes", PhotonTargets.All, new object[]
								{
									_Transform.position - Vector3.up * 0.9f,
									Vector3.up,
									Mathf.RoundToInt(Time.realtimeSinceStartup * 10f)
								});
							}
						}
						else
						{
							_PhotonView.RPC("DoEmitSpikes", PhotonTargets.All, new object[]
							{
								_Transform.position + Vector3.up * 0.4f,
								Vector3.up,
								Mathf.RoundToInt(Time.realtimeSinceStartup * 10f)
							});
						}
						// Jumping releases the grappling hook for everyone.
						if (Rope_Pos != Vector3.zero)
						{
							_PhotonView.RPC("DoHookRopeEnd", PhotonTargets.All, new object[0]);
						}
						// An ExplosivePooper spawns only when no Default or Lava geometry is
						// within 2.77, which in practice means jumps in open air.
						if (_PlayerStats.ExplosivePooper &&
							!Physics.CheckSphere(_Transform.position, 2.77f,
							                     LayerMask.GetMask(new string[]
							                     {
								                     "Default",
								                     "Lava"
							                     })))
						{
							PhotonNetwork.Instantiate("ExplosivePooper", _Transform.position, Quaternion.identity, 0);
						}
						if (_PlayerStats.SomersaultShots)
						{
							DoSomersaultShots();
						}
						MainNetwork.GameOverStats("Jumps", 1);
					}
				}
				// Wall jump: needs the player airborne, not already rising, and touching a wall.
				// The earlier jump block requires walltouch 0, so the two never both fire in one
				// frame.
				if (MyInputManager.Input_JumpDown[LocalPlayer] && !isGrounded && DoJump == 0 && walltouch != 0)
				{
					MyInputManager.Input_JumpDown[LocalPlayer] = false;
					DoJump = 1;
					DoJumpStop = 1f;
					jumpspeed = 60f;
					fallspeed = 0f;
					// The push is away from the wall: a left wall (−1) gives +35, a right wall
					// gives −35.
					moveDirection.x = 35f * (walltouch * -1);
					JumpIncrease = 0f;
					Do_Audio = 1;
					// The count is set to 1, so without ExtraJump one more air jump remains after
					// a wall jump.
					DoDoubleJump = 1;
					DoDive_PressedDown = -1;
					DidDive = false;
					BoostedJumps_Active = false;
					if (_PlayerStats.EmitSpikes && _PlayerItems.EmitSpikes_Timer <= 0f)
					{
						_PlayerItems.EmitSpikes_Timer = 1f;
						// Wall-jump spikes start 0.9 toward the wall and fire away from it.
						_PhotonView.RPC("DoEmitSpikes", PhotonTargets.All, new object[]
						{
							_Transform.position - Vector3.right * 0.9f * walltouch,
							Vector3.right * walltouch * -1f,
							Mathf.RoundToInt(Time.realtimeSinceStartup * 10f)
						});
					}
					if (Rope_Pos != Vector3.zero)
					{
						_PhotonView.RPC("DoHookRopeEnd", PhotonTargets.All, new object[0]);
					}
					MainNetwork.GameOverStats("Jumps", 1);
				}
			}
			// Variable jump height. DoJumpStop multiplies the upward deceleration and stays at 1
			// while jump is held. Releasing sets it just above 1, after which it grows 60 per
			// second (at 60 fps: 2, then 3, and so on), cutting the rise short. Boosted jumps
			// ignore the release.
			if (DoJumpStop > 1f && DoJump == 1)
			{
				DoJumpStop += 60f * Time.deltaTime;
			}
			else if (MyInputManager.Input_JumpUp[LocalPlayer] && DoJump == 1 && !BoostedJumps_Active)
			{
				DoJumpStop = 1f + 60f * Time.deltaTime;
			}
			if (DoJump == 1)
			{
				// The upward speed falls by 200 × DoJumpStop per second. For example, 65 with jump
				// held takes 0.325 s to reach 0, which ends the rise.
				jumpspeed -= 200f * DoJumpStop * Time.deltaTime;
				if (jumpspeed <= 0f)
				{
					jumpspeed = 0f;
					DoJump = 0;
				}
				moveDirection.y = jumpspeed;
			}
			// Steering strength: AirControl in the air, a fixed 2.5 on the ground.
			makeMovementSteady = 1f * _PlayerStats.AirControl;
			if (isGrounded)
			{
				makeMovementSteady = 2.5f;
			}
			float moveSpeed = _PlayerStats.MoveSpeed;
			// Steering right: speed moves at 140 × steering per second toward MoveSpeed × input. A
			// faster speed, for example from knockback, is slowed down to that target, and the
			// result is capped at MoveSpeed. For example, MoveSpeed 22 with input 0.5 on the
			// ground gives a target of 11, approached at 350 per second.
			if (Input_MoveDir > 0f && wallreleaseDelay == 0f && !IsInLava)
			{
				if (moveDirection.x >= moveSpeed * Input_MoveDir)
				{
					moveDirection.x -= 140f * makeMovementSteady * Time.deltaTime;
					if (moveDirection.x <= moveSpeed * Input_MoveDir)
					{
						moveDirection.x = moveSpeed * Input_MoveDir;
					}
				}
				else
				{
					moveDirection.x += 140f * makeMovementSteady * Time.deltaTime;
				}
				if (moveDirection.x >= moveSpeed)
				{
					moveDirection.x = moveSpeed;
				}
			}
			// Mirror of the right-hand case: the target is negative and the cap is −MoveSpeed.
			if (Input_MoveDir < 0f && wallreleaseDelay == 0f && !IsInLava)
			{
				if (moveDirection.x <= moveSpeed * Input_MoveDir)
				{
					moveDirection.x += 140f * makeMovementSteady * Time.deltaTime;
					if (moveDirection.x >= moveSpeed * Input_MoveDir)
					{
						moveDirection.x = moveSpeed * Input_MoveDir;
					}
				}
				else
				{
					moveDirection.x -= 140f * makeMovementSteady * Time.deltaTime;
				}
				if (moveDirection.x <= -moveSpeed)
				{
					moveDirection.x = -moveSpeed;
				}
			}
			// With no input on the ground, friction of 120 × 2.5 = 300 per second brings
			// horizontal speed to exactly 0 without overshoot.
			if (Input_MoveDir == 0f && wallreleaseDelay == 0f && isGrounded)
			{
				if (moveDirection.x > 0f)
				{
					moveDirection.x -= 120f * makeMovementSteady * Time.deltaTime;
					if (moveDirection.x <= 0f)
					{
						moveDirection.x = 0f;
					}
				}
				if (moveDirection.x < 0f)
				{
					moveDirection.x += 120f * makeMovementSteady * Time.deltaTime;
					if (moveDirection.x >= 0f)
					{
						moveDirection.x = 0f;
					}
				}
			}
			// With no input in the air, drag is a fixed 60 per second, unaffected by AirControl.
			if (Input_MoveDir == 0f && wallreleaseDelay == 0f && !isGrounded)
			{
				if (moveDirection.x > 0f)
				{
					moveDirection.x -= 60f * Time.deltaTime;
					if (moveDirection.x <= 0f)
					{
						moveDirection.x = 0f;
					}
				}
				if (moveDirection.x < 0f)
				{
					moveDirection.x += 60f * Time.deltaTime;
					if (moveDirection.x >= 0f)
					{
						moveDirection.x = 0f;
					}
				}
			}
			DoHover = false;
			// Gravity acts only while airborne, not rising and not in lava, at 50 per second.
			if (!isGrounded && DoJump == 0 && !IsInLava)
			{
				fallspeed -= 50f * Time.deltaTime;
				// HoverPack: holding jump limits the fall to 3.5 per second and sets DoHover,
				// which drives the hover-pack visuals later in Update.
				if (_PlayerStats.HoverPack && MyInputManager.Input_Jump[LocalPlayer])
				{
					DoHover = true;
					if (fallspeed <= -3.5f)
					{
						fallspeed = -3.5f;
					}
				}
				// While hanging from the rope, pushing away from the anchor (left of it while
				// holding left, or the mirror case) slows the fall to 7 per second, which produces
				// the swing.
				if (_PlayerStats.HookRope && Rope_Pos != Vector3.zero && Rope_Anim >= 1f)
				{
					if (Input_MoveDir < 0f && _Transform.position.x < Rope_Pos.x)
					{
						if (fallspeed <= -7f)
						{
							fallspeed = -7f;
						}
					}
					else if (Input_MoveDir > 0f && _Transform.position.x > Rope_Pos.x)
					{
						if (fallspeed <= -7f)
						{
							fallspeed = -7f;
						}
					}
					else if (fallspeed <= -35f)
					{
						fallspeed = -35f;
					}
				}
				// Terminal fall speed is 35; sliding on a wall limits it to 8, and a Spider
				// doesn't slide at all.
				if (fallspeed <= -35f)
				{
					fallspeed = -35f;
				}
				if (walltouch != 0)
				{
					if (fallspeed <= -8f)
					{
						fallspeed = -8f;
					}
					if (_CharacterName == "Spider")
					{
						fallspeed = 0f;
					}
				}
				moveDirection.y = fallspeed;
			}
			// DoDive_PressedDown is a small state machine: 0 means the stick is not down, 1 means
			// a fresh press down from neutral, and −1 means blocked after a jump until the stick
			// returns to neutral. Only a press starting from 0 can start a dive.
			if (MyInputManager.Input_MoveDir[LocalPlayer].y >= 0f)
			{
				DoDive_PressedDown = 0;
			}
			if (MyInputManager.Input_MoveDir[LocalPlayer].y < 0f && DoDive_PressedDown == 0)
			{
				DoDive_PressedDown = 1;
			}
			if (DoDive_PressedDown == -1)
			{
				DoDive = false;
				DidDive = false;
			}
			// DoDiveDelay counts down to 0. Bounces and hits set it to 0.5, which briefly blocks a
			// new dive.
			DoDiveDelay = Mathf.Clamp01(DoDiveDelay - Time.deltaTime);
			if (!isGrounded && !IsInLava)
			{
				if (MyInputManager.Input_MoveDir[LocalPlayer].y < 0f)
				{
					// A dive starts from a fresh down press in the air, once the delay has
					// expired, and only while fewer than three stomp bounces have been chained.
					if (!DoDive && DoDiveDelay <= 0f && DiveBounces < 3 && DoDive_PressedDown == 1)
					{
						DoDive = true;
						DidDive = true;
					}
				}
				else if (DoDive && !Physics.CapsuleCast(_Transform.position - new Vector3(0f, 0f, 30f),
				                                        _Transform.position - Vector3.up * 6.5f - new Vector3(0f, 0f, 30f),
				                                        1.1f, Vector3.forward, 35.5f,
				                                        LayerMask.GetMask(new string[]
				                                        {
					                                        "EnemyHitBox"
				                                        })))
				{
					// Letting go of down ends the dive, except when an enemy hitbox is inside the
					// 6.5-unit capsule below, so a stomp already about to land still connects. An
					// ended dive gives a downward fall speed of 30.
					DoDive = false;
					if (DidDive)
					{
						DidDive = false;
						fallspeed = -30f;
						moveDirection.y = fallspeed;
					}
				}
			}
			// Landing, porting, the portal arrival animation, the saw move and customization all
			// end a dive and reset the bounce chain.
			if (isGrounded || Portal.PlayerIsPorting || Portal_Boss.PlayerIsPorting || WentThroughPortalAnim ||
				Do_SawMassacre > 0f || MainNetwork.DoCustomize == _Transform)
			{
				DoDive = false;
				DidDive = false;
				DiveBounces = 0;
			}
			// Wall contact resets the bounce chain but doesn't cancel a dive that is already
			// running.
			if (walltouch != 0)
			{
				DidDive = false;
				DiveBounces = 0;
			}
			// A dive overrides vertical motion with a fixed downward speed of 42.5. It also drops
			// any ceiling cling and the hook rope.
			if (DoDive)
			{
				fallspeed = 0f;
				jumpspeed = 0f;
				if (SpiderStickToCeiling != Vector3.zero)
				{
					SpiderStickToCeilingDelay = Time.time;
					SpiderStickToCeiling = Vector3.zero;
				}
				moveDirection.y = -42.5f;
				if (Rope_Pos != Vector3.zero)
				{
					_PhotonView.RPC("DoHookRopeEnd", PhotonTargets.All, new object[0]);
				}
				// With an enemy within 6.5 below, half a second of invincibility is granted so the
				// enemy-contact branch, which needs Invincible at 0, doesn't trigger before the
				// stomp.
				if (Physics.CapsuleCast(_Transform.position - new Vector3(0f, 0f, 30f),
				                        _Transform.position - Vector3.up * 6.5f - new Vector3(0f, 0f, 30f), 1.1f,
				                        Vector3.forward, 35.5f,
				                        LayerMask.GetMask(new string[]
				                        {
					                        "EnemyHitBox"
				                        })))
				{
					Invincible = 0.5f;
				}
				// A stomp lands when a 1.1-radius sphere 0.5 below the player, swept along z,
				// meets an enemy hitbox.
				if (Physics.SphereCast(_Transform.position - Vector3.up * 0.5f - new Vector3(0f, 0f, 30f), 1.1f,
				                       Vector3.forward, out hit, 35.5f,
				                       LayerMask.GetMask(new string[]
				                       {
					                       "EnemyHitBox"
				                       })))
				{
					ChallengesManager.SetStompChallenge();
					DiveBounces++;
					DoDive = false;
					DoJump = 1;
					DoJumpStop = 1f;
					// Chained bounces rise 50, 55, then 60. After the third, DiveBounces 3 blocks
					// new dives until ground or a wall resets the chain.
					jumpspeed = 50f + 5f * (DiveBounces - 1);
					Invincible = 0.2f;
					DoDiveDelay = 0.5f;
					DidDive = false;
					DoDoubleJump = 0;
					// Stomp damage is applied directly by the owner, since this branch only runs
					// on the owning copy.
					Transform stompedEnemy = hit.collider.transform.GetComponent<HitBox>().Enemy;
					EnemyVars stompedEnemyVars = stompedEnemy.GetComponent<EnemyVars>();
					stompedEnemyVars.DealDamage(_PlayerStats.Damage * 1f);
					stompedEnemyVars.DoHitEffect();
					// The hit-effect scale is 1.0 and 1.1 for the first two bounces, and 1.4 on
					// the third.
					float hitEffectScale = 1f + 0.1f * (DiveBounces - 1);
					if (DiveBounces == 3)
					{
						hitEffectScale = 1.4f;
					}
					_PhotonView.RPC("DiveHitEffect", PhotonTargets.All, new object[]
					{
						hit.point,
						hitEffectScale
					});
					if (_PlayerStats.BlastingBoots)
					{
						List<string> explodeParams = new List<string>();
						explodeParams.Add("Size:7");
						explodeParams.Add("Dmg:5");
						// Explosion settings are passed as "Key:value" strings. The colour uses
						// the invariant culture so the decimal point is the same on every client's
						// locale.
						explodeParams.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", _HSV_Value));
						MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, new object[]
						{
							_PhotonView.viewID,
							_Transform.position - Vector3.up * 3f,
							explodeParams.ToArray()
						});
					}
					if (_PlayerStats.SplashStomps || _PlayerStats.ExplosiveSplashes)
					{
						_PhotonView.RPC("DoSplashStomps", PhotonTargets.All, new object[]
						{
							_Transform.position,
							Mathf.RoundToInt(Time.realtimeSinceStartup * 100f)
						});
					}
					if (_PlayerStats.SafetyDuck)
					{
						_PhotonView.RPC("DoSafetyDuck", PhotonTargets.All, new object[]
						{
							_Transform.position
						});
					}
					if (_PlayerStats.MissileBoots)
					{
						// The integer form of Random.Range excludes its upper bound, so two or
						// three missiles spawn.
						for (int i = Random.Range(2, 4); i > 0; i--)
						{
							List<object> missileParams = new List<object>();
							missileParams.Add("Color:" + Mathf.Repeat(_HSV_Value + 0.3435f, 1f));
							missileParams.Add("PlayerID:" + _PhotonView.viewID);
							if (_PlayerStats.MissileMadness)
							{
								missileParams.Add("MissileMadness");
							}
							PhotonNetwork.Instantiate("MissileBoots", _Animation_Transform.position + Vector3.up,
							                          Quaternion.Euler(0f, 0f, 90f + Random.Range(-20f, 20f)), 0,
							                          missileParams.ToArray());
						}
					}
				}
			}
			// While DashVal is positive, the dash replaces all motion and decays 4.5 per second.
			// Speed is DashDir × DashVal clamped to [0.25, 1] × 120, so from 1 it runs for about
			// 0.22 s, falling from 120 to a floor of 30. Invincibility follows DashVal + 0.3.
			if (DashVal > 0f)
			{
				jumpspeed = 0f;
				fallspeed = 0f;
				DoDive = false;
				DashVal -= 4.5f * Time.deltaTime;
				if (DashVal <= 0f)
				{
					DashVal = 0f;
				}
				Invincible = DashVal + 0.3f;
				moveDirection = DashDir * Mathf.Clamp(DashVal, 0.25f, 1f) * 120f;
			}
			else if (DashVal > -1f)
			{
				// After a dash, DashVal keeps falling at 0.75 per second until it rests at −1.
				DashVal -= 0.75f * Time.deltaTime;
				if (DashVal <= -1f)
				{
					DashVal = -1f;
				}
			}
			// With no ceiling directly above, rays one unit up check for walls within 1 at head
			// height and nudge the player 1 unit per second away from any wall it is moving into
			// or standing still against.
			if (!Physics.Raycast(_Transform.position, Vector3.up, out hit, 1.1f, 1))
			{
				if (Physics.Raycast(_Transform.position + Vector3.up, Vector3.left, out hit, 1f, 1) &&
				    moveDirection.x <= 0f)
				{
					moveDirection.x = 1f;
				}
				if (Physics.Raycast(_Transform.position + Vector3.up, Vector3.right, out hit, 1f, 1) &&
				    moveDirection.x >= 0f)
				{
					moveDirection.x = -1f;
				}
			}
			// The saw move takes over the velocity entirely for as long as it runs.
			if (Do_SawMassacre > 0f)
			{
				moveDirection = SawMassacreDirLerp;
			}
			// DoSlow decays at one per second and scales movement by 1 − 0.5 × DoSlow, so DoSlow 1
			// halves the speed.
			DoSlow = Mathf.Clamp01(DoSlow - Time.deltaTime);
			if (_CharacterName == "Spider" && SpiderStickToCeiling != Vector3.zero)
			{
				// A clinging Spider is pinned to its anchor with zero velocity and no jump state.
				// Horizontal input of 0.5 or more releases it and starts the 0.2 s re-grab delay.
				_Transform.position = SpiderStickToCeiling;
				moveDirection = Vector3.zero;
				DoJump = 0;
				DoDoubleJump = 0;
				if (Input_MoveDir <= -0.5f || Input_MoveDir >= 0.5f)
				{
					if (SpiderStickToCeiling != Vector3.zero)
					{
						SpiderStickToCeilingDelay = Time.time;
						SpiderStickToCeiling = Vector3.zero;
					}
				}
			}
			SpiderStickToCeilingAnim = false;
			if (_CharacterName == "Spider" && SpiderStickToCeiling != Vector3.zero)
			{
				SpiderStickToCeilingAnim = true;
			}
			// Every speed above is in units per second; the single Move call here applies them,
			// scaled by deltaTime.
			_CharacterController.Move((moveDirection - moveDirection * 0.5f * DoSlow) * Time.deltaTime);
			// Horizontal position is clamped to the level bounds plus an 80-unit margin on each
			// side, and z is forced back to ZPos.
			if (_Transform.position.x <= Current_LevelSettings.LevelBounds.center.x -
				Current_LevelSettings.LevelBounds.extents.x - 80f)
			{
				_Transform.position = new Vector3(Current_LevelSettings.LevelBounds.center.x -
				                                  Current_LevelSettings.LevelBounds.extents.x - 80f, _Transform.position.y,
				                                  ZPos);
			}
			if (_Transform.position.x >= Current_LevelSettings.LevelBounds.center.x +
				Current_LevelSettings.LevelBounds.extents.x + 80f)
			{
				_Transform.position = new Vector3(Current_LevelSettings.LevelBounds.center.x +
				                                  Current_LevelSettings.LevelBounds.extents.x + 80f, _Transform.position.y,
				                                  ZPos);
			}
			_Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, ZPos);
			// While sinking in lava, the player is pinned to a point falling 0.6 per second. When
			// IsInLava_Timer runs out, the player is teleported back to LastStablePos for all
			// clients, takes damage, and a locally spawned portal effect tinted with the player
			// colour marks the spot.
			if (IsInLava)
			{
				IsInLava_Pos += Vector3.down * 0.6f * Time.deltaTime;
				_Transform.position = IsInLava_Pos;
				IsInLava_Timer -= Time.deltaTime;
				if (IsInLava_Timer <= 0f)
				{
					IsInLava = false;
					Hit = 2f;
					Invincible = 3f;
					_PhotonView.RPC("DoTeleportTo", PhotonTargets.All, new object[]
					{
						LastStablePos
					});
					TakeDmg();
					Do_Audio = 3;
					GameObject spawnEffect = (GameObject)Instantiate(Resources.Load("Portal_SpawnEffect"), LastStablePos,
					                                                Quaternion.identity);
					spawnEffect.GetComponent<Renderer>().material.color = _Color;
				}
			}

			// Tunnelling guard: a ray from the last position (shifted 2 units back on z) to the
			// new one looks for Default geometry. If any lies between, the move is undone by
			// restoring LastPos.
			if (!IsInLava && Physics.Raycast(
				LastPos - Vector3.forward * 2f, _Transform.position - (LastPos - Vector3.forward * 2f),
				out hit, Vector3.Distance(
					_Transform.position, LastPos - Vector3.forward * 2f), LayerMask.GetMask(new string[]
				{
					"Default"
				})))
			{
				_Transform.position = LastPos;
			}
			LastPos = _Transform.position;
			// Glitch zones apply in "HSVLevelGlitch" levels or in rooms with the "GlitchesOnly"
			// property. The capsule spans from 30 behind to 10 in front on z.
			if (Current_LevelSettings.Glitch == "HSVLevelGlitch" ||
				PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly"))
			{
				if (Physics.CheckCapsule(_Transform.position - Vector3.forward * 30f,
				                         _Transform.position + Vector3.forward * 10f, 1.3f,
				                         LayerMask.GetMask(new string[]
				                         {
					                         "GlitchHSV"
				                         })) && Invincible <= 0f)
				{
					// The exposure meter fills 0.5 per second, so 2 s inside a zone without
					// invincibility causes a hit. Outside a zone it drains 1.5 per second, clamped
					// to [0, 1]. The same meter drives the glitch particles and sound later in
					// Update.
					GlitchHSVTimer += 0.5f * Time.deltaTime;
					if (GlitchHSVTimer >= 1f)
					{
						GlitchHSVTimer = 0f;
						Hit = 2f;
						Invincible = 3f;
						TakeDmg();
						DoMoneyOnHit();
						Do_Audio = 3;
						DoJump = 1;
						DoJumpStop = 1f;
						jumpspeed = 50f;
						fallspeed = 0f;
						// A glitch hit always knocks the player to the right, by a random 0 to 40.
						moveDirection.x = 20f * Random.Range(0f, 2f);
						JumpIncrease = 0f;
					}
				}
				else
				{
					GlitchHSVTimer = Mathf.Clamp01(GlitchHSVTimer - 1.5f * Time.deltaTime);
				}
			}
			else
			{
				GlitchHSVTimer = 0f;
			}

			if (_CharacterName == "Nibble")
			{
				// Nibble's body parts turn 90° while beside a wall.
				Nibble_BodypartsFolder.localEulerAngles = new Vector3(0f, 0f, 0f);
				if (walltouch_forAnim != 0)
				{
					Nibble_BodypartsFolder.localEulerAngles = new Vector3(0f, 0f, 90f);
				}
			}

			// AnimState codes: 1 run, 2 idle, 11 rising, 12 falling, 21 and 22 left and right
			// wall, −10 boss portal. Later assignments override earlier ones, and only the owner
			// computes the value; the playback section runs on every copy and reads the field as
			// it stands.
			if (isGrounded && Input_MoveDir != 0f)
			{
				AnimState = 1;
			}
			if (isGrounded)
			{
				if (Input_MoveDir == 0f || walltouch_forAnim != 0)
				{
					AnimState = 2;
				}
			}
			if (!isGrounded)
			{
				if (DoJump != 0 && walltouch == 0)
				{
					AnimState = 11;
				}
				if (DoJump == 0 && walltouch == 0)
				{
					AnimState = 12;
				}
				if (walltouch == -1)
				{
					AnimState = 21;
				}
				if (walltouch == 1)
				{
					AnimState = 22;
				}
			}
			if (Portal_Boss.PlayerIsPorting)
			{
				AnimState = -10;
			}
		}
		if (!_PhotonView.isMine)
		{
			// On non-master clients, the shared static porting flag follows the master player's
			// flag, except in free roam.
			if (!MainNetwork.FreeRoam && !PhotonNetwork.isMasterClient && _PhotonView.owner.IsMasterClient)
			{
				Portal.PlayerIsPorting = Remote_PlayerIsPorting;
			}
			// Platform riding for remote copies: the PhotonView is looked up only when the
			// platform ID changes, its Cube transform is cached, and each frame the player is
			// placed at the cube plus the stored x/y offset.
			if (IsStandingOnPlatform_ID != -1)
			{
				if (IsStandingOnPlatform_oldID != IsStandingOnPlatform_ID)
				{
					IsStandingOnPlatform_oldID = IsStandingOnPlatform_ID;
					IsStandingOnPlatform_Transform = PhotonView.Find(IsStandingOnPlatform_ID).transform.GetComponent<Platform>().Cube;
				}
				if (IsStandingOnPlatform_Transform != null)
				{
					_Transform.position = IsStandingOnPlatform_Transform.position + new Vector3(IsStandingOnPlatform_RelPos.x, IsStandingOnPlatform_RelPos.y, 0f);
				}
			}
		}
		// Revival: health above zero on a dead player clears the flag and records the stat. The
		// owner is teleported back to LastStablePos if still parked in the far-off death position
		// (y below −9000).
		if (_PlayerStats.Health > 0)
		{
			if (isDead)
			{
				isDead = false;
				MainNetwork.GameOverStats("TimesRevived", 1);
				if (_PhotonView.isMine)
				{
					if (_Transform.position.y < -9000f)
					{
						_PhotonView.RPC("DoTeleportTo", PhotonTargets.All, new object[]
						{
							LastStablePos
						});
					}
				}
			}
			// GhostPlayer is only assigned in the owner's death branch, so only the owner destroys
			// the networked ghost.
			if (GhostPlayer != null)
			{
				PhotonNetwork.Destroy(GhostPlayer.gameObject);
			}
		}
		// The death transition runs once, when health reaches zero. The owner sends the death
		// effect to everyone and holds the hit flash at 1.5.
		if (!isDead && _PlayerStats.Health <= 0)
		{
			isDead = true;
			if (_PhotonView.isMine)
			{
				_PhotonView.RPC("DoDeathEffect", PhotonTargets.All, new object[]
				{
					_Transform.position
				});
				Hit = 1.5f;
				// Level settings are looked up by z rounded to the nearest 100 (for example, z 237
				// uses key 200). A ghost is spawned only if that section still has enemies.
				if (((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100]).EnemyCount > 0)
				{
					GameObject ghost = PhotonNetwork.Instantiate("PlayerGhost", _Transform.position, Quaternion.identity, 0, new object[]
					{
						_HSV_Value,
						name,
						LocalPlayer,
						_PhotonView.viewID
					});
					GhostPlayer = ghost.transform;
				}
				ChallengesManager.SetDie50TimesChallenge();
			}
		}
		if (isDead)
		{
			// Dead players are parked at −10000, −10000 every frame, keeping their z.
			_Transform.position = new Vector3(-10000f, -10000f, _Transform.position.z);
		}
		// Targeting runs on every copy. The search radius is 12.5, doubled to 25 while a damage
		// boost is active.
		float attackRange = 12.5f;
		if (DoDmgBoost > 0f)
		{
			attackRange *= 2f;
		}

		Collider[] enemiesInRange = Physics.OverlapSphere(_Transform.position, attackRange, LayerMask.GetMask(new string[]
		{
			"EnemyHitBox"
		}));
		ToAttack = null;
		// Hitboxes hidden behind Default geometry are nulled out rather than removed, so the same
		// array can be reused later for the Multithreading missiles.
		for (int i = 0; i < enemiesInRange.Length; i++)
		{
			if (Physics.Raycast(_Transform.position, enemiesInRange[i].transform.position - _Transform.position,
			                    out hit, Vector3.Distance(_Transform.position, enemiesInRange[i].transform.position), 1))
			{
				enemiesInRange[i] = null;
			}
		}
		// The nearest visible hitbox wins, measured by 2D distance (z dropped) to the closest
		// point of its bounds rather than its centre. The first hit seeds ToAttack, and only a
		// strictly closer one replaces it.
		float closestDistance = 9999f;

		for (int j = 0; j < enemiesInRange.Length; j++)
		{
			if (enemiesInRange[j] != null)
			{
				if (ToAttack == null)
				{
					ToAttack = enemiesInRange[j].transform;
					closestDistance = Vector2.Distance(_Transform.position, enemiesInRange[j].bounds.ClosestPoint(_Transform.position));
				}
				if (Vector2.Distance(_Transform.position, enemiesInRange[j].bounds.ClosestPoint(_Transform.position)) < closestDistance)
				{
					ToAttack = enemiesInRange[j].transform;
					closestDistance = Vector2.Distance(_Transform.position, enemiesInRange[j].bounds.ClosestPoint(_Transform.position));
				}
			}
		}
		// The damage boost counts down and is clamped to [0, 99].
		DoDmgBoost = Mathf.Clamp(DoDmgBoost - Time.deltaTime, 0f, 99f);
		AttackTimer -= Time.deltaTime;
		if (AttackTimer <= 0f && ToAttack != null)
		{
			// Shot interval is 0.3 / FireRate, times 0.6 while boosted; for example, FireRate 1.5
			// gives 0.2 s, or 0.12 s boosted. Each copy fires its own local missiles, and isMine
			// tells the missile which copy it belongs to.
			AttackTimer = 0.3f / _PlayerStats.FireRate;
			if (DoDmgBoost > 0f)
			{
				AttackTimer *= 0.6f;
			}
			// The body pops to 1.4 scale on each shot; the squeeze and relax code at the end of
			// Update eases it back.
			_Animation_Pivot.localScale = Vector3.one * 1.4f;
			MainNetwork.GameOverStats("ShotsFired", 1);
			GameObject missileObject = (GameObject)Instantiate(Resources.Load("Missile"), _Transform.position,
			                                                 Quaternion.identity);
			Missile missile = missileObject.GetComponent<Missile>();
			missile.PlayerID = _PhotonView.viewID;
			missile.isMine = _PhotonView.isMine;
			missile._Color = _Color;
			missile.TargetDir = ToAttack.position - _Transform.position;
			missile.DefaultSize = new Vector3(0.65f, 0.65f, 1f) * 2f;
			missile.ShotSpeed = _PlayerStats.ShotSpeed;
			missile.Damage = _PlayerStats.Damage;
			missile._HSV_Value = _HSV_Value;
			missile.Gravity = 10f;
			missile.GravitySpeed = -40f;
			missile.Range = 30f;
			missile._LevelSettings = Current_LevelSettings;
			missile._Player = _Transform;
			missile._PlayerScript = this;
			if (_PlayerStats.ElectricGun && _PhotonView.isMine && Random.value <= 0.15f)
			{
				// ElectricGun has a 15% chance per shot and only the owner rolls it. 57.29578
				// converts the atan2 result from radians to degrees.
				_PhotonView.RPC("DoElectricGun", PhotonTargets.All, new object[]
				{
					_Transform.position,
					Mathf.Atan2(ToAttack.position.y - _Transform.position.y, ToAttack.position.x - _Transform.position.x) *
					57.29578f, Random.Range(0, 99999)
				});
			}
			// Size and colour modifiers apply in this order, and later ones can override earlier
			// ones. For example, the default size (1.3, 1.3, 2) becomes (2.34, 2.34, 3.6) with
			// DemonicScepter.
			if (_PlayerStats.DemonicScepter)
			{
				missile._Color = _Color * 0.5f;
				missile.DefaultSize *= 1.8f;
			}
			// HeavyHammer counts only when standing still on ground, using the same box as the
			// ground probe: size ×1.7 and damage ×1.35.
			if (_PlayerStats.HeavyHammer && Input_MoveDir == 0f && Physics.CheckBox(_Transform.position - new Vector3(0f, 0.5f, 0f), new Vector3(0.98f, 0.52f, 0.2f), Quaternion.identity, 1))
			{
				missile.DefaultSize *= 1.7f;
				missile.Damage *= 1.35f;
			}
			if (_PlayerStats.Furious)
			{
				missile.DefaultSize += Vector3.one * 0.15f * FuriousStacks;
			}
			if (_PlayerStats.ToughCoins && ToughCoinsStacks > 0)
			{
				missile.DefaultSize += Vector3.one * 0.2f * ToughCoinsStacks;
			}
			if (_PlayerStats.SpikedPendant)
			{
				missile._Color = Color.Lerp(Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.15f, 1f), 1f, 1f), Color.white,
				                               0.1f);
			}
			if (_PlayerStats.CritRing && CritRing_Timer > 0f)
			{
				missile._Color = Color.Lerp(missile._Color, Color.white, CritRing_FireRateScale * 0.5f);
			}
			if (_PlayerStats.StakeLauncher)
			{
				// StakeLauncher sets an absolute size, replacing every earlier size change;
				// BigShots after it still multiplies that size by 2.5.
				missile.DefaultSize = new Vector3(2.1f, 0.5f, 1f);
			}
			if (_PlayerStats.BigShots)
			{
				missile.DefaultSize *= 2.5f;
			}
			if (_PlayerStats.MoneyPower)
			{
				missile.MoneyPower = true;
				// MoneyPower strength is coins / 100 clamped to [0, 1]; for example, 40 coins
				// gives 0.4.
				missile.MoneyPower_Amount = Mathf.Clamp01(_PlayerStats.Coins / 100f);
			}
			if (DoDmgBoost > 0f)
			{
				missile._Color = Color.Lerp(missile._Color, Color.white - missile._Color, 0.8f);
			}
			if (DoDmgBoost > 0f)
			{
				// The boosted aim adds the normalized target direction to a copy rotated by a
				// random ±20°, giving a spread of about half that angle and a vector up to 2 long.
				missile.TargetDir = missile.TargetDir.normalized + Quaternion.Euler(0f, 0f, Random.Range(-20f, 20f)) * missile.TargetDir.normalized;
			}
			if (DoDmgBoost > 0f)
			{
				missile.ShotSpeed = _PlayerStats.ShotSpeed * 2f;
			}
			if (DoDmgBoost > 0f)
			{
				missile.Range = 60f;
			}
			// A shot crits on the CritChance percentage roll, or always while DeterminedShots
			// charges remain, each crit using one charge. A crit multiplies damage by 2 with
			// InfinitySword, otherwise by 1.5.
			if (Random.value <= _PlayerStats.CritChance / 100f || DoDeterminedShots > 0)
			{
				if (_PlayerStats.InfinitySword)
				{
					missile.Damage *= 2f;
				}
				else
				{
					missile.Damage *= 1.5f;
				}
				missile.DoCrit = true;
				if (DoDeterminedShots > 0)
				{
					DoDeterminedShots--;
				}
			}
			// Effect flags are copied straight from the stats; RainbowShots below may add one
			// more.
			missile.PiercingShots = _PlayerStats.PiercingShots;
			missile.SplitShots = _PlayerStats.SplitShots;
			missile.ShortRangePowerShots = _PlayerStats.ShortRangePowerShots;
			missile.ShieldedShots = _PlayerStats.ShieldedShots;
			missile.StakeLauncher = _PlayerStats.StakeLauncher;
			missile.FastShots = _PlayerStats.FastShots;
			missile.PlopShots = _PlayerStats.PlopShots;
			missile.ExplodingShots = _PlayerStats.ExplodingShots;
			missile.ElectricShots = _PlayerStats.ElectricShots;
			missile.PoisonShots = _PlayerStats.PoisonShots;
			missile.CritRing = _PlayerStats.CritRing;
			// RainbowShots: 80% of shots get a random hue and one bonus effect. Each of the seven
			// effects covers one seventh (0.142857) of the roll; for example, a roll of 0.5 lands
			// in the fourth band, ShieldedShots. The short-range bonus also doubles shot speed.
			if (_PlayerStats.RainbowShots && Random.value < 0.8f)
			{
				missile._Color = Color.HSVToRGB(Random.value, 1f, 1f);
				float rainbowRoll = Random.value;
				float rainbowStep = 0.14285715f;
				if (rainbowRoll <= rainbowStep * 1f)
				{
					missile.PiercingShots = true;
				}
				else if (rainbowRoll <= rainbowStep * 2f)
				{
					missile.SplitShots = true;
				}
				else if (rainbowRoll <= rainbowStep * 3f)
				{
					missile.ShortRangePowerShots = true;
					missile.ShotSpeed *= 2f;
				}
				else if (rainbowRoll <= rainbowStep * 4f)
				{
					missile.ShieldedShots = true;
				}
				else if (rainbowRoll <= rainbowStep * 5f)
				{
					missile.PlopShots = true;
				}
				else if (rainbowRoll <= rainbowStep * 6f)
				{
					missile.ExplodingShots = true;
				}
				else if (rainbowRoll <= rainbowStep * 7f)
				{
					missile.HomingShots = true;
				}
			}
			// Homing missiles lock onto the current target after a random 0.1 to 0.4 s delay.
			if (_PlayerStats.HomingShots || _PlayerStats.HomingShots)
			{
				missile.HomingShots = true;
				missile.Target = ToAttack;
				missile.HomingShots_Delayed = Random.Range(0.1f, 0.4f);
			}
			// BuffedShots triggers with a 20% chance per stack (three stacks give 60%, five or
			// more always trigger): size ×1.2 on x and ×1.6 on y, damage ×1.2, and an inverted
			// tint.
			if (_PlayerStats.BuffedShots && Random.value <= 0.2f * _PlayerStats.AbilitiesCount["BuffedShots"])
			{
				missile.DefaultSize.x = missile.DefaultSize.x * 1.2f;
				missile.DefaultSize.y = missile.DefaultSize.y * 1.6f;
				missile.Damage = missile.Damage * 1.2f;
				missile._Color = Color.Lerp(missile._Color, Color.white - missile._Color, 0.8f);
			}
			// Multithreading adds one missile per other visible enemy. Enemies can own several
			// hitboxes, so the set dedupes by HitBox.Enemy and the main target's enemy is entered
			// first.
			if (_PlayerStats.Multithreading)
			{
				HashSet<Transform> targetedEnemies = new HashSet<Transform>();
				targetedEnemies.Add(ToAttack.GetComponent<HitBox>().Enemy);
				for (int k = 0; k < enemiesInRange.Length; k++)
				{
					if (enemiesInRange[k] != null && ToAttack != enemiesInRange[k] &&
					    !targetedEnemies.Contains(enemiesInRange[k].transform.GetComponent<HitBox>().Enemy))
					{
						targetedEnemies.Add(enemiesInRange[k].transform.GetComponent<HitBox>().Enemy);
						// Cloning the finished main missile copies all of its settings; only the
						// direction, delay, size (×0.65), brightness (×2) and damage (×0.5) are
						// then changed.
						GameObject threadMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
						Missile threadMissile = threadMissileObject.GetComponent<Missile>();
						threadMissile.TargetDir = enemiesInRange[k].transform.position - _Transform.position;
						threadMissile.TargetDir.z = 0f;
						threadMissile.HomingShots_Delayed = Random.Range(0.2f, 0.5f);
						threadMissile.DefaultSize = threadMissile.DefaultSize * 0.65f;
						threadMissile._Color = threadMissile._Color * 2f;
						threadMissile.Damage = threadMissile.Damage * 0.5f;
					}
				}
			}
			// TripleShots adds two clones aimed 20° to each side, flattened to the xy plane; the
			// stat counts them as two extra shots.
			if (_PlayerStats.TripleShots)
			{
				GameObject leftMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
				Missile leftMissile = leftMissileObject.GetComponent<Missile>();
				leftMissile.TargetDir = ToAttack.position - _Transform.position;
				leftMissile.TargetDir.z = 0f;
				leftMissile.TargetDir = Quaternion.Euler(0f, 0f, -20f) * leftMissile.TargetDir.normalized;
				leftMissile.HomingShots_Delayed = Random.Range(0.2f, 0.5f);
				GameObject rightMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
				Missile rightMissile = rightMissileObject.GetComponent<Missile>();
				rightMissile.TargetDir = ToAttack.position - _Transform.position;
				rightMissile.TargetDir.z = 0f;
				rightMissile.TargetDir = Quaternion.Euler(0f, 0f, 20f) * rightMissile.TargetDir.normalized;
				rightMissile.HomingShots_Delayed = Random.Range(0.2f, 0.5f);
				MainNetwork.GameOverStats("ShotsFired", 2);
			}
			if (_PlayerStats.DoubleShots)
			{
				GameObject doubleMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
				Missile doubleMissile = doubleMissileObject.GetComponent<Missile>();
				doubleMissile.HomingShots_Delayed = Random.Range(0.2f, 0.5f);
				// DoubleShots moves the clone and the original one unit apart at right angles to
				// the aim, so the two fly side by side.
				doubleMissileObject.transform.position += Quaternion.Euler(0f, 0f, 90f) * (ToAttack.position - _Transform.position).normalized;
				missileObject.transform.position += Quaternion.Euler(0f, 0f, -90f) * (ToAttack.position - _Transform.position).normalized;
				MainNetwork.GameOverStats("ShotsFired", 1);
			}
			// ExtraShot chance is 0.15 + stacks / 6 × 0.85: one stack gives about 0.29, six give
			// 1. The clone turns 11° in a direction chosen by the sign of the aim's x.
			if (_PlayerStats.ExtraShot && Random.value <= 0.15f + _PlayerStats.AbilitiesCount["ExtraShot"] / 6f * 0.85f)
			{
				GameObject extraMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
				Missile extraMissile = extraMissileObject.GetComponent<Missile>();
				extraMissile._Color = extraMissile._Color * 1.5f;
				extraMissile.ShotSpeed = extraMissile.ShotSpeed * 1.1f;
				extraMissile.HomingShots_Delayed = Random.Range(0.2f, 0.5f);
				if (extraMissile.TargetDir.x > 0f)
				{
					extraMissile.TargetDir = Quaternion.Euler(0f, 0f, 11f) * extraMissile.TargetDir;
				}
				else
				{
					extraMissile.TargetDir = Quaternion.Euler(0f, 0f, -11f) * extraMissile.TargetDir;
				}
			}
			if (_PlayerStats.RandomShots)
			{
				// Unity's global random generator is reseeded from the rounded x + y, so any copy
				// firing from the same rounded position computes the same random direction. It is
				// then reseeded from the clock so later random calls don't repeat.
				Random.InitState(Mathf.RoundToInt(_Transform.position.x + _Transform.position.y));
				GameObject randomMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
				randomMissileObject.GetComponent<Missile>().TargetDir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f),
				                                                            0f).normalized;
				Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10f));
				randomMissileObject.GetComponent<Missile>().HomingShots_Delayed = Random.Range(0.2f, 0.5f);
				MainNetwork.GameOverStats("ShotsFired", 1);
			}
			if (_PlayerStats.SwirlShots)
			{
				GameObject swirlMissileObject = Instantiate(missileObject, _Transform.position, Quaternion.identity);
				Missile swirlMissile = swirlMissileObject.GetComponent<Missile>();
				// The swirl shot's direction comes from the same NetworkTime01(0.20123f) value
				// that turns the swirl indicator later in Update, so the shot follows the visible
				// marker. The shot deals 0.75 damage, with 0.7 brightness and 0.75 size.
				swirlMissileObject.GetComponent<Missile>().TargetDir = Quaternion.Euler(0f, 0f, 360f * MyFunctions.MyFunctions.NetworkTime01(0.20123f)) * Vector3.up;
				swirlMissileObject.GetComponent<Missile>().Damage = swirlMissileObject.GetComponent<Missile>().Damage * 0.75f;
				swirlMissileObject.GetComponent<Missile>().HomingShots_Delayed = Random.Range(0.2f, 0.5f);
				swirlMissile._Color = swirlMissile._Color * 0.7f;
				swirlMissile.DefaultSize = swirlMissile.DefaultSize * 0.75f;
			}
		}
		// FireFeet adds at most one fire patch per integer x column. A patch spawns only when
		// Default ground lies within 1.03 below and a short ray along z finds no FireFeet object
		// already in that column.
		if (_PlayerStats.FireFeet && Physics.Raycast(_Transform.position, Vector3.down, out hit, 1.03f,
		                                             LayerMask.GetMask(new string[]
		                                             {
			                                             "Default"
		                                             })) &&
		    !Physics.Raycast(new Vector3(Mathf.Round(_Transform.position.x), hit.point.y + 0.5f, _Transform.position.z),
		                     Vector3.forward, out hit, 2.1f,
		                     LayerMask.GetMask(new string[]
		                     {
			                     "FireFeet"
		                     })))
		{
			GameObject fireFeetObject = (GameObject)Instantiate(Resources.Load("FireFeet"), new Vector3(Mathf.Round(_Transform.position.x), hit.point.y - 0.3f, _Transform.position.z), Quaternion.identity);
			ParticleSystem.EmissionModule emission = fireFeetObject.GetComponent<FireFeet>()._ParticleSystem.emission;
			emission.rateOverTime = Random.Range(0.5f, 2f) * 1.5f;
			ParticleSystem.MainModule main = fireFeetObject.GetComponent<FireFeet>()._ParticleSystem.main;
			main.gravityModifier = Random.Range(-0.8f, -1.2f);
			// Each stack past the first shifts the fire hue by 0.15, capped at five extra stacks;
			// one stack gives hue 0 and three give 0.3. Damage is 1 plus the same extra-stack
			// count, so 1 to 6.
			float fireHue = Mathf.Repeat(1f + 0.15f * Mathf.Clamp(_PlayerStats.AbilitiesCount["FireFeet"] - 1, 0, 5), 1f);
			main.startColor = new ParticleSystem.MinMaxGradient(Color.HSVToRGB(fireHue, 1f, 1f),
			                                                    Color.HSVToRGB(Mathf.Repeat(fireHue + 0.1f, 1f), 1f, 1f));
			fireFeetObject.GetComponent<FireFeet>()._ParticleSystem.Play();
			fireFeetObject.GetComponent<FireFeet>().Dmg = 1f + 1f * Mathf.Clamp(_PlayerStats.AbilitiesCount["FireFeet"] - 1, 0, 5);
		}
		// Drones are created once while the stat is held and destroyed when it is lost. Drone1's
		// offset works out to (3, 3, 0): up rotated −90° times 3 gives (3, 0, 0), y × 0.6 leaves
		// 0, then 3 is added to y.
		if (_PlayerStats.Drone_001)
		{
			if (_PlayerItems.Drone1 == null)
			{
				_PlayerItems.Drone1 = (GameObject)Instantiate(Resources.Load("Drone1"), _Transform.position, Quaternion.identity);
				_PlayerItems.Drone1.GetComponent<Drone1>().ToFollow = _Transform;
				_PlayerItems.Drone1.GetComponent<Drone1>().isMine = _PhotonView.isMine;
				_PlayerItems.Drone1.GetComponent<Drone1>()._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.4f, 1f), 1f, 1f);
				_PlayerItems.Drone1.GetComponent<Drone1>().RelPos = Quaternion.Euler(0f, 0f, -90f) * Vector3.up * 3f;
				_PlayerItems.Drone1.GetComponent<Drone1>().RelPos.y *= 0.6f;
				_PlayerItems.Drone1.GetComponent<Drone1>().RelPos += new Vector3(0f, 3f, 0f);
				_PlayerItems.Drone1.GetComponent<Drone1>().speed = 1f;
			}
		}
		else if (_PlayerItems.Drone1 != null)
		{
			Destroy(_PlayerItems.Drone1);
		}
		if (_PlayerStats.Drone_113)
		{
			if (_PlayerItems.Drone2 == null)
			{
				_PlayerItems.Drone2 = (GameObject)Instantiate(Resources.Load("Drone2"), _Transform.position, Quaternion.identity);
				_PlayerItems.Drone2.GetComponent<Drone2>().ToFollow = _Transform;
				_PlayerItems.Drone2.GetComponent<Drone2>().isMine = _PhotonView.isMine;
				_PlayerItems.Drone2.GetComponent<Drone2>()._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value - 0.223f, 1f), 1f, 1f);
				// Drone2's offset is the mirror image, (−3, 3, 0).
				_PlayerItems.Drone2.GetComponent<Drone2>().RelPos = Quaternion.Euler(0f, 0f, 90f) * Vector3.up * 3f;
				_PlayerItems.Drone2.GetComponent<Drone2>().RelPos.y *= 0.6f;
				_PlayerItems.Drone2.GetComponent<Drone2>().RelPos += new Vector3(0f, 3f, 0f);
				_PlayerItems.Drone2.GetComponent<Drone2>().speed = 0.8f;
			}
		}
		else if (_PlayerItems.Drone2 != null)
		{
			Destroy(_PlayerItems.Drone2);
		}
		if (_PlayerStats.Drone_303)
		{
			if (_PlayerItems.Drone3 == null)
			{
				_PlayerItems.Drone3 = (GameObject)Instantiate(Resources.Load("Drone3"), _Transform.position, Quaternion.identity);
				_PlayerItems.Drone3.GetComponent<Drone3>().ToFollow = _Transform;
				_PlayerItems.Drone3.GetComponent<Drone3>().isMine = _PhotonView.isMine;
				_PlayerItems.Drone3.GetComponent<Drone3>()._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value - 0.44f, 1f), 1f, 1f);
				// Drone3 sits straight above: up × 3 becomes y 1.8 after × 0.6, plus 3 gives (0,
				// 4.8, 0).
				_PlayerItems.Drone3.GetComponent<Drone3>().RelPos = Quaternion.Euler(0f, 0f, 0f) * Vector3.up * 3f;
				_PlayerItems.Drone3.GetComponent<Drone3>().RelPos.y *= 0.6f;
				_PlayerItems.Drone3.GetComponent<Drone3>().RelPos += new Vector3(0f, 3f, 0f);
				_PlayerItems.Drone3.GetComponent<Drone3>().speed = 0.6f;
			}
		}
		else if (_PlayerItems.Drone3 != null)
		{
			Destroy(_PlayerItems.Drone3);
		}
		if (_PlayerStats.ElectricField)
		{
			if (!_PlayerItems.ElectricField_GameObject.activeSelf)
			{
				_PlayerItems.ElectricField_GameObject.SetActive(true);
				_PlayerItems.ElectricField_Script._Material.color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value - 0.1f, 1f), 1f, 1f);
			}
			// Field size is 2.2 + 0.5 per extra stack, capped at five extra stacks: one stack
			// gives 2.2, three give 3.2, the cap gives 4.7.
			_PlayerItems.ElectricField_Script.Size = 2.2f + 0.5f * Mathf.Clamp(_PlayerStats.AbilitiesCount["ElectricField"] - 1, 0, 5);
			_PlayerItems.ElectricField_Script.Alpha = 0.075f;
			_PlayerItems.ElectricField_Script.AttackTimer -= Time.deltaTime;
			if (_PlayerItems.ElectricField_Script.AttackTimer <= 0f)
			{
				// The field ticks every 0.1 s. Its radius is half the ScaleRef world scale, and
				// each enemy is counted once per tick even with several hitboxes.
				_PlayerItems.ElectricField_Script.AttackTimer = 0.1f;
				HashSet<Transform> fieldEnemies = new HashSet<Transform>();
				Collider[] fieldHits = Physics.OverlapSphere(_Transform.position, _PlayerItems.ElectricField_Script.ScaleRef.lossyScale.x * 0.5f, LayerMask.GetMask(new string[]
				{
					"EnemyHitBox"
				}));
				foreach (Collider fieldHit in fieldHits)
				{
					if (!fieldEnemies.Contains(fieldHit.transform.GetComponent<HitBox>().Enemy))
					{
						fieldEnemies.Add(fieldHit.transform.GetComponent<HitBox>().Enemy);
						EnemyVars fieldEnemyVars = fieldHit.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
						if (_PhotonView.isMine)
						{
							// Only the owner deals field damage, 0.3 per extra-stack level (0.3 to
							// 1.8 per tick); every copy still plays the hit effect.
							fieldEnemyVars.DealDamage(0.3f + 0.3f * Mathf.Clamp(_PlayerStats.AbilitiesCount["ElectricField"] - 1, 0, 5));
						}
						fieldEnemyVars.DoHitEffect();
					}
				}
			}
		}
		else if (_PlayerItems.ElectricField_GameObject.activeSelf)
		{
			_PlayerItems.ElectricField_GameObject.SetActive(false);
		}
		if (_PlayerStats.HomingMissile && _PhotonView.isMine)
		{
			_PlayerItems.HomingMissile1_Timer -= Time.deltaTime;
			if (_PlayerItems.HomingMissile1_Timer <= 0f)
			{
				// Only one homing missile exists at a time. The timer is 1 s, but checks repeat
				// every 0.3 s while the previous missile is still alive.
				_PlayerItems.HomingMissile1_Timer = 1f;
				if (_PlayerItems.HomingMissile1 != null)
				{
					_PlayerItems.HomingMissile1_Timer = 0.3f;
				}
				if (ToAttack != null && _PlayerItems.HomingMissile1 == null)
				{
					List<object> homingParams = new List<object>();
					// Spawn settings go as "Key:value" strings through the network instantiation
					// data, so every client builds the missile with the same target, hue and
					// owner.
					homingParams.Add("EnemyID:" + ToAttack.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID);
					homingParams.Add("Color:" + Mathf.Repeat(_HSV_Value + 0.3152f, 1f));
					homingParams.Add("PlayerID:" + _PhotonView.viewID);
					if (_PlayerStats.MissileMadness)
					{
						homingParams.Add("MissileMadness");
					}
					_PlayerItems.HomingMissile1 = PhotonNetwork.Instantiate("NewHomingMissile", _Transform.position,
					                                                        Quaternion.Euler(0f, 0f, 90f + Random.Range(-20f, 20f)), 0,
					                                                        homingParams.ToArray());
				}
			}
		}
		if (_PlayerStats.SuperMissile && _PhotonView.isMine)
		{
			_PlayerItems.SuperMissile_Timer -= Time.deltaTime;
			if (_PlayerItems.SuperMissile_Timer <= 0f)
			{
				// The SuperMissile check repeats every 0.7 s and launches only when none is
				// already alive.
				_PlayerItems.SuperMissile_Timer = 0.7f;
				if (ToAttack != null && _PlayerItems.SuperMissile == null)
				{
					List<object> superParams = new List<object>();
					superParams.Add("EnemyID:" + ToAttack.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID);
					superParams.Add("Color:" + Mathf.Repeat(_HSV_Value + 0.5442f, 1f));
					superParams.Add("PlayerID:" + _PhotonView.viewID);
					if (_PlayerStats.MissileMadness)
					{
						superParams.Add("MissileMadness");
					}
					_PlayerItems.SuperMissile = PhotonNetwork.Instantiate("SuperMissile", _Transform.position,
					                                                      Quaternion.Euler(0f, 0f, 90f + Random.Range(-20f, 20f)), 0,
					                                                      superParams.ToArray());
				}
			}
		}
		// The mace colour is set only on the frame the object is switched on.
		if (_PlayerStats.SpinningMace)
		{
			if (!_PlayerItems.SpinningMace_GameObject.activeSelf)
			{
				_PlayerItems.SpinningMace_GameObject.SetActive(true);
				_PlayerItems.SpinningMace_GameObject.GetComponent<SpinningMacePlayer>()._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value - 0.23f, 1f), 1f, 1f);
				_PlayerItems.SpinningMace_GameObject.GetComponent<SpinningMacePlayer>().isMine = _PhotonView.isMine;
			}
		}
		else if (_PlayerItems.SpinningMace_GameObject.activeSelf)
		{
			_PlayerItems.SpinningMace_GameObject.SetActive(false);
		}
		// The hover pack is set up at zero scale. It grows toward full size at 10 per second while
		// hovering and shrinks at 6 per second otherwise, with both trails playing only while
		// hovering.
		if (_PlayerStats.HoverPack)
		{
			if (!_PlayerItems.HoverPack_GameObject.activeSelf)
			{
				_PlayerItems.HoverPack_GameObject.SetActive(true);
				_PlayerItems.HoverPack_Script._Material.color = _Color * 0.8f;
				_PlayerItems.HoverPack_Script._Transform.localScale = Vector3.zero;
				_PlayerItems.HoverPack_Script.Trail1.startColor = _Color * 0.8f;
				_PlayerItems.HoverPack_Script.Trail2.startColor = _Color * 0.8f;
			}
			if (DoHover)
			{
				_PlayerItems.HoverPack_Script._Transform.localScale =
					Vector3.Lerp(_PlayerItems.HoverPack_Script._Transform.localScale, Vector3.one, 10f * Time.deltaTime);
				if (!_PlayerItems.HoverPack_Script.Trail1.isPlaying)
				{
					_PlayerItems.HoverPack_Script.Trail1.Play();
					_PlayerItems.HoverPack_Script.Trail2.Play();
				}
			}
			else
			{
				_PlayerItems.HoverPack_Script._Transform.localScale =
					Vector3.Lerp(_PlayerItems.HoverPack_Script._Transform.localScale, Vector3.zero, 6f * Time.deltaTime);
				if (_PlayerItems.HoverPack_Script.Trail1.isPlaying)
				{
					_PlayerItems.HoverPack_Script.Trail1.Stop();
					_PlayerItems.HoverPack_Script.Trail2.Stop();
				}
			}
		}
		else if (_PlayerItems.HoverPack_GameObject.activeSelf)
		{
			_PlayerItems.HoverPack_GameObject.SetActive(false);
		}
		// The kamikaze bomb and melee drone are networked objects owned by this player: one is
		// created while the stat is held and destroyed when it is lost.
		if (_PhotonView.isMine)
		{
			if (_PlayerStats.KamikazeBomb)
			{
				if (_PlayerItems.KamikazeBomb_GameObject == null)
				{
					GameObject kamikazeBomb_GameObject = PhotonNetwork.Instantiate("KamikazeBomb", _Transform.position,
					                                                                Quaternion.identity, 0, new object[]
					                                                                {
						                                                                _PhotonView.viewID
					                                                                });
					_PlayerItems.KamikazeBomb_GameObject = kamikazeBomb_GameObject;
				}
			}
			else if (_PlayerItems.KamikazeBomb_GameObject != null)
			{
				PhotonNetwork.Destroy(_PlayerItems.KamikazeBomb_GameObject);
			}
		}
		if (_PhotonView.isMine)
		{
			if (_PlayerStats.MeleeDrone)
			{
				if (_PlayerItems.MeleeDrone_GameObject == null)
				{
					GameObject meleeDrone_GameObject = PhotonNetwork.Instantiate("MeleeDrone", _Transform.position,
					                                                             Quaternion.identity, 0, new object[]
					                                                             {
						                                                             _PhotonView.viewID
					                                                             });
					_PlayerItems.MeleeDrone_GameObject = meleeDrone_GameObject;
				}
			}
			else if (_PlayerItems.MeleeDrone_GameObject != null)
			{
				PhotonNetwork.Destroy(_PlayerItems.MeleeDrone_GameObject);
			}
		}
		if (_PlayerStats.BurstShots && _PhotonView.isMine)
		{
			_PlayerItems.BurstShots_Timer -= Time.deltaTime;
			if (_PlayerItems.BurstShots_Timer <= 0f)
			{
				if (ToAttack != null)
				{
					// A burst fires every 2.5 s while a target exists; with no target, the next
					// check comes after 0.5 s.
					_PlayerItems.BurstShots_Timer = 2.5f;
					_PhotonView.RPC("DoBurstShots", PhotonTargets.All, new object[]
					{
						_Transform.position,
						(ToAttack.position - _Transform.position).normalized,
						Mathf.RoundToInt(Time.realtimeSinceStartup * 10f)
					});
				}
				else
				{
					_PlayerItems.BurstShots_Timer = 0.5f;
				}
			}
		}
		if (_PlayerStats.ProjectileShield)
		{
			if (!_PlayerItems.ProjectileShield_GameObject.activeSelf)
			{
				// Both shield renderers share a hue with 0.3 taken off the alpha.
				_PlayerItems.ProjectileShield_GameObject.SetActive(true);
				_PlayerItems.ProjectileShield_GameObject.GetComponent<ProjectileShield>().Renderers[0].material.color =
					Color.HSVToRGB(Mathf.Repeat(_HSV_Value - 0.732f, 1f), 1f, 1f) - new Color(0f, 0f, 0f, 0.3f);
				_PlayerItems.ProjectileShield_GameObject.GetComponent<ProjectileShield>().Renderers[1].material.color =
					Color.HSVToRGB(Mathf.Repeat(_HSV_Value - 0.732f, 1f), 1f, 1f) - new Color(0f, 0f, 0f, 0.3f);
			}
		}
		else if (_PlayerItems.ProjectileShield_GameObject.activeSelf)
		{
			_PlayerItems.ProjectileShield_GameObject.SetActive(false);
		}
		// The snowflake timer only counts down while a target exists, and each reset is a random 4
		// to 12 s.
		if (_PlayerStats.SnowFlakes && _PhotonView.isMine && ToAttack != null)
		{
			_PlayerItems.SnowFlakes_Timer -= Time.deltaTime;
			if (_PlayerItems.SnowFlakes_Timer <= 0f)
			{
				_PlayerItems.SnowFlakes_Timer = Random.Range(4f, 12f);
				_PhotonView.RPC("DoSnowFlakes", PhotonTargets.All, new object[]
				{
					_Transform.position
				});
			}
		}
		if (_PlayerStats.GatlingGun && _PhotonView.isMine)
		{
			if (ToAttack != null)
			{
				// The gatling gun charges for 2 s against a target, then triggers DoGatlingGun for
				// everyone. Without the stat, or on non-owner copies, the charge renderer is
				// hidden.
				_PlayerItems.GatlingGun_ChargeTimer -= Time.deltaTime;
				if (_PlayerItems.GatlingGun_ChargeTimer <= 0f)
				{
					_PlayerItems.GatlingGun_ChargeTimer = 2f;
					_PhotonView.RPC("DoGatlingGun", PhotonTargets.All, new object[0]);
				}
			}
		}
		else
		{
			_PlayerItems.GatlingGunCharge_Renderer.enabled = false;
		}
		// Firing runs on every copy while GatlingGun_ShootTimer is positive: a shot every 0.1 s
		// with ±26° spread at 0.3 × damage. It keeps the last target direction, so firing
		// continues after the target is lost.
		if (_PlayerItems.GatlingGun_ShootTimer > 0f)
		{
			_PlayerItems.GatlingGun_ChargeTimer = 2f;
			_PlayerItems.GatlingGunCharge_Renderer.enabled = false;
			_PlayerItems.GatlingGun_ShootTimer -= Time.deltaTime;
			_PlayerItems.GatlingGun_FireTimer -= Time.deltaTime;
			if (_PlayerItems.GatlingGun_FireTimer <= 0f)
			{
				_PlayerItems.GatlingGun_FireTimer = 0.1f;
				if (ToAttack != null)
				{
					_PlayerItems.GatlingGun_ToAttackDir = (ToAttack.position - _Transform.position).normalized;
				}
				if (_PlayerItems.GatlingGun_ToAttackDir != Vector3.zero)
				{
					GameObject gatlingMissileObject = (GameObject)Instantiate(Resources.Load("Missile"), _Transform.position, Quaternion.identity);
					Missile gatlingMissile = gatlingMissileObject.GetComponent<Missile>();
					gatlingMissile.isMine = _PhotonView.isMine;
					gatlingMissile._Color = Color.HSVToRGB(Mathf.Repeat(_HSV_Value + 0.723f, 1f), 1f, 1f);
					gatlingMissile.TargetDir = Quaternion.Euler(0f, 0f, Random.Range(-26f, 26f)) *
						_PlayerItems.GatlingGun_ToAttackDir;
					gatlingMissile.DefaultSize = new Vector3(1.25f, 0.7f, 1f) * 1f;
					gatlingMissile.ShotSpeed = 1.6f;
					gatlingMissile.Damage = _PlayerStats.Damage * 0.3f;
					gatlingMissile._HSV_Value = Mathf.Repeat(_HSV_Value + 0.3f, 1f);
					gatlingMissile.Range = 30f;
				}
			}
		}
		if (_PlayerStats.MagicStick && _PhotonView.isMine && ToAttack != null)
		{
			_PlayerItems.MagicStick_Timer -= Time.deltaTime;
			if (_PlayerItems.MagicStick_Timer <= 0f)
			{
				// The MagicStick picks a target every 8 s from enemies within 15. Each candidate's
				// bounds are merged across its renderers, with the centre's z snapped to the
				// nearest 100.
				_PlayerItems.MagicStick_Timer = 8f;
				Collider[] nearbyEnemies = Physics.OverlapSphere(_Transform.position, 15f, LayerMask.GetMask(new string[]
				{
					"EnemyHitBox"
				}));
				List<Transform> magicStickTargets = new List<Transform>();
				foreach (Collider nearbyHit in nearbyEnemies)
				{
					Transform enemy = nearbyHit.transform.GetComponent<HitBox>().Enemy;
					EnemyVars enemyVars = enemy.GetComponent<EnemyVars>();
					Bounds bounds = enemyVars._Renderer[0].bounds;
					Renderer[] enemyRenderers = enemyVars._Renderer;
					for (int i = 0; i < enemyRenderers.Length; i++)
					{
						bounds.Encapsulate(enemyRenderers[i].bounds);
					}
					bounds.center = new Vector3(bounds.center.x, bounds.center.y,
					                            Mathf.Round(bounds.center.z / 100f) * 100f);
					// A candidate must not have "Jumpy", "EvilBat" or "Mimic" in its name, must be
					// in clear line of sight to its bounds centre, and its shrunk bounds must not
					// overlap Default geometry. It also must not be a boss, must be killed
					// outright by bombs, and its GoldenAmulet timer must be at 0.
					if (!magicStickTargets.Contains(enemy) &&
					    !enemy.gameObject.name.Contains("Jumpy") &&
					    !enemy.gameObject.name.Contains("EvilBat") &&
					    !enemy.gameObject.name.Contains("Mimic") &&
					    !Physics.Raycast(_Transform.position, bounds.center - _Transform.position,
					                     out hit, Vector3.Distance(_Transform.position, bounds.center), 1))
					{
						if (!Physics.CheckBox(bounds.center, bounds.extents * 0.7f, Quaternion.identity, 1))
						{
							if (!enemyVars.IsBoss && enemyVars.BombsInstakill &&
							    enemyVars.GoldenAmulet_Timer <= 0f)
							{
								magicStickTargets.Add(enemy);
							}
						}
						else
						{
							print("NJJHBJHBNUNJHBNJHBHBBH");
						}
					}
				}
				if (magicStickTargets.Count > 0)
				{
					// One random candidate's view ID is sent to the master client, which handles
					// it.
					MainNetwork._PhotonView.RPC("DoMagicStick", PhotonTargets.MasterClient, new object[]
					{
						magicStickTargets[Random.Range(0, magicStickTargets.Count)].GetComponent<PhotonView>().viewID,
						_PhotonView.viewID
					});
				}
			}
		}
		if (_PlayerStats.SpikedBall && _PhotonView.isMine)
		{
			_PlayerItems.SpikedBall_Timer -= Time.deltaTime;
			if (_PlayerItems.SpikedBall_Timer <= 0f && ToAttack != null)
			{
				// Spiked balls launch every 0.7 to 3 s toward the target, carrying a fixed 26,
				// double damage and an offset hue in their spawn data.
				_PlayerItems.SpikedBall_Timer = Random.Range(0.7f, 3f);
				PhotonNetwork.Instantiate("SpikedBall", _Transform.position + Vector3.up * 1.5f, Quaternion.identity, 0,
				                          new object[]
				                          {
					                          ToAttack.position - _Transform.position,
					                          26f,
					                          _PlayerStats.Damage * 2f,
					                          Mathf.Repeat(_HSV_Value + 0.752f, 1f)
				                          });
			}
		}
		if (_PlayerStats.Grenade && _PhotonView.isMine)
		{
			_PlayerItems.Grenade_Timer -= Time.deltaTime;
			if (_PlayerItems.Grenade_Timer <= 0f && ToAttack != null)
			{
				// The grenade interval is 1.5 / stacks (three stacks throw every 0.5 s). Strength
				// is 1 + 0.25 per extra stack; for example, three stacks give 1.5.
				_PlayerItems.Grenade_Timer = 1.5f / Mathf.Clamp(_PlayerStats.AbilitiesCount["Grenade"], 0, 6);
				Vector3 throwDir = ToAttack.position - _Transform.position;
				throwDir.z = 0f;
				throwDir = throwDir.normalized;
				float value = 1f + 0.25f * Mathf.Clamp(_PlayerStats.AbilitiesCount["Grenade"] - 1, 0, 6);
				float timer = 5f;
				// The throw is skipped when Default geometry fills the 4-unit box 4 units ahead in
				// the throw direction.
				if (!Physics.CheckBox(_Transform.position + throwDir.normalized * 4f, Vector3.one * 2f, Quaternion.identity, LayerMask.GetMask(new string[]
				{
					"Default"
				})))
				{
					_PhotonView.RPC("DoGrenade", PhotonTargets.All, new object[]
					{
						_Transform.position + throwDir * 2f,
						throwDir,
						value,
						timer,
						Mathf.RoundToInt(Time.realtimeSinceStartup * 10f)
					});
				}
			}
		}
		if (_PlayerStats.LaserCannon)
		{
			if (!_PlayerItems.LaserCannonParent_GameObject.activeSelf)
			{
				_PlayerItems.LaserCannonParent_GameObject.SetActive(true);
				_PlayerItems.LaserCannon_Transform.GetComponent<Renderer>().material.color = _Color - new Color(0f, 0f, 0f, 0.33f);
			}
			// The cannon faces the input direction by the sign of its x scale, using the z scale
			// as the size, and stops turning while LaserCannonIsRunning.
			if (!LaserCannonIsRunning)
			{
				if (Input_MoveDir < 0f)
				{
					_PlayerItems.LaserCannon_Transform.localScale = new Vector3(_PlayerItems.LaserCannon_Transform.localScale.z,
					                                                            _PlayerItems.LaserCannon_Transform.localScale.z,
					                                                            _PlayerItems.LaserCannon_Transform.localScale.z);
				}
				if (Input_MoveDir > 0f)
				{
					_PlayerItems.LaserCannon_Transform.localScale = new Vector3(-_PlayerItems.LaserCannon_Transform.localScale.z,
					                                                            _PlayerItems.LaserCannon_Transform.localScale.z,
					                                                            _PlayerItems.LaserCannon_Transform.localScale.z);
				}
			}
		}
		else if (_PlayerItems.LaserCannonParent_GameObject.activeSelf)
		{
			_PlayerItems.LaserCannonParent_GameObject.SetActive(false);
		}
		if (_PlayerStats.HeadPlant)
		{
			if (!_PlayerItems.HeadPlantParent_GameObject.activeSelf)
			{
				_PlayerItems.HeadPlantParent_GameObject.SetActive(true);
				_PlayerItems.HeadPlantParent_Script.Head_Renderer.material.color = _Color * 0.75f;
				_PlayerItems.HeadPlant_Animation["idle"].speed = 1.5f;
				_PlayerItems.HeadPlant_Animation["idle2"].speed = 12f;
				_PlayerItems.HeadPlant_Animation["attack"].speed = 22f;
			}
			// The owner requests a bite every second against the current target, but only while no
			// bite animation is playing.
			if (_PhotonView.isMine && _PlayerItems.HeadPlant_DoAttackAnim <= 0f)
			{
				_PlayerItems.HeadPlant_AttackTimer -= Time.deltaTime;
				if (_PlayerItems.HeadPlant_AttackTimer <= 0f)
				{
					_PlayerItems.HeadPlant_AttackTimer = 1f;
					if (ToAttack != null)
					{
						_PhotonView.RPC("DoHeadPlant", PhotonTargets.All, new object[]
						{
							ToAttack.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID
						});
					}
				}
			}
			if (_PlayerItems.HeadPlant_DoAttackAnim <= 0f)
			{
				// At rest the head bobs. While moving it swings high, between 0.6 and 6.6 above
				// the body at 5× speed; standing still it stays between 3.1 and 4.1. The wire's
				// midpoint trails 2 units left of the head.
				if (Input_MoveDir < 0f || Input_MoveDir > 0f)
				{
					_PlayerItems.HeadPlant_Pivot.localPosition = Vector3.Lerp(_PlayerItems.HeadPlant_Pivot.localPosition,
					                                                          Vector3.up *
					                                                          (0.5999999f +
					                                                           Mathf.SmoothStep(0f, 1f,
					                                                                            Mathf.PingPong(Time.time * 5f,
					                                                                                           1f)) * 6f),
					                                                          3f * Time.deltaTime);
					_PlayerItems.HeadPlant_Animation.CrossFade("idle2");
				}
				else
				{
					_PlayerItems.HeadPlant_Pivot.localPosition = Vector3.Lerp(_PlayerItems.HeadPlant_Pivot.localPosition,
					                                                          Vector3.up *
					                                                          (3.1f +
					                                                           Mathf.SmoothStep(0f, 1f,
					                                                                            Mathf.PingPong(Time.time, 1f))),
					                                                          3f * Time.deltaTime);
					_PlayerItems.HeadPlant_Animation.CrossFade("idle");
				}
				_PlayerItems.HeadPlant_WireMidPoint.localPosition = Vector3.Lerp(_PlayerItems.HeadPlant_WireMidPoint.localPosition,
				                                                                 _PlayerItems.HeadPlant_Pivot.localPosition -
				                                                                 Vector3.right * 2f, 2f * Time.deltaTime);
				_PlayerItems.HeadPlant_Pivot.localScale = Vector3.Lerp(_PlayerItems.HeadPlant_Pivot.localScale,
				                                                       Vector3.one * 0.2652134f, 4f * Time.deltaTime);
				_PlayerItems.HeadPlant_Pivot.localEulerAngles = new Vector3(0f,
				                                                            0f,
				                                                            Mathf.LerpAngle(_PlayerItems.HeadPlant_Pivot.localEulerAngles.z,
				                                                                            0f, 3f * Time.deltaTime));
				_PlayerItems.HeadPlant_DirTimer -= Time.deltaTime;
				if (_PlayerItems.HeadPlant_DirTimer <= 0f)
				{
					// Facing toward the target is re-checked every 0.4 s, and only while the head
					// is within 6 of the body.
					_PlayerItems.HeadPlant_DirTimer = 0.4f;
					if (ToAttack != null && Vector2.Distance(_Animation_Transform.position, _PlayerItems.HeadPlant_Pivot.position) < 6f)
					{
						if (_Animation_Transform.position.x > ToAttack.position.x)
						{
							_PlayerItems.HeadPlantParent_Transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
						}
						else
						{
							_PlayerItems.HeadPlantParent_Transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						}
					}
				}
			}
			if (_PlayerItems.HeadPlant_DoAttackAnim > 0f)
			{
				// A bite lasts about 0.67 s, with the timer falling 1.5 per second from 1. The
				// head travels from 3 above the body toward the target in proportion to 1 − the
				// timer.
				_PlayerItems.HeadPlant_DoAttackAnim -= 1.5f * Time.deltaTime;
				if (_PlayerItems.HeadPlant_ToAttack != null)
				{
					_PlayerItems.HeadPlant_Animation.CrossFade("attack", 0.2f);
					_PlayerItems.HeadPlant_Pivot.position = Vector3.Lerp(_PlayerItems.HeadPlant_Pivot.position,
					                                                     Vector3.Lerp(_Animation_Transform.position + Vector3.up * 3f,
					                                                                  _PlayerItems.HeadPlant_ToAttack.position,
					                                                                  1f - _PlayerItems.HeadPlant_DoAttackAnim),
					                                                     35f * Time.deltaTime);
					_PlayerItems.HeadPlant_Pivot.localPosition = new Vector3(_PlayerItems.HeadPlant_Pivot.localPosition.x,
					                                                         _PlayerItems.HeadPlant_Pivot.localPosition.y, 0f);
					_PlayerItems.HeadPlant_Pivot.localScale = Vector3.Lerp(_PlayerItems.HeadPlant_Pivot.localScale,
					                                                       Vector3.one * 0.5f, 4f * Time.deltaTime);
					if (_Transform.position.x < _PlayerItems.HeadPlant_ToAttack.position.x)
					{
						_PlayerItems.HeadPlant_Pivot.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(_PlayerItems.HeadPlant_Pivot.localEulerAngles.z, Mathf.Atan2(_PlayerItems.HeadPlant_ToAttack.position.y - _PlayerItems.HeadPlant_Pivot.position.y, _PlayerItems.HeadPlant_ToAttack.position.x - _PlayerItems.HeadPlant_Pivot.position.x) * 57.29578f, 3f * Time.deltaTime));
					}
					else
					{
						_PlayerItems.HeadPlant_Pivot.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(_PlayerItems.HeadPlant_Pivot.localEulerAngles.z, Mathf.Atan2(_PlayerItems.HeadPlant_ToAttack.position.y - _PlayerItems.HeadPlant_Pivot.position.y, (_PlayerItems.HeadPlant_ToAttack.position.x - _PlayerItems.HeadPlant_Pivot.position.x) * -1f) * 57.29578f, 3f * Time.deltaTime));
					}
					_PlayerItems.HeadPlant_DamageTimer -= Time.deltaTime;
					if (_PlayerItems.HeadPlant_DamageTimer <= 0f)
					{
						// While biting, every 0.3 s the first hitbox within 3 of the mouth that
						// belongs to the target takes double damage (owner only); the loop then
						// stops so one bite hits once.
						_PlayerItems.HeadPlant_DamageTimer = 0.3f;
						Collider[] biteHits = Physics.OverlapSphere(_PlayerItems.HeadPlant_MouthPivot.position, 3f, LayerMask.GetMask(new string[]
						{
							"EnemyHitBox"
						}));
						foreach (Collider biteHit in biteHits)
						{
							if (biteHit.GetComponent<HitBox>().Enemy == _PlayerItems.HeadPlant_ToAttack.GetComponent<HitBox>().Enemy)
							{
								EnemyVars bittenEnemyVars = biteHit.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
								if (_PhotonView.isMine)
								{
									bittenEnemyVars.DealDamage(_PlayerStats.Damage * 2f);
								}
								bittenEnemyVars.DoHitEffect();
								_PlayerItems.HeadPlant_Audio.pitch = Random.Range(1.05f, 1.3f) * 1.2f;
								_PlayerItems.HeadPlant_Audio.Play();
								break;
							}
						}
					}
				}
				else
				{
					// If the target has gone, the bite ends at once.
					_PlayerItems.HeadPlant_DoAttackAnim = 0f;
				}
			}
		}
		else if (_PlayerItems.HeadPlantParent_GameObject.activeSelf)
		{
			_PlayerItems.HeadPlantParent_GameObject.SetActive(false);
		}
		if (_PlayerStats.SwirlShots)
		{
			if (!_PlayerItems.SwirlShots_GameObject.activeSelf)
			{
				_PlayerItems.SwirlShots_GameObject.SetActive(true);
				_PlayerItems.SwirlShots_GameObject.transform.GetChild(0).GetComponent<Renderer>().material.color = _Color * 0.6f;
			}
			// The indicator turns with the same network-time value as the swirl shots' direction.
			_PlayerItems.SwirlShots_GameObject.transform.localEulerAngles = new Vector3(0f, 0f, 360f * MyFunctions.MyFunctions.NetworkTime01(0.20123f));
		}
		else if (_PlayerItems.SwirlShots_GameObject.activeSelf)
		{
			_PlayerItems.SwirlShots_GameObject.SetActive(false);
		}
		if (_PlayerStats.TNT && _PhotonView.isMine && ToAttack != null)
		{
			_PlayerItems.TNT_Timer -= Time.deltaTime;
			if (_PlayerItems.TNT_Timer <= 0f)
			{
				// TNT is requested from the master every 5 to 10 s, thrown upward and to the side
				// where the target is.
				_PlayerItems.TNT_Timer = Random.Range(5f, 10f);
				Vector3 tntDir = Vector3.up;
				if (_Transform.position.x < ToAttack.position.x)
				{
					tntDir.x = 1f;
				}
				else
				{
					tntDir.x = -1f;
				}
				MainNetwork._PhotonView.RPC("DoTNT", PhotonTargets.MasterClient, new object[]
				{
					_PhotonView.viewID,
					tntDir
				});
			}
		}
		// CritRing, Furious and ToughCoins each tick a timer while it is positive. When it runs
		// out, their bonus or stacks are cleared and the stats are recomputed through
		// SetStats(false).
		if (_PlayerStats.CritRing && CritRing_Timer > 0f)
		{
			CritRing_Timer -= Time.deltaTime;
			if (CritRing_Timer <= 0f)
			{
				CritRing_FireRateScale = 0f;
				_PlayerStats.SetStats(false);
			}
		}
		if (_PlayerStats.Furious && FuriousTimer > 0f)
		{
			FuriousTimer -= Time.deltaTime;
			if (FuriousTimer <= 0f)
			{
				FuriousStacks = 0;
				_PlayerStats.SetStats(false);
			}
		}
		if (_PlayerStats.ToughCoins && ToughCoinsTimer > 0f)
		{
			ToughCoinsTimer -= Time.deltaTime;
			if (ToughCoinsTimer <= 0f)
			{
				ToughCoinsStacks = 0;
				_PlayerStats.SetStats(false);
			}
		}
		// Porting drops the hook, because a Rope_Pos of zero means no rope.
		if (_PlayerStats.HookRope && Portal.PlayerIsPorting)
		{
			Rope_Pos = Vector3.zero;
		}
		if (_PlayerStats.HookRope && Rope_Pos != Vector3.zero)
		{
			if (!_PlayerItems.HookRope_GameObject.activeSelf)
			{
				_PlayerItems.HookRope_GameObject.SetActive(true);
			}
			if (Rope_Pos == Vector3.zero)
			{
				Rope_Anim = 0f;
				Rope_Dist = 0f;
			}
			// The rope extends from 0 to full at 17 per second, about 0.06 s.
			Rope_Anim = Mathf.Clamp01(Rope_Anim + Time.deltaTime * 17f);
			// Once fully out, the owner fixes the rope length at the first measured distance and
			// pulls the player back onto that circle whenever it drifts beyond. Hanging on the
			// rope also restores all air jumps.
			if (_PhotonView.isMine && Rope_Anim >= 1f)
			{
				if (Rope_Dist <= 0f)
				{
					Rope_Dist = Vector2.Distance(Rope_Pos, _Transform.position);
				}
				DoDoubleJump = 0;
				if (Vector2.Distance(Rope_Pos, _Transform.position) > Rope_Dist)
				{
					_Transform.position = Rope_Pos + (_Transform.position - Rope_Pos).normalized * Rope_Dist;
				}
			}
			// Rope visuals: the length scale is (distance × 0.5 − 1) × extension, the angle comes
			// from atan2 in degrees, and the texture tiles 4 times per unit of length.
			_PlayerItems.HookRope_Rope.transform.localScale = new Vector3((Vector2.Distance(Rope_Pos, _Animation_Transform.position) * 0.5f - 1f) * Rope_Anim, 0.4f, 1f);
			_PlayerItems.HookRope_Rope.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(Rope_Pos.y - _Animation_Transform.position.y, Rope_Pos.x - _Animation_Transform.position.x) * 57.29578f);
			_PlayerItems.HookRope_Rope_Renderer.material.mainTextureScale = new Vector2(1f, Vector2.Distance(Rope_Pos, _Animation_Transform.position) * 4f);
			_PlayerItems.HookRope_Rope_Renderer.material.color = _Color - new Color(0f, 0f, 0f, 0.7f);
			_PlayerItems.HookRope_Hook.transform.position = _Animation_Transform.position + (Rope_Pos - _Animation_Transform.position).normalized * Vector2.Distance(Rope_Pos, _Animation_Transform.position) * Rope_Anim;
			_PlayerItems.HookRope_Hook.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(Rope_Pos.y - _Animation_Transform.position.y, Rope_Pos.x - _Animation_Transform.position.x) * 57.29578f);
			_PlayerItems.HookRope_Hook_Renderer.material.color = _Color - new Color(0f, 0f, 0f, 0.5f);
			_PlayerItems.HookRope_AttackTimer -= Time.deltaTime;
			if (_PlayerItems.HookRope_AttackTimer <= 0f)
			{
				// While hooked, every copy sprays a local missile in a random direction every 0.13
				// s.
				_PlayerItems.HookRope_AttackTimer = 0.13f;
				GameObject ropeMissileObject = (GameObject)Instantiate(Resources.Load("Missile"), _Animation_Parent.position, Quaternion.identity);
				Missile ropeMissile = ropeMissileObject.GetComponent<Missile>();
				ropeMissile.isMine = _PhotonView.isMine;
				ropeMissile._Color = _Color * 0.8f;
				ropeMissile.TargetDir = Quaternion.Euler(0f, 0f, Random.value * 360f) * Vector3.up;
				ropeMissile.DefaultSize = new Vector3(1.3f, 1.3f, 1f);
				ropeMissile.ShotSpeed = 1.2f;
				ropeMissile.Damage = _PlayerStats.Damage;
				ropeMissile.Gravity = 15f;
				ropeMissile.GravitySpeed = -70f;
			}
		}
		else if (_PlayerItems.HookRope_GameObject.activeSelf)
		{
			_PlayerItems.HookRope_GameObject.SetActive(false);
		}
		if (_PlayerStats.WhimsicalStar && _PhotonView.isMine)
		{
			// The owner keeps exactly four networked stars and passes each one its slot index 0 to
			// 3. Losing the stat destroys every star this copy's list holds.
			while (_PlayerItems.WhimsicalStar_List.Count < 4)
			{
				GameObject star = PhotonNetwork.Instantiate("WhimsicalStar", _Transform.position, Quaternion.identity, 0,
				                                                    new object[]
				                                                    {
					                                                    _PhotonView.viewID,
					                                                    _HSV_Value,
					                                                    _PlayerItems.WhimsicalStar_List.Count
				                                                    });
				_PlayerItems.WhimsicalStar_List.Add(star);
			}
		}
		else
		{
			while (_PlayerItems.WhimsicalStar_List.Count > 0)
			{
				PhotonNetwork.Destroy(_PlayerItems.WhimsicalStar_List[0]);
				_PlayerItems.WhimsicalStar_List.RemoveAt(0);
			}
		}
		if (_PlayerStats.Cacophony && _PhotonView.isMine && ToAttack != null)
		{
			CacophonyTimer -= Time.deltaTime;
			if (CacophonyTimer <= 0f)
			{
				// Cacophony fires every 2.5 s while a target exists, aimed at it.
				CacophonyTimer = 2.5f;
				_PhotonView.RPC("DoCacophony", PhotonTargets.All, new object[]
				{
					_Transform.position,
					ToAttack.position - _Transform.position
				});
			}
		}
		// The glitch laser runs while its timer is positive; the timer is counted down here.
		if (_PlayerStats.GlitchLaser && _PlayerItems.GlitchBossLaser_Timer > 0f)
		{
			if (!_PlayerItems.GlitchBossLaser_GameObject.activeSelf)
			{
				_PlayerItems.GlitchBossLaser_GameObject.SetActive(true);
			}
			_PlayerItems.GlitchBossLaser_Timer -= Time.deltaTime;
			_PlayerItems.GlitchBossLaser_Renderer.SetBlendShapeWeight(0, 50f + 40f * (-1f + Mathf.PingPong(Time.time * 10f, 1f) * 2f));
			_PlayerItems.GlitchBossLaser_Renderer.material.color = Color.Lerp(Color.white, _Color, Mathf.PingPong(Time.time * 10f, 1f));
			_PlayerItems.GlitchBossLaser_Renderer.materials[1].SetColor("_ASEOutlineColor", Color.Lerp(Color.white, _Color, Mathf.PingPong(Time.time * 10f - 0.5f, 1f)) * 0.5f);
			_PlayerItems.GlitchBossLaser_LaserGlowRenderer.material.color = Color.Lerp(_PlayerItems.GlitchBossLaser_LaserGlowRenderer.material.color, _PlayerItems.GlitchBossLaser_Renderer.material.color, 10f * Time.deltaTime);
			_PlayerItems.GlitchBossLaser_RotLerp = Mathf.LerpAngle(_PlayerItems.GlitchBossLaser_RotLerp, _PlayerItems.GlitchBossLaser_Rot, 3f * Time.deltaTime);
			_PlayerItems.GlitchBossLaser_Transform.eulerAngles = Vector3.forward * _PlayerItems.GlitchBossLaser_RotLerp;
			// Length while the timer is at least 1 is |timer − 5| clamped to [0, 1] × 0.7: 5 gives
			// 0, 4.5 gives 0.35, 4 or below gives the full 0.7. Below 1 it shrinks with the timer.
			if (_PlayerItems.GlitchBossLaser_Timer >= 1f)
			{
				_PlayerItems.GlitchBossLaser_Length = Mathf.Clamp01(Mathf.Abs(_PlayerItems.GlitchBossLaser_Timer - 5f)) * 0.7f;
			}
			else
			{
				_PlayerItems.GlitchBossLaser_Length = _PlayerItems.GlitchBossLaser_Timer * 0.7f;
			}
			// Bend and bend decay follow network time, so every client draws the same curve: bend
			// swings ±8°, and the per-joint reduction swings ±0.35.
			_PlayerItems.GlitchBossLaser_Bend = (-1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(MyFunctions.MyFunctions.NetworkTime999(), 1f)) * 2f) * 8f;
			_PlayerItems.GlitchBossLaser_BendReduce = (-1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(MyFunctions.MyFunctions.NetworkTime999() * 2f, 1f)) * 2f) * -0.35f;
			// The hit set is cleared every frame but only filled on hit ticks, so an enemy
			// overlapping several joints still takes one hit per 0.05 s tick.
			_PlayerItems.GlitchBossLaser_EnemiesHit.Clear();
			_PlayerItems.GlitchBossLaser_LaserHitTimer -= Time.deltaTime;
			float bendScale = 1f;
			Transform laserJoint = _PlayerItems.GlitchBossLaser_Joint1;
			// The joint chain is walked through each joint's first child. Every joint sits 3 ×
			// length along its parent's x and bends by bend × a scale that changes per joint,
			// producing a cumulative curve.
			while (laserJoint != null)
			{
				laserJoint.localEulerAngles = new Vector3(0f, 0f, _PlayerItems.GlitchBossLaser_Bend * bendScale);
				laserJoint.localPosition = new Vector3(3f * _PlayerItems.GlitchBossLaser_Length, 0f, 0f);
				bendScale -= _PlayerItems.GlitchBossLaser_BendReduce;
				if (_PlayerItems.GlitchBossLaser_LaserHitTimer <= 0f)
				{
					Collider[] laserHits = Physics.OverlapBox(laserJoint.position, new Vector3(3f, 3f, 30f), Quaternion.identity, LayerMask.GetMask(new string[]
					{
						"EnemyHitBox"
					}));
					if (laserHits.Length > 0)
					{
						foreach (Collider laserHit in laserHits)
						{
							// Only hitboxes on layer 12 count. Damage, 3.5, is dealt only by the
							// owner; the hit effect and particles play on every copy.
							if (laserHit.gameObject.layer == 12 && !_PlayerItems.GlitchBossLaser_EnemiesHit.Contains(laserHit.transform.GetComponent<HitBox>().Enemy.gameObject))
							{
								_PlayerItems.GlitchBossLaser_EnemiesHit.Add(laserHit.transform.GetComponent<HitBox>().Enemy.gameObject);
								EnemyVars laserEnemyVars = laserHit.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
								if (_PhotonView.isMine)
								{
									laserEnemyVars.DealDamage(3.5f);
								}
								laserEnemyVars.DoHitEffect();
								GameObject hitParticlesPrefab = (GameObject)Resources.Load("GlitchLaserHitParticles");
								Vector3 hitParticlesPos = Vector3.Lerp(laserJoint.position, laserHit.transform.position, 0.5f) -
									Vector3.forward * 10f;
								GameObject hitParticles = Instantiate(hitParticlesPrefab, hitParticlesPos, Quaternion.identity); 
								hitParticles.GetComponent<ParticleSystem>().startColor = Color.Lerp(Color.white, _Color,
								                                                                    0.8f);
								hitParticles.GetComponent<ParticleSystem>().Play();
								Destroy(hitParticles, 2f);
							}
						}
					}
				}
				if (laserJoint.childCount > 0)
				{
					laserJoint = laserJoint.GetChild(0);
				}
				else
				{
					laserJoint = null;
				}
			}
			if (_PlayerItems.GlitchBossLaser_LaserHitTimer <= 0f)
			{
				_PlayerItems.GlitchBossLaser_LaserHitTimer = 0.05f;
			}
		}
		else if (_PlayerItems.GlitchBossLaser_GameObject.activeSelf)
		{
			_PlayerItems.GlitchBossLaser_GameObject.SetActive(false);
		}
		if (_PlayerStats.SafetyDuck)
		{
			if (!_PlayerItems.SafetyDuck_GameObject.activeSelf)
			{
				_PlayerItems.SafetyDuck_GameObject.SetActive(true);
			}
			// While diving, the duck swells to about 4 (pulsing between 3.7 and 4.3) and removes
			// any projectile within a 4.25-radius capsule along z whose parent's name contains
			// "Projectile", deleting the parent.
			if (DoDive)
			{
				_PlayerItems.SafetyDuck_GameObject.transform.localScale = Vector3.Lerp(_PlayerItems.SafetyDuck_GameObject.transform.localScale,
				                                                                       Vector3.one * (4f + 0.3f * (-1f + Mathf.PingPong(Time.time * 10f, 1f) * 2f)),
				                                                                       22f * Time.deltaTime);
				_PlayerItems.SafetyDuck_Renderer.material.color = Color.Lerp(_Color, Color.white, Mathf.PingPong(Time.time * 10f, 1f) * 0.5f);
				Collider[] duckHits = Physics.OverlapCapsule(_Animation_Parent.position - Vector3.forward * 20f,
				                                           _Animation_Parent.position + Vector3.forward * 20f, 4.25f,
				                                           LayerMask.GetMask(new string[]
				                                           {
					                                           "EnemyProjectile"
				                                           }));

				foreach (Collider duckHit in duckHits)
				{
					if (duckHit.gameObject.layer == 13 && duckHit.gameObject.transform.parent != null &&
					    duckHit.gameObject.transform.parent.gameObject.name.Contains("Projectile"))
					{
						DestroyImmediate(duckHit.gameObject.transform.parent.gameObject);
					}
				}
			}
			else
			{
				// Outside a dive, the duck shrinks toward zero at 40 per second.
				_PlayerItems.SafetyDuck_GameObject.transform.localScale = Vector3.MoveTowards(_PlayerItems.SafetyDuck_GameObject.transform.localScale,
				                                                                              Vector3.zero, 40f * Time.deltaTime);
			}
		}
		else if (_PlayerItems.SafetyDuck_GameObject.activeSelf)
		{
			_PlayerItems.SafetyDuck_GameObject.SetActive(false);
		}
		if (_PlayerStats.PlasmaGun && _PhotonView.isMine && ToAttack != null)
		{
			PlasmaGunTimer -= Time.deltaTime;
			if (PlasmaGunTimer <= 0f)
			{
				// The plasma effect fires every 3 s toward the target as a networked object.
				PlasmaGunTimer = 3f;
				PhotonNetwork.Instantiate("PlasmaGunEff", _Transform.position, Quaternion.identity, 0, new object[]
				{
					ToAttack.position - _Transform.position
				});
			}
		}
		if (CrazyBombs)
		{
			if (!_PlayerItems.CrazyBombs_Particles.isPlaying)
			{
				_PlayerItems.CrazyBombs_Particles.Play();
			}
			if (_PhotonView.isMine)
			{
				// The owner repeats the "Crazy bombs!" message every 2 s while the mode lasts.
				CrazyBombsMsgTimer -= Time.deltaTime;
				if (CrazyBombsMsgTimer <= 0f)
				{
					CrazyBombsMsgTimer = 2f;
					MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, new object[]
					{
						_PhotonView.viewID,
						"Crazy\nbombs!",
						1f,
						false
					});
				}
			}
		}
		else if (_PlayerItems.CrazyBombs_Particles.isPlaying)
		{
			_PlayerItems.CrazyBombs_Particles.Stop();
		}
		if (_CharacterName == "GlitchPixel")
		{
			if (!_PlayerItems.GlitchPixelEff_GameObject.activeSelf)
			{
				_PlayerItems.GlitchPixelEff_GameObject.SetActive(true);
			}
			_PlayerItems.GlitchPixelEff_GameObject.transform.Rotate(0f, 0f, 50f * Time.deltaTime, Space.Self);
		}
		else if (_PlayerItems.GlitchPixelEff_GameObject.activeSelf)
		{
			_PlayerItems.GlitchPixelEff_GameObject.SetActive(false);
		}
		if (_CharacterName == "Nibble" && !_PhotonView.isMine)
		{
			// For a remote Nibble, the character is rebuilt on each frame its local NibbleRnd
			// differs from the room property for its view ID.
			if (PhotonNetwork.room.CustomProperties.ContainsKey(_PhotonView.viewID + "NibbleRnd"))
			{
				if (NibbleRnd != (int)PhotonNetwork.room.CustomProperties[_PhotonView.viewID + "NibbleRnd"])
				{
					DoSetChar("Nibble", 0);
				}
			}
		}
		// Only the owner with ExtraPlayerOutline gets the light outline at depth −17; otherwise
		// the outline depth is pushed to 999.
		if (_PhotonView.isMine && MainNetwork.ExtraPlayerOutline)
		{
			_Animation_Renderer.sharedMaterials[_Animation_Renderer.sharedMaterials.Length - 1].SetColor("_ASEOutlineColor", Color.Lerp(_Color, Color.white, 0.65f));
			_Animation_Renderer.sharedMaterials[_Animation_Renderer.sharedMaterials.Length - 1].SetFloat("_ASEOutlineZ", -17f);
		}
		else
		{
			_Animation_Renderer.sharedMaterials[_Animation_Renderer.sharedMaterials.Length - 1].SetFloat("_ASEOutlineZ", 999f);
		}
		// Glitch exposure feedback: the particle rate is the meter × 70, and Hit is held at 0.1 or
		// more. That keeps the hit flash on and also blocks the enemy-contact branch, which needs
		// Hit at 0.
		if (GlitchHSVTimer > 0f)
		{
			if (!_PlayerItems.GlitchHSV_Particles.isPlaying)
			{
				_PlayerItems.GlitchHSV_Particles.Play();
			}
			ParticleSystem.EmissionModule glitchEmission = _PlayerItems.GlitchHSV_Particles.emission;
			glitchEmission.rateOverTimeMultiplier = GlitchHSVTimer * 70f;
			if (Hit <= 0.1f)
			{
				Hit = 0.1f;
			}
			// Only the owner starts the glitch sound. Volume (0 to 0.7) and pitch (1 to 2) follow
			// the meter on every copy.
			if (!_PlayerItems.GlitchHSV_Audio.isPlaying && _PhotonView.isMine)
			{
				_PlayerItems.GlitchHSV_Audio.Play();
			}
			_PlayerItems.GlitchHSV_Audio.volume = GlitchHSVTimer * 0.7f;
			_PlayerItems.GlitchHSV_Audio.pitch = 1f + GlitchHSVTimer * 1f;
		}
		else
		{
			if (_PlayerItems.GlitchHSV_Particles.isPlaying)
			{
				_PlayerItems.GlitchHSV_Particles.Stop();
			}
			if (_PlayerItems.GlitchHSV_Audio.isPlaying)
			{
				_PlayerItems.GlitchHSV_Audio.Stop();
			}
		}
		if (_PhotonView.isMine)
		{
			// Trails ease toward 2 s for the local player and 0.4 s for others.
			PlayerTrail.time = Mathf.Lerp(PlayerTrail.time, 2f, 4f * Time.deltaTime);
		}
		else
		{
			PlayerTrail.time = Mathf.Lerp(PlayerTrail.time, 0.4f, 4f * Time.deltaTime);
		}
		if (AnimState == 1)
		{
			if (Input_MoveDir < 0f)
			{
				_Animation.CrossFade("runLeft", 0.1f);
				// Run animation speed is RunSpeed × MoveSpeed / 22 × |input| clamped to [0.3, 1] ×
				// (1 + FuriousStacks / 10). Flipping uses the y scale as the size so repeated
				// flips don't compound.
				_Animation["runLeft"].speed = RunSpeed * _PlayerStats.MoveSpeed / 22f * Mathf.Clamp(Mathf.Abs(Input_MoveDir), 0.3f, 1f) * (1f + FuriousStacks / 10f);
				if (DoXMirrorScale)
				{
					_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * DoXMirrorScaleDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
				}
			}
			if (Input_MoveDir > 0f)
			{
				_Animation.CrossFade("runRight", 0.1f);
				_Animation["runRight"].speed = RunSpeed * _PlayerStats.MoveSpeed / 22f * Mathf.Clamp(Mathf.Abs(Input_MoveDir), 0.3f, 1f) * (1f + FuriousStacks / 10f);
				if (DoXMirrorScale)
				{
					_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * -1f * DoXMirrorScaleDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
				}
			}
		}
		if (AnimState == 2)
		{
			// Furious stacks speed up the idle animation too, by 10% per stack.
			_Animation["idle"].speed = IdleSpeed * (1f + FuriousStacks / 10f);
			_Animation.CrossFade("idle", 0.2f);
		}
		if (!isGrounded)
		{
			if (AnimState == 11)
			{
				_Animation.CrossFade("jumpUp", 0.05f);
			}
			if (AnimState == 12)
			{
				if (Input_MoveDir < 0f)
				{
					_Animation.CrossFade("jumpLeft", 0.2f);
					if (DoXMirrorScale)
					{
						_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * DoXMirrorScaleDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
					}
				}
				else if (Input_MoveDir > 0f)
				{
					_Animation.CrossFade("jumpRight", 0.2f);
					if (DoXMirrorScale)
					{
						_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * -1f * DoXMirrorScaleDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
					}
				}
				else
				{
					_Animation.CrossFade("jumpUpIdle", 0.2f);
				}
			}
			if (AnimState == 21)
			{
				_Animation.CrossFade("wallLeft", 0.01f);
				if (DoXMirrorScale)
				{
					_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * -1f * DoXMirrorScaleDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
					if (_CharacterName == "Luna")
					{
						// Luna's wall poses flip the opposite way from the other characters.
						_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * -1f * DoXMirrorScaleDir * -1f, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
					}
				}
			}
			if (AnimState == 22)
			{
				_Animation.CrossFade("wallRight", 0.01f);
				if (DoXMirrorScale)
				{
					_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * DoXMirrorScaleDir, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
					if (_CharacterName == "Luna")
					{
						_Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * DoXMirrorScaleDir * -1f, _Animation_Transform.localScale.y, _Animation_Transform.localScale.y);
					}
				}
			}
		}
		if (AnimState == -10)
		{
			_Animation.CrossFade("jumpUpIdle", 0.2f);
		}
		if (!DoDive && Do_SawMassacre <= 0f)
		{
			// The spin direction is fixed when the jump count changes, from the input at that
			// moment. From the second jump on, or from the first with SomersaultShots, the pivot
			// eases toward a full turn against the move direction; otherwise it stays upright.
			if (DoDoubleJumpSpinReset != DoDoubleJump)
			{
				DoDoubleJumpSpinReset = DoDoubleJump;
				DoubleJumpRot = 0f;
				DoubleJumpDir = 1f;
				if (Input_MoveDir < 0f)
				{
					DoubleJumpDir = -1f;
				}
			}
			if (DoDoubleJump >= 2 || (DoDoubleJump >= 1 && _PlayerStats.SomersaultShots))
			{
				DoubleJumpRot = Mathf.Lerp(DoubleJumpRot, 360f * -DoubleJumpDir, 4f * Time.deltaTime);
				_Animation_Pivot.localEulerAngles = new Vector3(0f, 0f, DoubleJumpRot);
			}
			else
			{
				_Animation_Pivot.localEulerAngles = new Vector3(0f, 0f, 0f);
				DoubleJumpRot = 0f;
				DoubleJumpDir = 1f;
				if (Input_MoveDir < 0f)
				{
					DoubleJumpDir = -1f;
				}
			}
		}
		if (DoDive)
		{
			// A dive spins the body at 1500° per second and turns on dive particles; otherwise the
			// dive sound is stopped.
			_Animation_Pivot.Rotate(0f, 0f, 1500f * -DoubleJumpDir * Time.deltaTime, Space.Self);
			DiveParticles_EmissionModule.rateOverDistanceMultiplier = 4f;
		}
		else
		{
			DiveParticles_EmissionModule.rateOverDistanceMultiplier = 0f;
			if (Audio_Dive.isPlaying)
			{
				Audio_Dive.Stop();
			}
		}
		if (Do_SawMassacre > 0f)
		{
			_Animation_Pivot.Rotate(0f, 0f, 3500f * Time.deltaTime, Space.Self);
			SawMassacreParticles_EmissionModule.rateOverDistanceMultiplier = 4f;
		}
		else
		{
			SawMassacreParticles_EmissionModule.rateOverDistanceMultiplier = 0f;
		}
		// The ceiling cling pose is applied after the spin code, so its −90° rotation wins.
		if (SpiderStickToCeilingAnim)
		{
			_Animation_Pivot.localEulerAngles = new Vector3(0f, 0f, -90f);
			_Animation.CrossFade("wallLeft", 0.01f);
		}
		// Do_Audio holds one request code: 1 jump, 4 extra jump, 2 landing, 3 hit. Each is negated
		// after playing so it sounds only once, and a later request in the same frame replaces an
		// earlier one.
		if (Do_Audio == 1)
		{
			Do_Audio = -1;
			Audio_Jump.pitch = Random.Range(0.9f, 1f);
			Audio_Jump.Play();
		}
		if (Do_Audio == 4)
		{
			Do_Audio = -4;
			Audio_Jump.pitch = 1.23f;
			Audio_Jump.Play();
		}
		if (Do_Audio == 2)
		{
			Do_Audio = -2;
			Audio_JumpFloorImpact.Play();
		}
		if (Do_Audio == 3)
		{
			Do_Audio = -3;
			Audio_Hit.pitch = Random.Range(0.8f, 1.2f);
			Audio_Hit.Play();
			Audio_HitB.pitch = Random.Range(1f, 1.2f);
			Audio_HitB.PlayDelayed(0.2f);
		}
		// Footsteps play every 0.2 s scaled by run speed and stick tilt; Bob and GlitchPixel run
		// the timer silently.
		if (Input_MoveDir != 0f && AnimState == 1)
		{
			AudioWalkTimer -= Time.deltaTime * _PlayerStats.MoveSpeed / 22f *
				Mathf.Clamp(Mathf.Abs(Input_MoveDir), 0.3f, 1f);
			if (AudioWalkTimer <= 0f && _CharacterName != "Bob" && _CharacterName != "GlitchPixel")
			{
				AudioWalkTimer = 0.2f;
				Audio_Walk.pitch = Random.Range(0.7f, 0.9f);
				Audio_Walk.Play();
			}
		}
		// Tint priority runs from top to bottom: a hit flashes toward the inverse colour and
		// shakes the body with a new random offset every 0.05 s scaled by Hit, then invincibility
		// flashes white, slow goes half white, a third chained bounce pulses dark, and health 1
		// blinks for about 30% of each 1.33 s cycle.
		if (Hit > 0f)
		{
			_Animation_Renderer.material.color = Color.Lerp(_Color, Color.white - _Color,
			                                                Mathf.PingPong(Time.time * 8f, 1f) * 0.7f);
			Hit_shakingTimer -= Time.deltaTime;
			if (Hit_shakingTimer <= 0f)
			{
				Hit_shakingTimer = 0.05f;
				Hit_shakingVec = new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f), 0f);
			}
			_Animation_Pivot.localPosition = Vector3.Lerp(_Animation_Pivot.localPosition, Hit_shakingVec * Hit,
			                                              Time.deltaTime * 33f);
			LandingSqueezeTime = 0f;
		}
		else if (Invincible > 0f)
		{
			_Animation_Renderer.material.color = Color.Lerp(_Color, Color.white,
			                                                Mathf.PingPong(Time.time * 8f, 1f) * 0.9f);
		}
		else if (DoSlow > 0f)
		{
			_Animation_Renderer.material.color = Color.Lerp(_Color, Color.white, 0.5f);
		}
		else if (DiveBounces >= 3)
		{
			_Animation_Renderer.material.color = Color.Lerp(_Color, Color.white * 0.3f,
			                                                Mathf.PingPong(Time.time * 8f, 1f));
		}
		else if (_PlayerStats.Health == 1)
		{
			if (Mathf.PingPong(Time.time * 1.5f, 1f) > 0.7f)
			{
				_Animation_Renderer.material.color = Color.Lerp(_Color, Color.white - _Color,
				                                                Mathf.PingPong(Time.time * 8f, 1f) * 0.7f);
			}
			else
			{
				_Animation_Renderer.material.color = _Color;
			}
		}
		else
		{
			_Animation_Renderer.material.color = _Color;
		}
		// The second material is a light version of the player colour, and the third material's
		// outline is a dark version of it.
		_Animation_Renderer.materials[1].color = Color.Lerp(_Color, Color.white, 0.7f);
		_Animation_Renderer.materials[2].SetColor("_ASEOutlineColor", _Color * 0.35f);
		if (DashVal > 0f)
		{
			DashParticles_EmissionModule.rateOverDistanceMultiplier = 5f;
			// The dash sound plays once per dash: DoAudio_Dash is re-armed only once DashVal is no
			// longer positive.
			if (DoAudio_Dash)
			{
				DoAudio_Dash = false;
				Audio_Dash.pitch = Random.Range(1.2f, 1.4f);
				Audio_Dash.Play();
			}
		}
		else
		{
			DashParticles_EmissionModule.rateOverDistanceMultiplier = 0f;
			DoAudio_Dash = true;
		}
		// Bomb shake shares the hit shake's timer and offset but follows it faster (53 instead of
		// 33).
		if (BombShake > 0f)
		{
			BombShake -= Time.deltaTime;
			Hit_shakingTimer -= Time.deltaTime;
			if (Hit_shakingTimer <= 0f)
			{
				Hit_shakingTimer = 0.05f;
				Hit_shakingVec = new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f), 0f);
			}
			_Animation_Pivot.localPosition = Vector3.Lerp(_Animation_Pivot.localPosition, Hit_shakingVec * BombShake,
			                                              Time.deltaTime * 53f);
			LandingSqueezeTime = 0f;
		}
		// The portal arrival runs after the move step, so it overrides this frame's position. The
		// timer falls 1.5 per second; the player is pinned with no velocity and no jump press, and
		// the owner sends a squeeze when it ends.
		if (WentThroughPortalAnim)
		{
			WentThroughPortalAnim_Timer -= Time.deltaTime * 1.5f;
			if (WentThroughPortalAnim_Timer <= 0f)
			{
				WentThroughPortalAnim = false;
				if (_PhotonView.isMine)
				{
					_PhotonView.RPC("DoSqueeze", PhotonTargets.All, new object[]
					{
						1.5f
					});
				}
			}
			Input_MoveDir = 0f;
			MyInputManager.Input_JumpDown[LocalPlayer] = false;
			_Transform.position = WentThroughPortalAnim_Pos;
			jumpspeed = 0f;
			fallspeed = 0f;
			moveDirection.x = 0f;
		}
		// Only the owner counts the landing squash down, and leaving the ground ends it early. It
		// eases toward a half-height, 0.25-lower pose and yields to the hit shake whenever Hit is
		// non-zero.
		if (LandingSqueezeTime > 0f && Hit == 0f)
		{
			if (_PhotonView.isMine)
			{
				LandingSqueezeTime -= Time.deltaTime;
				if (LandingSqueezeTime <= 0f || !isGrounded)
				{
					LandingSqueezeTime = 0f;
				}
			}
			_Animation_Pivot.localScale = Vector3.Lerp(_Animation_Pivot.localScale, new Vector3(1f, 0.5f, 1f),
			                                           Time.deltaTime * 33f);
			_Animation_Pivot.localPosition = Vector3.Lerp(_Animation_Pivot.localPosition, new Vector3(0f, -0.25f, 0f),
			                                              Time.deltaTime * 33f);
		}
		else if (WentThroughPortalAnim)
		{
			// The portal arrival scale is 1 − timer, so timer 1 gives scale 0 and timer 0.5 gives
			// 0.5.
			_Animation_Pivot.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, 1f - WentThroughPortalAnim_Timer);
		}
		else
		{
			// With no squash or portal animation, scale and offset relax back to normal at 16 per
			// second.
			_Animation_Pivot.localScale = Vector3.Lerp(_Animation_Pivot.localScale, Vector3.one, Time.deltaTime * 16f);
			_Animation_Pivot.localPosition = Vector3.Lerp(_Animation_Pivot.localPosition, Vector3.zero,
			                                              Time.deltaTime * 16f);
		}
		if (IsInLava)
		{
			// In lava, Hit is held at 0.6 to keep the flash going; the RGB split is skipped while
			// in lava. The sound and particles fire once per lava entry through latches that
			// re-arm outside lava.
			Hit = 0.6f;
			if (PlayLavaSound)
			{
				PlayLavaSound = false;
				Audio_Lava.Play();
			}
			if (DoLavaParticles)
			{
				DoLavaParticles = false;
				GameObject lavaParticles = (GameObject)Instantiate(Resources.Load("PlayerInLavaParticles"), _Transform.position - Vector3.up * 2f - Vector3.forward * 20f,
				                                                  Quaternion.Euler(-90f, 0f, 0f));
				// Lava particle colour comes from the level section found by z rounded to the
				// nearest 100.
				lavaParticles.GetComponent<ParticleSystem>().startColor = ((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100]).Lava_Blocks_Color;
				Destroy(lavaParticles, 5f);
			}
		}
		else
		{
			DoLavaParticles = true;
			PlayLavaSound = true;
			// The owner's copy and remote copies use different shader _Position and outline depth
			// values.
			if (_PhotonView.isMine)
			{
				_Animation_Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -19f, 0f));
				_Animation_Renderer.materials[1].SetVector("_Position", new Vector4(0f, 0f, -19f, 0f));
				_Animation_Renderer.materials[2].SetFloat("_ASEOutlineZ", -18f);
			}
			else
			{
				_Animation_Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -1.63f, 0f));
				_Animation_Renderer.materials[1].SetVector("_Position", new Vector4(0f, 0f, -1.63f, 0f));
				_Animation_Renderer.materials[2].SetFloat("_ASEOutlineZ", -1f);
			}
		}
		if (_Animation_Renderer.material.name == "Glitch 2")
		{
			// Skin glitch: when the timer reaches −1 it restarts at a random 0 to 0.5 with a
			// random sign. The effect is the clamped positive part × 1.7 × sign, so a short burst
			// is followed by about a second of calm.
			Skin_GlitchTimer -= Time.deltaTime;
			if (Skin_GlitchTimer <= -1f)
			{
				Skin_GlitchTimer = Random.Range(0f, 0.5f);
				Skin_GlitchVal = 1f;
				if (Random.value <= 0.5f)
				{
					Skin_GlitchVal = -1f;
				}
			}
			_Animation_Renderer.material.SetFloat("_GlitchAmount",
			                                      Mathf.Clamp01(Skin_GlitchTimer) * 1.7f * Skin_GlitchVal);
		}
		// Invincibility is counted down last, after every check this frame has read it.
		if (Invincible > 0f)
		{
			Invincible -= Time.deltaTime;
			if (Invincible <= 0f)
			{
				Invincible = 0f;
			}
		}
		if (IsTyping)
		{
			if (!_PlayerItems.ShowIsTyping.activeSelf)
			{
				_PlayerItems.ShowIsTyping.SetActive(true);
			}
		}
		else if (_PlayerItems.ShowIsTyping.activeSelf)
		{
			_PlayerItems.ShowIsTyping.SetActive(false);
		}
		if (!_PhotonView.isMine)
		{
			// A remote copy whose IsSendingData counter passes one second is parked far away at
			// −10000 on every axis; this method only ever increases the counter.
			IsSendingData += Time.deltaTime;
			if (IsSendingData > 1f)
			{
				_Transform.position = new Vector3(-10000f, -10000f, -10000f);
			}
		}
	}
}
