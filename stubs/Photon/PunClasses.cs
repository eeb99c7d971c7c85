// Stand-in for PUN classic's PhotonClasses.cs: the PunRPC attribute, PhotonMessageInfo, PhotonStream and the Photon namespace.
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
// to update), so no stream is made to write for it; a stream keeps PUN's order: what is sent is read back in order.
public class PhotonStream
{
	List<object> data = new List<object>();
	int readPos;

	internal PhotonStream()
	{
	}

	public bool isWriting
	{
		get { return false; }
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

// The game names `using Photon;` only (PlayerStats.cs), and no type of it: a namespace with no type in it does not
// exist in the built assembly, so it holds one internal placeholder type. Photon.MonoBehaviour is left out: that file
// also has `using UnityEngine;` and derives from a bare `MonoBehaviour`, which would become ambiguous.
namespace Photon
{
	internal static class NamespaceMarker { }
}
