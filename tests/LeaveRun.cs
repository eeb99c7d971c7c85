using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Leaving a run for the main menu: the objects instantiated over the network in the run's room go with the room,
// and none of them runs on without it.
public class LeaveRun
{
	// the first room of zone 1 of an offline run, a second after the player arrived
	static void ZoneOne()
	{
		Game.Start();
		Game.PlayOffline();
		Game.Frames(60);
		Game.NextZone();
		Game.Frames(60);
	}

	static PhotonView[] Instantiated()
	{
		return Object.FindObjectsOfType<PhotonView>().Where(v => v.instantiationId > 0).ToArray();
	}

	// the log from the leaving until the menu has stood a second
	static List<string> Leave(System.Action leave)
	{
		Assert.Contains(Instantiated(), v => v.GetComponent<Player>() != null);
		Assert.Contains(Instantiated(), v => v.GetComponent<Save>() != null);
		List<string> log = new List<string>();
		System.Action<string> sink = EngineHost.LogSink;
		EngineHost.LogSink = log.Add;
		try
		{
			leave();
			Game.Frames(50);
		}
		finally
		{
			EngineHost.LogSink = sink;
		}
		Assert.Equal(-1, LevelMaster.Level_ID);
		Assert.Contains(GUI.Drawn, r => r.Text == "Play");
		return log;
	}

	[Fact]
	public void LeaveGameTakesTheRunsNetworkedObjectsAndLogsNoError()
	{
		ZoneOne();
		List<string> log = Leave(() =>
		{
			Game.Press(KeyCode.Escape);
			Game.Frames(30);
			Game.Click("Leave Game");
		});

		Assert.Empty(Instantiated());
		Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}

	// the statue quits from its Update, while the rest of the room still has its turn in that frame
	[Fact]
	public void SaveAndQuitTakesTheRunsNetworkedObjectsAndLogsNoError()
	{
		ZoneOne();
		Transform statue = Object.FindObjectOfType<Save>().transform;
		List<string> log = Leave(() =>
		{
			for (int i = 0; i < 5; i++)
			{
				MainNetwork.MyPlayer.position = statue.position + Vector3.up;
				Game.Frames(1);
			}
			Game.Press(KeyCode.E);
		});

		Assert.Equal(1, ES3.Load<int>("Continue2", MainNetwork._ES3Settings));
		Assert.Empty(Instantiated());
		Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
