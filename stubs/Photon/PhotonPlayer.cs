// Stand-in for PUN classic's PhotonPlayer: this process is the only client, so the only player is the local one.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public int ID { get; private set; }
	public string NickName { get; set; }
	public Hashtable CustomProperties { get; private set; }

	public PhotonPlayer(int actorID, string name)
	{
		ID = actorID;
		NickName = name;
		CustomProperties = new Hashtable();
	}

	public bool IsMasterClient
	{
		get { return PhotonNetwork.room != null && PhotonNetwork.room.MasterClientId == ID; }
	}

	// Only players who left a room while it keeps their slot (PlayerTtl) are inactive; the local one never is.
	public bool IsInactive
	{
		get { return false; }
	}

	internal void ChangeLocalID(int newID)
	{
		ID = newID;
	}
}
