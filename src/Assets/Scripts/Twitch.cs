using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Twitch : MonoBehaviour
{
	// set by the command line (MainNetwork.Awake)
	public static bool IsActive = false;

	// item vote: the chest's items wait (TwitchVote) until the vote ends, the items with the most votes stay
	public static bool ItemVote = false;
	public static List<GameObject> ItemVote_GameObjectList = new List<GameObject>();
	public static List<int> ItemVote_VoteResultList = new List<int>();
	public static bool GlitchChests = false;
	public static float VoteTimer = 0f;
	public static float VoteEndedTime = -999f;
	public static float VoteTime = 20f;

	// viewer name -> bits drone
	public static Hashtable ViewerBitsDrones = new Hashtable();

	private static Twitch _Twitch;

	public static void StartItemVote()
	{
		if (_Twitch == null)
		{
			GameObject _GameObject = new GameObject("Twitch");
			DontDestroyOnLoad(_GameObject);
			_Twitch = _GameObject.AddComponent<Twitch>();
		}
		ItemVote_GameObjectList.Clear();
		ItemVote_VoteResultList.Clear();
		GlitchChests = false;
		ItemVote = true;
		VoteTimer = VoteTime;
	}

	void Update()
	{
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
