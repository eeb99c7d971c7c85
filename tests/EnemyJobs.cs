using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Enemies, hazards and bosses, spawned as the game spawns them (the room's wave, or a scene object with the options
// EnemyVars reads) in zone 1 of an offline run.
public class EnemyJobs
{
	// zone 1, the player in its start room, past the arrival's invincibility
	static void EnterZoneOne()
	{
		Game.Start();
		Game.PlayOffline();
		Game.NextZone();
		Game.Frames(120);
	}

	static GameObject Spawn(string name, float x, float y, params object[] options)
	{
		return PhotonNetwork.InstantiateSceneObject(name, new Vector3(x, y, MainNetwork.MyPlayer.position.z), Quaternion.identity, 0, options);
	}

	static int Health()
	{
		return (int)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID + "Health"];
	}

	// the boss bar under the boss's name: its frame, its background, then its HP
	static Rect BossBar(string name)
	{
		return GUI.Drawn[GUI.Drawn.FindIndex(r => r.Text == name) + 3].Rect;
	}

	[Fact]
	public void WalkerWaitsOutItsSpawnDelayThenHurtsThePlayerItTouchesAndWalksTheFloor()
	{
		EnterZoneOne();
		int health = Health();
		GameObject runner = Spawn("Runner", 6, 1, "SpawnDelay:1");
		Game.Frames(2);
		Vector3 start = runner.transform.position;
		MainNetwork.MyPlayer.position = start + Vector3.up * 0.7f;

		Game.Frames(40);
		Assert.Equal(start, runner.transform.position);
		Assert.Equal(health, Health());
		Game.Frames(20);
		Assert.Equal(health - 1, Health());
		Game.Frames(30);
		Assert.True(Mathf.Abs(runner.transform.position.x - start.x) > 2);
		Assert.InRange(runner.transform.position.y, 0.5f, 1f);
	}

	// on a system whose numbers take a decimal comma, the options written with a point read alike
	[Fact]
	public void SpawnDelayAndExplosionSizeWithADecimalPointReadAlikeUnderADecimalComma()
	{
		EnterZoneOne();
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			GameObject runner = Spawn("Runner", 6, 1, "SpawnDelay:0.5");
			Game.Frames(40);
			Assert.True(runner.GetComponent<EnemyVars>().IsActive);

			MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, MainNetwork.MyPlayerPhotonView.viewID, new Vector3(-12, 1, MainNetwork.MyPlayer.position.z), new[] { "Size:3.5", "DontDoClusterBombs" });
			Assert.Equal(3.5f, Object.FindObjectsOfType<Explosion>().Single().Size);
		}
		finally
		{
			CultureInfo.CurrentCulture = before;
		}
	}

	[Fact]
	public void ShooterFiresAtThePlayerFromAfarAndItsShotHurts()
	{
		EnterZoneOne();
		int health = Health();
		GameObject copter = Spawn("Copter", 8, 6, "SpawnDelay:0.5");
		NewProjectile shot = null;
		for (int i = 0; i < 200 && shot == null; i++)
		{
			Game.Frames(1);
			shot = Object.FindObjectOfType<NewProjectile>();
		}
		Assert.NotNull(shot);
		for (int i = 0; i < 200 && Health() == health; i++)
		{
			Game.Frames(1);
		}
		Assert.Equal(health - 1, Health());
		Assert.True(Vector2.Distance(copter.transform.position, MainNetwork.MyPlayer.position) > 3);
	}

	[Fact]
	public void SpikesStayDownInARoomWithoutEnemiesAndRiseToHurtWhileItHasSome()
	{
		EnterZoneOne();
		int health = Health();
		Spawn("Spikes", 16, 1, "0,1,0.5,0.3");
		Game.Frames(10);
		MainNetwork.MyPlayer.position = new Vector3(16, 1.5f, MainNetwork.MyPlayer.position.z);
		Game.Frames(110);
		Assert.Equal(health, Health());

		Spawn("Runner", -12, 1, "SpawnDelay:99");
		Game.Frames(110);
		Assert.Equal(health - 1, Health());
	}

	[Fact]
	public void BossOfTheBossRoomShowsItsBarAndItsDeathOpensTheBossPortal()
	{
		EnterZoneOne();
		LevelSettings room = IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Boss");
		Game.TeleportTo(room);
		Game.Frames(150);
		EnemyVars boss = Object.FindObjectsOfType<EnemyVars>().Single(e => e.IsBoss);
		float full = BossBar("Mega Piranha").width;
		boss.DealDamage(boss.HP / 2);
		Game.Frames(20);
		Assert.Equal(full / 2, BossBar("Mega Piranha").width, 1);
		MainNetwork.MyPlayer.position = room.Portal_Boss.position;
		Game.Frames(1);
		Assert.False(Portal_Boss.PlayerIsPorting);

		boss.DealDamage(boss.HP);
		Game.Frames(200);
		Assert.True(boss == null);
		Assert.DoesNotContain(GUI.Drawn, r => r.Text == "Mega Piranha");
		MainNetwork.MyPlayer.position = room.Portal_Boss.position;
		Game.Frames(1);
		Assert.True(Portal_Boss.PlayerIsPorting);
	}
}
