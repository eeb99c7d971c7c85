using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyFunctions;

// The level builder: the room's "Level" (a seed) and "LevelIndex" (0 = hub, 1..6 = zones) become rooms, the same on every client.
// The level data in Resources/Levels is named "<zone>_<kind>_<name>": zone 0 = hub, 1..6 = that zone, X = every zone;
// kind "Combat" is a normal room, any other kind is the room's Event (Start, Boss, Shop, ItemRoom, SecretRoom, ...).
// Entities: markers (_spawn = arrival, left/right...) stay in the data, "Portal_Boss" places the boss portal (options
// "Villain": the villain portal), an entity with "Wave:N" in its options is an enemy of wave N, every other entity is
// spawned by the master. Zone 6 ends in a row of rooms: Final1, Final2, Villain, Boss, Final4 (DoFinalRooms).
public partial class LevelMaster : MonoBehaviour
{
	public static string[] ZoneNames = { "Hub", "Megabyte Forest", "Sea of Data", "Variable Desert", "Tower of Algorithms", "Realm of Decay", "The Creator's Domain" }; // as Music names their tracks
	static string[] SecretEvents = { "SecretRoom", "Faily", "Quick", "Nibble" };
	static string[] FinalRooms = { "Final1", "Final2", "Villain", "Boss", "Final4" }; // zone 6's way to the end, in order
	static string[] Markers = { "_spawn", "left", "right", "dragonleft", "dragonright", "GlitchBossFloor", "Portal_Boss" };
	static string[] Glitches = { "EnemyHPGlitch", "StrongerEnemies", "PloppingEnemies", "ExtraEnemyWave", "HSVLevelGlitch" };
	static Vector2[] Dirs = { Vector2.right, Vector2.left, Vector2.up, Vector2.down };
	static string[] DirNames = { "right", "left", "up", "down" };
	static int[] CubeTriangles = { 0, 2, 1, 1, 2, 3, 5, 7, 4, 4, 7, 6, 4, 6, 0, 0, 6, 2, 1, 3, 5, 5, 3, 7, 2, 6, 3, 3, 6, 7, 4, 0, 5, 5, 0, 1 };

	List<LevelData> AllLevelData = new List<LevelData>();
	List<string> EnemyPool = new List<string>();
	List<LevelSettings> UnenteredRooms = new List<LevelSettings>();

	/// <summary>
	/// Coroutine. _Level is the seed of the level; -1 leaves the level and builds nothing.
	/// IsCurrentlyLoadingLevel stays true until the end, and Update spawns nothing while it is set.
	/// </summary>
	public IEnumerator LoadLevel(int _Level) {
		IsCurrentlyLoadingLevel = true;
		Level_ID = _Level;

		// Leaving: everything goes, the lists are emptied, and the master removes "LevelIndex"
		// from the room properties.
		if (_Level == -1) {
			RemoveAll();
			ClearLevelState();
			MainNetwork.IsEndingScene = false;
			MainNetwork.IsEndingSceneAlsoPlayersDownTakeDmg = false;
			if (PhotonNetwork.isMasterClient) {
				ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
				hash.Add("LevelIndex", null);
				PhotonNetwork.room.SetCustomProperties(hash);
			}
			IsCurrentlyLoadingLevel = false;
			yield break;
		}
		ItemList.InitItemList(); // the drop pools now leave out the items still locked

		yield return null;

		ExitGames.Client.Photon.Hashtable _Room = PhotonNetwork.room.CustomProperties;
		// "LevelIndex" must already be in the room properties. The cast fails on a missing key.
		int _LevelIndex = (int)_Room["LevelIndex"];
		// Indices above 6 use zone 6's data. Only exactly 6 gets the final rooms (DoZoneLayout).
		string _Zone = Mathf.Clamp(_LevelIndex, 0, 6).ToString();

		// the old level goes, the players stay
		foreach (GameObject g in LevelObjects) {
			if (g != null) {
				// This is set before the destroy, so clearing the level counts as no death.
				if (g.GetComponent<EnemyVars>()) g.GetComponent<EnemyVars>().DisableDeathEffect = true;
				// Only the master may destroy Photon-instantiated objects (instantiationId > 0).
				// Every other object, and every object on the other clients, is destroyed locally.
				if (PhotonNetwork.isMasterClient && g.GetComponent<PhotonView>() && g.GetComponent<PhotonView>().instantiationId > 0) {
					PhotonNetwork.Destroy(g);
				} else {
					DestroyImmediate(g);
				}
			}
		}
		LevelObjects.Clear();
		foreach (GameObject g in LocalLevelObjects) {
			if (g != null) DestroyImmediate(g);
		}
		LocalLevelObjects.Clear();
		// DestroyImmediate is needed here. Destroy only acts at the end of the frame, so
		// childCount would never drop and the loop would not end.
		while (_Transform.childCount > 0) {
			DestroyImmediate(_Transform.GetChild(0).gameObject);
		}
		ClearLevelState();

		AllLevelData.Clear();
		foreach (Object o in Resources.LoadAll("Levels")) {
			AllLevelData.Add(((GameObject)o).GetComponent<LevelData>());
		}
		// The sort gives every client the same list order, so the seeded picks below index the
		// same data.
		AllLevelData.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		EnemyPool.Clear();
		foreach (LevelData d in AllLevelData) {
			foreach (Entity E in d._Entities) {
				// The pool holds every enemy type outside the final rooms once, in order of first
				// appearance. The data names need at least two '_' parts, or Split(...)[1] fails.
				if (IsEnemy(E) && System.Array.IndexOf(FinalRooms, d.name.Split('_')[1]) < 0 && !EnemyPool.Contains(E.type)) EnemyPool.Add(E.type);
			}
		}

		// ---- seeded generation: no yield until the reseed ----
		string _Favorite = string.Empty;
		// The favorite is drawn from the run's "Seed", so it is the same in every level of the
		// run.
		if (_Room.ContainsKey("YourFavoriteEnemy") && EnemyPool.Count > 0) {
			Random.InitState((int)_Room["Seed"]);
			_Favorite = EnemyPool[Random.Range(0, EnemyPool.Count)];
		}
		// From here to the clock reseed, every Random call runs in the same order on all clients,
		// so the rooms match.
		Random.InitState(_Level);

		List<LevelData> _Datas = (_LevelIndex == 0) ? DoHubLayout() : DoZoneLayout(_Zone);
		int _EnemyID = 0;
		for (int i = 0; i < _Datas.Count; i++) {
			DoBuildRoom(i, _Datas[i], _LevelIndex, _Room, _Favorite, ref _EnemyID);
		}
		// The clock reseed keeps later gameplay randomness from following the level seed.
		Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));

		// ---- zone progress ----
		int _MaxWorld = ES3.Load<int>("UnlockedMaxWorld", 1, MainNetwork._ES3Settings);
		// Only zones 1..6 can raise the unlock. The hub (0) never does.
		if (_LevelIndex > _MaxWorld && _LevelIndex <= 6) {
			_MaxWorld = _LevelIndex;
			ES3.Save<int>("UnlockedMaxWorld", _MaxWorld, MainNetwork._ES3Settings);
			PlayerPrefs.SetInt("RecentlyUnlockedZone", _LevelIndex);
			ZoneUnlockMsg.UnlockedZone = _LevelIndex;
			if (MainNetwork._ZoneUnlockMsg != null) MainNetwork._ZoneUnlockMsg.SetActive(true);
		}

		// ---- master: room properties, then the networked entities (they start in this level) ----
		LevelIndex = _LevelIndex;
		if (PhotonNetwork.isMasterClient) {
			ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
			hash.Add("UnlockedMaxWorld", _MaxWorld);
			hash.Add("LevelStarted", (int)PhotonNetwork.time);
			hash.Add("VillainStarter", null); // the old level's scene no longer holds the portals
			PhotonNetwork.room.SetCustomProperties(hash);

			// Reseeded so the master's entity picks (random items) depend only on the level seed.
			Random.InitState(_Level);
			foreach (LevelSettings S in IngameGui.LevelArray_LevelSettings) {
				// the corrupt room's pickups count down from when they appear: they wait for the first player in (Update)
				if (S.Event == "CorruptRoom") {
					UnenteredRooms.Add(S);
				} else {
					DoSpawnEntities(S);
				}
				// a secret room: a bombable wall in its neighbour leads in, a secret portal leads back
				if (System.Array.IndexOf(SecretEvents, S.Event) >= 0) {
					// Event_Value is the neighbour's cell. LevelArray_LevelSettings is built in
					// the same order as LevelArray_Used, so the same index finds its settings.
					LevelSettings N = IngameGui.LevelArray_LevelSettings[IngameGui.LevelArray_Used.IndexOf((Vector2)S.Event_Value)];
					PhotonNetwork.InstantiateSceneObject("Secret_BG", GetFarthestSpawnPoint(N), Quaternion.identity, 0, new object[] { GetArrival(S) });
					PhotonNetwork.InstantiateSceneObject("Portal_Secret", GetFarthestSpawnPoint(S), Quaternion.identity, 0, new object[] { GetArrival(N), false });
				}
			}
			Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
		}

		// ---- players: spawned once, then kept from level to level ----
		LevelSettings _Start = IngameGui.LevelArray_LevelSettings[0];
		StartLevelPos = _Start.Level_Pos;
		PlayerStartPoints.Clear();
		// One point per local player slot, 2 units apart. Example: arrival (10, 3, 100) gives x =
		// 10, 12, 14, 16.
		for (int i = 0; i < 4; i++) {
			PlayerStartPoints.Add(GetArrival(_Start) + Vector3.right * (i * 2f));
		}
		if (MainNetwork.MyPlayer == null) {
			for (int i = 0; i < 4; i++) {
				if (MainNetwork.LocalPlayersEnabled[i]) {
					// Each slot's hue is a quarter turn further round, wrapped into [0, 1).
					// Example: 0.9 + 0.25 gives 0.15.
					PhotonNetwork.Instantiate("Player", PlayerStartPoints[i], Quaternion.identity, 0, new object[] { Mathf.Repeat(PlayerPrefs.GetFloat("PlayerColor") + i * 0.25f, 1f),
					                                                                                                   (i == 0) ? PhotonNetwork.playerName : "P" + (i + 1).ToString(),
					                                                                                                   i });
				}
			}
		}

		// the master's property writes above ask for a wave; the players still stand in the old level's rooms
		MainNetwork.Do_SpawnLevelEnemys = false;
		yield return null;

		foreach (PlayerComponents p in MainNetwork.PlayersComponents) {
			if (p != null && p._Transform != null && p._PhotonView.isMine) {
				// Each client moves only the players it owns. The RPC goes to all clients so
				// everyone sees them move.
				p._PhotonView.RPC("DoTeleportTo", PhotonTargets.All, PlayerStartPoints[p._Player.LocalPlayer]);
			}
		}

		ZoneName = ZoneNames[Mathf.Clamp(_LevelIndex, 0, 6)];
		if (_LevelIndex == 0 && ES3.Load<bool>("WinStreak_CurrentlyInGame", false, MainNetwork._ES3Settings)) {
			ES3.Save("WinStreak", 0, MainNetwork._ES3Settings); // the last run was left without Save & Quit: it is lost
		}
		// The flag is true only in zones. The hub clears it, so a run is marked as in progress
		// until the next hub load.
		ES3.Save("WinStreak_CurrentlyInGame", _LevelIndex >= 1, MainNetwork._ES3Settings);
		// The room's value comes before the local save, so every client shows the master's streak.
		WinStreak = _Room.ContainsKey("WinStreak") ? (int)_Room["WinStreak"] : ES3.Load<int>("WinStreak", 0, MainNetwork._ES3Settings);
		UnlockedMaxWorld = _Room.ContainsKey("UnlockedMaxWorld") ? (int)_Room["UnlockedMaxWorld"] : _MaxWorld;
		IngameGui.SetVisitedLevels();
		if (PhotonNetwork.isMasterClient) MainNetwork.Do_SpawnLevelEnemys = true;
		IsCurrentlyLoadingLevel = false;
	}

	/// <summary>
	/// Enemies (waves) and markers are skipped. An entity whose GetEntityData is null is not
	/// spawned.
	/// </summary>
	void DoSpawnEntities(LevelSettings S) {
		foreach (Entity E in S._LevelData._Entities) {
			if (IsEnemy(E) || System.Array.IndexOf(Markers, E.type) >= 0) continue;
			object[] _Data = GetEntityData(E, S);
			if (_Data != null) {
				GameObject _Object = PhotonNetwork.InstantiateSceneObject(E.type, new Vector3(E.pos.x, E.pos.y, S.Zpos), Quaternion.identity, 0, _Data);
				// a tutorial pedestal's options: the item it offers (none = item 0)
				if (E.type == "TutorialItem" && !string.IsNullOrEmpty(E.options)) _Object.GetComponent<TutorialItem>().ItemID = int.Parse(E.options);
				print(E.type + " in " + S.Level_Name);
			}
		}
	}

	// master: a room's waiting entities are spawned once a player has been in it
	void Update() {
		// The loop runs backwards because RemoveAt shifts the later entries.
		for (int i = UnenteredRooms.Count - 1; i >= 0; i--) {
			if (PhotonNetwork.isMasterClient && !IsCurrentlyLoadingLevel && IngameGui.LevelArray_Visited_Hash.Contains(UnenteredRooms[i].Level_Pos)) {
				DoSpawnEntities(UnenteredRooms[i]);
				UnenteredRooms.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// These lists run in parallel by room index and must always be cleared together.
	/// </summary>
	void ClearLevelState() {
		UnenteredRooms.Clear();
		_LevelSettings_Hash.Clear();
		IngameGui.LevelArray_Used.Clear();
		IngameGui.LevelArray_Used_Hash.Clear();
		IngameGui.LevelArray_Connections.Clear();
		IngameGui.LevelArray_Connections_Hash.Clear();
		IngameGui.LevelArray_Event.Clear();
		IngameGui.LevelArray_SomeSecret.Clear();
		IngameGui.LevelArray_SomeSecretTaken_Hash.Clear();
		IngameGui.LevelArray_Visited_Hash.Clear();
		IngameGui.LevelArray_LevelSettings.Clear();
	}

	// the hub: every zone-0 room once, the "Hub" room first; they are joined by secret portals, not by the map
	List<LevelData> DoHubLayout() {
		List<LevelData> _Datas = new List<LevelData>();
		foreach (LevelData d in AllLevelData) {
			if (d.name.StartsWith("0_Hub_")) {
				_Datas.Insert(0, d);
			} else if (d.name.StartsWith("0_")) {
				_Datas.Add(d);
			}
		}
		for (int i = 0; i < _Datas.Count; i++) {
			IngameGui.LevelArray_Used.Add(new Vector2(i, 0));
			IngameGui.LevelArray_Event.Add(new RoomEvent(_Datas[i].name.Split('_')[1], null, true));
		}
		return _Datas;
	}

	// a zone: the room graph of Helpers/levelgentest, then the events: start, boss (farthest), special rooms (dead ends), a secret room
	List<LevelData> DoZoneLayout(string _Zone) {
		// The walk grid is 100x100 with the walk starting in the middle. Stored cells are shifted
		// by -50, so map cells are centred on 0.
		int LevelArraySize = 100;
		int[,] _LevelArray_Bool = new int[LevelArraySize, LevelArraySize];
		List<Vector2> _LevelArray_List = new List<Vector2>();
		int X = LevelArraySize / 2;
		int Y = LevelArraySize / 2;
		// Twenty rooms: a failed step undoes itself and does not count (i--).
		for (int i = 0; i < 20; i++) {
			// With 25% chance, or when all four neighbours are taken, the walk jumps to a random
			// room already placed.
			if ((Random.value <= 0.25f && _LevelArray_List.Count > 0) || (_LevelArray_Bool[X + 1, Y] != 0 && _LevelArray_Bool[X - 1, Y] != 0 && _LevelArray_Bool[X, Y + 1] != 0 && _LevelArray_Bool[X, Y - 1] != 0)) {
				int Change = Random.Range(0, _LevelArray_List.Count);
				X = (int)_LevelArray_List[Change].x;
				Y = (int)_LevelArray_List[Change].y;
			}
			int XX = X;
			int YY = Y;
			// 80% of steps are horizontal, which makes maps wider than tall.
			if (Random.value <= 0.8f) {
				if (Random.value <= 0.5f) { X -= 1; } else { X += 1; }
			} else {
				if (Random.value <= 0.5f) { Y -= 1; } else { Y += 1; }
			}
			// A one-cell border is kept, so the X±1 / Y±1 lookups in the jump test stay inside the
			// array.
			if (X < 1 || X > LevelArraySize - 2 || Y < 1 || Y > LevelArraySize - 2 || _LevelArray_Bool[X, Y] != 0) {
				X = XX; Y = YY; i--;
				continue;
			}
			_LevelArray_Bool[X, Y] = 1;
			_LevelArray_List.Add(new Vector2(X, Y));
			// Each new room is joined to the cell it stepped from, so every room is reachable from
			// the first.
			if (_LevelArray_List.Count > 1) DoConnect(new Vector2(X, Y) - Vector2.one * (LevelArraySize / 2), new Vector2(XX, YY) - Vector2.one * (LevelArraySize / 2));
		}
		foreach (Vector2 cell in _LevelArray_List) {
			IngameGui.LevelArray_Used.Add(cell - Vector2.one * (LevelArraySize / 2));
			IngameGui.LevelArray_Event.Add(new RoomEvent(string.Empty, null, false));
		}
		// Extra loops: each neighbour pair not yet joined gets a 20% chance per direction. ToArray
		// takes a snapshot of the list.
		foreach (Vector2 cell in IngameGui.LevelArray_Used.ToArray()) {
			foreach (Vector2 dir in Dirs) {
				if (Random.value < 0.2f && IngameGui.LevelArray_Used.Contains(cell + dir) && !IngameGui.LevelArray_Connections_Hash.Contains(cell + dir * 0.5f)) {
					DoConnect(cell, cell + dir);
				}
			}
		}

		// start = first room, boss = the room farthest from it through the connections
		List<int> _Distance = new List<int>();
		// Breadth-first search over the connections from room 0. _Queue ends in order of distance,
		// and _Boss is the first room at the largest distance.
		IngameGui.LevelArray_Used.ForEach(v => _Distance.Add(-1));
		List<int> _Queue = new List<int> { 0 };
		_Distance[0] = 0;
		int _Boss = 0;
		for (int q = 0; q < _Queue.Count; q++) {
			if (_Distance[_Queue[q]] > _Distance[_Boss]) _Boss = _Queue[q];
			foreach (Vector2 dir in Dirs) {
				int n = IngameGui.LevelArray_Used.IndexOf(IngameGui.LevelArray_Used[_Queue[q]] + dir);
				if (n >= 0 && _Distance[n] < 0 && IngameGui.LevelArray_Connections_Hash.Contains(IngameGui.LevelArray_Used[_Queue[q]] + dir * 0.5f)) {
					_Distance[n] = _Distance[_Queue[q]] + 1;
					_Queue.Add(n);
				}
			}
		}
		IngameGui.LevelArray_Event[0].Name = "Start";
		IngameGui.LevelArray_Event[_Boss].Name = "Boss";
		// The count is taken before the final and secret rooms are appended, so those never become
		// specials or secret neighbours.
		int _Rooms = IngameGui.LevelArray_Used.Count;
		if (_Zone == "6") DoFinalRooms(_Queue, ref _Boss);

		// dead ends become special rooms: the shop first, then the item room, then the other kinds of the data at random
		List<string> _Specials = new List<string>();
		foreach (LevelData d in AllLevelData) {
			string[] n = d.name.Split('_');
			// Special kinds are the zone's own or "X" kinds other than Start, Combat, final and
			// secret kinds, each once.
			if ((n[0] == _Zone || n[0] == "X") && n[1] != "Start" && n[1] != "Combat" && System.Array.IndexOf(FinalRooms, n[1]) < 0 && System.Array.IndexOf(SecretEvents, n[1]) < 0 && !_Specials.Contains(n[1])) {
				_Specials.Add(n[1]);
			}
		}
		// Room 0 (the start) is skipped. Each kind is used once; dead ends left over stay combat
		// rooms.
		for (int i = 1; i < _Rooms && _Specials.Count > 0; i++) {
			int _Connections = 0;
			foreach (Vector2 dir in Dirs) {
				if (IngameGui.LevelArray_Connections_Hash.Contains(IngameGui.LevelArray_Used[i] + dir * 0.5f)) _Connections++;
			}
			// A dead end has exactly one connection.
			if (_Connections == 1 && i != _Boss) {
				int s = _Specials.IndexOf("Shop");
				if (s < 0) s = _Specials.IndexOf("ItemRoom");
				if (s < 0) s = Random.Range(0, _Specials.Count);
				IngameGui.LevelArray_Event[i].Name = _Specials[s];
				_Specials.RemoveAt(s);
			}
		}

		// one secret room on a free cell beside a room (not the start or the boss), with no connection: Option = that neighbour
		List<Vector2> _Free = new List<Vector2>();
		List<Vector2> _FreeNeighbour = new List<Vector2>();
		for (int i = 1; i < _Rooms; i++) {
			foreach (Vector2 dir in Dirs) {
				// Free cells are deduplicated. _FreeNeighbour[k] is the room beside _Free[k].
				if (i != _Boss && !IngameGui.LevelArray_Used.Contains(IngameGui.LevelArray_Used[i] + dir) && !_Free.Contains(IngameGui.LevelArray_Used[i] + dir)) {
					_Free.Add(IngameGui.LevelArray_Used[i] + dir);
					_FreeNeighbour.Add(IngameGui.LevelArray_Used[i]);
				}
			}
		}
		List<string> _Secrets = new List<string>();
		foreach (string s in SecretEvents) {
			// A secret kind is offered only if data exists for this zone or "X".
			if (GetLevelData(_Zone, s) != null) _Secrets.Add(s);
		}
		if (_Free.Count > 0 && _Secrets.Count > 0) {
			int f = Random.Range(0, _Free.Count);
			IngameGui.LevelArray_Used.Add(_Free[f]);
			// The secret room gets no connection. Its Option is the neighbour's cell.
			IngameGui.LevelArray_Event.Add(new RoomEvent(_Secrets[Random.Range(0, _Secrets.Count)], _FreeNeighbour[f], true));
		}

		List<LevelData> _Datas = new List<LevelData>();
		foreach (RoomEvent e in IngameGui.LevelArray_Event) {
			e.IsSpecialRoom = e.Name != string.Empty;
			// A kind without data gets a Combat room's data but keeps its Event name.
			List<LevelData> _Candidates = GetLevelData(_Zone, e.IsSpecialRoom ? e.Name : "Combat") ?? GetLevelData(_Zone, "Combat");
			_Datas.Add(_Candidates[Random.Range(0, _Candidates.Count)]);
		}
		return _Datas;
	}

	// zone 6: the room farthest from the start that has four free cells in a row beside it becomes Final1 instead of the
	// boss room; the cells become Final2, the villain's room, the villain's boss room and Final4, joined in that order
	// but for the villain's room, which only Final2's villain portal leads into
	void DoFinalRooms(List<int> _Queue, ref int _Boss) {
		// The queue is in order of distance, so walking it from the end finds the farthest fitting
		// room. q > 0 skips the start. If nothing fits, the normal boss room stays.
		for (int q = _Queue.Count - 1; q > 0; q--) {
			Vector2 cell = IngameGui.LevelArray_Used[_Queue[q]];
			foreach (Vector2 dir in Dirs) {
				if (IngameGui.LevelArray_Used.Contains(cell + dir) || IngameGui.LevelArray_Used.Contains(cell + dir * 2) || IngameGui.LevelArray_Used.Contains(cell + dir * 3) || IngameGui.LevelArray_Used.Contains(cell + dir * 4)) continue;
				// The old boss room becomes a plain room again. _Boss moves, so the special-room
				// pass skips Final1.
				IngameGui.LevelArray_Event[_Boss].Name = string.Empty;
				_Boss = _Queue[q];
				IngameGui.LevelArray_Event[_Boss].Name = FinalRooms[0];
				for (int k = 1; k < FinalRooms.Length; k++) {
					IngameGui.LevelArray_Used.Add(cell + dir * k);
					IngameGui.LevelArray_Event.Add(new RoomEvent(FinalRooms[k], null, false));
					// Example with cell c and direction right: Final2 at c+1, Villain at c+2, Boss
					// at c+3, Final4 at c+4. The joins are at c+0.5, c+2.5 and c+3.5, none at
					// c+1.5.
					if (FinalRooms[k] != "Villain") DoConnect(cell + dir * (k - 1), cell + dir * k);
				}
				return;
			}
		}
	}

	/// <summary>
	/// A connection is the midpoint of two adjacent cells. Example: (0,0) and (1,0) give (0.5, 0).
	/// </summary>
	void DoConnect(Vector2 A, Vector2 B) {
		IngameGui.LevelArray_Connections.Add((A + B) * 0.5f);
		IngameGui.LevelArray_Connections_Hash.Add((A + B) * 0.5f);
	}

	List<LevelData> GetLevelData(string _Zone, string _Kind) {
		List<LevelData> _List = new List<LevelData>();
		foreach (LevelData d in AllLevelData) {
			string[] n = d.name.Split('_');
			if ((n[0] == _Zone || n[0] == "X") && n[1] == _Kind) _List.Add(d);
		}
		// Returns null when nothing matches. Callers fall back with ??.
		return (_List.Count > 0) ? _List : null;
	}

	static bool IsEnemy(Entity E) {
		// "Wave:" anywhere in the options makes an entity an enemy.
		return E.options != null && E.options.Contains("Wave:");
	}

	// room i: LevelSettings, blocks, portals, waves of enemies and rewards (all clients alike)
	void DoBuildRoom(int i, LevelData _Data, int _LevelIndex, ExitGames.Client.Photon.Hashtable _Room, string _Favorite, ref int _EnemyID) {
		RoomEvent _Event = IngameGui.LevelArray_Event[i];
		GameObject _Object = new GameObject(_Data.name);
		_Object.transform.parent = _Transform;
		// Room i sits at z = (i+1)*100. _LevelSettings_Hash is keyed by this value, and enemies
		// find their room by rounding their z to the hundred.
		_Object.transform.position = new Vector3(0, 0, (i + 1) * 100);
		LocalLevelObjects.Add(_Object);

		LevelSettings S = _Object.AddComponent<LevelSettings>();
		S._LevelData = _Data;
		// The name needs a third '_' part. Anything after it is dropped.
		S.Level_Name = _Data.name.Split('_')[2];
		S.Level_Pos = IngameGui.LevelArray_Used[i];
		S.Zpos = (i + 1) * 100;
		S.Event = _Event.Name;
		S.Event_Value = _Event.Option;
		S.IsSpecialRoom = _Event.IsSpecialRoom;
		S.IsTutorial = _Event.Name == "Tutorial";
		S.DontAutoSpawnEnemies = _Event.Name == "TimedChallenge" || _Event.Name == "ChallengeItemRoom";
		S.AlwaysKeepObstaclesEnabled = _Event.Name == "ChallengeItemRoom";
		S.Blocks_Color = _Data.Color_Blocks;
		S.BG_Blocks_Color = _Data.Color_BG_Blocks;
		S.Lava_Blocks_Color = _Data.Color_Lava_Blocks;
		S.Cam_Color = _Data.Color_Cam;
		S.EnemyList = new List<List<Hashtable>>();
		S.RewardsList = new List<Hashtable>();
		S.EnemySpawnPoints = new List<Vector2>();
		_LevelSettings_Hash[S.Zpos] = S;
		IngameGui.LevelArray_Used_Hash.Add(S.Level_Pos);
		IngameGui.LevelArray_SomeSecret.Add(0);
		IngameGui.LevelArray_LevelSettings.Add(S);
		if (System.Array.IndexOf(SecretEvents, S.Event) >= 0) {
			// The neighbour always comes earlier in the lists than the secret room, so its
			// SomeSecret entry already exists.
			IngameGui.LevelArray_SomeSecret[IngameGui.LevelArray_Used.IndexOf((Vector2)S.Event_Value)] = 1;
		}

		// bounds, standable points (a free cell above a block, twice; not on the top row, the room's wall tops or ceiling) and
		// the lava sea under the lowest block
		HashSet<Vector2> _Solid = new HashSet<Vector2>();
		// Bounds come from the main blocks only. The first block starts the Bounds, and each later
		// block widens it.
		for (int b = 0; b < _Data._MainBlocks.Count; b++) {
			_Solid.Add(_Data._MainBlocks[b].pos);
			if (b == 0) {
				S.LevelBounds = new Bounds(_Data._MainBlocks[b].pos, Vector3.one);
			} else {
				S.LevelBounds.Encapsulate(new Bounds(_Data._MainBlocks[b].pos, Vector3.one));
			}
		}
		foreach (Block b in _Data._Lava) _Solid.Add(b.pos);
		foreach (Block b in _Data._MainBlocks) {
			// Example: a top row at y = 10 gives max.y = 10.5. Only blocks with y < 9.5 count, so
			// the top row never does. Lava counts as solid above a block.
			if (!_Solid.Contains(b.pos + Vector2.up) && !_Solid.Contains(b.pos + Vector2.up * 2) && b.pos.y < S.LevelBounds.max.y - 1) S.EnemySpawnPoints.Add(b.pos + Vector2.up);
		}
		List<Block> _LavaSea = new List<Block>();
		if (_Data.LavaSea) {
			// The sea blocks lie half a unit below the bounds and reach 20 cells past each side.
			// Example: min.x = -3.5 gives the first x = -24.
			S.LavaY = S.LevelBounds.min.y;
			for (int x = Mathf.FloorToInt(S.LevelBounds.min.x) - 20; x <= Mathf.CeilToInt(S.LevelBounds.max.x) + 20; x++) {
				_LavaSea.Add(new Block(new Vector2(x, S.LavaY - 0.5f), 0));
			}
		}
		S.HasLava = _Data.LavaSea || _Data._Lava.Count > 0;
		DoBuildBlocks(_Object.transform, "Blocks", _Data._MainBlocks, "Default", Blocks, OutlineBlocks);
		DoBuildBlocks(_Object.transform, "Lava_Blocks", _Data._Lava, "Lava", Lava_Blocks);
		DoBuildBlocks(_Object.transform, "LavaSea_Blocks", _LavaSea, "Lava", Lava_Blocks);

		// the bounds closed on all four sides on the "Fly" layer, which the flyers' controllers collide with and nothing else
		GameObject _FlyBounds = new GameObject("Fly_Bounds");
		_FlyBounds.layer = LayerMask.NameToLayer("Fly");
		_FlyBounds.transform.parent = _Object.transform;
		_FlyBounds.transform.localPosition = Vector3.zero;
		foreach (Vector2 dir in Dirs) {
			BoxCollider _Box = _FlyBounds.AddComponent<BoxCollider>();
			// Each box lies one unit outside its side. Example: centre (0,0) with extents (5,3)
			// gives a right box at (5.5, 0) with size (1, 8). The +2 closes the corners.
			_Box.center = S.LevelBounds.center + Vector3.Scale(dir, S.LevelBounds.extents + Vector3.one * 0.5f);
			_Box.size = new Vector3((dir.x == 0) ? S.LevelBounds.size.x + 2 : 1, (dir.y == 0) ? S.LevelBounds.size.y + 2 : 1, 1);
		}

		// the portal (arrival point) to the connected neighbours, and the boss portal
		Vector3 _Arrival = GetArrival(S);
		S.ItemRoom_ItemSpawnPos = GetEntityPos(S, "ItemNew", _Arrival);
		GameObject _Portal = (GameObject)Instantiate(Resources.Load("Portal"), _Arrival, Quaternion.identity);
		_Portal.transform.parent = _Object.transform;
		Portal _PortalScript = _Portal.GetComponent<Portal>();
		_PortalScript.PortalLevel = S.Level_Pos;
		_PortalScript.PortalDestinations = new List<string>();
		for (int d = 0; d < Dirs.Length; d++) {
			// The portal lists each direction whose connection midpoint exists.
			if (IngameGui.LevelArray_Connections_Hash.Contains(S.Level_Pos + Dirs[d] * 0.5f)) _PortalScript.PortalDestinations.Add(DirNames[d]);
		}
		S.Portal = _Portal.transform;
		print("Room " + S.Level_Name + " (" + S.Event + ") at " + S.Level_Pos + ", portal to: " + string.Join(" ", _PortalScript.PortalDestinations.ToArray()));
		Vector3 _BossPortal = GetEntityPos(S, "Portal_Boss", Vector3.zero);
		// A found marker has z = Zpos >= 100, so Vector3.zero can only mean "no marker".
		if (_BossPortal != Vector3.zero || (S.Event == "Boss" && _LevelIndex < 6)) { // zone 6's boss room leads on to Final4
			GameObject _PortalBoss = (GameObject)Instantiate(Resources.Load("Portal_Boss"), (_BossPortal != Vector3.zero) ? _BossPortal : _Arrival, Quaternion.identity);
			_PortalBoss.transform.parent = _Object.transform;
			_PortalBoss.GetComponent<Portal_Boss>().PortalLevel = S.Level_Pos;
			_PortalBoss.GetComponent<Portal_Boss>().IsVillainPortal = _Data._Entities.Exists(E => E.type == "Portal_Boss" && E.options == "Villain");
			S.Portal_Boss = _PortalBoss.transform;
		}

		// glitches: normal rooms now and then (always with the "GlitchesOnly" modifier), the shop rarely gives all away
		if (S.Event == string.Empty && (_Room.ContainsKey("GlitchesOnly") || (_LevelIndex >= 2 && Random.value <= 0.15f))) {
			S.Glitch = Glitches[Random.Range(0, Glitches.Length)];
			S.GlitchCamRot = true;
		}
		// the HSV glitch: a few hazards over standable points, that hurt a player who stays in them
		if (S.Glitch == "HSVLevelGlitch") {
			for (int g = 0; g < 3; g++) {
				// Picks may repeat, so hazards can overlap.
				Vector2 p = S.EnemySpawnPoints[Random.Range(0, S.EnemySpawnPoints.Count)];
				GameObject _Hazard = (GameObject)Instantiate(Resources.Load("GlitchHSV"), new Vector3(p.x, p.y, S.Zpos), Quaternion.identity);
				_Hazard.transform.parent = _Object.transform;
			}
		}
		// Shops never get the other glitches, since those need an empty Event, so nothing is
		// overwritten here.
		if (S.Event == "Shop" && Random.value <= 0.1f) S.Glitch = "ShopGlitch_Free";

		// enemy waves ("Wave:N"), the types changed by the "RandomEnemies" and "YourFavoriteEnemy" modifiers (not in boss and final rooms)
		bool _KeepTypes = System.Array.IndexOf(FinalRooms, S.Event) >= 0;
		foreach (Entity E in _Data._Entities) {
			if (!IsEnemy(E)) continue;
			string[] _Options = E.options.Split(',');
			// "Wave:N" is parsed as a whole number. Lower waves are padded as empty lists so index
			// N exists.
			int _Wave = int.Parse(System.Array.Find(_Options, o => o.StartsWith("Wave:")).Split(':')[1]);
			string _Name = E.type;
			if (!_KeepTypes && _Favorite != string.Empty) {
				_Name = _Favorite;
			} else if (!_KeepTypes && _Room.ContainsKey("RandomEnemies")) {
				_Name = EnemyPool[Random.Range(0, EnemyPool.Count)];
			}
			while (S.EnemyList.Count <= _Wave) S.EnemyList.Add(new List<Hashtable>());
			Hashtable _Enemy = new Hashtable();
			// IDs run on across all rooms in build order, so every client gives the same enemy the
			// same ID.
			_Enemy.Add("EnemyID", _EnemyID++);
			_Enemy.Add("Name", _Name);
			_Enemy.Add("Pos", new Vector3(E.pos.x, E.pos.y, S.Zpos));
			_Enemy.Add("GameObject", null);
			if (System.Array.IndexOf(_Options, "TriggerNextWave") >= 0) _Enemy.Add("TriggerNextWave", true);
			S.EnemyList[_Wave].Add(_Enemy);
		}
		// The copy of wave 0 is added as the last wave, with new IDs.
		if (S.Glitch == "ExtraEnemyWave" && S.EnemyList.Count > 0) {
			List<Hashtable> _Extra = new List<Hashtable>();
			foreach (Hashtable _Enemy in S.EnemyList[0]) {
				Hashtable _Copy = (Hashtable)_Enemy.Clone();
				_Copy["EnemyID"] = _EnemyID++;
				_Extra.Add(_Copy);
			}
			S.EnemyList.Add(_Extra);
		}
		// Half of the normal rooms with enemies get an item reward.
		if (S.Event == string.Empty && S.EnemyList.Count > 0 && Random.value <= 0.5f) {
			Hashtable _Reward = new Hashtable();
			_Reward.Add("Item", true);
			S.RewardsList.Add(_Reward);
		}
	}

	// one combined mesh per kind of block (its materials are LevelMaster's shared ones), one box collider per row of blocks
	void DoBuildBlocks(Transform _Room, string _Name, List<Block> _Blocks, string _Layer, params Material[] _Materials) {
		// An empty block list makes no object at all.
		if (_Blocks.Count == 0) return;
		GameObject _Object = new GameObject(_Name);
		_Object.layer = LayerMask.NameToLayer(_Layer);
		_Object.transform.parent = _Room;
		_Object.transform.localPosition = Vector3.zero;

		List<Block> _Sorted = new List<Block>(_Blocks);
		// The sort by row then x lets the collider pass below join runs.
		_Sorted.Sort((a, b) => (a.pos.y != b.pos.y) ? a.pos.y.CompareTo(b.pos.y) : a.pos.x.CompareTo(b.pos.x));
		Vector3[] _Vertices = new Vector3[_Sorted.Count * 8];
		int[] _Triangles = new int[_Sorted.Count * 36];
		for (int i = 0; i < _Sorted.Count; i++) {
			for (int c = 0; c < 8; c++) {
				// The corner's bits pick +0.5 or -0.5 on x (bit 0), y (bit 1) and z (bit 2).
				// Example: c = 5 gives (x+0.5, y-0.5, +0.5).
				_Vertices[i * 8 + c] = new Vector3(_Sorted[i].pos.x + (c & 1) - 0.5f, _Sorted[i].pos.y + ((c >> 1) & 1) - 0.5f, ((c >> 2) & 1) - 0.5f);
			}
			for (int t = 0; t < 36; t++) {
				// Each cube's 36 indices are offset by its 8 vertices. With the default 16-bit
				// index format, one mesh holds up to 8191 blocks (65535 vertices).
				_Triangles[i * 36 + t] = i * 8 + CubeTriangles[t];
			}
		}
		Mesh _Mesh = new Mesh();
		_Mesh.name = _Name;
		_Mesh.vertices = _Vertices;
		_Mesh.triangles = _Triangles;
		_Object.AddComponent<MeshFilter>().sharedMesh = _Mesh;
		// With a single submesh, every material draws the whole mesh.
		_Object.AddComponent<MeshRenderer>().sharedMaterials = _Materials;

		for (int i = 0; i < _Sorted.Count; ) {
			int j = i;
			while (j + 1 < _Sorted.Count && _Sorted[j + 1].pos.y == _Sorted[i].pos.y && _Sorted[j + 1].pos.x == _Sorted[j].pos.x + 1) j++;
			BoxCollider _Box = _Object.AddComponent<BoxCollider>();
			// Example: blocks at x = 2, 3, 4 in row 5 give centre (3, 5, 0) and size (3, 1, 1).
			_Box.center = new Vector3((_Sorted[i].pos.x + _Sorted[j].pos.x) * 0.5f, _Sorted[i].pos.y, 0);
			_Box.size = new Vector3(_Sorted[j].pos.x - _Sorted[i].pos.x + 1, 1, 1);
			i = j + 1;
		}
	}

	// the first entity of that type in the room's data, at the room's z
	static Vector3 GetEntityPos(LevelSettings S, string _Type, Vector3 _Default) {
		foreach (Entity E in S._LevelData._Entities) {
			if (E.type == _Type) return new Vector3(E.pos.x, E.pos.y, S.Zpos);
		}
		return _Default;
	}

	// where players arrive: the "_spawn" marker, else a standable point, else the middle of the room
	public static Vector3 GetArrival(LevelSettings S) {
		// Vector3 cast of a Vector2 gives z = 0, so z is set afterwards.
		Vector3 _Default = (S.EnemySpawnPoints.Count > 0) ? (Vector3)S.EnemySpawnPoints[0] : S.LevelBounds.center;
		_Default.z = S.Zpos;
		return GetEntityPos(S, "_spawn", _Default);
	}

	static Vector3 GetFarthestSpawnPoint(LevelSettings S) {
		Vector3 _Arrival = GetArrival(S);
		Vector3 _Farthest = _Arrival;
		foreach (Vector2 p in S.EnemySpawnPoints) {
			// Distances are measured in x/y only. On a tie, the earlier point stays.
			if (Vector2.Distance(p, _Arrival) > Vector2.Distance(_Farthest, _Arrival)) _Farthest = new Vector3(p.x, p.y, S.Zpos);
		}
		return _Farthest;
	}

	// instantiationData as each entity's script reads it; null = do not spawn
	object[] GetEntityData(Entity E, LevelSettings S) {
		string _Options = (E.options == null) ? string.Empty : E.options;
		switch (E.type) {
			case "PerksFloor":
			case "Perks_Floor":
			case "OldDudeNpc":
			case "FinalGlitch_Virus":
				// The options must be a whole number, or int.Parse throws.
				return new object[] { int.Parse(_Options) };
			case "Heart":
			case "Bomb":
			case "CorruptPickup":
				return new object[] { new Vector3(E.pos.x, E.pos.y, S.Zpos) };
			case "Portal_Secret":
				// options: the Event of the room it leads to
				foreach (LevelSettings L in IngameGui.LevelArray_LevelSettings) {
					// The first room with that Event wins. With no such room, nothing is spawned.
					if (L.Event == _Options) return new object[] { GetArrival(L), true };
				}
				return null;
			case "ItemNew":
				// options as ItemNew.EditorHelper: "ItemNumber,Cost,ItemName(Forced)" (-1 or empty = a random item), then plain flags
				string[] _Item = _Options.Split(',');
				int _ItemID = (_Item[0] == string.Empty) ? -1 : int.Parse(_Item[0]);
				// A forced item name overrides the number.
				if (_Item.Length > 2 && _Item[2] != string.Empty) _ItemID = ItemList.ItemNameToID(_Item[2]);
				if (_ItemID < 0) {
					int _Rarity = (Random.value <= 0.8f) ? 0 : 1;
					_ItemID = MyFunctions.MyFunctions.GetRandomItem(ref _Rarity);
				}
				if (_ItemID < 0) return null;
				ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
				// The "ItemSpawned<id>" room property records every item placed.
				hash.Add("ItemSpawned" + _ItemID, 0);
				PhotonNetwork.room.SetCustomProperties(hash);
				// Example: "5,30" gives { "ItemID:5", "Cost:30" }. "-1,,,Flag" gives a random item
				// and { "ItemID:n", "Flag" }.
				List<object> _ItemData = new List<object> { "ItemID:" + _ItemID };
				if (_Item.Length > 1 && _Item[1] != string.Empty) _ItemData.Add("Cost:" + _Item[1]);
				for (int k = 3; k < _Item.Length; k++) _ItemData.Add(_Item[k]);
				return _ItemData.ToArray();
		}
		// "Key:Value,Key:Value" strings (chests, coins, npcs) or one string (spikes, maces, platforms, caged characters...)
		if (_Options == string.Empty) return new object[0];
		// Example: "Coins:5,Type:1" gives { "Coins:5", "Type:1" }.
		if (_Options.Contains(":")) return new List<object>(_Options.Split(',')).ToArray();
		return new object[] { _Options };
	}
}
