// Stand-in for PUN classic's LoadBalancingPeer types: ErrorCode, RoomOptions, TypedLobby, AuthenticationValues.

public class ErrorCode
{
	public const short GameDoesNotExist = 32758;
	public const short NoRandomMatchFound = 32760;
}

public class RoomOptions
{
	// Matchmaking limits of the server; with one client and no server they change nothing here.
	public byte MaxPlayers;
	public int PlayerTtl;
	public int EmptyRoomTtl;
	public bool IsVisible = true;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class AuthenticationValues
{
	public string UserId { get; set; }

	public AuthenticationValues(string userId)
	{
		UserId = userId;
	}
}
