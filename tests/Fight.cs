using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A run fought through: the enemies of a zone's rooms take the player's own shots and stomps, and the zone bosses stand
// in their rooms.
public class Fight
{
	// zone 1 of the first seed whose level has an unglitched room built from that data with a chest among its rewards,
	// past the arrival's invincibility
	static LevelSettings ZoneOneWith(string data)
	{
		Game.Start();
		Game.PlayOffline();
		LevelSettings room = Game.ZoneOneWith(s => s._LevelData.name == data && s.Glitch == string.Empty && s.RewardsList.Count > 0);
		Game.Frames(120);
		return room;
	}

	// the log while the action runs
	static List<string> Logged(System.Action action)
	{
		List<string> log = new List<string>();
		System.Action<string> sink = EngineHost.LogSink;
		EngineHost.LogSink = line => { log.Add(line); sink(line); };
		try
		{
			action();
		}
		finally
		{
			EngineHost.LogSink = sink;
		}
		return log;
	}

	// Zone 1's "Ledges": a Runner, a Jumpy, a FloorChomper and an EvilBat, then a Fly, a Runner and a LavaBeast. The player
	// clears it from left to right, kept unhurt: it steps onto the floor beside the leftmost enemy (off the lava) when that
	// one is out of reach, and its auto-aim does the rest.
	[Fact]
	public void AFightRoomIsClearedWaveByWaveByThePlayersShotsThenItsPortalOpensAndItsRewardsCome()
	{
		LevelSettings room = ZoneOneWith("1_Combat_Ledges");
		Game.TeleportTo(room);
		Dictionary<string, int> waveOf = new Dictionary<string, int>();
		List<string> log = Logged(() =>
		{
			for (int i = 0; i < 3000 && !room.RewardsSpawned; i++)
			{
				MainNetwork.MyPlayerScript.Invincible = 1;
				EnemyVars[] enemies = Game.InRoom<EnemyVars>(room);
				foreach (EnemyVars e in enemies)
				{
					waveOf[e.name] = room.EnemyWave;
				}
				EnemyVars next = enemies.OrderBy(e => e.transform.position.x).FirstOrDefault();
				if (next != null && Vector2.Distance(next.transform.position, MainNetwork.MyPlayer.position) > 10)
				{
					float x = next.transform.position.x + 6;
					if (x > 20 || (x > 1 && x < 5))
					{
						x = next.transform.position.x - 6;
					}
					MainNetwork.MyPlayer.position = new Vector3(x, 1.4f, room.Zpos);
				}
				Game.Frames(1);
			}
		});

		Assert.Contains(waveOf, w => w.Key.StartsWith("Jumpy") && w.Value == 0);
		Assert.Contains(waveOf, w => w.Key.StartsWith("LavaBeast") && w.Value == 1);
		Assert.Empty(Game.InRoom<EnemyVars>(room));
		Assert.Equal(room.EnemyList.Count, room.EnemyWave);
		Assert.True(room.RewardsSpawned);
		Assert.Single(Game.InRoom<TreasureChest>(room));
		Assert.DoesNotContain(log, l => l.StartsWith("Exception"));

		for (int i = 0; i < 70 && !Portal.PlayerIsPorting; i++)
		{
			MainNetwork.MyPlayer.position = room.Portal.position;
			Game.Frames(1);
		}
		Assert.True(Portal.PlayerIsPorting);
	}

	// A later wave leaves out an enemy within 15 units of the player or of its last stable position, taken a second before
	// (MainNetwork.SpawnLevelEnemys): wherever those two stand in a fight room, up to 25 units apart, some of each wave is
	// farther off (wave 0 too: the ExtraEnemyWave glitch repeats it as a later wave).
	[Fact]
	public void EveryWaveOfAFightRoomHasAnEnemyFarFromAnyTwoFloorPositionsASecondApart()
	{
		Game.Start();
		foreach (Object o in Resources.LoadAll("Levels"))
		{
			LevelData data = ((GameObject)o).GetComponent<LevelData>();
			if (data.name.Split('_')[1] != "Combat")
			{
				continue;
			}
			HashSet<Vector2> solid = new HashSet<Vector2>(data._MainBlocks.Select(b => b.pos).Concat(data._Lava.Select(b => b.pos)));
			Vector2[] floor = data._MainBlocks.Select(b => b.pos + Vector2.up).Where(p => !solid.Contains(p) && !solid.Contains(p + Vector2.up)).ToArray();
			foreach (IGrouping<string, MyFunctions.Entity> wave in data._Entities.Where(e => e.options.Contains("Wave:")).GroupBy(e => e.options))
			{
				foreach (Vector2 stand in floor)
				{
					foreach (Vector2 stable in floor.Where(p => Vector2.Distance(p, stand) <= 25))
					{
						Assert.True(wave.Any(e => Vector2.Distance(stand, e.pos) > 15 && Vector2.Distance(stable, e.pos) > 15), data.name + " " + wave.Key + " at " + stand + " and " + stable);
					}
				}
			}
		}
	}

	// zone 1's "Ledges": the last enemy of wave 0 dies while the player stands on one side of the room and its last stable
	// position lies on the other; the next wave comes all the same
	[Fact]
	public void TheNextWaveComesWhenTheLastEnemyDiesWithThePlayerAndItsLastStablePositionFarApart()
	{
		LevelSettings room = ZoneOneWith("1_Combat_Ledges");
		Game.TeleportTo(room);
		Game.Frames(150);
		Assert.Equal(0, room.EnemyWave);
		foreach (EnemyVars e in Game.InRoom<EnemyVars>(room))
		{
			e.DealDamage(e.HP);
		}
		for (int i = 0; i < 300 && room.EnemyWave == 0; i++)
		{
			MainNetwork.MyPlayer.position = new Vector3(-12.5f, 1.4f, room.Zpos);
			MainNetwork.MyPlayerScript.LastStablePos = new Vector3(12.5f, 1.4f, room.Zpos);
			Game.Frames(1);
		}

		Assert.Equal(1, room.EnemyWave);
		Assert.NotEmpty(Game.InRoom<EnemyVars>(room));
	}

	// a dive from above onto a Jumpy: the stomp hurts it and its effect plays out with no exception
	[Fact]
	public void AStompOnAnEnemyHurtsItAndLogsNoException()
	{
		Game.Start();
		Game.PlayOffline();
		Game.NextZone();
		Game.Frames(120);
		Vector3 at = new Vector3(6, 1, MainNetwork.MyPlayer.position.z);
		GameObject spawned = PhotonNetwork.InstantiateSceneObject("Jumpy", at, Quaternion.identity, 0, new object[] { "SpawnDelay:0.1" });
		Game.Frames(30);
		EnemyVars jumpy = spawned.GetComponent<EnemyVars>();
		float hp = jumpy.HP;

		List<string> log = Logged(() =>
		{
			MainNetwork.MyPlayer.position = at + Vector3.up * 5;
			Game.Frames(2);
			Input.SetKey(KeyCode.S, true);
			for (int i = 0; i < 60 && Object.FindObjectOfType<DiveHitEffect>() == null; i++)
			{
				Game.Frames(1);
			}
			Input.SetKey(KeyCode.S, false);
			Assert.NotNull(Object.FindObjectOfType<DiveHitEffect>());
			Game.Frames(150);
		});

		Assert.True(jumpy == null || jumpy.HP < hp);
		Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
	}

	// zone 5's boss room: The Null Slug, with its name and its bar over the screen
	[Fact]
	public void ZoneFivesBossRoomHoldsTheNullSlugWithItsBossBar()
	{
		Game.Start();
		Game.PlayOffline();
		for (int zone = 1; zone <= 5; zone++)
		{
			Game.NextZone();
		}
		LevelSettings room = IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Boss");
		Game.TeleportTo(room);
		Game.Frames(150);

		EnemyVars boss = Game.InRoom<EnemyVars>(room).Single(e => e.IsBoss);
		Assert.NotNull(boss.GetComponent<BigGhost>());
		Assert.Equal("The Null Slug", boss.BossName);
		Assert.Equal(3500, boss.HPMax);
		int name = GUI.Drawn.FindIndex(r => r.Text == "The Null Slug");
		Assert.True(name >= 0);
		Assert.Equal(GUI.Drawn[name + 2].Rect.width, GUI.Drawn[name + 3].Rect.width, 1); // the HP over its background, full
	}

	// zone 3's room of The Glitch (seed 29 is the first whose zone 3 draws that room among its dead ends): the boss over
	// its floor markers, with its name and bar, taking the player's shots
	[Fact]
	public void ZoneThreesGlitchRoomHoldsTheGlitchWhichTakesShots()
	{
		Game.Start();
		Game.PlayOffline();
		MainNetwork.ChangeSeed(29);
		Game.Frames(5);
		for (int zone = 1; zone <= 3; zone++)
		{
			Game.NextZone();
		}
		LevelSettings room = IngameGui.LevelArray_LevelSettings.Single(r => r.Event == "GlitchBoss");
		Game.TeleportTo(room);
		Game.Frames(300);

		EnemyVars boss = Game.InRoom<EnemyVars>(room).Single(e => e.IsBoss);
		Assert.NotNull(boss.GetComponent<GlitchBossV3>());
		Assert.Equal("The Glitch!", boss.BossName);
		Assert.Contains(GUI.Drawn, r => r.Text == "The Glitch!");
		for (int i = 0; i < 1500 && boss.HP == boss.HPMax; i++) // it floats from floor to floor, now and then into the player's range
		{
			Game.Frames(1);
		}
		Assert.True(boss.HP < boss.HPMax);
	}

	// the Fire Feet item: a flame on each tile the player stands on, one however long it stays there
	[Fact]
	public void FireFeetLeavesOneFlameATile()
	{
		Game.Start();
		Game.PlayOffline();
		Game.NextZone();
		Game.Frames(120);
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { MainNetwork.MyPlayerPhotonView.viewID + "ItemList", new short[] { (short)ItemList.ItemNameToID("FireFeet") } } });
		Vector3 at = MainNetwork.MyPlayer.position;
		for (int tile = 0; tile < 3; tile++)
		{
			MainNetwork.MyPlayer.position = at + Vector3.right * tile;
			Game.Frames(40);
		}

		FireFeet[] flames = Object.FindObjectsOfType<FireFeet>();
		Assert.Equal(3, flames.Length);
		Assert.Equal(3, flames.Select(f => f.transform.position.x).Distinct().Count());
	}

	// a room with the HSV glitch (every normal room has a glitch with the GlitchesOnly modifier): its hazards hurt a
	// player who stays in one
	[Fact]
	public void TheHSVGlitchsHazardHurtsAPlayerStandingInIt()
	{
		Game.Start();
		Game.PlayOffline();
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "GlitchesOnly", true } });
		LevelSettings room = Game.ZoneOneWith(s => s.Glitch == "HSVLevelGlitch");
		Game.TeleportTo(room);
		Game.Frames(120);
		GlitchHSV hazard = Game.InRoom<GlitchHSV>(room).First();
		string health = MainNetwork.MyPlayerPhotonView.viewID + "Health";
		int before = (int)PhotonNetwork.room.CustomProperties[health];
		for (int i = 0; i < 200 && (int)PhotonNetwork.room.CustomProperties[health] == before; i++)
		{
			MainNetwork.MyPlayer.position = hazard.transform.position;
			Game.Frames(1);
		}

		Assert.Equal(before - 1, (int)PhotonNetwork.room.CustomProperties[health]);
	}

	// the kinds the zones' fight rooms hold beside the walkers, jumpers and shooters the tests above meet
	static string[] Kinds = { "LavaBeast", "FloorChomper", "EvilBat", "HidingDude", "RunningBombDude", "LittleBuffDude", "OrbGuy", "Worm", "Mush", "Bee", "BugSpawner", "BugSpawnerBig", "WanderDrone" };

	// Zone by zone, the first fight room: each of those kinds comes with its wave, loses HP to the player's shots (the
	// player kept a few units beside it, unhurt) and dies; every other enemy of the room dies at once.
	[Fact]
	public void EveryEnemyKindOfTheFightRoomsTakesThePlayersShotsAndDies()
	{
		Game.Start();
		Game.PlayOffline();
		HashSet<string> hit = new HashSet<string>();
		HashSet<string> died = new HashSet<string>();
		List<string> log = Logged(() =>
		{
			for (int zone = 1; zone <= 6; zone++)
			{
				Game.NextZone();
				LevelSettings room = IngameGui.LevelArray_LevelSettings.First(r => r._LevelData.name.Contains("_Combat_"));
				Game.TeleportTo(room);
				Dictionary<EnemyVars, KeyValuePair<string, float>> full = new Dictionary<EnemyVars, KeyValuePair<string, float>>(); // kind, first HP
				for (int i = 0; i < 30000 && !room.RewardsSpawned; i++)
				{
					MainNetwork.MyPlayerScript.Invincible = 1;
					EnemyVars target = null;
					foreach (EnemyVars e in Game.InRoom<EnemyVars>(room))
					{
						string kind = e.name.Split('(')[0];
						if (!Kinds.Contains(kind))
						{
							e.DealDamage(e.HP);
							continue;
						}
						if (!full.ContainsKey(e))
						{
							full[e] = new KeyValuePair<string, float>(kind, e.HP);
						}
						if (e.HP < full[e].Value)
						{
							hit.Add(kind);
						}
						target = target ?? e;
					}
					foreach (EnemyVars gone in full.Keys.Where(e => e == null).ToArray())
					{
						died.Add(full[gone].Key);
						full.Remove(gone);
					}
					if (target != null)
					{
						Vector3 at = target.transform.position + new Vector3(target.transform.position.x > 0 ? -4 : 4, -2, 0);
						MainNetwork.MyPlayer.position = new Vector3(Mathf.Clamp(at.x, -30, 30), Mathf.Clamp(at.y, 1.4f, 4), room.Zpos);
					}
					Game.Frames(1);
				}
				Assert.True(room.RewardsSpawned, "zone " + zone);
			}
		});

		Assert.Equal(Kinds.OrderBy(k => k), hit.Intersect(died).OrderBy(k => k));
		Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
	}

	// an evil bat killed in a fight room while the zone's boss fight runs sends the big bat into the boss room
	[Fact]
	public void AnEvilBatsDeathSendsTheBigBatIntoTheBossRoom()
	{
		LevelSettings room = ZoneOneWith("1_Combat_Ledges");
		LevelSettings boss = IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Boss");
		Game.TeleportTo(boss);
		Game.Frames(150);
		Game.TeleportTo(room);
		Game.Frames(150);
		EvilBat bat = Game.InRoom<EvilBat>(room).Single();
		bat.GetComponent<EnemyVars>().DealDamage(bat.GetComponent<EnemyVars>().HP);
		Game.Frames(20);

		Assert.True(bat == null);
		Assert.Single(Game.InRoom<EvilBatBoss>(boss));
		Assert.True(PhotonNetwork.room.CustomProperties.ContainsKey("EvilBat"));
	}

	// a little beetle in zone 1's "Ledges" (kept alive against the player's shots), its next point set under the lava pit
	// (it flies through lava), then, from the room's left, past the top of the left wall: the room's bounds keep it in
	[Fact]
	public void AFlyingEnemyDrivenIntoTheLavaPitAndPastAWallStaysInsideItsRoom()
	{
		LevelSettings room = ZoneOneWith("1_Combat_Ledges");
		Game.TeleportTo(room);
		LittleBeetle beetle = PhotonNetwork.InstantiateSceneObject("LittleBeetle", new Vector3(3, 3, room.Zpos), Quaternion.identity, 0, new object[] { "SpawnDelay:0.1" }).GetComponent<LittleBeetle>();
		System.Reflection.FieldInfo nextPoint = typeof(LittleBeetle).GetField("NextPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		Game.Frames(1);
		foreach (Vector2[] drive in new[] { new[] { new Vector2(3, 3), new Vector2(3, -20) }, new[] { new Vector2(-28, 7), new Vector2(-60, 20) } })
		{
			beetle.transform.position = (Vector3)drive[0] + Vector3.forward * room.Zpos;
			for (int i = 0; i < 400; i++)
			{
				MainNetwork.MyPlayerScript.Invincible = 1;
				beetle.GetComponent<EnemyVars>().HP = 7;
				nextPoint.SetValue(beetle, (Vector3)drive[1] + Vector3.forward * room.Zpos);
				Game.Frames(1);
				Vector3 at = beetle.transform.position;
				Assert.True(at.x > room.LevelBounds.min.x && at.x < room.LevelBounds.max.x && at.y > room.LevelBounds.min.y && at.y < room.LevelBounds.max.y, "toward " + drive[1] + ": " + at);
			}
		}
	}
}
