using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Zone 6's way to the end: Snag's room, the virus boss, the villain portal into the villain's room, the villain's boss
// room and the escape, each scene and fight started by the game as the player reaches it.
public class Villain
{
	static List<string> Tracks = new List<string>();
	static List<string> Lines = new List<string>();

	// frames, noting each music track the game picks and each line the villain says
	static void Run(int frames)
	{
		Music music = Object.FindObjectOfType<Music>();
		for (int i = 0; i < frames; i++)
		{
			Game.Frames(1);
			string track = music._MusicTracksByName.FirstOrDefault(t => t.Value == Music.PlayTrack).Key;
			if (track != null && (Tracks.Count == 0 || Tracks.Last() != track))
			{
				Tracks.Add(track);
			}
			foreach (ChatMsg msg in Object.FindObjectsOfType<ChatMsg>())
			{
				if (!Lines.Contains(msg.GetComponent<TextMesh>().text))
				{
					Lines.Add(msg.GetComponent<TextMesh>().text);
				}
			}
		}
	}

	// the scene's last line, typed out in full
	static bool Said(int scene)
	{
		return Lines.Any(l => l.Contains(TXT.Villain_Text[scene].Last().Text));
	}

	static LevelSettings Room(string name)
	{
		return IngameGui.LevelArray_LevelSettings.Single(s => s.Event == name);
	}

	static LevelSettings Here()
	{
		return MainNetwork.MyPlayerScript.Current_LevelSettings;
	}

	// shots at whatever of the room shows its hitbox, until the room is clear and no scene runs
	static void Fight(int frames)
	{
		for (int i = 0; i < frames / 20 && (Here().EnemyCount > 0 || Object.FindObjectOfType<VillainAnim>() != null || PhotonNetwork.room.CustomProperties.ContainsKey("VillainStarter")); i++)
		{
			foreach (EnemyVars enemy in Object.FindObjectsOfType<EnemyVars>().Where(e => e._LevelSettings == Here() && e.HP > 0 && e.Hitbox_Main != null && e.Hitbox_Main.gameObject.activeInHierarchy))
			{
				enemy._PhotonView.RPC("SendDmg", PhotonTargets.MasterClient, enemy.HP);
			}
			Run(20);
		}
	}

	// back where the portal brought the player, a jump into the portal, then the way to the neighbour
	static void Through(LevelSettings next)
	{
		MainNetwork.MyPlayer.position = LevelMaster.GetArrival(Here());
		Run(20);
		Input.SetKey(KeyCode.W, true);
		Run(12);
		Input.SetKey(KeyCode.W, false);
		Run(20);
		Vector2 way = next.Level_Pos - Here().Level_Pos;
		KeyCode key = way.x > 0 ? KeyCode.D : way.x < 0 ? KeyCode.A : way.y > 0 ? KeyCode.W : KeyCode.S;
		Input.SetKey(key, true);
		Run(40);
		Input.SetKey(key, false);
		Run(60);
	}

	[Fact]
	public void ZoneSixLeadsFromSnagThroughTheVirusBossTheVillainsRoomAndBossToTheEnding()
	{
		Tracks.Clear();
		Lines.Clear();
		Game.Start();
		Game.PlayOffline();
		for (int zone = 1; zone <= 6; zone++)
		{
			Game.NextZone();
		}
		Assert.Null(IngameGui.LevelArray_LevelSettings.SingleOrDefault(s => s.Event == "Boss").Portal_Boss);
		Assert.DoesNotContain((Room("Final2").Level_Pos + Room("Villain").Level_Pos) * 0.5f, IngameGui.LevelArray_Connections_Hash);

		// Snag's room, as the map's portal brings the player: the first scene, Snag, its second form, the virus
		Game.TeleportTo(Room("Final1"));
		Run(100);
		Assert.True(MainNetwork.IsVillainScene);
		Fight(3000);
		Assert.Null(Object.FindObjectOfType<FinalGlitch_Form2>());
		Assert.True(Said(3));

		// the virus boss, then its villain portal
		Through(Room("Final2"));
		Assert.Equal("Final2", Here().Event);
		Run(20);
		Assert.NotNull(Object.FindObjectOfType<FinalGlitch_VirusBoss>());
		Fight(3000);
		Assert.True(Said(4));
		MainNetwork.MyPlayer.position = Here().Portal_Boss.position;
		for (int i = 0; i < 600 && Here().Event != "Villain"; i++)
		{
			Run(1);
		}
		Assert.Equal("Villain", Here().Event);

		// the villain's room, then the villain's boss
		Run(50);
		Fight(1500);
		Assert.True(Said(0));
		Through(Room("Boss"));
		Assert.Equal("Boss", Here().Event);
		Run(20);
		Assert.Contains(GUI.Drawn, r => r.Text == "Glitched Malfecto");
		Fight(1500);
		Assert.True(Said(5));
		Run(20);

		// the escape: the villain carries the players off, and the run ends as a finished one
		Through(Room("Final4"));
		Assert.Equal("Final4", Here().Event);
		for (int i = 0; i < 3000 && !GUI.Drawn.Any(r => r.Text == "ThankYouForPlayingTex"); i++)
		{
			Run(1);
		}
		Assert.True(Said(6));
		Assert.True(MainNetwork.IsEndingScene);
		Assert.True(MainNetwork.AllPlayersDead);
		Run(220);
		Assert.Contains(GUI.Drawn, r => r.Text == "Press 'E' to restart the game!");
		string[] picked = { "GlitchBoss", "PostBoss", "Boss" + Music.FinalGlitchVirusBossMusic, "PostBoss", "Villain", "Boss6", "PostBoss", "EscapeLoop", "Escape", "GameOver" };
		int n = 0;
		foreach (string track in Tracks)
		{
			if (n < picked.Length && track == picked[n])
			{
				n++;
			}
		}
		Assert.Equal(picked.Length, n);
	}

	// a scene's key, left set by the old level (a player who took the boss portal during it), shuts no portal of the next
	[Fact]
	public void ANewLevelStartsWithoutTheScenesKey()
	{
		Game.Start();
		Game.PlayOffline();
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "VillainStarter", true } });
		Game.NextZone();
		Game.Frames(110);
		Assert.False(PhotonNetwork.room.CustomProperties.ContainsKey("VillainStarter"));
		Input.SetKey(KeyCode.W, true);
		Game.Frames(12);
		Input.SetKey(KeyCode.W, false);
		Game.Frames(20);
		Assert.True(Portal.PlayerIsPorting);
	}
}
