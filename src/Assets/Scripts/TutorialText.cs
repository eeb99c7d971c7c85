/*
 * Registers itself in LevelMaster.LocalLevelObjects and does nothing else.
 */
using UnityEngine;

public class TutorialText : MonoBehaviour {

	void Start () 
	{
		LevelMaster.LocalLevelObjects.Add(this.gameObject);
	}
}
