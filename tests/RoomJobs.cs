using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The special rooms of the zones and the hub's stations, used as a player uses them.
public class RoomJobs
{
	// zone 1 of the first seed whose level has unglitched rooms of these kinds (an event, or the room's data by name), the player
	// brought onto the first one's portal as a portal brings players (the map it opens closed)
	static LevelSettings EnterRoom(params string[] kinds)
	{
		Game.Start();
		Game.Frames(120);
		Game.Click("Play");
		Game.Frames(100); // a while in the hub: the first seconds of a run are over (items wait 3 s between pickups)
		System.Predicate<LevelSettings>[] rooms = kinds.Select(k => (System.Predicate<LevelSettings>)(s => (s.Event == k || s._LevelData.name == k) && s.Glitch == string.Empty)).ToArray();
		LevelSettings room = Game.ZoneOneWith(s => rooms[0](s) && rooms.All(r => IngameGui.LevelArray_LevelSettings.Exists(r)));
		MainNetwork.MyPlayerPhotonView.RPC("DoTeleportTo", PhotonTargets.All, room.Portal.position);
		Game.Frames(60);
		Game.Press(KeyCode.E);
		return room;
	}

	// the hub of an offline game, after what is set at the menu, the player brought to a station
	static T AtStation<T>(System.Action atMenu) where T : Component
	{
		Game.Start();
		Game.Frames(120);
		atMenu();
		Game.PlayOffline();
		T station = Object.FindObjectOfType<T>();
		MainNetwork.MyPlayer.position = station.transform.position;
		Game.Frames(60);
		return station;
	}

	static object Mine(string key)
	{
		return PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID + key];
	}

	static void SetMine(string key, object value)
	{
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { MainNetwork.MyPlayerPhotonView.viewID + key, value } });
	}

	// the player stands at a place for some frames, then is let go
	static void StandAt(Vector3 place, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			MainNetwork.MyPlayer.position = place;
			Game.Frames(1);
		}
	}

	static ItemNew[] ItemsFor(LevelSettings room)
	{
		return Game.InRoom<ItemNew>(room).Where(i => i.OnlyForPlayerID == MainNetwork.MyPlayerPhotonView.viewID).ToArray();
	}

	// a chat bubble's line, the part still to be typed out included
	static string Line(GameObject msg)
	{
		return Regex.Replace(msg.GetComponent<TextMesh>().text, "<[^>]*>", "").Replace('\n', ' ');
	}

	static string Said()
	{
		return string.Join("|", Object.FindObjectsOfType<ChatMsg>().Select(c => Line(c.gameObject)));
	}

	static List<string> Saved(string key)
	{
		return ES3.Load<List<string>>(key, MainNetwork._ES3Settings);
	}

	// world items
	[Fact]
	public void AnItemWalkedOntoJoinsThePlayersItems()
	{
		LevelSettings room = EnterRoom("X_ItemRoom_Treasure");
		ItemNew item = Game.InRoom<ItemNew>(room).Single();

		StandAt(item.transform.position, 100);

		Assert.Equal(new[] { (short)item.ItemID }, (short[])Mine("ItemList"));
		Assert.True(item == null);
		Assert.Equal(1, PlayerPrefs.GetInt("ItemsAquired"));
	}

	// the shop
	[Fact]
	public void AShopItemIsBoughtOnlyForItsPriceAndTheShopkeeperThanks()
	{
		LevelSettings room = EnterRoom("X_Shop_Shop");
		ItemNew item = Game.InRoom<ItemNew>(room).First();
		Assert.Equal(15, item.Cost);

		SetMine("Coins", 14);
		StandAt(item.transform.position, 100);
		Assert.True(item != null);

		SetMine("Coins", 20);
		StandAt(item.transform.position, 100);
		Assert.True(item == null);
		Assert.Equal(5, (int)Mine("Coins"));
		Assert.Contains("-15 Coins", Said());
		Assert.Equal(1, (int)ChallengesManager.ChallState["1ShopItemBuy"]);
		Assert.Contains(new[] { "Ohh! That fits you well!", "Thanks! Now i can eat again!", "That's a good deal, Huh?!", "Good choice!", "Take it... now get out of here!", "Thanks! Please tell your friends too!" }, Said().Contains);
	}

	[Fact]
	public void ThreeBombsInTheShopTurnTheShopkeeperAgainstThePlayers()
	{
		LevelSettings room = EnterRoom("X_Shop_Shop");
		ShopOwner owner = Game.InRoom<ShopOwner>(room).Single();
		SetMine("Bombs", 3);
		for (int i = 0; i < 3; i++)
		{
			MainNetwork.MyPlayer.position = owner.transform.position;
			Game.Press(KeyCode.Space);
			Game.Frames(60);
		}

		EnemyVars keeper = owner.GetComponent<EnemyVars>();
		Assert.True(keeper.IsBoss);
		Assert.Equal("Shopkeeper", keeper.BossName);
		Assert.Contains("WHUAAAA!!!", Said());
		Assert.All(Game.InRoom<ItemNew>(room), i => Assert.True(i.IsDisabled));
	}

	[Fact]
	public void AThiefCaughtInTheShopGivesTheStolenGoodsBackForSale()
	{
		LevelSettings room = EnterRoom("X_Shop_Thief");
		EnemyVars thief = Game.InRoom<ShopThief>(room).Single().GetComponent<EnemyVars>();
		Assert.Empty(Game.InRoom<ItemNew>(room));

		thief.DealDamage(99999);
		Game.Frames(100);

		Assert.True(thief == null);
		Assert.Contains("OOF! You Ass!", Said());
		Assert.Single(Game.InRoom<ShopThiefNpc>(room));
		Assert.Equal(2, Game.InRoom<ItemNew>(room).Count(i => i.Cost >= 10 && i.Cost <= 30));
	}

	// coins, hearts and bombs
	[Fact]
	public void AHeartIsBoughtInTheHospitalForFiveCoins()
	{
		LevelSettings room = EnterRoom("Hospital");
		HeartSale sale = Game.InRoom<HeartSale>(room).First();
		int max = (int)Mine("HealthMax");
		SetMine("Health", max - 1);
		SetMine("Coins", 7);

		StandAt(sale.transform.position, 30);

		Assert.Equal(max, (int)Mine("Health"));
		Assert.Equal(2, (int)Mine("Coins"));
		Assert.Equal(1, (int)ChallengesManager.ChallState["BuyHeart"]);
	}

	[Fact]
	public void ADroppedCoinFloatsUpAndIsPickedUpAgain()
	{
		LevelSettings room = EnterRoom("Start");
		SetMine("Coins", 3);
		Game.Frames(60);
		Vector3 at = MainNetwork.MyPlayer.position;
		Game.Press(KeyCode.C);

		MultCoins coins = Game.InRoom<MultCoins>(room).Single();
		Assert.Equal(MainNetwork.MyPlayerPhotonView.viewID, coins.DroppedByPlayerID);
		Assert.Equal(2, (int)Mine("Coins"));
		Game.Frames(100);
		Assert.True(coins.transform.position.y > at.y + 5);

		StandAt(coins.transform.position, 100);
		Assert.True(coins == null);
		Assert.Equal(3, (int)Mine("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("CoinsCollected"));
	}

	[Fact]
	public void AHeartIsOnlyTakenBelowFullHealthABombAlways()
	{
		LevelSettings room = EnterRoom("Start");
		Vector3 at = MainNetwork.MyPlayer.position;
		int bombs = (int)Mine("Bombs");
		int max = (int)Mine("HealthMax");
		foreach (string drop in new[] { "Heart", "Bomb" })
		{
			PhotonNetwork.InstantiateSceneObject(drop, at, Quaternion.identity, 0, new object[] { at });
		}
		StandAt(at, 100);
		Assert.Equal(bombs + 1, (int)Mine("Bombs"));
		Assert.Equal(max, (int)Mine("Health"));
		Assert.Single(Game.InRoom<Pickup>(room));

		SetMine("Health", max - 1);
		StandAt(at, 100);
		Assert.Equal(max, (int)Mine("Health"));
		Assert.Empty(Game.InRoom<Pickup>(room));
		Assert.Equal(1, PlayerPrefs.GetInt("HeartsRegained"));
	}

	// corrupt pickups
	[Fact]
	public void ACarriedCorruptPickupIsEatenByTheCorruptTraderForItems()
	{
		LevelSettings room = EnterRoom("CorruptPickups");
		Vector3 at = MainNetwork.MyPlayer.position;
		// one brought from a corrupt room, placed as the level places them
		CorruptPickup pickup = PhotonNetwork.InstantiateSceneObject("CorruptPickup", at, Quaternion.identity, 0, new object[] { at }).GetComponent<CorruptPickup>();
		StandAt(at, 30);
		Game.Press(KeyCode.E);
		Assert.Equal(MainNetwork.MyPlayerPhotonView.viewID, pickup.PickedUpByPlayerID);
		Assert.StartsWith("Corrupt", pickup.Type);

		StandAt(Game.InRoom<CorruptPickupsDude>(room).Single().transform.position + new Vector3(-4, 1, 0), 300);

		Assert.True(pickup == null);
		Assert.NotEmpty(Game.InRoom<ItemNew>(room));
		Assert.Contains(Game.InRoom<Pickup>(room), p => p.Type == "Heart");
	}

	// chests
	[Fact]
	public void AChestOpensOnConfirmForAnItemOfThePlayer()
	{
		LevelSettings room = EnterRoom("SecretRoom");
		TreasureChest chest = Game.InRoom<TreasureChest>(room).Single();
		Assert.Equal(1, room.TreasureChestsCount);

		StandAt(chest.transform.position + new Vector3(2, 1, 0), 30);
		Game.Press(KeyCode.E);
		Game.Frames(100);

		Assert.Single(ItemsFor(room));
		Assert.Equal(0, room.TreasureChestsCount);
		Assert.Contains(PhotonNetwork.room.CustomProperties.Keys.Cast<object>(), k => ((string)k).StartsWith("ChestOpened"));
	}

	[Fact]
	public void AMimicOpenedTurnsHostileAndLeavesAChestAndItsBlessingWhenBeaten()
	{
		LevelSettings room = EnterRoom("X_ItemRoom_Mimic");
		MimicChest mimic = Game.InRoom<MimicChest>(room).Single();
		Assert.Equal(0, room.EnemyCount);

		StandAt(mimic.transform.position + new Vector3(-3, 1, 0), 5);
		Game.Press(KeyCode.E);
		Game.Frames(150);
		Assert.Equal(1, room.EnemyCount);

		mimic.GetComponent<EnemyVars>().DealDamage(99999);
		Game.Frames(100);
		Assert.True(mimic == null);
		Assert.Equal(1, Game.InRoom<TreasureChest>(room).Single().Rarity);
		Assert.Equal("MimicsBlessing", (string)ItemList.Items[Game.InRoom<ItemNew>(room).Single().ItemID]["Icon"]);
		Assert.True(ChallengesManager.ChallState.ContainsKey("MimicDefeat"));
	}

	// machines
	[Fact]
	public void TheSlotMachineTakesTwentyCoinsAndUnlocksASkin()
	{
		LevelSettings room = EnterRoom("SlotMachine");
		SlotMachine machine = Game.InRoom<SlotMachine>(room).Single();
		SetMine("Coins", 25);

		StandAt(machine.transform.position + new Vector3(-2, 1, 0), 10);
		Game.Press(KeyCode.E);
		Assert.Equal(5, (int)Mine("Coins"));
		Game.Frames(200);

		Assert.Equal(2, Saved("UnlockedSkins").Count);
		Assert.Equal(1, PlayerPrefs.GetInt("NewUnlockedSkin" + Saved("UnlockedSkins")[1]));
	}

	[Fact]
	public void TheItemMachineTradesOneOfThePlayersItemsForItsItem()
	{
		LevelSettings room = EnterRoom("ItemMachine");
		ItemMachine machine = Game.InRoom<ItemMachine>(room).Single();
		SetMine("ItemList", new[] { (short)ItemList.ItemNameToID("TNT") });
		Game.Frames(2);

		StandAt(machine.transform.position + Vector3.left * 3 + Vector3.up, 5);
		Game.Press(KeyCode.E);
		Game.Frames(400);

		Assert.Empty((short[])Mine("ItemList"));
		Assert.Single(ItemsFor(room));
	}

	// deals
	[Fact]
	public void TheHealthEaterBitesAMaxHealthForAnItem()
	{
		LevelSettings room = EnterRoom("LifeEater");
		LifeEater eater = Game.InRoom<LifeEater>(room).Single();
		int max = (int)Mine("HealthMax");

		StandAt(eater.MouthPivot.position, 100);
		Game.Frames(150);

		Assert.InRange((int)Mine("HealthMax"), max - 2, max - 1);
		Assert.Single(ItemsFor(room));
	}

	[Fact]
	public void TheSkullDealTakesAMaxHealthForAUniqueItemAndGoes()
	{
		LevelSettings room = EnterRoom("SkullDeal");
		SkullDeal skull = Game.InRoom<SkullDeal>(room).Single();
		int max = (int)Mine("HealthMax");

		StandAt(skull.transform.position + new Vector3(-2, 1, 0), 5);
		Game.Press(KeyCode.E);
		Assert.True(SkullDeal.IsAnim);
		Game.Frames(300);

		Assert.Equal(max - 1, (int)Mine("HealthMax"));
		Assert.Equal(2, (int)ItemList.Items[ItemsFor(room).Single().ItemID]["Rarity"]);
		Assert.True(skull == null);
		Assert.False(SkullDeal.IsAnim);
	}

	// challenge rooms
	[Fact]
	public void TheTimedChallengeStartsOnTheButtonAndRewardsAFastClearWithTheLargeChest()
	{
		LevelSettings room = EnterRoom("TimedChallenge");
		Button button = Game.InRoom<Button>(room).Single();
		Assert.Empty(Game.InRoom<EnemyVars>(room));

		StandAt(button.transform.position + Vector3.up, 5);
		Game.Press(KeyCode.E);
		Game.Frames(60);
		Assert.Contains(PhotonNetwork.room.CustomProperties.Keys.Cast<object>(), k => ((string)k).StartsWith("TimedChallengeStart"));
		EnemyVars[] enemies = Game.InRoom<EnemyVars>(room);
		Assert.NotEmpty(enemies);

		foreach (EnemyVars enemy in enemies)
		{
			enemy.DealDamage(99999);
		}
		Game.Frames(200);
		Assert.Contains(PhotonNetwork.room.CustomProperties.Keys.Cast<object>(), k => ((string)k).StartsWith("TimedChallengeEnd"));
		Assert.Equal(2, Game.InRoom<TreasureChest>(room).Single().Rarity);
	}

	[Fact]
	public void TheChallengeRoomsChestStartsItsWavesWhenOpened()
	{
		LevelSettings room = EnterRoom("ChallengeItemRoom");
		TreasureChest chest = Game.InRoom<TreasureChest>(room).Single();
		Game.Frames(60);
		Assert.Empty(Game.InRoom<EnemyVars>(room));

		StandAt(chest.transform.position + new Vector3(2, 1, 0), 5);
		Game.Press(KeyCode.E);
		Game.Frames(100);

		Assert.Single(ItemsFor(room));
		Assert.NotEmpty(Game.InRoom<EnemyVars>(room));
		Assert.False(room.AlwaysKeepObstaclesEnabled);
	}

	// talk
	[Fact]
	public void AnNpcTalksLineByLineOnConfirmAndHoldsThePlayerClose()
	{
		LevelSettings room = EnterRoom("TimedChallenge");
		NpcNew npc = Game.InRoom<NpcNew>(room).Single();

		StandAt(npc.transform.position + Vector3.up * 0.5f, 5);
		Game.Press(KeyCode.E);
		Assert.Same(npc.gameObject, Npc.PlayerIsTalkingTo);
		Assert.Equal(npc.Text[0].TextLines[0], Line(npc.Msg));
		Game.Frames(60);
		Assert.True(Vector3.Distance(MainNetwork.MyPlayer.position, Npc.ClosePosToNpc) < 0.5f);

		Game.Press(KeyCode.E); // shows the whole line
		Game.Press(KeyCode.E);
		Assert.Equal(npc.Text[0].TextLines[1], Line(npc.Msg));
		Game.Press(KeyCode.E);
		Game.Press(KeyCode.E);
		Game.Press(KeyCode.E);
		Game.Press(KeyCode.E);
		Assert.Null(Npc.PlayerIsTalkingTo);
	}

	// the hub's stations
	[Fact]
	public void TheCharacterStationSwitchesToTheNextUnlockedCharacter()
	{
		Hub_Character station = AtStation<Hub_Character>(() => ES3.Save("UnlockedChars_V2", new List<string> { "Chap", "Quick" }, MainNetwork._ES3Settings));
		Assert.Equal("Hub_Character", MainNetwork.DoCustomizeWhat);

		Game.Press(KeyCode.D);
		Game.Frames(1);

		Player player = MainNetwork.MyPlayerScript;
		Assert.Equal("Quick", player._Animation_Pivot.GetChild(player._Character).name);
		Assert.Equal("Quick", PlayerPrefs.GetString("PlayerChar"));
		Assert.Contains("< Character: Quick >", station._TextMesh.text);
	}

	[Fact]
	public void NibbleIsGeneratedForTwentyUpgradeCoins()
	{
		AtStation<Hub_Character>(() =>
		{
			ES3.Save("UnlockedChars_V2", new List<string> { "Chap", "Nibble" }, MainNetwork._ES3Settings);
			ES3.Save("UpgradeCurrency", 25, MainNetwork._ES3Settings);
		});
		Game.Press(KeyCode.D);
		Game.Press(KeyCode.S);
		Game.Press(KeyCode.E);

		Assert.Equal(1, PlayerPrefs.GetInt("NibbleAlive"));
		Assert.Equal(5, ES3.Load<int>("UpgradeCurrency", MainNetwork._ES3Settings));
		Assert.Equal("Nibble", PlayerPrefs.GetString("PlayerChar"));
	}

	[Fact]
	public void TheAppearanceStationPutsOnTheNextUnlockedSkin()
	{
		Hub_Appearance station = AtStation<Hub_Appearance>(() => ES3.Save("UnlockedSkins", new List<string> { "Default", "Stripes" }, MainNetwork._ES3Settings));
		Assert.Equal("Hub_Appearance", MainNetwork.DoCustomizeWhat);

		Game.Press(KeyCode.S);
		Game.Press(KeyCode.D);
		Game.Frames(1);

		Assert.Equal("Stripes", PlayerPrefs.GetString("PlayerSkin"));
		Assert.Equal("Stripes", MainNetwork.MyPlayerScript._Animation_Renderer.materials[0].name);
		Assert.Contains("< Skin: Stripes >", station._TextMesh.text);
	}

	[Fact]
	public void TheZoneBoardShowsTheProgressAndANewlyUnlockedZoneOnce()
	{
		Hub_Dev board = AtStation<Hub_Dev>(() =>
		{
			ES3.Save("UnlockedMaxWorld", 3, MainNetwork._ES3Settings);
			PlayerPrefs.SetInt("RecentlyUnlockedZone", 3);
		});

		Assert.Contains("Zone 3 Unlocked!", board._TextMesh.text);
		Assert.Contains("40%", board._TextMesh.text);
		Assert.Contains("Zone 3/6", board._TextMesh.text);
		Assert.Equal(0, PlayerPrefs.GetInt("RecentlyUnlockedZone"));
	}

	[Fact]
	public void TheModifiersStationTakesASeedTypedIn()
	{
		GameModifiers station = AtStation<GameModifiers>(() => ES3.Save("UnlockedItems_V2", ItemList.Items.Select(i => (string)i["Icon"]).ToList(), MainNetwork._ES3Settings));
		Assert.Equal("GameModifiers", MainNetwork.DoCustomizeWhat);

		Game.Press(KeyCode.E);
		Game.Frames(20);
		Input.SetInputString("4242");
		Game.Frames(1);
		Input.SetInputString("");
		Game.Press(KeyCode.Return);
		Game.Frames(30);

		Assert.Equal(4242, (int)PhotonNetwork.room.CustomProperties["Seed"]);
		Assert.Equal(0, LevelMaster.LevelIndex);
	}

	[Fact]
	public void TheModifiersStationIsOnlyThereOnceEveryItemIsUnlocked()
	{
		Game.Start();
		Game.PlayOffline();
		Game.Frames(5);

		Assert.Null(Object.FindObjectOfType<GameModifiers>());
	}

	// save and continue
	[Fact]
	public void SaveAndQuitKeepsTheRunThatContinueResumes()
	{
		LevelSettings room = EnterRoom("Start");
		Save statue = Game.InRoom<Save>(room).Single();
		SetMine("Coins", 9);
		int seed = (int)PhotonNetwork.room.CustomProperties["Seed"];

		StandAt(statue.transform.position + Vector3.up, 5);
		Game.Press(KeyCode.E);
		Game.Frames(60);
		Assert.Equal(1, ES3.Load<int>("Continue2", MainNetwork._ES3Settings));
		Assert.Equal(-1, LevelMaster.Level_ID);

		Game.Click("Continue");
		for (int i = 0; i < 300 && LevelMaster.LevelIndex != 1; i++)
		{
			Game.Frames(1);
		}
		Game.Frames(10);
		Assert.Equal(1, LevelMaster.LevelIndex);
		Assert.Equal(seed, (int)PhotonNetwork.room.CustomProperties["Seed"]);
		Assert.Equal(9, (int)Mine("Coins"));
	}
}
