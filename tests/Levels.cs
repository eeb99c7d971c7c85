using System.Linq;
using UnityEngine;
using Xunit;

// Runs and their levels, as LevelMaster.LoadLevel builds them from the room's properties.
public class Levels
{
	static void NextLevel()
	{
		int from = LevelMaster.LevelIndex;
		MainNetwork.GenerateLevel(true, false);
		for (int i = 0; i < 300 && (LevelMaster.LevelIndex == from || LevelMaster.IsCurrentlyLoadingLevel); i++)
		{
			Game.Frames(1);
		}
		Assert.Equal(from + 1, LevelMaster.LevelIndex);
	}

	static LevelSettings[] Rooms()
	{
		return LevelMaster._Transform.Cast<Transform>().Select(t => t.GetComponent<LevelSettings>()).ToArray();
	}

	// what every client must build alike: where each room is, what it holds and which enemies it will spawn
	static string Layout()
	{
		return string.Join("\n", Rooms().Select(r => r.Zpos + " " + r.Level_Pos + " " + r.Event + " " + r.Level_Name + " " + r.transform.Find("Blocks").GetComponent<MeshFilter>().sharedMesh.vertices.Length + " " + string.Join(",", r.EnemyList.SelectMany(w => w).Select(e => e["Name"] + "@" + e["Pos"]))));
	}

	[Fact]
	public void TheSameLevelBuildsTheSameRooms()
	{
		Game.Start();
		Game.PlayOffline();
		MainNetwork.ChangeSeed(4242);
		Game.Frames(5);
		NextLevel();
		string first = Layout();

		MainNetwork.ChangeSeed(4242);
		Game.Frames(5);
		NextLevel();

		Assert.Equal(first, Layout());
		Assert.Contains("Boss", first);
	}

	[Fact]
	public void TheHubThenZoneOneAreBuiltWithSettingsAndAPortalInEveryRoom()
	{
		Game.Start();
		Game.PlayOffline();
		Assert.Equal(0, LevelMaster.LevelIndex);
		foreach (int zone in new[] { 0, 1 })
		{
			LevelSettings[] rooms = Rooms();
			Assert.NotEmpty(rooms);
			Assert.Equal(rooms.Length, LevelMaster._LevelSettings_Hash.Count);
			foreach (LevelSettings room in rooms)
			{
				Assert.Same(room, LevelMaster._LevelSettings_Hash[room.Zpos]);
				Assert.NotNull(room.Portal);
				Assert.Equal(room.Zpos, Mathf.RoundToInt(room.Portal.position.z / 100) * 100);
			}
			Assert.Equal(rooms.Length, IngameGui.LevelArray_Used.Count);
			if (zone == 0)
			{
				NextLevel();
			}
		}
	}

	[Fact]
	public void ThePlayerIsSpawnedOnceAndKeptOnTheNextLevel()
	{
		Game.Start();
		Game.PlayOffline();
		Player player = Object.FindObjectsOfType<Player>().Single();
		Assert.Same(player.transform, MainNetwork.MyPlayer);
		int view = player.GetComponent<PhotonView>().viewID;

		NextLevel();
		Game.Frames(60);

		Assert.Same(player, Object.FindObjectsOfType<Player>().Single());
		Assert.Equal(view, player.GetComponent<PhotonView>().viewID);
		Assert.True(LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(player.transform.position.z / 100) * 100));
	}

	[Fact]
	public void LevelMinusOneClearsTheRunAndTheNextStartsAtTheHub()
	{
		Game.Start();
		Game.PlayOffline();
		NextLevel();
		MainNetwork.IsEndingScene = true;

		MainNetwork.GenerateLevel(true, true);

		Assert.Equal(-1, LevelMaster.Level_ID);
		Assert.Equal(-1, LevelMaster.LevelIndex);
		Assert.Empty(LevelMaster._LevelSettings_Hash.Keys);
		Assert.False(PhotonNetwork.room.CustomProperties.ContainsKey("LevelIndex"));
		Assert.False(MainNetwork.IsEndingScene);
		Game.Frames(30);
		Assert.Equal(0, LevelMaster.LevelIndex);
	}
}
