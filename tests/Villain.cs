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
		virus.GetComponent<FinalGlitch_Virus>().Pivot.gameObject.AddComponent<MoveInterpolate>(); // as on its prefab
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

	[Fact]
	public void ScratchFinal()
	{
		System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
		System.Action<string> sink = EngineHost.LogSink;
		EngineHost.LogSink = l => { log.Add(l); sink(l); };
		try {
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
		Assert.Equal(6, LevelMaster.LevelIndex);
		LevelSettings room = IngameGui.LevelArray_LevelSettings.First(r => r.Event == "Boss");
		System.Console.WriteLine("ROOM " + room.Level_Name + " " + room.Zpos);
		MainNetwork.MyPlayerPhotonView.RPC("DoTeleportTo", PhotonTargets.All, LevelMaster.GetArrival(room));
		for (int f = 0; f < 1500; f++) {
			Game.Frames(1);
			if (f % 50 == 0) System.Console.WriteLine("F" + f + " anim=" + (Object.FindObjectOfType<VillainAnim>() != null) + " said=" + Said() + " form1=" + (Object.FindObjectOfType<FinalGlitch_Form1>() != null) + " form2=" + (Object.FindObjectOfType<FinalGlitch_Form2>() != null) + " virus=" + (Object.FindObjectOfType<FinalGlitch_Virus>() != null) + " bosses=" + string.Join(",", Object.FindObjectsOfType<EnemyVars>().Select(e => e.name + ":" + e.HP + ":" + e.IsActive)));
			if (f > 500) foreach (EnemyVars e in Object.FindObjectsOfType<EnemyVars>()) if (e.HP > 0) e.DealDamage(e.HP);
		}
		} finally { EngineHost.LogSink = sink; }
		System.IO.File.WriteAllLines("/tmp/final_log.txt", log);
	}
}
