// Stand-in for PUN classic's PhotonClasses.cs: the PunRPC attribute, PhotonMessageInfo, PhotonStream and Photon.PunBehaviour.
using System.Collections.Generic;

public class PunRPC : System.Attribute
{
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public readonly double timestamp;

	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
	{
		this.sender = player;
		this.timestamp = timestamp;
		this.photonView = view;
	}
}

// OnPhotonSerializeView is never called here (this process is the only client, there are no remote copies
// to update), but the stream keeps PUN's order: what is sent is read back in the same order.
public class PhotonStream
{
	bool write;
	List<object> data = new List<object>();
	int readPos;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		if (incomingData != null)
		{
			data.AddRange(incomingData);
		}
	}

	public bool isWriting
	{
		get { return write; }
	}

	public void SendNext(object obj)
	{
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		object obj = data[readPos];
		readPos++;
		return obj;
	}
}

// The game names `using Photon;` only (PlayerStats.cs). Photon.MonoBehaviour is left out: that file also has
// `using UnityEngine;` and derives from a bare `MonoBehaviour`, which would become ambiguous.
namespace Photon
{
	public class PunBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}
