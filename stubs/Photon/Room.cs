// Stand-in for PUN classic's RoomInfo and Room: a room held in this process, with its custom properties.
using ExitGames.Client.Photon;
using UnityEngine;

public class RoomInfo
{
	protected string nameField;
	protected Hashtable customPropertiesField = new Hashtable();

	public string Name
	{
		get { return nameField; }
	}

	public Hashtable CustomProperties
	{
		get { return customPropertiesField; }
	}
}

public class Room : RoomInfo
{
	public int MasterClientId;
	public bool IsVisible = true;

	public Room(string roomName)
	{
		nameField = roomName;
	}

	public int PlayerCount
	{
		get { return PhotonNetwork.playerList.Length; }
	}

	public int playerCount
	{
		get { return PlayerCount; }
	}

	// Merges at once (a null value removes its key) and raises OnPhotonCustomRoomPropertiesChanged(Hashtable)
	// on every active MonoBehaviour, as PUN does for the client that sets them. Keys that are not strings are
	// dropped, as PUN does. With expectedValues the change happens only if those keys hold those values now.
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null)
		{
			return;
		}
		if (expectedValues != null)
		{
			foreach (var expected in expectedValues)
			{
				if (!Equals(customPropertiesField[expected.Key], expected.Value))
				{
					Debug.LogError("Operation SetProperties (252) failed: the expected values of the room properties do not match.");
					return;
				}
			}
		}
		Hashtable changed = new Hashtable();
		foreach (var entry in propertiesToSet)
		{
			if (entry.Key is string)
			{
				changed[entry.Key] = entry.Value;
				if (entry.Value == null)
				{
					customPropertiesField.Remove(entry.Key);
				}
				else
				{
					customPropertiesField[entry.Key] = entry.Value;
				}
			}
		}
		PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
	}
}
