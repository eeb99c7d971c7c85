/*
 * Unlocks the "Faily" challenge once, as soon as this object's level section has no enemies left
 * and its wave index has reached the end of its enemy list.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class FailyUnlock : MonoBehaviour
{
	LevelSettings _LevelSettings;
	bool DoUnlock = true;
	
	void Start(){
		// The settings key is z rounded to the nearest hundred; for example, z 249 gives 2.49,
		// which rounds to 2 and yields key 200.
		_LevelSettings = ((LevelSettings)LevelMaster._LevelSettings_Hash[(int)Mathf.RoundToInt(transform.position.z / 100)*100]);
		LevelMaster.LocalLevelObjects.Add(gameObject);
	}
	
	void Update(){
		if(DoUnlock && _LevelSettings.EnemyCount <= 0 && _LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count){
			DoUnlock = false;
			MainNetwork._ChallengesManager.DoUnlock("Faily");
		}
	}
}
