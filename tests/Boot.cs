using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Boot
{
	[Fact]
	public void StartupShowsItsIconLoadsTheSceneFadesAndGoes()
	{
		Game.Start();
		Assert.Contains(GUI.Drawn, r => r.Kind == "Texture" && r.Text == "LoadingIcon");
		Assert.NotNull(GameObject.Find("Startup"));

		Game.Frames(200);
		Assert.Equal("scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("MainNetwork"));
		Assert.Null(GameObject.Find("Startup"));
		Assert.DoesNotContain(GUI.Drawn, r => r.Text == "LoadingIcon");
	}

	// Discord's SDK answers NotRunning when Discord is not running; nothing else on the way to the menu may throw.
	[Fact]
	public void TheBootReachesTheMainMenuWithNoExceptionLogged()
	{
		List<string> log = new List<string>();
		Action<string> sink = EngineHost.LogSink;
		EngineHost.LogSink = log.Add;
		try
		{
			Game.Start();
			Game.Frames(300);
		}
		finally
		{
			EngineHost.LogSink = sink;
		}

		Assert.Equal(new[] { "Exception: ResultException: NotRunning" }, log.Where(l => l.StartsWith("Exception")).Select(l => l.Split('\n')[0]));
		Assert.True(MainMenu.Open);
		Assert.StartsWith("Player", PhotonNetwork.playerName);
		Transform outer = GameObject.Find("MainNetwork/MainMenu/OuterColl").transform;
		Assert.Contains(outer.Cast<Transform>(), t => t.gameObject.layer == LayerMask.NameToLayer("BGThings") && t.GetComponent<Rigidbody>() != null);
	}
}
