using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// What a run offers: the tutorial's active item and dash, the items that drop, the seed of each new run, the special
// rooms' music and the corrupt room's pickups.
public class RunOffers
{
	static void WaitForLevel(int index)
	{
		for (int i = 0; i < 300 && (LevelMaster.LevelIndex != index || LevelMaster.IsCurrentlyLoadingLevel); i++)
		{
			Game.Frames(1);
		}
	}

	// the hub of an offline game, then zone 1 of the first seed that has a room of that event (the player in the start room)
	static LevelSettings ZoneWith(string kind)
	{
		Game.Start();
		Game.PlayOffline();
		for (int seed = 1; ; seed++)
		{
			MainNetwork.ChangeSeed(seed);
			Game.Frames(5);
			MainNetwork.GenerateLevel(true, false);
			WaitForLevel(1);
			LevelSettings room = IngameGui.LevelArray_LevelSettings.Find(s => s.Event == kind);
			if (room != null)
			{
				return room;
			}
		}
	}

	static void TeleportTo(LevelSettings room)
	{
		MainNetwork.MyPlayerPhotonView.RPC("DoTeleportTo", PhotonTargets.All, LevelMaster.GetArrival(room));
	}

	static T[] InRoom<T>(LevelSettings room) where T : Component
	{
		return Object.FindObjectsOfType<T>().Where(c => Mathf.Abs(c.transform.position.z - room.Zpos) < 5).ToArray();
	}

	static object Mine(string key)
	{
		return PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID + key];
	}

	// zone 1, the last heart lost there, then the player's confirm on the game over screen: a new run from the hub
	static void GameOver()
	{
		MainNetwork.GenerateLevel(true, false);
		WaitForLevel(1);
		Game.Frames(110);
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { MainNetwork.MyPlayerPhotonView.viewID + "Health", 1 } });
		PhotonNetwork.InstantiateSceneObject("Dummy", MainNetwork.MyPlayer.position, Quaternion.identity, 0, new object[0]);
		Game.Frames(215);
		Assert.True(MainNetwork.AllPlayersDead);
		Game.Press(KeyCode.E);
		WaitForLevel(0);
	}

	[Fact]
	public void TheTutorialOffersItsActiveItemAndDashAndTheActiveItemFiresOnItsKey()
	{
		Game.Start();
		Game.PlayOffline();
		LevelSettings tutorial = IngameGui.LevelArray_LevelSettings.Single(s => s.IsTutorial);
		TeleportTo(tutorial);
		Game.Frames(110);

		ItemNew[] offered = InRoom<ItemNew>(tutorial);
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
		MainNetwork.GenerateLevel(true, false);
		WaitForLevel(1);

		List<int> drops = ItemList.Items_0.Concat(ItemList.Items_1).Concat(ItemList.Items_2).Concat(ItemList.Items_10).ToList();
		Assert.DoesNotContain(locked[0], drops);
		Assert.Contains(locked[1], drops);
		Assert.Contains(ItemList.ItemNameToID("DamageUp"), drops);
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
		WaitForLevel(0);
		Assert.Equal(4242, LevelMaster.Level_ID);
		MainNetwork.GenerateLevel(true, false);
		WaitForLevel(1);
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

		TeleportTo(shop);
		Game.Frames(100);
		Assert.Equal("Shop", music._AudioSourceAmbient.clip.name);
	}

	[Fact]
	public void TheCorruptRoomsPickupsAppearWhenAPlayerFirstEntersAndCountDownThen()
	{
		LevelSettings room = ZoneWith("CorruptRoom");
		Game.Frames(3000);
		Assert.Empty(InRoom<CorruptPickup>(room));

		TeleportTo(room);
		Game.Frames(20);
		CorruptPickup[] pickups = InRoom<CorruptPickup>(room);
		Assert.Equal(2, pickups.Length);
		Assert.StartsWith("<size=45>29</size>", pickups[0].TimerText.text);
		Game.Frames(100);
		Assert.StartsWith("<size=45>27</size>", pickups[0].TimerText.text);
	}
}
