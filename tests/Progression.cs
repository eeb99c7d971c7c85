using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Progression through the game's code: challenges and their unlocks, experience, upgrades, dropping items.
public class Progression
{
	// the hub of an offline game, after what is set at the menu
	static void EnterHub(System.Action atMenu = null)
	{
		Game.Start();
		Game.Frames(300);
		atMenu?.Invoke();
		Game.PlayOffline();
		Assert.NotNull(MainNetwork.MyPlayer);
	}

	static void SetRoom(string key, object value)
	{
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { MainNetwork.MyPlayerPhotonView.viewID.ToString() + key, value } });
	}

	static List<string> Unlocked()
	{
		return ES3.Load<List<string>>("UnlockedItems_V2", MainNetwork._ES3Settings);
	}

	[Fact]
	public void ChallengeMetUnlocksItsRewardInTheSaveOnce()
	{
		EnterHub();
		PlayerPrefs.SetInt("Die50TimesChallenge", 1);
		MainNetwork.GenerateLevel(true, false);
		for (int i = 0; i < 300 && LevelMaster.LevelIndex != 1; i++)
		{
			Game.Frames(1);
		}

		SetRoom("Health", 0);
		Game.Frames(3);
		Assert.Equal(0, PlayerPrefs.GetInt("Die50TimesChallenge"));
		Assert.Contains(GUI.Drawn, r => r.Text != null && r.Text.Contains("'Something to cool your anger...'"));
		Assert.Equal(1, PlayerPrefs.GetInt("NewUnlocked" + ItemList.ItemNameToID("IceCube")));

		// the challenge stays met: it is not unlocked again
		Game.Frames(100);
		MainNetwork._PhotonView.RPC("DoUnlockChallenge", PhotonTargets.All, "Something to cool your anger...");
		Game.Frames(2);
		Assert.Single(Unlocked(), "IceCube");
		Assert.Empty(UnlockManager.NewUnlocks);
	}

	[Fact]
	public void ExperienceOfClearedRoomsFillsTheBarAndUnlocksAnItemAtTheLevelsEnd()
	{
		EnterHub();
		for (int i = 0; i < 13; i++)
		{
			MainNetwork._PhotonView.RPC("RoomCleared", PhotonTargets.All);
		}
		int unlocked = Unlocked().Count;

		SetRoom("Health", 0);
		HashSet<string> shown = new HashSet<string>();
		for (int i = 0; i < 400; i++)
		{
			Game.Frames(1);
			GUI.Drawn.ForEach(r => shown.Add(r.Text));
		}
		Assert.Contains("50/100", shown);
		Assert.Contains("New Item\nUnlocked!", shown);
		Assert.Equal(1, ES3.Load<int>("ProgressLevel", MainNetwork._ES3Settings));
		Assert.Equal(0, ES3.Load<int>("Progress", MainNetwork._ES3Settings));
		Assert.Equal(unlocked + 1, Unlocked().Count);

		// once the unlock has been shown, the points left over fill the next bar
		Game.Frames(500);
		Assert.Equal(13 * 8 - 100, ES3.Load<int>("Progress", MainNetwork._ES3Settings));
	}

	[Fact]
	public void UpgradeBoughtWithSavedCurrencyRaisesTheCharacterLevel()
	{
		EnterHub(() => ES3.Save<int>("UpgradeCurrency", 40, MainNetwork._ES3Settings));
		MainNetwork.MyPlayer.position = GameObject.Find("Hub_Upgrade").transform.position;
		Game.Frames(80);
		Game.Press(KeyCode.E);

		string character = MainNetwork.MyPlayerScript._Animation_Pivot.GetChild(MainNetwork.MyPlayerScript._Character).name;
		Assert.Equal(1, ES3.Load<int>(character + "Level_V2", MainNetwork._ES3Settings));
		Assert.Equal(30, ES3.Load<int>("UpgradeCurrency", MainNetwork._ES3Settings));
	}

	[Fact]
	public void DropItemPickerOpensOnItsInputAndDropsTheChosenItem()
	{
		EnterHub();
		SetRoom("ItemList", new short[] { (short)ItemList.ItemNameToID("TNT") });

		Input.SetKey(KeyCode.Tab, true);
		Game.Press(KeyCode.C);
		Input.SetKey(KeyCode.Tab, false);
		Game.Frames(1);
		Assert.Equal(1, MainNetwork.DoDropItem);
		Assert.Contains(GUI.Drawn, r => r.Kind == "Texture" && r.Text == "TNT");

		Game.Press(KeyCode.E);
		Assert.Equal(0, MainNetwork.DoDropItem);
		Assert.Empty((short[])PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "ItemList"]);
		Assert.Contains(LevelMaster.LevelObjects, o => o != null && o.GetComponent<ItemNew>() != null);
	}
}
