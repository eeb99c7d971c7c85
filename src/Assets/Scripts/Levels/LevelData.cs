using UnityEngine;
using System.Collections.Generic;

using MyFunctions;

/// <summary>
/// A serialized container for one level: block, entity and lava lists, spelunk options, default
/// camera, block, background and lava colours, and a lava-sea toggle. It holds data only and has no
/// behaviour.
/// </summary>
public class LevelData : MonoBehaviour
{
	[SerializeField]
	public List<Block> _MainBlocks;
	
	[SerializeField]
	public List<Entity> _Entities;
	
	[SerializeField]
	public List<Block> _Lava;
	
	[SerializeField]
	public bool Spelunk;
	[SerializeField]
	public int SpelunkSize;
	
	[SerializeField]
	public Color Color_Cam = new Color(0.9375f, 0.9375f, 0.898f, 1f);
	[SerializeField]
	public Color Color_Blocks = new Color(0.402f, 0.378f, 0.363f, 1f);
	[SerializeField]
	public Color Color_BG_Blocks = new Color(0.858f, 0.854f, 0.819f, 1f);
	[SerializeField]
	public Color Color_Lava_Blocks = new Color(0.85f, 0f, 0f, 1f);
	
	[SerializeField]
	public bool LavaSea = true;
}
