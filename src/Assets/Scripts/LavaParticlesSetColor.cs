using UnityEngine;

/// <summary>
/// Tints its material with the lava colour of the level keyed by its rounded z, registers itself as
/// a local level object, and replays its first child's particles on start and each enable.
/// </summary>
public class LavaParticlesSetColor : MonoBehaviour
{
	void Start()
	{
		GetComponent<Renderer>().material.color = ((LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt( transform.position.z / 100 ) * 100 ]).Lava_Blocks_Color;
		
		LevelMaster.LocalLevelObjects.Add(gameObject);
		
		if (transform.childCount > 0) transform.GetChild(0).GetComponent<ParticleSystem>().Play();
	}
	
	void OnEnable()
	{
		if (transform.childCount > 0) transform.GetChild(0).GetComponent<ParticleSystem>().Play();
	}
}
