namespace MyFunctions
{
	// the project's layers (LayerMask.NameToLayer)
	public enum LayerMaskIndex
	{
		DEFAULT = 0,
		TRANSPARENTFX = 1,
		IGNORE_RAYCAST = 2,
		WATER = 4,
		UI = 5,
		PLATFORM = 8,
		BGTHINGS = 9,
		LAVA = 10,
		ITEMPUSHCOLL = 11,
		ENEMYHITBOX = 12,
		ENEMYPROJECTILE = 13,
		PLAYERSHOTSBLOCK = 14,
		FLY = 15,
		SPIKES = 16,
		BOMBTRIGGER = 30
	}
}
