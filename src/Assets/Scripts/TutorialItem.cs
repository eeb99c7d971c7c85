/*
 * On the master, keeps an ItemNew of ItemID available at this spot. While no such item is within 5
 * units in z, a timer counts down; when it reaches zero the item is spawned and the timer resets
 * to 6 s. The timer starts at 0, so the first spawn is immediate.
 */
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class TutorialItem : MonoBehaviour {

	public int ItemID;
	
	private Transform _Transform;
	private GameObject _Item;
	private float Timer;
	private LevelSettings _LevelSettings;

	void Start () 
	{
		LevelMaster.LevelObjects.Add(this.gameObject);
		LevelMaster.LocalLevelObjects.Add(this.gameObject);
		_Transform = transform;
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100) * 100];
	}

	void Update () 
	{
		if(PhotonNetwork.isMasterClient)
		{
			bool AnyItemSpawnedAlready = false;
			foreach(GameObject _Object in LevelMaster.LevelObjects)
			{
				if(_Object != null && _Object.name.Contains("ItemNew"))
				{
					if(Mathf.Abs(_Object.transform.position.z - _Transform.position.z) < 5f)
					{
						// Matches by name, z distance and ItemID, so items of other IDs nearby
						// don't block the spawn.
						if(_Object.GetComponent<ItemNew>().ItemID == ItemID)
						{
							AnyItemSpawnedAlready = true;
							break;
						}
					}
				}
			}
			
			if(!AnyItemSpawnedAlready)
			{
				Timer -= Time.deltaTime;
			}
			
			if(!AnyItemSpawnedAlready && Timer <= 0)
			{
				Timer = 6f;
			
				List<object> _Data = new List<object>();
				_Data.Add("ItemID:" + ItemID);
				
				_Item = PhotonNetwork.InstantiateSceneObject("ItemNew", transform.position, Quaternion.identity, 0, _Data.ToArray());
			}
		}
	}
}
