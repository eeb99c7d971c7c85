using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu's screens of what the save and the run hold (Unlocks, Challenges, Collected Items), and Play Online
// behind the online DLC.
public class MenuScreens
{
	static bool Drawn(string text)
	{
		return GUI.Drawn.Any(r => r.Text == text);
	}

	// a game booted with a save that holds Igor (new), the laser cannon and the start's Chap
	static void BootWithUnlocks()
	{
		Game.Start();
		Game.Frames(20);
		ES3.Save("UnlockedChars_V2", new List<string> { "Chap", "Igor" }, MainNetwork._ES3Settings);
		ES3.Save("UnlockedItems_V2", new List<string> { "LaserCannon" }, MainNetwork._ES3Settings);
		PlayerPrefs.SetInt("NewUnlockedChar" + "Igor", 1);
		Game.Start(true);
		Game.Frames(120);
	}

	[Fact]
	public void UnlocksShowTheSavedCharactersAndItemsAndLockTheRest()
	{
		BootWithUnlocks();
		Game.Click("Unlocks");

		Assert.True(Drawn("Igor"));
		Assert.False(Drawn("Baby"));
		Assert.True(Drawn("???"));
		Assert.True(Drawn("Characters: 2/13"));
		Assert.True(Drawn("UnlocksNewItem"));
		Assert.True(Drawn("Items: 1/63"));
		Assert.True(Drawn("LaserCannon"));
		Assert.True(Drawn("Lock"));

		Game.Click("Back");
		Assert.True(Drawn("Play"));
	}

	[Fact]
	public void ChallengesAreDoneWhenTheirUnlockIsSaved()
	{
		BootWithUnlocks();
		Game.Click("Challenges");

		Assert.True(Drawn("Done: 2/17"));
		Assert.True(Drawn("Untouchable - Done"));
		Assert.True(Drawn("Unlocked: Igor"));
		Assert.True(Drawn("Quick"));
		Assert.False(Drawn("Quick - Done"));
		Assert.False(Drawn("Secret Room - Done"));

		Game.Click("Page 1/4");
		Assert.True(Drawn("Secret Room - Done"));
		Assert.True(Drawn("Unlocked: im a firin mah lazor!"));
	}

	[Fact]
	public void CollectedItemsListEachLocalPlayersItemsWithCountsAndTheChosenOnesStats()
	{
		Game.Start();
		MainNetwork.LocalPlayersEnabled[1] = true;
		Game.PlayOffline();
		Game.Frames(60);
		MyFunctions.PlayerComponents second = MainNetwork.PlayersComponents.Single(p => p._Player.LocalPlayer == 1);
		short damage = (short)ItemList.ItemNameToID("DamageUp"), jump = (short)ItemList.ItemNameToID("JumpShots");
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable {
			{ MainNetwork.MyPlayerPhotonView.viewID.ToString() + "ItemList", new short[] { damage, jump, damage } },
			{ second._PhotonView.viewID.ToString() + "ItemList", new short[] { jump } } });
		Game.Press(KeyCode.Escape);
		Game.Frames(30);

		Game.Click("Collected Items");
		Assert.True(Drawn("Damage Up x2"));
		Assert.True(Drawn("Excrete when jumping x1"));
		Game.Click("Damage Up x2");
		Assert.Contains(GUI.Drawn, r => r.Text == ItemList.GetStatText(damage, 1.5f, 0f));

		Game.Click("Back");
		Game.Click("Collected Items P2");
		Assert.True(Drawn("Excrete when jumping x1"));
		Assert.False(Drawn("Damage Up x2"));
	}

	[Fact]
	public void PlayOnlineNeedsTheOnlineDlc()
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Play Online");
		Assert.True(Drawn("Online play needs the Online DLC"));
		Assert.False(Drawn("Create Room"));

		SteamManager.OnlineDLCOwnedByTest = true;
		Game.Frames(2);
		Game.Click("Play Online");
		Assert.False(Drawn("Online play needs the Online DLC"));
		Assert.True(Drawn("Create Room"));
	}
}
