/*
 * The master client, once its player is within 5 units on z, sets the room property
 * "VillainStarter". It then spawns a "VillainAnim" scene object carrying Type and destroys this
 * starter. Because the property is checked first, this happens at most once per room.
 */
using UnityEngine;
using System.Collections;

public class VillainStarter : MonoBehaviour {
	LevelSettings _LevelSettings;
	Transform _Transform;

	int Type = 0;
	void Start () {
		_Transform = transform;
		LevelMaster.LevelObjects.Add(this.gameObject);
		LevelMaster.LocalLevelObjects.Add(this.gameObject);
        _LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z/100.0f)*100] as LevelSettings;

		PhotonView _PhotonView = GetComponent<PhotonView>();	
   		
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length>0)
		{
			// Type is read from the first instantiation value as a string parsed to an int, and
			// stays 0 when no data is given.
			Type = int.Parse((string)_PhotonView.instantiationData[0]);
		}
	}
	
	void Update () {
		if(PhotonNetwork.isMasterClient && Mathf.Abs(_Transform.position.z-MainNetwork.MyPlayer.transform.position.z)<5.0f && !PhotonNetwork.room.CustomProperties.ContainsKey("VillainStarter")) {
			ExitGames.Client.Photon.Hashtable _CustomProperties = new ExitGames.Client.Photon.Hashtable();
            _CustomProperties.Add("VillainStarter",true);
            PhotonNetwork.room.SetCustomProperties(_CustomProperties);

			print("VillainStarter "+Type);
			PhotonNetwork.InstantiateSceneObject("VillainAnim", transform.position + Vector3.right*9999.0f, Quaternion.identity, 0,new object[]{Type});
			PhotonNetwork.Destroy(this.gameObject);
		}
	}
}
