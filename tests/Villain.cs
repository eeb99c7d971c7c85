using System.Linq;
using UnityEngine;
using Xunit;

// The villain's scenes (VillainAnim), reached as the final fight reaches them.
public class Villain
{
	static string Said()
	{
		return string.Join("|", Object.FindObjectsOfType<ChatMsg>().Select(c => c.GetComponent<TextMesh>().text));
	}

	[Fact]
	public void TheVirusSceneSaysItsLinesThenTheVirusFliesOffAndThePortalsOpen()
	{
		Game.Start();
		Game.PlayOffline();
		Game.Frames(10);
		// what Snag's second form leaves when it dies (FinalGlitch_Form2.OnDestroy)
		GameObject virus = PhotonNetwork.InstantiateSceneObject("FinalGlitch_Virus", MainNetwork.MyPlayer.position, Quaternion.identity, 0, null);
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "VillainStarter", true } });

		for (int i = 0; i < 400 && Object.FindObjectOfType<VillainAnim>() == null; i++)
		{
			Game.Frames(1);
		}
		Game.Frames(1);
		Assert.NotNull(Object.FindObjectOfType<VillainAnim>());
		Assert.True(MainNetwork.IsVillainScene);

		Game.Frames(100);
		Assert.Contains(TXT.Villain_Text[3][0].Text, Said());
		Assert.True(IngameGui.VillainBlackFadeAlpha > 0.5f);
		Game.Frames(200);
		Assert.Contains(TXT.Villain_Text[3][1].Text, Said());
		Assert.DoesNotContain(TXT.Villain_Text[3][0].Text, Said());
		Assert.False(virus.GetComponent<FinalGlitch_Virus>().FlyAway);
		Assert.True(PhotonNetwork.room.CustomProperties.ContainsKey("VillainStarter"));

		Game.Frames(300);
		Assert.Null(Object.FindObjectOfType<VillainAnim>());
		Assert.True(virus == null || virus.GetComponent<FinalGlitch_Virus>().FlyAway);
		Assert.False(PhotonNetwork.room.CustomProperties.ContainsKey("VillainStarter"));
		Assert.False(MainNetwork.IsVillainScene);
		Assert.Equal("", Said());
	}

	[Fact]
	public void TheEndingSceneEndsTheGameOnBlack()
	{
		Game.Start();
		Game.PlayOffline();
		Game.Frames(10);
		// what VillainEnding leaves after the final finish
		PhotonNetwork.InstantiateSceneObject("VillainAnim", MainNetwork.MyPlayer.position + Vector3.right * 9999, Quaternion.identity, 0, new object[] { 6 });

		Game.Frames(300);
		Assert.Contains(TXT.Villain_Text[6][1].Text, Said());
		Assert.False(MainNetwork.IsEndingScene);
		Game.Frames(300);
		Assert.True(MainNetwork.IsEndingScene);
		Assert.True(MainNetwork.AllPlayersDead);
		Assert.Equal(1f, IngameGui.EndingBlackFade);
		Game.Frames(100);
		Assert.Contains(GUI.Drawn, r => r.Kind == "Texture" && r.Text == "ThankYouForPlayingTex");
	}

	// zone 6's boss room: the first scene's lines, then Snag fights; beaten, the second scene turns it into its second form
	[Fact]
	public void SnagsRoomPlaysTheFirstSceneThenSnagFightsAndBeatenTurnsIntoItsSecondForm()
	{
		Game.Start();
		Game.PlayOffline();
		for (int zone = 1; zone <= 6; zone++)
		{
			MainNetwork.GenerateLevel(true, false);
			for (int i = 0; i < 300 && (LevelMaster.LevelIndex != zone || LevelMaster.IsCurrentlyLoadingLevel); i++)
			{
				Game.Frames(1);
			}
		}
		LevelSettings room = IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Boss");
		MainNetwork.MyPlayerPhotonView.RPC("DoTeleportTo", PhotonTargets.All, LevelMaster.GetArrival(room));
		Game.Frames(150);
		Assert.True(MainNetwork.IsVillainScene);
		Assert.Contains(TXT.Villain_Text[1][0].Text, Said());
		EnemyVars snag = Object.FindObjectOfType<FinalGlitch_Form1>().GetComponent<EnemyVars>();
		Assert.False(snag.Hitbox_Main.gameObject.activeSelf);

		Game.Frames(400);
		Assert.False(MainNetwork.IsVillainScene);
		Assert.True(snag.Hitbox_Main.gameObject.activeSelf);
		Assert.Contains(GUI.Drawn, r => r.Text == "Snag");
		float x = snag.transform.position.x;
		Game.Frames(30);
		Assert.NotEqual(x, snag.transform.position.x);

		snag.DealDamage(snag.HP);
		bool secondScene = false;
		for (int i = 0; i < 1500 && Object.FindObjectOfType<FinalGlitch_Form2>() == null; i++)
		{
			Game.Frames(1);
			secondScene |= Said().Contains(TXT.Villain_Text[2][0].Text);
		}
		Assert.True(secondScene);
		Assert.True(snag == null);
		Assert.NotNull(Object.FindObjectOfType<FinalGlitch_Form2>());
	}
}
