using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The main menu's choices, clicked as a player clicks them.
public class Menu
{
	// as the start's "click TEXT": the centre of the last drawing of TEXT (the lit face), button down one frame, up the next
	static void Click(string text)
	{
		GUIRecord face = GUI.Drawn.Last(r => r.Text == text);
		Input.SetMousePosition(new Vector3(face.Rect.x + face.Rect.width * 0.5f, Screen.height - (face.Rect.y + face.Rect.height * 0.5f), 0));
		Input.SetMouseButton(0, true);
		Game.Frames(1);
		Input.SetMouseButton(0, false);
		Game.Frames(20);
	}

	[Fact]
	public void PlayJoinsTheOfflineRoomAndStartsTheRun()
	{
		Game.Start();
		Game.Frames(120);
		Click("Play");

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
		Click("Settings");
		Click("Show FPS: Off");

		Assert.True(IngameGui.ShowFps);
		Assert.Equal(1, PlayerPrefs.GetInt("ShowFps", 0));
		Assert.Contains(GUI.Drawn, r => r.Text == "Show FPS: On");
	}

	[Fact]
	public void AReboundKeyIsSavedAndLoadedBack()
	{
		Game.Start();
		Game.Frames(120);
		Click("Controls");
		Click("Jump: W");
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
