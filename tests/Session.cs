using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The session around the run: boot and settings, saves, online rooms, local co-op, chat, pause, music, camera,
// HUD, input, and the dev and Twitch branches.
public class Session
{
	// the hub of an offline game, the player settled at its start point
	static void Hub()
	{
		Game.Start();
		Game.PlayOffline();
		Game.Frames(60);
	}

	static LevelSettings CombatRoom()
	{
		return IngameGui.LevelArray_LevelSettings.First(r => r.Event == string.Empty && r.EnemyList.Count > 0);
	}

	static void TeleportTo(LevelSettings room)
	{
		Game.TeleportTo(room);
		Game.Frames(60);
	}

	static bool Drawn(string text)
	{
		return GUI.Drawn.Any(r => r.Text == text);
	}

	static void Chat(string text)
	{
		Game.Press(KeyCode.T);
		Game.Frames(12);
		Input.SetInputString(text);
		Game.Frames(1);
		Game.Press(KeyCode.Return);
	}

	// J02
	[Fact]
	public void BootAppliesTheSavedSettingsAndSeedsTheSave()
	{
		Game.Start();
		PlayerPrefs.SetFloat("CameraZoom5", 30f);
		PlayerPrefs.SetFloat("GuiScale", 1.2f);
		PlayerPrefs.SetInt("MaxFps2", 60);
		PlayerPrefs.SetInt("Antialiasing", 0);
		PlayerPrefs.SetFloat("MusicVolume_v4", 0.25f);
		Game.Frames(20);

		Assert.Equal(30f, Cam.minOrthographicSize);
		Assert.Equal(1.2f, IngameGui.GuiScale);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Cam._Camera.allowMSAA);
		Assert.Equal(0.25f, MainNetwork.GetVolume("Music"));
		Assert.Equal(0.5f, MainNetwork.GetVolume("Master"));
		Assert.Equal(new[] { "Chap" }, ES3.Load<List<string>>("UnlockedChars_V2", MainNetwork._ES3Settings));
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("UserID"));
		Assert.Equal(PlayerPrefs.GetString("UserID"), PhotonNetwork.AuthValues.UserId);
		Assert.Same(GameObject.Find("MainNetwork/Players").transform, MainNetwork._Players);

		Input.SetKey(KeyCode.LeftAlt, true);
		Game.Press(KeyCode.Return);
		Assert.True(Screen.fullScreen);
	}

	// J48
	[Fact]
	public void ARestartKeepsTheSaveTheSettingsAndTheUserId()
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Settings");
		Game.Click("Sound Volume: 100%");
		ES3.Save("UnlockedChars_V2", new List<string> { "Chap", "Baby" }, MainNetwork._ES3Settings);
		string user = PlayerPrefs.GetString("UserID");

		Game.Start(true);
		Game.Frames(20);
		Assert.Equal(0f, MainNetwork.GetVolume("Sound"));
		Assert.Equal(new[] { "Chap", "Baby" }, ES3.Load<List<string>>("UnlockedChars_V2", MainNetwork._ES3Settings));
		Assert.Equal(user, PhotonNetwork.AuthValues.UserId);
	}

	// J06
	[Fact]
	public void AnOnlineRoomIsMadeFromTheLobbyAndHiddenOnceTheRunLeavesTheHub()
	{
		Game.Start();
		SteamManager.OnlineDLCOwnedByTest = true;
		Game.Frames(120);
		Game.Click("Play Online");
		Game.Frames(40);
		Assert.True(Drawn("Connected"));
		Game.Click("Public Room: No");
		Game.Click("Create Room");
		Assert.False(PhotonNetwork.offlineMode);
		Assert.Equal(PhotonNetwork.room.Name, PlayerPrefs.GetString("ConnectedRoom"));
		Assert.True(Drawn("Room: " + PhotonNetwork.room.Name));

		Game.Click("Start Game");
		Game.WaitForLevel(0);
		Game.Frames(5);
		Assert.True(PhotonNetwork.room.IsVisible);
		Game.NextZone();
		Game.Frames(5);
		Assert.False(PhotonNetwork.room.IsVisible);
	}

	[Fact]
	public void AMissingRoomByNameAndAnEmptyRoomListSayWhy()
	{
		Game.Start();
		SteamManager.OnlineDLCOwnedByTest = true;
		Game.Frames(120);
		Game.Click("Play Online");
		Game.Frames(40);
		Game.Click("Join Room by Name");
		Input.SetInputString("Nowhere");
		Game.Frames(1);
		Game.Press(KeyCode.Return);
		Game.Frames(2);
		Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);
		Assert.True(Drawn("This room does not exist!"));

		Game.Click("Room List");
		Game.Frames(2);
		Assert.True(Drawn("No rooms found."));
	}

	// J08
	[Fact]
	public void ASecondLocalPlayerJoinsInTheHubAndLeavesWhenTurnedOff()
	{
		Hub();
		Game.Press(KeyCode.Escape);
		Game.Frames(30);
		Game.Click("Player Setup");
		Game.Click("Local Players: 1");
		Game.Frames(5);

		MyFunctions.PlayerComponents second = MainNetwork.PlayersComponents.Single(p => p._Player.LocalPlayer == 1);
		Assert.Equal("P2", second._Transform.name);
		Assert.InRange(second._Transform.position.x - MainNetwork.MyPlayer.position.x, -3f, 3f);
		Assert.True(PhotonNetwork.room.CustomProperties.ContainsKey(second._PhotonView.viewID + "Health"));

		MainNetwork.LocalPlayersEnabled[1] = false;
		Game.Frames(2);
		Assert.Single(MainNetwork.PlayersComponents);
		Assert.True(second._Transform == null);
	}

	// J09
	[Fact]
	public void ATypedMessageGoesToTheChatAndAboveThePlayer()
	{
		Hub();
		Chat("hello");
		Game.Frames(20);

		Assert.Equal(0, MainNetwork.DoChat);
		Assert.Equal(MainNetwork.MyPlayer.name + ": hello", IngameGui.FullChat);
		Assert.True(Drawn(IngameGui.FullChat));
		Assert.Contains(Object.FindObjectsOfType<ChatMsg>(), c => c.GetComponent<TextMesh>().text.Contains(">hello</color>"));
	}

	[Fact]
	public void ABlankMessageIsNotSent()
	{
		Hub();
		Chat("   ");
		Game.Frames(20);

		Assert.Equal(0, MainNetwork.DoChat);
		Assert.Equal(string.Empty, IngameGui.FullChat);
		Assert.Empty(Object.FindObjectsOfType<ChatMsg>());
	}

	// J10
	[Fact]
	public void EscapePausesASoloGameUntilBackToGame()
	{
		Hub();
		Game.Press(KeyCode.Escape);
		Game.Frames(2);
		Assert.True(MainMenu.Open);
		Assert.True(MainNetwork.GamePaused);
		float x = MainNetwork.MyPlayer.position.x;
		Input.SetKey(KeyCode.D, true);
		Game.Frames(20);
		Assert.Equal(x, MainNetwork.MyPlayer.position.x);

		Game.Click("Back to Game");
		Assert.False(MainMenu.Open);
		Assert.False(MainNetwork.GamePaused);
		Assert.True(MainNetwork.MyPlayer.position.x > x + 1);
	}

	[Fact]
	public void LeaveGameReturnsToTheMainMenu()
	{
		Hub();
		Game.Press(KeyCode.Escape);
		Game.Frames(30);
		Game.Click("Leave Game");

		Assert.Equal(-1, LevelMaster.Level_ID);
		Assert.False(PhotonNetwork.offlineMode);
		Assert.True(MainNetwork.MyPlayer == null);
		Assert.Empty(LevelMaster.LevelObjects);
		Assert.True(MainMenu.Open);
		Assert.True(Drawn("Play"));
	}

	// J44
	[Fact]
	public void MusicPlaysTheMenuHubAndZoneTracksAndFadesToCombatWithEnemies()
	{
		Game.Start();
		Game.Frames(150);
		Music music = Object.FindObjectOfType<Music>();
		Assert.Equal("Rogue Glitch (Menu)", music._AudioSourceCombat.clip.name);

		Game.PlayOffline();
		Game.Frames(60);
		Assert.Equal("Hub", music._AudioSourceAmbient.clip.name);
		Game.NextZone();
		Game.Frames(150);
		Assert.Equal("Megabyte Forest COMBAT", music._AudioSourceCombat.clip.name);
		Assert.Equal("Megabyte Forest LOOP", music._AudioSourceAmbient.clip.name);
		Assert.Equal(0f, music._AudioSourceCombat.volume);
		Assert.True(music._AudioSourceAmbient.volume > 0.2f);

		TeleportTo(CombatRoom());
		Game.Frames(100);
		Assert.True(music._AudioSourceCombat.volume > music._AudioSourceAmbient.volume);
	}

	// J45
	[Fact]
	public void TheCameraMovesToTheRoomEnteredShakesAndKeepsItsQualityTier()
	{
		Hub();
		LevelSettings tutorial = IngameGui.LevelArray_LevelSettings.Single(r => r.Event == "Tutorial");
		TeleportTo(tutorial);
		Assert.Equal(tutorial.Zpos, Cam._Transform.position.z);
		Assert.Equal(tutorial.LevelBounds.center.x, Cam._Transform.position.x, 1);

		Cam.Shake_Timer = 0.5f;
		Game.Frames(3);
		Assert.NotEqual(Vector2.zero, (Vector2)Cam._Camera_LocalTransform.localPosition);
		Game.Frames(30);
		Assert.Equal(Vector2.zero, (Vector2)Cam._Camera_LocalTransform.localPosition);

		GDW.CRTEffect crt = Cam._Camera.GetComponent<GDW.CRTEffect>();
		Assert.True(crt.enabled);
		MainNetwork.ImageQuality = 1;
		Game.Frames(1);
		Assert.False(crt.enabled);
	}

	// J46
	[Fact]
	public void TheHudShowsStatsInTheHubAndTimeFpsAndRoomTitlesInAZone()
	{
		List<string> log = new List<string>();
		System.Action<string> sink = EngineHost.LogSink;
		EngineHost.LogSink = log.Add;
		try
		{
			Hub();
		}
		finally
		{
			EngineHost.LogSink = sink;
		}
		Assert.DoesNotContain(log, l => l.Contains("IngameGui"));
		Game.Frames(230);
		Assert.Contains(GUI.Drawn, r => r.Text.Contains(MainNetwork.MyPlayer.name + "</size></color>") && r.Text.Contains("Health:"));
		Assert.True(Drawn("No active item\nequipped"));
		Assert.DoesNotContain(GUI.Drawn, r => r.Text.StartsWith("Time:"));

		IngameGui.ShowFps = true;
		Game.NextZone();
		TeleportTo(IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Shop"));
		Assert.Contains(GUI.Drawn, r => r.Text.StartsWith("Time: "));
		Assert.Contains(GUI.Drawn, r => r.Text.StartsWith("FPS: "));
		Assert.True(Drawn("Shop"));
	}

	// J47
	[Fact]
	public void EachLocalPlayersKeysMoveItsOwnPlayerAndThePointerShowsInMenusOnly()
	{
		Game.Start();
		Game.Frames(120);
		Assert.True(MainNetwork._MouseCursor.activeSelf);
		MainNetwork.LocalPlayersEnabled[1] = true;
		MyInputManager.Input_Keyboard_Right[1] = "L";
		Game.PlayOffline();
		Game.Frames(60);
		Assert.False(MainNetwork._MouseCursor.activeSelf);

		Transform second = MainNetwork.PlayersComponents.Single(p => p._Player.LocalPlayer == 1)._Transform;
		float x1 = MainNetwork.MyPlayer.position.x, x2 = second.position.x;
		Input.SetKey(KeyCode.L, true);
		Game.Frames(20);
		Assert.Equal(x1, MainNetwork.MyPlayer.position.x);
		Assert.True(second.position.x > x2 + 1);
		Assert.Equal(new Vector2(1, 0), MyInputManager.Input_MoveDir[1]);
		Assert.Equal(0, MyInputManager.PlayerInputType[1]);
	}

	// J51
	[Fact]
	public void DebugDeleteKeySkipsTheEnemiesOfThePlayersRoom()
	{
		Hub();
		Game.NextZone();
		LevelSettings room = CombatRoom();
		TeleportTo(room);
		Game.Press(KeyCode.Delete);
		Assert.NotEmpty(Game.InRoom<EnemyVars>(room));

		MainNetwork.Debug = true;
		Game.Press(KeyCode.Delete);
		Assert.Empty(Game.InRoom<EnemyVars>(room));
		Assert.Equal(room.EnemyList.Count, room.EnemyWave);
	}

	// J50
	[Fact]
	public void TwitchViewersAddEnemiesToARoomsFirstWave()
	{
		Game.Start();
		Twitch.IsActive = true;
		Game.PlayOffline();
		Game.NextZone();
		LevelSettings room = CombatRoom();
		int wave = room.EnemyList[0].Count;
		TeleportTo(room);

		Assert.Equal(wave + (wave + 1) / 2, room.EnemyList[0].Count);
		Assert.Equal(wave + (wave + 1) / 2, Game.InRoom<EnemyVars>(room).Length);
	}

	[Fact]
	public void ATwitchItemVoteHoldsTheChestsItemsUntilItEndsThenKeepsTheFirst()
	{
		Game.Start();
		Twitch.IsActive = true;
		Twitch.VoteTime = 2f;
		Game.PlayOffline();
		Game.Frames(150);
		PhotonNetwork.InstantiateSceneObject("ChestSmall", MainNetwork.MyPlayer.position + Vector3.right * 2, Quaternion.identity, 0, null);
		Game.Frames(60);
		Game.Press(KeyCode.E);
		Game.Frames(50);
		List<GameObject> items = new List<GameObject>(Twitch.ItemVote_GameObjectList);
		Assert.Equal(3, items.Count);
		Assert.All(items, i => Assert.True(i.GetComponent<ItemNew>().TwitchVote));
		Assert.True(Twitch.VoteTimer > 0);

		Game.Frames(100);
		Assert.Equal(0f, Twitch.VoteTimer);
		Assert.False(items[0].GetComponent<ItemNew>().TwitchVote);
		Assert.True(items[1] == null && items[2] == null);
	}
}
