/*
 * Places a track override in the level. While the local player is within 5 Z units, it writes the
 * override, taken from instantiation data or the SetTrack RPC, into Music.TrackOverride each
 * frame, which Music reads and clears.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour 
{	
	private PhotonView _PhotonView;
	private Transform _Transform;
	
	public string TrackOverride = string.Empty;
	
	private void Start () 
	{
		_Transform = transform;
		_PhotonView = GetComponent<PhotonView>();
		
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
		{
			TrackOverride = _PhotonView.instantiationData[0].ToString();
		}
		LevelMaster.LevelObjects.Add(gameObject);
	}
	
	private void Update () 
	{
		if (Mathf.Abs(_Transform.position.z - MainNetwork.MyPlayer.position.z) < 5)
		{
			if (TrackOverride != string.Empty)
			{
				Music.TrackOverride = TrackOverride;
			}
		}
	}
	
	[PunRPC]
	private void SetTrack (string _Track)
	{
		TrackOverride = _Track;
	}
}
