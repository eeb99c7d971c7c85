// Stand-in for PUN classic's enums (Enums.cs, NetworkingPeer.cs): the values the game names, in PUN's order.

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered,
	AllViaServer,
	AllBufferedViaServer
}

public enum ClientState
{
	PeerCreated = 1,
	JoinedLobby = 4,
	Joined = 9,
	Disconnected = 15,
	ConnectedToMaster = 16
}

public enum CloudRegionCode
{
	eu = 0,
	us = 1,
	jp = 3,
	none = 4
}
