using System.Linq;
using UnityEngine;
using Xunit;

// The player's jobs through the game's code: portals and secret rooms, enemy waves, movement, damage and death,
// shooting, bombs, items and the tutorial.
public class PlayerJobs
{
	// an offline game started from the menu's Play; with a zone, zone 1 with the player at rest in its start room
	static LevelSettings Enter(bool zone = true, int players = 1)
	{
		Game.Start();
		MainNetwork.LocalPlayersEnabled[1] = players > 1;
		Game.Frames(120);
		Game.Click("Play");
		Game.WaitForLevel(0);
		if (zone)
		{
			Game.NextZone();
		}
		Game.Frames(110);
		return MainNetwork.MyPlayerScript.Current_LevelSettings;
	}

	static void Hold(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		Game.Frames(frames);
		Input.SetKey(key, false);
	}

	static GameObject Spawn(string prefab, Vector3 offset, params object[] data)
	{
		return PhotonNetwork.InstantiateSceneObject(prefab, MainNetwork.MyPlayer.position + offset, Quaternion.identity, 0, data);
	}

	// the hub's tutorial room, the player brought in as its portal brings players
	static LevelSettings EnterTutorial()
	{
		Enter(false);
		LevelSettings tutorial = IngameGui.LevelArray_LevelSettings.Single(s => s.IsTutorial);
		TeleportTo(LevelMaster.GetArrival(tutorial));
		return tutorial;
	}

	static void TeleportTo(Vector3 pos)
	{
		MainNetwork.MyPlayerPhotonView.RPC("DoTeleportTo", PhotonTargets.All, pos);
		Game.Frames(110);
	}

	// kills what the room's waves bring, as shots do, until they are all spawned and dead
	static void ClearRoom(LevelSettings room)
	{
		for (int i = 0; i < 6 && (room.EnemyCount > 0 || room.EnemyWave < room.EnemyList.Count); i++)
		{
			foreach (EnemyVars enemy in Object.FindObjectsOfType<EnemyVars>().Where(e => e._LevelSettings == room))
			{
				enemy._PhotonView.RPC("SendDmg", PhotonTargets.MasterClient, 999f);
			}
			Game.Frames(110);
		}
	}

	static object Mine(string key, PhotonView view = null)
	{
		return PhotonNetwork.room.CustomProperties[(view ?? MainNetwork.MyPlayerPhotonView).viewID + key];
	}

	static void SetMine(string key, object value, PhotonView view = null)
	{
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { (view ?? MainNetwork.MyPlayerPhotonView).viewID + key, value } });
	}

	[Fact]
	public void PortalTakesThePlayerToTheChosenNeighbourRoom()
	{
		LevelSettings start = Enter();
		Hold(KeyCode.W, 12);
		Game.Frames(20);
		Assert.True(Portal.PlayerIsPorting);

		string way = start.Portal.GetComponent<Portal>().PortalDestinations[0];
		int d = System.Array.IndexOf(new[] { "right", "left", "up", "down" }, way);
		Hold(new[] { KeyCode.D, KeyCode.A, KeyCode.W, KeyCode.S }[d], 40);
		LevelSettings next = IngameGui.LevelArray_LevelSettings.Single(s => s.Level_Pos == start.Level_Pos + new[] { Vector2.right, Vector2.left, Vector2.up, Vector2.down }[d]);
		Assert.Equal(next.Zpos, MainNetwork.MyPlayer.position.z);
		Assert.Equal(next.Level_Pos, (Vector2)Mine("CurrentLevel"));
		Assert.Contains(next.Level_Pos, IngameGui.LevelArray_Visited_Hash);
	}

	[Fact]
	public void ABombedSecretWallOpensAPortalToTheSecretRoom()
	{
		Enter();
		Secret_BG wall = Object.FindObjectOfType<Secret_BG>();
		Vector3 arrival = (Vector3)wall.GetComponent<PhotonView>().instantiationData[0];
		TeleportTo(new Vector3(wall.transform.position.x, wall.transform.position.y + 0.4f, Mathf.Round(wall.transform.position.z / 100) * 100));
		ClearRoom(MainNetwork.MyPlayerScript.Current_LevelSettings);

		Game.Press(KeyCode.Space);
		Game.Frames(2);
		Assert.True(wall == null);
		Assert.NotNull(Object.FindObjectsOfType<Portal_Secret>().Single(p => Mathf.Abs(p.transform.position.z - MainNetwork.MyPlayer.position.z) < 5));
		Game.Frames(150);
		LevelSettings secret = MainNetwork.MyPlayerScript.Current_LevelSettings;
		Assert.Equal(arrival.z, secret.Zpos);
		Assert.Contains(secret.Event, new[] { "SecretRoom", "Faily", "Quick", "Nibble" });
		Assert.Equal(secret.Level_Pos, (Vector2)Mine("CurrentLevel"));
	}

	[Fact]
	public void ClearingARoomsWavesClearsItAndSpawnsItsReward()
	{
		Enter();
		LevelSettings room = IngameGui.LevelArray_LevelSettings.OrderByDescending(s => s.EnemyList.Count).First(s => s.Event == "" && s.RewardsList.Count > 0);
		TeleportTo(room.Portal.position);
		Assert.Equal(0, room.EnemyWave);
		Assert.True(room.EnemyCount > 0);
		Assert.False(room.RewardsSpawned);

		ClearRoom(room);
		Assert.Equal(room.EnemyList.Count, room.EnemyWave);
		Assert.Equal(1, MainNetwork.RoomsCleared);
		Assert.True(room.RewardsSpawned);
		Assert.Contains(Object.FindObjectsOfType<PhotonView>(), v => v.name.StartsWith("Chest") && v.transform.position.z == room.Zpos);
	}

	[Fact]
	public void PlayerRunsToTheWallAndJumpsBackToTheFloor()
	{
		LevelSettings start = Enter();
		float floor = MainNetwork.MyPlayer.position.y;
		Hold(KeyCode.D, 20);
		Assert.Equal(1, MainNetwork.MyPlayerScript.AnimState);
		Hold(KeyCode.D, 150);
		Assert.InRange(MainNetwork.MyPlayer.position.x, start.LevelBounds.max.x - 2.5f, start.LevelBounds.max.x - 1.5f);

		Hold(KeyCode.W, 10);
		Assert.Equal(11, MainNetwork.MyPlayerScript.AnimState);
		Assert.True(MainNetwork.MyPlayer.position.y > floor + 3);
		Game.Frames(80);
		Assert.Equal(floor, MainNetwork.MyPlayer.position.y, 0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Jumps"));
	}

	[Fact]
	public void OneMoreJumpInTheAirButNoThird()
	{
		Enter();
		Hold(KeyCode.D, 20);
		Game.Frames(50);
		for (int i = 0; i < 3; i++)
		{
			Game.Press(KeyCode.W);
			Game.Frames(8);
		}
		Assert.Equal(2, PlayerPrefs.GetInt("Jumps"));
	}

	[Fact]
	public void AHitOnTheLastHeartEndsTheRunAndConfirmRestartsFromTheHub()
	{
		Enter();
		SetMine("Health", 1);
		Spawn("Dummy", Vector3.zero);
		Game.Frames(5);
		Assert.Equal(0, (int)Mine("Health"));
		Assert.True(MainNetwork.AllPlayersDead);
		Assert.True(MainNetwork.MyPlayer.position.y < -9000);

		Game.Frames(210);
		Assert.Contains(GUI.Drawn, r => r.Text == "Press 'E' to restart the game!");
		Game.Press(KeyCode.E);
		Game.WaitForLevel(0);
		Game.Frames(10);
		Assert.False(MainNetwork.AllPlayersDead);
		Assert.True((int)Mine("Health") > 0);
		Assert.Equal("Hub", MainNetwork.MyPlayerScript.Current_LevelSettings.Event);
	}

	[Fact]
	public void ADownedPlayerLeavesAGhostAndIsRevivedOnceTheRoomIsClear()
	{
		Enter(true, 2);
		Player second = MainNetwork.PlayersComponents.Single(p => p._Player.LocalPlayer == 1)._Player;
		PhotonView view = second.GetComponent<PhotonView>();
		GameObject dummy = Spawn("Dummy", Vector3.right * 8);
		Game.Frames(2);
		SetMine("Health", 0, view);
		Game.Frames(5);
		Assert.NotNull(second.GhostPlayer);
		Assert.False(MainNetwork.AllPlayersDead);
		Assert.Equal(0, (int)Mine("Health", view));

		dummy.GetComponent<PhotonView>().RPC("SendDmg", PhotonTargets.MasterClient, 999f);
		Game.Frames(5);
		Assert.Equal(1, (int)Mine("Health", view));
		Assert.True(second.GhostPlayer == null);
		Assert.True(second.transform.position.y > -9000);
		Assert.Equal(1, PlayerPrefs.GetInt("TimesRevived"));
	}

	[Fact]
	public void PlayerShootsAnEnemyInRangeAndSight()
	{
		Enter();
		GameObject dummy = Spawn("Dummy", Vector3.right * 6);
		Game.Frames(40);
		Assert.True(dummy.GetComponent<EnemyVars>().HP < 30);
		Assert.True(PlayerPrefs.GetInt("ShotsFired") > 0);
		Assert.True(PlayerPrefs.GetInt("DamageDealt") > 0);
	}

	[Fact]
	public void AnEnemyBehindAWallIsNotShot()
	{
		Enter();
		Hold(KeyCode.D, 150);
		GameObject dummy = Spawn("Dummy", Vector3.right * 5);
		Game.Frames(40);
		Assert.Equal(30, dummy.GetComponent<EnemyVars>().HP);
		Assert.Equal(0, PlayerPrefs.GetInt("ShotsFired"));
	}

	[Fact]
	public void BombKeyDropsABombThatDestroysEnemiesAndCostsOne()
	{
		Enter();
		int bombs = (int)Mine("Bombs");
		GameObject dummy = Spawn("Dummy", Vector3.right * 3);
		Game.Frames(2);
		Game.Press(KeyCode.Space);
		Assert.Single(Object.FindObjectsOfType<Bomb>());
		Assert.True(dummy == null);
		Assert.Equal(bombs - 1, (int)Mine("Bombs"));
		Assert.Equal(1, PlayerPrefs.GetInt("BombsUsed"));

		SetMine("Bombs", 0);
		Game.Frames(60);
		Game.Press(KeyCode.Space);
		Assert.Empty(Object.FindObjectsOfType<Bomb>());
	}

	[Fact]
	public void ActiveItemFiresOnItsKeyAndRechargesWithTime()
	{
		Enter();
		int dash = ItemList.ItemNameToID("Dash");
		SetMine("ItemList", new short[] { (short)dash });
		Player player = MainNetwork.MyPlayerScript;
		Assert.Equal("Dash", player._PlayerStats.CurrentActiveItem);

		float x = MainNetwork.MyPlayer.position.x;
		Input.SetKey(KeyCode.D, true);
		Game.Press(KeyCode.Return);
		Game.Frames(5);
		Input.SetKey(KeyCode.D, false);
		Assert.True(MainNetwork.MyPlayer.position.x > x + 5);
		Assert.Equal(0, player.ActiveItemCooldown);
		Assert.Equal(0, (int)PhotonNetwork.room.CustomProperties["ActiveItemCD" + dash]);

		// still charging: no dash, only the walk
		Game.Frames(20);
		x = MainNetwork.MyPlayer.position.x;
		Input.SetKey(KeyCode.A, true);
		Game.Press(KeyCode.Return);
		Game.Frames(5);
		Input.SetKey(KeyCode.A, false);
		Assert.True(MainNetwork.MyPlayer.position.x > x - 4);

		// charged by the seconds; a dash without a direction gives its charge back
		Game.Frames(110);
		Assert.Equal(2, player.ActiveItemCooldown);
		Game.Press(KeyCode.Return);
		Assert.Equal(2, player.ActiveItemCooldown);
	}

	[Fact]
	public void ItemsAddToTheStatsAndASynergySetDropsItsItem()
	{
		Enter();
		PlayerStats stats = MainNetwork.MyPlayerScript._PlayerStats;
		float damage = stats.Damage;
		SetMine("ItemList", new short[] { (short)ItemList.ItemNameToID("DamageUp"), (short)ItemList.ItemNameToID("JumpShots") });
		Assert.Equal(damage + 0.15f, stats.Damage, 3);
		Assert.True(stats.JumpShots);

		ItemNew spikes = Spawn("ItemNew", Vector3.right * 2, "ItemID:" + ItemList.ItemNameToID("EmitSpikes")).GetComponent<ItemNew>();
		for (int i = 0; i < 200 && spikes != null; i++)
		{
			MainNetwork.MyPlayer.position = spikes.transform.position;
			Game.Frames(1);
		}
		Assert.True(stats.EmitSpikes);
		Assert.True((bool)Mine("SynergySpawnedSpikyJumpShots"));
		Assert.Contains(Object.FindObjectsOfType<ItemNew>(), i => i.ItemID == ItemList.ItemNameToID("SpikyJumpShots") && i.OnlyForPlayerID == MainNetwork.MyPlayerPhotonView.viewID);
	}

	[Fact]
	public void TutorialDummyComesBackAndTheTutorialCostsNoHeartOrBomb()
	{
		LevelSettings tutorial = EnterTutorial();
		int health = (int)Mine("Health");
		int bombs = (int)Mine("Bombs");
		Dummy dummy = Object.FindObjectsOfType<Dummy>().Single(d => d.transform.position.z == tutorial.Zpos);
		MainNetwork.MyPlayer.position = dummy.transform.position + Vector3.up;
		Game.Press(KeyCode.Space);
		Game.Frames(5);
		Assert.True(dummy == null);
		Assert.Equal(bombs, (int)Mine("Bombs"));
		Assert.Equal(health, (int)Mine("Health"));
		Dummy again = Object.FindObjectsOfType<Dummy>().Single(d => d.transform.position.z == tutorial.Zpos);
		Assert.Equal(10, again.GetComponent<EnemyVars>().SpawnDelay_Timer, 0);

		MainNetwork.MyPlayer.position = new Vector3(6, 5.5f, tutorial.Zpos);
		Game.Frames(30);
		Assert.Contains(Object.FindObjectsOfType<ChatMsg>(), c => c.GetComponent<TextMesh>().text.Contains("Well Done!"));
	}

	[Fact]
	public void TheTrainingItemIsTakenAwayOnLeavingTheTutorial()
	{
		LevelSettings tutorial = EnterTutorial();
		ItemNew item = null;
		for (int i = 0; i < 300 && item == null; i++)
		{
			Game.Frames(1);
			item = Object.FindObjectsOfType<ItemNew>().FirstOrDefault(n => n.transform.position.z == tutorial.Zpos);
		}
		for (int i = 0; i < 200 && item != null; i++)
		{
			MainNetwork.MyPlayer.position = item.transform.position;
			Game.Frames(1);
		}
		Assert.Equal(new short[] { 0 }, (short[])Mine("ItemList"));
		Assert.Equal("TutorialItem", (string)ItemList.Items[0]["Icon"]);

		TeleportTo(LevelMaster.GetArrival(IngameGui.LevelArray_LevelSettings[0]));
		Assert.Empty((short[])Mine("ItemList"));
	}
}
