using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// What the player keeps between runs: Malbytes to spend on upgrades, the win streak, the characters unlocked by
// challenges, and the damage numbers setting.
public class ProgressionValues
{
	static void SetMine(string key, object value)
	{
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { MainNetwork.MyPlayerPhotonView.viewID + key, value } });
	}

	static int Saved(string key)
	{
		return ES3.Load<int>(key, 0, MainNetwork._ES3Settings);
	}

	[Fact]
	public void ABossesMalbyteTakenAddsOneToTheSavedCurrencyThatTheUpgradeStationSpends()
	{
		Game.Start();
		Game.Frames(120);
		ES3.Save<int>("UpgradeCurrency", 9, MainNetwork._ES3Settings);
		Game.PlayOffline();
		Game.NextZone();
		Game.TeleportTo(IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Boss"));
		Game.Frames(150);
		EnemyVars boss = UnityEngine.Object.FindObjectsOfType<EnemyVars>().Single(e => e.IsBoss);
		boss.DealDamage(boss.HP);
		int malbyte = ItemList.ItemNameToID("Malbyte");
		ItemNew drop = null;
		for (int i = 0; i < 300 && drop == null; i++)
		{
			Game.Frames(1);
			drop = UnityEngine.Object.FindObjectsOfType<ItemNew>().FirstOrDefault(item => item.ItemID == malbyte);
		}
		Assert.Equal(MainNetwork.MyPlayerPhotonView.viewID, drop.OnlyForPlayerID);

		for (int i = 0; i < 200 && drop != null; i++)
		{
			MainNetwork.MyPlayer.position = drop.transform.position;
			Game.Frames(1);
		}
		Game.Frames(60);
		short[] items = (short[])PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID + "ItemList"];
		int taken = items.Count(id => id == malbyte);
		Assert.InRange(taken, 1, 2);
		Assert.Equal(9 + taken, Saved("UpgradeCurrency"));

		// the next time the game starts, the upgrade station spends them
		Game.Start(true);
		Game.PlayOffline();
		Game.Frames(60);
		MainNetwork.MyPlayer.position = GameObject.Find("Hub_Upgrade").transform.position;
		Game.Frames(80);
		Game.Press(KeyCode.E);
		string character = MainNetwork.MyPlayerScript._Animation_Pivot.GetChild(MainNetwork.MyPlayerScript._Character).name;
		Assert.Equal(1, Saved(character + "Level_V2"));
		Assert.Equal(9 + taken - 10, Saved("UpgradeCurrency"));
	}

	[Fact]
	public void AFinishedRunRaisesTheWinStreakAndAGameOverResetsIt()
	{
		Game.Start();
		Game.PlayOffline();
		Game.NextZone();
		Assert.True(ES3.Load<bool>("WinStreak_CurrentlyInGame", MainNetwork._ES3Settings));

		// the end of the ending scene, as its last villain scene ends it: every player is taken down in the ending
		MainNetwork._PhotonView.RPC("DoEndingScene", PhotonTargets.AllBuffered);
		SetMine("Health", 0);
		Game.Frames(250);
		Assert.Contains(GUI.Drawn, r => r.Kind == "Texture" && r.Text == "ThankYouForPlayingTex");
		Assert.Equal(1, LevelMaster.WinStreak);
		Assert.Equal(1, Saved("WinStreak"));
		Assert.False(ES3.Load<bool>("WinStreak_CurrentlyInGame", MainNetwork._ES3Settings));

		Game.Press(KeyCode.E);
		Game.WaitForLevel(0);
		Game.Frames(5);
		Assert.Contains("Win Streak: 1", UnityEngine.Object.FindObjectOfType<Hub_Dev>()._TextMesh.text);

		Game.NextZone();
		SetMine("Health", 0);
		Game.Frames(5);
		Assert.True(MainNetwork.AllPlayersDead);
		Assert.Equal(0, LevelMaster.WinStreak);
		Assert.Equal(0, Saved("WinStreak"));
	}

	[Fact]
	public void ASeedChangeAndARunLeftWithoutSaveAndQuitResetTheWinStreak()
	{
		Game.Start();
		Game.Frames(120);
		ES3.Save("WinStreak", 3, MainNetwork._ES3Settings);
		ES3.Save("UnlockedItems_V2", ItemList.Items.Select(i => (string)i["Icon"]).ToList(), MainNetwork._ES3Settings);
		Game.PlayOffline();
		Assert.Equal(3, LevelMaster.WinStreak);
		MainNetwork.MyPlayer.position = UnityEngine.Object.FindObjectOfType<GameModifiers>().transform.position;
		Game.Frames(60);
		Game.Press(KeyCode.E);
		Game.Frames(20);
		Input.SetInputString("4242");
		Game.Frames(1);
		Input.SetInputString("");
		Game.Press(KeyCode.Return);
		Game.Frames(30);
		Assert.Equal(4242, (int)PhotonNetwork.room.CustomProperties["Seed"]);
		Assert.Equal(0, LevelMaster.WinStreak);
		Assert.Equal(0, Saved("WinStreak"));

		// a streak, then a run that the game is closed in
		ES3.Save("WinStreak", 2, MainNetwork._ES3Settings);
		Game.NextZone();
		Assert.Equal(2, LevelMaster.WinStreak);
		Game.Start(true);
		Game.PlayOffline();
		Assert.Equal(0, LevelMaster.WinStreak);
		Assert.Equal(0, Saved("WinStreak"));
	}

	[Fact]
	public void EachChallengeCharacterUnlockedShowsItsMessage()
	{
		List<string> log = new List<string>();
		Action<string> sink = EngineHost.LogSink;
		EngineHost.LogSink = log.Add;
		HashSet<string> shown = new HashSet<string>();
		string[] characters;
		try
		{
			Game.Start();
			Game.PlayOffline();
			MyFunctions.ChallengeInfo[] challenges = ChallengesManager.ChallengesList.Where(c => c.UnlockType == "Char").ToArray();
			characters = challenges.Select(c => c.Unlock).ToArray();
			foreach (MyFunctions.ChallengeInfo challenge in challenges)
			{
				MainNetwork._PhotonView.RPC("DoUnlockChallenge", PhotonTargets.All, challenge.Name);
			}
			for (int i = 0; i < characters.Length * 520; i++)
			{
				Game.Frames(1);
				GUI.Drawn.ForEach(r => shown.Add(r.Text));
			}
		}
		finally
		{
			EngineHost.LogSink = sink;
		}

		Assert.Equal(new[] { "Faily", "Igor", "Quick", "Bob", "Nibble" }.OrderBy(c => c), characters.OrderBy(c => c));
		Assert.All(characters, c => Assert.Contains("<size=70>" + c + "</size>", shown));
		Assert.DoesNotContain(log, l => l.StartsWith("Exception") && !l.Contains("NotRunning"));
		Assert.Equal(new[] { "Chap" }.Concat(characters), ES3.Load<List<string>>("UnlockedChars_V2", MainNetwork._ES3Settings));
	}

	[Fact]
	public void DamageNumbersSwitchedOnInTheSettingsShowAHitsNumberAndStayOnAfterARestart()
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Settings");
		Game.Click("Damage Numbers: Off");
		Assert.Contains(GUI.Drawn, r => r.Text == "Damage Numbers: On");
		Game.Click("Back");

		Game.Start(true);
		Game.PlayOffline();
		Assert.True(MainNetwork.DmgNumbers);
		LevelSettings tutorial = IngameGui.LevelArray_LevelSettings.Single(s => s.IsTutorial);
		Game.TeleportTo(tutorial);
		Game.Frames(150);
		DmgNumber number = null;
		Input.SetKey(KeyCode.D, true);
		for (int i = 0; i < 200 && number == null; i++)
		{
			Game.Frames(1);
			number = UnityEngine.Object.FindObjectOfType<DmgNumber>();
		}
		Input.SetKey(KeyCode.D, false);
		Assert.StartsWith("Dummy", number.HitEnemy);
		Assert.True(float.Parse(number._TextMesh.text, System.Globalization.CultureInfo.InvariantCulture) > 0);
	}
}
