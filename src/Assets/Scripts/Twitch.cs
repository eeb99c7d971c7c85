using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

public class Twitch : MonoBehaviour
{
	// set by the command line (MainNetwork.Awake)
	public static bool IsActive = false;

	// item vote: the chest's items wait (TwitchVote) until the vote ends, the items with the most votes stay
	public static bool ItemVote = false;
	public static List<GameObject> ItemVote_GameObjectList = new List<GameObject>();
	public static List<int> ItemVote_VoteResultList = new List<int>();
	public static List<string> ItemVote_Voters = new List<string>();
	public static bool GlitchChests = false;
	public static float VoteTimer = 0f;
	public static float VoteEndedTime = -999f;
	public static float VoteTime = 20f;

	// viewer name -> bits drone
	public static Hashtable ViewerBitsDrones = new Hashtable();

	// the chat: the channel joined (null until the menu first joins the saved one); its host and port are settings
	public static string Channel = null;

	private static Twitch _Twitch;

	// the connection of this object: a thread reads the chat's lines, Update hands the messages on
	private TcpClient _Client;
	private bool _ConnectFailed;
	private Queue<string> _Messages = new Queue<string>();

	static void DoCreate()
	{
		if (_Twitch == null)
		{
			GameObject _GameObject = new GameObject("Twitch");
			DontDestroyOnLoad(_GameObject);
			_Twitch = _GameObject.AddComponent<Twitch>();
		}
	}

	public static bool ConnectFailed
	{
		get { return _Twitch != null && _Twitch._ConnectFailed; }
	}

	// joins the channel's chat anonymously (read only), leaving the last one
	public static void DoConnect(string _Channel)
	{
		DoCreate();
		Channel = _Channel;
		TcpClient _Last = _Twitch._Client;
		_Twitch._Client = null;
		_Twitch._ConnectFailed = false;
		if (_Last != null)
		{
			_Last.Close();
		}
		if (_Channel == string.Empty)
		{
			return;
		}
		string _Host = PlayerPrefs.GetString("TwitchChatHost", "irc.chat.twitch.tv");
		int _Port = PlayerPrefs.GetInt("TwitchChatPort", 6667);
		TcpClient _Client = new TcpClient();
		_Twitch._Client = _Client;
		Twitch _This = _Twitch;
		Thread _Thread = new Thread(() => _This.DoRead(_Client, _Host, _Port, _Channel.TrimStart('#').ToLower()));
		_Thread.IsBackground = true;
		_Thread.Start();
	}

	void DoRead(TcpClient _Client, string _Host, int _Port, string _Channel)
	{
		try
		{
			_Client.Connect(_Host, _Port);
			StreamReader _Reader = new StreamReader(_Client.GetStream());
			StreamWriter _Writer = new StreamWriter(_Client.GetStream());
			_Writer.NewLine = "\r\n";
			_Writer.AutoFlush = true;
			_Writer.WriteLine("CAP REQ :twitch.tv/tags");
			_Writer.WriteLine("NICK justinfan" + new System.Random().Next(10000, 99999));
			_Writer.WriteLine("JOIN #" + _Channel);
			string _Line;
			while ((_Line = _Reader.ReadLine()) != null)
			{
				if (_Line.StartsWith("PING"))
				{
					_Writer.WriteLine("PONG" + _Line.Substring(4));
				}
				else if (_Line.Contains(" PRIVMSG "))
				{
					lock (_Messages)
					{
						_Messages.Enqueue(_Line);
					}
				}
			}
		}
		catch (System.Exception)
		{
		}
		// refused, closed by the chat or left for another channel
		if (_Client == this._Client)
		{
			_ConnectFailed = true;
		}
		_Client.Close();
	}

	// "@bits=20;... :viewer!viewer@viewer.tmi.twitch.tv PRIVMSG #channel :text"
	void DoMessage(string _Line)
	{
		string _Tags = string.Empty;
		if (_Line.StartsWith("@"))
		{
			_Tags = _Line.Substring(1, _Line.IndexOf(' ') - 1);
			_Line = _Line.Substring(_Line.IndexOf(' ') + 1);
		}
		string _Viewer = _Line.Split(' ')[0].TrimStart(':').Split('!')[0];
		string _Text = _Line.Substring(_Line.IndexOf(" :") + 2).Trim();

		// a vote: the number of an item on offer ("2" or "#2"), one a viewer
		int _Vote;
		if (ItemVote && int.TryParse(_Text.TrimStart('#'), out _Vote) && _Vote >= 1 && _Vote <= ItemVote_VoteResultList.Count && !ItemVote_Voters.Contains(_Viewer))
		{
			ItemVote_Voters.Add(_Viewer);
			ItemVote_VoteResultList[_Vote - 1]++;
		}

		// a cheer: the master drops the viewer's bits item beside the player, one for every 10 bits
		foreach (string _Tag in _Tags.Split(';'))
		{
			if (_Tag.StartsWith("bits=") && PhotonNetwork.isMasterClient && PhotonNetwork.room != null && MainNetwork.MyPlayer != null)
			{
				int _Bits = int.Parse(_Tag.Substring(5));
				print("Twitch: " + _Viewer + " cheered " + _Bits + " bits");
				int _ItemID = ItemList.ItemNameToID("TwitchBits");
				for (int i = 0; i < _Bits / 10; i++)
				{
					PhotonNetwork.InstantiateSceneObject("ItemNew", MainNetwork.MyPlayer.position + new Vector3(Random.Range(-5f, 5f), 0, 0), Quaternion.identity, 0, new object[] { "ItemID:" + _ItemID, "TwitchBits:" + _Viewer });
				}
			}
		}
	}

	public static void StartItemVote()
	{
		DoCreate();
		ItemVote_GameObjectList.Clear();
		ItemVote_VoteResultList.Clear();
		ItemVote_Voters.Clear();
		GlitchChests = false;
		ItemVote = true;
		VoteTimer = VoteTime;
	}

	void Update()
	{
		lock (_Messages)
		{
			while (_Messages.Count > 0)
			{
				DoMessage(_Messages.Dequeue());
			}
		}

		if (!ItemVote)
		{
			return;
		}
		for (int i = 0; i < ItemVote_GameObjectList.Count; i++)
		{
			if (ItemVote_GameObjectList[i] != null)
			{
				ItemVote_GameObjectList[i].GetComponent<ItemNew>().TwitchCurrentVotes = "#" + (i + 1) + "\n" + ItemVote_VoteResultList[i];
			}
		}
		VoteTimer -= Time.deltaTime;
		if (VoteTimer <= 0f)
		{
			DoEndItemVote();
		}
	}

	// the winners (two with GlitchChests) can be picked up, the other items vanish; equal votes: the first item wins
	void DoEndItemVote()
	{
		VoteTimer = 0f;
		ItemVote = false;
		VoteEndedTime = Time.time;

		int _Winners = GlitchChests ? 2 : 1;
		List<int> _Order = new List<int>();
		for (int i = 0; i < ItemVote_GameObjectList.Count; i++)
		{
			if (ItemVote_GameObjectList[i] == null)
			{
				continue;
			}
			int _Place = 0;
			while (_Place < _Order.Count && ItemVote_VoteResultList[_Order[_Place]] >= ItemVote_VoteResultList[i])
			{
				_Place++;
			}
			_Order.Insert(_Place, i);
		}

		ExitGames.Client.Photon.Hashtable _Hash = new ExitGames.Client.Photon.Hashtable();
		for (int o = 0; o < _Order.Count; o++)
		{
			GameObject _Item = ItemVote_GameObjectList[_Order[o]];
			if (o < _Winners)
			{
				ItemNew _ItemNew = _Item.GetComponent<ItemNew>();
				_ItemNew.TwitchVote = false;
				_ItemNew.TwitchCurrentVotes = string.Empty;
				print("Twitch vote: item #" + (_Order[o] + 1) + " stays with " + ItemVote_VoteResultList[_Order[o]] + " votes");
				_Hash["ItemSpawned" + _ItemNew.ItemID] = 0;
			}
			else
			{
				PhotonNetwork.Destroy(_Item);
			}
		}
		if (_Hash.Count > 0)
		{
			PhotonNetwork.room.SetCustomProperties(_Hash);
		}

		ItemVote_GameObjectList.Clear();
		ItemVote_VoteResultList.Clear();
		GlitchChests = false;
	}

	// the viewers' enemies: with the room's first wave come extra enemies (one for every two of the wave), copies of the
	// wave's enemies marked as viewer enemies (EnemyVars option "TwitchEnemy"), part of that wave
	public static void AddMoreEnemies(int _Zpos)
	{
		LevelSettings _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[_Zpos];
		if (_LevelSettings == null || _LevelSettings.IsSpecialRoom || _LevelSettings.EnemyWave < 0 || _LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count)
		{
			return;
		}
		List<Hashtable> _Wave = _LevelSettings.EnemyList[_LevelSettings.EnemyWave];
		if (_Wave.Count == 0)
		{
			return;
		}

		int _EnemyID = 0;
		foreach (List<Hashtable> _List in _LevelSettings.EnemyList)
		{
			foreach (Hashtable _Enemy in _List)
			{
				_EnemyID = Mathf.Max(_EnemyID, (int)_Enemy["EnemyID"] + 1);
			}
		}

		int _WaveCount = _Wave.Count;
		int _Count = Mathf.CeilToInt(_WaveCount * 0.5f);
		for (int i = 0; i < _Count; i++)
		{
			Hashtable _Copy = _Wave[Random.Range(0, _WaveCount)];
			Vector3 _Pos = (Vector3)_Copy["Pos"];
			if (_LevelSettings.EnemySpawnPoints.Count > 0)
			{
				_Pos = (Vector3)_LevelSettings.EnemySpawnPoints[Random.Range(0, _LevelSettings.EnemySpawnPoints.Count)];
				_Pos.z = _Zpos;
			}

			Hashtable _Enemy = new Hashtable();
			_Enemy.Add("EnemyID", _EnemyID);
			_Enemy.Add("Name", _Copy["Name"]);
			_Enemy.Add("Pos", _Pos);
			_Enemy.Add("GameObject", null);
			_Wave.Add(_Enemy);

			PhotonNetwork.InstantiateSceneObject((string)_Copy["Name"], _Pos, Quaternion.identity, 0, new object[] { "EnemyID:" + _EnemyID, "SpawnDelay:2.1", "TwitchEnemy" });
			_EnemyID++;
		}
	}
}
