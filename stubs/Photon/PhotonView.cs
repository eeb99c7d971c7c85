// Stand-in for PUN classic's PhotonView: view id, owner and instantiation data of a networked object; its RPCs run at once on this object.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	[SerializeField]
	int viewIdField;
	public int ownerId;
	public int instantiationId;
	object[] instantiationDataField;
	bool didAwake;

	public int viewID
	{
		get { return viewIdField; }
		set
		{
			PhotonNetwork.UnregisterView(this);
			viewIdField = value;
			if (didAwake)
			{
				PhotonNetwork.RegisterView(this);
			}
		}
	}

	// PUN: the owner's own views, and those whose owner is gone (scene views have owner 0) for the master client.
	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || PhotonNetwork.isMasterClient; }
	}

	public PhotonPlayer owner
	{
		get { return ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; }
	}

	// Read in Awake by the game's scripts while PhotonNetwork.Instantiate clones the prefab: PUN keeps it by instantiationId until then.
	public object[] instantiationData
	{
		get
		{
			if (instantiationDataField == null)
			{
				instantiationDataField = PhotonNetwork.FetchInstantiationData(instantiationId);
			}
			return instantiationDataField;
		}
		set { instantiationDataField = value; }
	}

	// A view made by PhotonNetwork.Instantiate already has its id. A view the host adds to a scene object (MainNetwork)
	// has id 0, where in Unity the editor would have given it one: it gets a free scene id (1-999) here. A plain
	// Object.Instantiate copy of a live view would share its id: it gets a scene id of its own too.
	void Awake()
	{
		PhotonView listed = PhotonView.Find(viewIdField);
		if (viewIdField == 0 || (listed != null && listed != this))
		{
			if (viewIdField != 0)
			{
				Debug.LogWarning("PhotonView ID duplicate found: " + viewIdField + " on " + gameObject.name + ". It gets a new scene view ID.");
			}
			viewIdField = PhotonNetwork.AllocateViewID(0);
		}
		didAwake = true;
		PhotonNetwork.RegisterView(this);
	}

	void OnDestroy()
	{
		PhotonNetwork.UnregisterView(this);
	}

	public static PhotonView Find(int viewID)
	{
		return PhotonNetwork.GetPhotonView(viewID);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}
}
