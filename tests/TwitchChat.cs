using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Twitch mode hearing the channel's chat: a listener on this machine plays the chat's IRC server.
public class TwitchChat
{
	// Twitch mode with a saved channel, the chat's settings pointing at a listener here; the run goes into the hub,
	// and the game's connection to the chat is handed back
	static StreamReader Chat()
	{
		Game.Start();
		Twitch.IsActive = true;
		TcpListener chat = new TcpListener(IPAddress.Loopback, 0);
		chat.Start();
		PlayerPrefs.SetString("TwitchChatHost", "127.0.0.1");
		PlayerPrefs.SetInt("TwitchChatPort", ((IPEndPoint)chat.LocalEndpoint).Port);
		PlayerPrefs.SetString("TwitchChannel", "Streamer");
		Task<TcpClient> accept = chat.AcceptTcpClientAsync();
		Game.PlayOffline();
		Assert.True(accept.Wait(5000));
		chat.Stop();
		accept.Result.ReceiveTimeout = 5000;
		return new StreamReader(accept.Result.GetStream());
	}

	static void Say(StreamReader chat, string line)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(line + "\r\n");
		chat.BaseStream.Write(bytes, 0, bytes.Length);
	}

	static void Message(StreamReader chat, string viewer, string text, string tags = "badge-info=;color=")
	{
		Say(chat, "@" + tags + " :" + viewer + "!" + viewer + "@" + viewer + ".tmi.twitch.tv PRIVMSG #streamer :" + text);
	}

	// frames until it is done, the chat's lines coming in meanwhile
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Thread.Sleep(5);
			Game.Frames(1);
		}
	}

	[Fact]
	public void ViewersVotesInTheChatKeepTheItemTheyChose()
	{
		using StreamReader chat = Chat();
		Assert.Equal("CAP REQ :twitch.tv/tags", chat.ReadLine());
		Assert.StartsWith("NICK justinfan", chat.ReadLine());
		Assert.Equal("JOIN #streamer", chat.ReadLine());
		Say(chat, "PING :tmi.twitch.tv");
		Assert.Equal("PONG :tmi.twitch.tv", chat.ReadLine());

		Twitch.VoteTime = 10f;
		Game.Frames(150);
		PhotonNetwork.InstantiateSceneObject("ChestSmall", MainNetwork.MyPlayer.position + Vector3.right * 2, Quaternion.identity, 0, null);
		Game.Frames(60);
		Game.Press(KeyCode.E);
		Game.Frames(50);
		GameObject[] items = Twitch.ItemVote_GameObjectList.ToArray();
		Assert.Equal(3, items.Length);
		Portal portal = Object.FindObjectsOfType<Portal>().First();
		Assert.Equal(Mathf.Floor(Twitch.VoteTimer + 1).ToString(), portal.TwitchVoteText.GetComponent<TextMesh>().text);

		Message(chat, "anna", "2");
		Message(chat, "bert", "#2");
		Message(chat, "cleo", "2 ");
		for (int i = 0; i < 4; i++)
		{
			Message(chat, "dave", "3");
		}
		Message(chat, "emil", "4");
		Message(chat, "finn", "two");
		Until(() => Twitch.ItemVote_VoteResultList.Sum() >= 4);
		Assert.Equal(new[] { 0, 3, 1 }, Twitch.ItemVote_VoteResultList);

		Game.Frames(500);
		Assert.Equal(0f, Twitch.VoteTimer);
		Assert.True(items[1] != null && !items[1].GetComponent<ItemNew>().TwitchVote);
		Assert.True(items[0] == null && items[2] == null);
	}

	[Fact]
	public void ACheerDropsTheViewersBitsItemsBesideThePlayer()
	{
		using StreamReader chat = Chat();
		Game.Frames(60);
		Message(chat, "hana", "hello");
		Message(chat, "kai", "Cheer20 go go", "badge-info=;bits=20;color=");
		Until(() => Object.FindObjectsOfType<ItemNew>().Any(i => i.TwitchBitsBy != string.Empty));

		ItemNew[] bits = Object.FindObjectsOfType<ItemNew>().Where(i => i.TwitchBitsBy != string.Empty).ToArray();
		Assert.Equal(2, bits.Length);
		Assert.All(bits, i => Assert.Equal("kai", i.TwitchBitsBy));
		Assert.All(bits, i => Assert.Equal("TwitchBits", (string)ItemList.Items[i.ItemID]["Icon"]));
		Assert.All(bits, i => Assert.True(Vector3.Distance(i.transform.position, MainNetwork.MyPlayer.position) < 10));

		// picked up, the viewer's drone comes and grows with the second
		for (int i = 0; i < 400 && Object.FindObjectsOfType<ItemNew>().Any(b => b.TwitchBitsBy != string.Empty); i++)
		{
			MainNetwork.MyPlayer.position = Object.FindObjectsOfType<ItemNew>().First(b => b.TwitchBitsBy != string.Empty).transform.position;
			Game.Frames(1);
		}
		Game.Frames(5);
		Assert.Equal(1, ((GameObject)Twitch.ViewerBitsDrones["kai"]).GetComponent<TwitchBitsDrone>().Power);
	}

	[Fact]
	public void AViewersEnemiesComeInWithTheRoomsFirstWave()
	{
		Game.Start();
		Twitch.IsActive = true;
		Game.PlayOffline();
		Game.NextZone();
		LevelSettings room = IngameGui.LevelArray_LevelSettings.First(r => r.Event == string.Empty && r.EnemyList.Count > 0);
		Game.TeleportTo(room);
		Game.Frames(5);

		Assert.Equal(room.EnemyList[0].Count, Game.InRoom<EnemyVars>(room).Length);
		Game.Frames(200);
		Assert.All(Game.InRoom<EnemyVars>(room), e => Assert.True(e.SpawnDelay_Timer <= 0));
	}

	[Fact]
	public void ARefusedChatShowsTheErrorAndTheGameGoesOn()
	{
		Game.Start();
		Twitch.IsActive = true;
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		PlayerPrefs.SetString("TwitchChatHost", "127.0.0.1");
		PlayerPrefs.SetInt("TwitchChatPort", ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		Game.Frames(120);
		Game.Click("Twitch Channel: ");
		Input.SetInputString("streamer");
		Game.Frames(1);
		Input.SetInputString("");
		Game.Press(KeyCode.Return);
		Until(() => GUI.Drawn.Any(r => r.Text == "No connection to the Twitch chat!"));

		Assert.Contains(GUI.Drawn, r => r.Text == "Twitch Channel: streamer");
		Assert.Contains(GUI.Drawn, r => r.Text == "No connection to the Twitch chat!");
		Assert.Equal("streamer", PlayerPrefs.GetString("TwitchChannel"));
		Game.PlayOffline();
		Assert.Equal(0, LevelMaster.LevelIndex);
		Assert.True(MainNetwork.MyPlayer != null);
	}
}
