using System.Linq;
using MyFunctions;
using UnityEngine;
using Xunit;

// The helper rules that the jobs rest on, run in a booted game.
public class GameRules
{
	[Fact]
	public void ItemDrawSkipsSpawnedItemsAndMovesToAnotherRarityWhenAPoolIsUsedUp()
	{
		Game.Start();
		Game.PlayOffline();
		var spawned = new ExitGames.Client.Photon.Hashtable();
		foreach (int id in ItemList.Items_2)
		{
			spawned.Add("ItemSpawned" + id, 0);
		}
		spawned.Add("ItemSpawned" + ItemList.Items_1[0], 0);
		PhotonNetwork.room.SetCustomProperties(spawned);

		for (int i = 0; i < 50; i++)
		{
			int rarity = 2;
			int id = MyFunctions.MyFunctions.GetRandomItem(ref rarity);
			Assert.Equal(1, rarity);
			Assert.Contains(id, ItemList.Items_1);
			Assert.NotEqual(ItemList.Items_1[0], id);
		}
	}

	[Fact]
	public void ClosestPlayerIsTheNearestOfThePlayers()
	{
		Game.Start();
		MainNetwork.LocalPlayersEnabled[1] = true;
		Game.PlayOffline();
		Game.Frames(10);
		Transform[] players = MainNetwork.PlayersComponents.Select(p => p._Transform).ToArray();
		Assert.Equal(2, players.Length);
		players[1].position = players[0].position + Vector3.right * 20;

		Assert.Same(players[1], MyFunctions.MyFunctions.GetClosestPlayer(players[0].position + Vector3.right * 12));
		Assert.Same(players[0], MyFunctions.MyFunctions.GetClosestPlayer(players[0].position + Vector3.right * 8));
	}

	[Fact]
	public void NearbyPositionsLieOnTheRoomsBlocks()
	{
		Game.Start();
		Game.PlayOffline();
		Vector3 start = MainNetwork.MyPlayer.position;

		Vector3[] spots = MyFunctions.MyFunctions.GetNearbyPositions(start);

		Assert.NotEmpty(spots);
		foreach (Vector3 spot in spots)
		{
			Assert.Equal(start.z, spot.z);
			Assert.True(Physics.Raycast(spot + Vector3.up * 0.1f, Vector3.down, 0.2f, LayerMask.GetMask("Default")));
			Assert.False(Physics.CheckSphere(spot + Vector3.up * 0.3f, 0.1f, LayerMask.GetMask("Default")));
		}
	}

	[Fact]
	public void MirroredClipPlaysTheLeftJointsMotionOnTheRightJoint()
	{
		Game.Start();
		GameObject body = new GameObject("Body");
		Animation animation = body.AddComponent<Animation>();
		Transform root = new GameObject("Root").transform;
		root.SetParent(body.transform, false);
		Transform left = new GameObject("L_arm").transform;
		Transform right = new GameObject("R_arm").transform;
		left.SetParent(root, false);
		right.SetParent(root, false);
		left.localPosition = new Vector3(-1, 0, 0);
		right.localPosition = new Vector3(1, 0, 0);
		AnimationClip clip = new AnimationClip { name = "punch_left", legacy = true };
		clip.SetCurve("Root/L_arm", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, -1, 0, 0), new Keyframe(1, -3, 0, 0)));
		clip.SetCurve("Root/L_arm", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 2, 0, 0)));

		AnimationClip mirror = MyFunctions.MyFunctions.MirrorAnimationClip(animation, root, clip);

		Assert.Equal("punch_right", mirror.name);
		Assert.True(mirror.legacy);
		Assert.Equal(new Vector3(-1, 0, 0), left.localPosition);
		mirror.SampleAnimation(body, 1);
		Assert.Equal(3, right.localPosition.x, 3);
		Assert.Equal(2, right.localPosition.y, 3);
	}
}
