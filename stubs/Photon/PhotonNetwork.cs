// Stand-in for PUN classic's PhotonNetwork and the NetworkingPeer behind it: no server, this process is the only client.
// Connecting, rooms, instantiation and RPCs all happen in this process and at once. Callbacks go out as PUN sends them:
// SendMessage to every GameObject that has an active MonoBehaviour, one argument as itself, several as one object[].
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	static bool isOfflineMode;
	static ClientState onlineState = ClientState.PeerCreated;
	static CloudRegionCode cloudRegion = CloudRegionCode.none;
	static int lastUsedViewSubId;
	static int lastUsedViewSubIdStatic;
	static Dictionary<int, PhotonView> photonViewList = new Dictionary<int, PhotonView>();
	static Dictionary<int, object[]> instantiationDataCache = new Dictionary<int, object[]>();
	static Dictionary<System.Type, List<MethodInfo>> rpcMethodsCache = new Dictionary<System.Type, List<MethodInfo>>();

	public static int sendRateOnSerialize = 10;
	public static bool autoCleanUpPlayerObjects = true;
	public static AuthenticationValues AuthValues;

	// The game's own addition to PhotonNetwork: the name last asked for by JoinRoom or ReJoinRoom.
	public static string JoinRoom_LastRoomName = string.Empty;

	// The local player: ID -1 outside a room, 1 inside (it creates every room it is in, as its first actor).
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1, string.Empty);

	public static Room room { get; private set; }

	// For EngineHost.Reset (tests run the game more than once in one process): back to a fresh, unconnected client.
	internal static void Reset()
	{
		isOfflineMode = false;
		onlineState = ClientState.PeerCreated;
		cloudRegion = CloudRegionCode.none;
		lastUsedViewSubId = 0;
		lastUsedViewSubIdStatic = 0;
		photonViewList.Clear();
		instantiationDataCache.Clear();
		sendRateOnSerialize = 10;
		autoCleanUpPlayerObjects = true;
		AuthValues = null;
		JoinRoom_LastRoomName = string.Empty;
		player = new PhotonPlayer(-1, string.Empty);
		room = null;
	}

	public static string playerName
	{
		get { return player.NickName; }
		set { player.NickName = value; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return new PhotonPlayer[] { player }; }
	}

	public static bool isMasterClient
	{
		get { return isOfflineMode || (room != null && room.MasterClientId == player.ID); }
	}

	public static bool offlineMode
	{
		get { return isOfflineMode; }
		set
		{
			if (value == isOfflineMode)
			{
				return;
			}
			if (value && onlineState != ClientState.PeerCreated)
			{
				Debug.LogError("Can't start OFFLINE mode while connected!");
				return;
			}
			isOfflineMode = value;
			room = null;
			player.ChangeLocalID(-1);
			if (isOfflineMode)
			{
				SendMonoMessage("OnConnectedToMaster");
			}
		}
	}

	public static ClientState connectionStateDetailed
	{
		get
		{
			if (isOfflineMode)
			{
				return room != null ? ClientState.Joined : ClientState.ConnectedToMaster;
			}
			return onlineState;
		}
	}

	static bool connected
	{
		get { return isOfflineMode || onlineState != ClientState.PeerCreated; }
	}

	public static CloudRegionCode CloudRegion
	{
		get { return cloudRegion; }
	}

	// Seconds since the start; the engine's fixed-step clock, so runs repeat.
	public static double time
	{
		get { return Time.time; }
	}

	public static int GetPing()
	{
		return 0;
	}

	// Players on the in-process server: this client, once connected.
	public static int countOfPlayers
	{
		get { return onlineState != ClientState.PeerCreated ? 1 : 0; }
	}

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		if (onlineState != ClientState.PeerCreated)
		{
			Debug.LogWarning("ConnectToRegion() failed. Can only connect while in state 'Disconnected'. Current state: " + onlineState);
			return false;
		}
		cloudRegion = region;
		onlineState = ClientState.ConnectedToMaster;
		SendMonoMessage("OnConnectedToMaster");
		return true;
	}

	public static void Disconnect()
	{
		if (isOfflineMode)
		{
			offlineMode = false;
			LocalCleanupAnythingInstantiated();
		}
		else
		{
			if (onlineState == ClientState.PeerCreated)
			{
				Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + onlineState);
				return;
			}
			if (room != null)
			{
				LeftRoomCleanup();
			}
		}
		onlineState = ClientState.PeerCreated;
		cloudRegion = CloudRegionCode.none;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	// The options limit players and keep slots on a server; with this one client they change nothing.
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (isOfflineMode)
		{
			if (room != null)
			{
				Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another.");
				return false;
			}
		}
		else if (onlineState != ClientState.ConnectedToMaster)
		{
			Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		EnterRoom(roomName);
		room.IsVisible = roomOptions == null || roomOptions.IsVisible;
		return true;
	}

	// Online, no other client exists, so no room is open to join.
	public static bool JoinRandomRoom()
	{
		if (onlineState != ClientState.ConnectedToMaster)
		{
			Debug.LogError("JoinRandomRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		SendMonoMessage("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found");
		return true;
	}

	// Offline, PUN enters the room at once. Online, no other client exists, so no room exists to join.
	public static bool JoinRoom(string roomName)
	{
		if (isOfflineMode)
		{
			if (room != null)
			{
				Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another.");
				return false;
			}
			EnterRoom(roomName);
			return true;
		}
		return JoinMissingRoom("JoinRoom", roomName);
	}

	public static bool ReJoinRoom(string roomName)
	{
		if (isOfflineMode)
		{
			Debug.LogError("ReJoinRoom failed due to offline mode.");
			return false;
		}
		return JoinMissingRoom("ReJoinRoom", roomName);
	}

	static bool JoinMissingRoom(string operation, string roomName)
	{
		if (onlineState != ClientState.ConnectedToMaster)
		{
			Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError(operation + " failed. A roomname is required. If you don't know one, how will you join?");
			return false;
		}
		JoinRoom_LastRoomName = roomName;
		SendMonoMessage("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game does not exist");
		return true;
	}

	static void EnterRoom(string roomName)
	{
		room = new Room(roomName);
		player.ChangeLocalID(1);
		room.MasterClientId = player.ID;
		if (!isOfflineMode)
		{
			onlineState = ClientState.Joined;
		}
		SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	public static bool LeaveRoom(bool becomeInactive = true)
	{
		if (room == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + connectionStateDetailed);
			return false;
		}
		if (!isOfflineMode)
		{
			onlineState = ClientState.ConnectedToMaster;
		}
		LeftRoomCleanup();
		if (!isOfflineMode)
		{
			SendMonoMessage("OnConnectedToMaster");
		}
		return true;
	}

	static void LeftRoomCleanup()
	{
		room = null;
		player.ChangeLocalID(-1);
		LocalCleanupAnythingInstantiated();
		SendMonoMessage("OnLeftRoom");
	}

	// As PUN when it leaves a room: every object that PhotonNetwork instantiated there goes (this client's own and,
	// with no other client, the room's scene objects). PUN destroys them at the end of the frame; here they go at
	// once, so that none of their scripts runs on in this frame without its room.
	static void LocalCleanupAnythingInstantiated()
	{
		List<GameObject> instantiated = new List<GameObject>();
		foreach (PhotonView view in photonViewList.Values)
		{
			if (view != null && view.instantiationId > 0 && !instantiated.Contains(view.gameObject))
			{
				instantiated.Add(view.gameObject);
			}
		}
		foreach (GameObject go in instantiated)
		{
			Object.DestroyImmediate(go);
		}
		instantiationDataCache.Clear();
		lastUsedViewSubId = 0;
		lastUsedViewSubIdStatic = 0;
	}

	// The default lobby (autoJoinLobby is off: only JoinLobby enters it); its room list comes at once.
	public static bool JoinLobby()
	{
		if (onlineState != ClientState.ConnectedToMaster)
		{
			Debug.LogError("JoinLobby() failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster.");
			return false;
		}
		onlineState = ClientState.JoinedLobby;
		SendMonoMessage("OnJoinedLobby");
		SendMonoMessage("OnReceivedRoomListUpdate");
		return true;
	}

	public static bool LeaveLobby()
	{
		if (onlineState != ClientState.JoinedLobby)
		{
			return false;
		}
		onlineState = ClientState.ConnectedToMaster;
		SendMonoMessage("OnLeftLobby");
		return true;
	}

	// No other client exists, so no room is listed.
	public static RoomInfo[] GetRoomList()
	{
		return new RoomInfo[0];
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (room == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
			return null;
		}
		return DoInstantiate(prefabName, position, rotation, data, player.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (room == null)
		{
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
			return null;
		}
		if (!isMasterClient)
		{
			Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
			return null;
		}
		return DoInstantiate(prefabName, position, rotation, data, 0);
	}

	// As PUN does: the prefab's views carry the new ids while it is cloned, so the copy's scripts see their view id,
	// owner and instantiationData already in Awake. View ids: owner * 1000 + 1..999 (owner 0 for scene objects).
	static GameObject DoInstantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		if (prefab.GetComponent<PhotonView>() == null)
		{
			// The game's networked prefabs carry a PhotonView on their root; a blank placeholder prefab gets one.
			prefab.AddComponent<PhotonView>();
		}
		PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		int[] viewIDs = new int[prefabViews.Length];
		for (int i = 0; i < prefabViews.Length; i++)
		{
			viewIDs[i] = AllocateViewID(ownerId);
		}
		int newInstantiationId = viewIDs[0];
		instantiationDataCache[newInstantiationId] = data;

		for (int i = 0; i < prefabViews.Length; i++)
		{
			prefabViews[i].viewID = viewIDs[i];
			prefabViews[i].ownerId = ownerId;
			prefabViews[i].instantiationId = newInstantiationId;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		for (int i = 0; i < prefabViews.Length; i++)
		{
			prefabViews[i].viewID = 0;
			prefabViews[i].ownerId = 0;
			prefabViews[i].instantiationId = 0;
		}

		PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
		for (int i = 0; i < views.Length && i < viewIDs.Length; i++)
		{
			views[i].viewID = viewIDs[i];
			views[i].ownerId = ownerId;
			views[i].instantiationId = newInstantiationId;
			views[i].instantiationData = data;
		}
		instantiationDataCache.Remove(newInstantiationId);

		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(player, time, null), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	internal static object[] FetchInstantiationData(int instantiationId)
	{
		object[] data;
		instantiationDataCache.TryGetValue(instantiationId, out data);
		return data;
	}

	// PUN: the next free sub id after the last one given, wrapping around and skipping ids of live views.
	internal static int AllocateViewID(int ownerId)
	{
		int subId = ownerId == 0 ? lastUsedViewSubIdStatic : lastUsedViewSubId;
		for (int i = 1; i < MAX_VIEW_IDS; i++)
		{
			subId = (subId + 1) % MAX_VIEW_IDS;
			if (subId == 0)
			{
				continue;
			}
			int newViewId = subId + ownerId * MAX_VIEW_IDS;
			if (GetPhotonView(newViewId) == null)
			{
				if (ownerId == 0)
				{
					lastUsedViewSubIdStatic = subId;
				}
				else
				{
					lastUsedViewSubId = subId;
				}
				return newViewId;
			}
		}
		throw new System.Exception("AllocateViewID() failed. User " + ownerId + " is out of view IDs, as all are in use.");
	}

	internal static PhotonView GetPhotonView(int viewID)
	{
		PhotonView view;
		if (photonViewList.TryGetValue(viewID, out view) && view != null)
		{
			return view;
		}
		return null;
	}

	internal static void RegisterView(PhotonView view)
	{
		if (view.viewID != 0)
		{
			photonViewList[view.viewID] = view;
		}
	}

	internal static void UnregisterView(PhotonView view)
	{
		PhotonView listed;
		if (photonViewList.TryGetValue(view.viewID, out listed) && ReferenceEquals(listed, view))
		{
			photonViewList.Remove(view.viewID);
		}
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView == null)
		{
			Debug.LogError("Destroy(targetPhotonView) failed, cause: targetPhotonView is null.");
			return;
		}
		Destroy(targetView.gameObject);
	}

	// Outside a room PUN only removes the object locally. In a room it removes only what PhotonNetwork instantiated.
	public static void Destroy(GameObject targetGo)
	{
		if (!connected)
		{
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
			return;
		}
		if (targetGo == null)
		{
			Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
			return;
		}
		PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0)
		{
			Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo.name);
			return;
		}
		if (room != null && views[0].instantiationId < 1)
		{
			Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + views[0].viewID + " (" + targetGo.name + "). Not Destroying GameObject or PhotonViews!");
			return;
		}
		foreach (PhotonView view in views)
		{
			UnregisterView(view);
		}
		Object.Destroy(targetGo);
	}

	// Others and OthersBuffered reach only other clients, and there are none. Every other target includes this
	// client (it is the master client of any room it is in), so the RPC runs here at once.
	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
	{
		if (!connected)
		{
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
			return;
		}
		if (room == null)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
			return;
		}
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
		{
			return;
		}
		ExecuteRpc(view, methodName, parameters ?? new object[0]);
	}

	// PUN: every [PunRPC] method of that name on every MonoBehaviour of the view's object whose parameters take the
	// arguments (or take them plus a PhotonMessageInfo, or take them all as one array); an IEnumerator runs as a coroutine.
	static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
	{
		int found = 0;
		int invoked = 0;
		foreach (MonoBehaviour monob in view.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo method in GetRpcMethods(monob.GetType()))
			{
				if (method.Name != methodName)
				{
					continue;
				}
				found++;
				object[] args = RpcArguments(method.GetParameters(), parameters, view);
				if (args == null)
				{
					continue;
				}
				invoked++;
				object result;
				try
				{
					result = method.Invoke(monob, args);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
				if (method.ReturnType == typeof(IEnumerator))
				{
					monob.StartCoroutine((IEnumerator)result);
				}
			}
		}
		if (invoked == 0)
		{
			List<string> types = new List<string>();
			foreach (object p in parameters)
			{
				types.Add(p == null ? "null" : p.GetType().Name);
			}
			string argsString = string.Join(", ", types);
			if (found == 0)
			{
				Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + argsString);
			}
			else
			{
				Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + parameters.Length + " argument(s): " + argsString);
			}
		}
	}

	static List<MethodInfo> GetRpcMethods(System.Type type)
	{
		List<MethodInfo> methods;
		if (!rpcMethodsCache.TryGetValue(type, out methods))
		{
			methods = new List<MethodInfo>();
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (method.IsDefined(typeof(PunRPC), false))
				{
					methods.Add(method);
				}
			}
			rpcMethodsCache[type] = methods;
		}
		return methods;
	}

	static object[] RpcArguments(ParameterInfo[] methodParameters, object[] parameters, PhotonView view)
	{
		if (methodParameters.Length == parameters.Length && ArgumentsFit(methodParameters, parameters))
		{
			return parameters;
		}
		if (methodParameters.Length == parameters.Length + 1 && methodParameters[parameters.Length].ParameterType == typeof(PhotonMessageInfo)
			&& ArgumentsFit(methodParameters, parameters))
		{
			object[] withInfo = new object[parameters.Length + 1];
			parameters.CopyTo(withInfo, 0);
			withInfo[parameters.Length] = new PhotonMessageInfo(player, time, view);
			return withInfo;
		}
		if (methodParameters.Length == 1 && methodParameters[0].ParameterType.IsArray && methodParameters[0].ParameterType.IsInstanceOfType(parameters))
		{
			return new object[] { parameters };
		}
		return null;
	}

	// PUN's type check: null fits any parameter, an enum parameter also takes its underlying type.
	static bool ArgumentsFit(ParameterInfo[] methodParameters, object[] parameters)
	{
		for (int i = 0; i < parameters.Length; i++)
		{
			if (parameters[i] == null)
			{
				continue;
			}
			System.Type type = methodParameters[i].ParameterType;
			System.Type argType = parameters[i].GetType();
			if (!type.IsAssignableFrom(argType) && !(type.IsEnum && System.Enum.GetUnderlyingType(type).IsAssignableFrom(argType)))
			{
				return false;
			}
		}
		return true;
	}

	internal static void SendMonoMessage(string methodName, params object[] parameters)
	{
		object callParameter = null;
		if (parameters.Length == 1)
		{
			callParameter = parameters[0];
		}
		else if (parameters.Length > 1)
		{
			callParameter = parameters;
		}
		HashSet<GameObject> objectsToCall = new HashSet<GameObject>();
		foreach (MonoBehaviour monob in Object.FindObjectsOfType<MonoBehaviour>())
		{
			objectsToCall.Add(monob.gameObject);
		}
		foreach (GameObject go in objectsToCall)
		{
			if (go != null)
			{
				go.SendMessage(methodName, callParameter, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
