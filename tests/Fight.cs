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

	// Zone 1's "Ledges": a Runner and a Jumpy, then a Fly and a Runner. The player clears it from left to right: it steps
	// onto the floor beside the leftmost enemy (off the lava) when that one is out of reach, and its auto-aim does the rest.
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
		Assert.Contains(waveOf, w => w.Key.StartsWith("Fly") && w.Value == 1);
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

	// A later wave leaves out an enemy within 15 units of the player (MainNetwork.SpawnLevelEnemys): wherever a player
	// stands in a fight room, some of each later wave is farther off.
	[Fact]
	public void EveryLaterWaveOfAFightRoomHasAnEnemyFarFromWhereverThePlayerStands()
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
			IEnumerable<Vector2> floor = data._MainBlocks.Select(b => b.pos + Vector2.up).Where(p => !solid.Contains(p) && !solid.Contains(p + Vector2.up));
			IEnumerable<IGrouping<string, MyFunctions.Entity>> laterWaves = data._Entities.Where(e => e.options.Contains("Wave:") && !e.options.Contains("Wave:0")).GroupBy(e => e.options);
			foreach (IGrouping<string, MyFunctions.Entity> wave in laterWaves)
			{
				foreach (Vector2 stand in floor)
				{
					Assert.True(wave.Any(e => Vector2.Distance(stand, e.pos) > 15), data.name + " " + wave.Key + " at " + stand);
				}
			}
		}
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
}
