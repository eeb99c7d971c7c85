using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// What a run offers: the tutorial's active item and dash, the items that drop, the seed of each new run, the special
// rooms' music and the corrupt room's pickups.
public class RunOffers
{
	// the hub of an offline game, then zone 1 of the first seed that has a room of that event (the player in the start room)
	static LevelSettings ZoneWith(string kind)
	{
		Game.Start();
		Game.PlayOffline();
		return Game.ZoneOneWith(s => s.Event == kind);
	}

	static object Mine(string key)
	{
		return PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID + key];
	}

	// zone 1, the last heart lost there, then the player's confirm on the game over screen: a new run from the hub
	static void GameOver()
	{
		Game.NextZone();
		Game.Frames(110);
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { MainNetwork.MyPlayerPhotonView.viewID + "Health", 1 } });
		PhotonNetwork.InstantiateSceneObject("Dummy", MainNetwork.MyPlayer.position, Quaternion.identity, 0, new object[0]);
		Game.Frames(215);
		Assert.True(MainNetwork.AllPlayersDead);
		Game.Press(KeyCode.E);
		Game.WaitForLevel(0);
	}

	[Fact]
	public void TheTutorialOffersItsActiveItemAndDashAndTheActiveItemFiresOnItsKey()
	{
		Game.Start();
		Game.PlayOffline();
		LevelSettings tutorial = IngameGui.LevelArray_LevelSettings.Single(s => s.IsTutorial);
		Game.TeleportTo(tutorial);
		Game.Frames(110);

		ItemNew[] offered = Game.InRoom<ItemNew>(tutorial);
		Assert.Equal(new[] { 0, 1, 3 }, offered.Select(i => i.ItemID).OrderBy(i => i));
		ItemNew barrage = offered.Single(i => i.ItemID == 1);
		for (int i = 0; i < 200 && barrage != null; i++)
		{
			MainNetwork.MyPlayer.position = barrage.transform.position;
			Game.Frames(1);
		}
		Assert.Equal(new short[] { 1 }, (short[])Mine("ItemList"));
		Player player = MainNetwork.MyPlayerScript;
		Assert.Equal("TutorialActiveItem", player._PlayerStats.CurrentActiveItem);

		Game.Press(KeyCode.Return);
		Game.Frames(100);
		Assert.Equal(0, player.ActiveItemCooldown);
		Assert.Equal(16, Object.FindObjectsOfType<PhotonView>().Count(v => v.name.StartsWith("MissileBarrage")));
	}

	[Fact]
	public void ALockedItemDropsOnlyOnceUnlocked()
	{
		Game.Start();
		Game.Frames(120);
		List<int> locked = Enumerable.Range(0, ItemList.Items.Count).Where(i => ItemList.Items[i].ContainsKey("Locked") && ItemList.Items_1.Contains(i)).ToList();
		ItemList.Save_UnlockedItems(new List<int> { locked[1] });
		Game.PlayOffline();
		Game.NextZone();

		List<int> drops = ItemList.Items_0.Concat(ItemList.Items_1).Concat(ItemList.Items_2).Concat(ItemList.Items_10).ToList();
		Assert.DoesNotContain(locked[0], drops);
		Assert.Contains(locked[1], drops);
		Assert.Contains(ItemList.ItemNameToID("DamageUp"), drops);

		// an item unlocked during the run, as at a level's end, drops from the next zone on
		ItemList.Save_UnlockedItems(new List<int> { locked[1], locked[2] });
		Game.NextZone();
		Assert.Contains(locked[2], ItemList.Items_1);
	}

	[Fact]
	public void EachRunAfterAGameOverHasANewSeedAndASetSeedIsKept()
	{
		Game.Start();
		Game.PlayOffline();
		GameOver();
		int first = (int)PhotonNetwork.room.CustomProperties["Seed"];
		GameOver();
		int second = (int)PhotonNetwork.room.CustomProperties["Seed"];
		Assert.NotEqual(0, first);
		Assert.NotEqual(first, second);
		Assert.Equal(second, LevelMaster.Level_ID);

		MainNetwork.ChangeSeed(4242);
		Game.WaitForLevel(0);
		Assert.Equal(4242, LevelMaster.Level_ID);
		Game.NextZone();
		Assert.Equal(4242, (int)PhotonNetwork.room.CustomProperties["Seed"]);
		Assert.Equal(4243, LevelMaster.Level_ID);
	}

	[Fact]
	public void StandingInTheShopPlaysTheShopTrack()
	{
		LevelSettings shop = ZoneWith("Shop");
		Music music = Object.FindObjectOfType<Music>();
		Game.Frames(100);
		Assert.Equal("Megabyte Forest LOOP", music._AudioSourceAmbient.clip.name);

		Game.TeleportTo(shop);
		Game.Frames(100);
		Assert.Equal("Shop", music._AudioSourceAmbient.clip.name);
	}

	[Fact]
	public void TheCorruptRoomsPickupsAppearWhenAPlayerFirstEntersAndCountDownThen()
	{
		LevelSettings room = ZoneWith("CorruptRoom");
		Game.Frames(3000);
		Assert.Empty(Game.InRoom<CorruptPickup>(room));

		Game.TeleportTo(room);
		Game.Frames(20);
		CorruptPickup[] pickups = Game.InRoom<CorruptPickup>(room);
		Assert.Equal(2, pickups.Length);
		Assert.StartsWith("<size=45>29</size>", pickups[0].TimerText.text);
		Game.Frames(100);
		Assert.StartsWith("<size=45>27</size>", pickups[0].TimerText.text);
	}
}
