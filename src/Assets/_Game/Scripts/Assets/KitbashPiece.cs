/*
 * Holds a kitbash piece's entity and block lists, main-block renderer, bounds and spawn chance as
 * inspector-set data.
 */
using UnityEngine;
using System.Collections.Generic;

public class KitbashPiece : MonoBehaviour {

	public List<MyFunctions.Entity> _Entities;
	public List<MyFunctions.Block> _MainBlocks;
	public Renderer _MainBlocksRenderer;
	public Bounds _Bounds;
	public float SpawnChance;
	
}
