using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The main menu's choices, clicked as a player clicks them.
public class Menu
{
	[Fact]
	public void PlayJoinsTheOfflineRoomAndStartsTheRun()
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Play");

		Assert.Equal(ClientState.Joined, PhotonNetwork.connectionStateDetailed);
		Assert.Equal("Off", PhotonNetwork.room.Name);
		ExitGames.Client.Photon.Hashtable room = PhotonNetwork.room.CustomProperties;
		Assert.Equal(0, (int)room["LevelIndex"]);
		Assert.Equal((int)room["Seed"], (int)room["Level"]);
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("StartTime"));
		Assert.False(MainMenu.Open);
	}

	[Fact]
	public void ASettingIsWrittenToTheKeyTheGameReads()
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Settings");
		Game.Click("Show FPS: Off");

		Assert.True(IngameGui.ShowFps);
		Assert.Equal(1, PlayerPrefs.GetInt("ShowFps", 0));
		Assert.Contains(GUI.Drawn, r => r.Text == "Show FPS: On");
	}

	[Fact]
	public void AReboundKeyIsSavedAndLoadedBack()
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Controls");
		Game.Click("Jump: W");
		Input.SetKey(KeyCode.K, true);
		Game.Frames(2);
		Input.SetKey(KeyCode.K, false);
		Game.Frames(2);

		Assert.Equal("K", MyInputManager.Input_Keyboard_Jump[0]);
		Assert.Equal("K", PlayerPrefs.GetString("v8_0Input_Keyboard_Jump"));
		MyInputManager.Input_Keyboard_Jump[0] = "W";
		typeof(MyInputManager).GetMethod("LoadInputs", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MainNetwork._MyInputManager, null);
		Assert.Equal("K", MyInputManager.Input_Keyboard_Jump[0]);
	}
}
