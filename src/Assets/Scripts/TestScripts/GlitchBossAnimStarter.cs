/*
 * Watches, on the master client, for the level's enemies to be cleared and then spawns the boss
 * sequence once as a scene object. A room property records that it has already been spawned.
 */
using System.Collections;
using UnityEngine;

using MyFunctions;
using Stopwatch = System.Diagnostics.Stopwatch;
using ExitGames.Client.Photon;

public class GlitchBossAnimStarter : MonoBehaviour 
{
	bool PlaySequence;
	LevelSettings _LevelSettings;

	void Start ()
	{
		LevelMaster.LevelObjects.Add(gameObject);
		LevelMaster.LocalLevelObjects.Add(gameObject);
		_LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z/100)*100] as LevelSettings;

		// a new level: the intro may play again
		if(PhotonNetwork.isMasterClient)
			PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"PlayGlitchBossAnimStarter", null}, {"PlayGlitchBossAnimQuit", null}});
	}

	void Update ()
	{
		if(PhotonNetwork.isMasterClient)
		if(_LevelSettings.EnemyCount <= 0)
		{
			// The property check makes the spawn happen once per room; Start's null write removes
			// the key again. The boss is spawned 9999 units to the right, and it moves itself into
			// place when its pop stage begins.
			if(!PhotonNetwork.room.CustomProperties.ContainsKey("PlayGlitchBossAnimStarter"))
			{
				ExitGames.Client.Photon.Hashtable Prop = new ExitGames.Client.Photon.Hashtable(){{"PlayGlitchBossAnimStarter", true}};
				PhotonNetwork.room.SetCustomProperties(Prop);
				print("PlayGlitchBossAnimStarter");
				PhotonNetwork.InstantiateSceneObject("GlitchBossAnim1", transform.position + Vector3.right * 9999, Quaternion.identity, 0, null);
			}
		}
	}
}
