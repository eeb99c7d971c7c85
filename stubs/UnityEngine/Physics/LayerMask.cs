// Stand-in for UnityEngine's LayerMask (no engine here): 32-bit layer mask plus the project's one layer table.
//
// Layer table (index: name). Unity's built-ins, then the indices the game's code shows, then free indices for the
// other names the code uses (by NameToLayer/GetMask) whose index nothing in the code reveals:
//    0 Default          built-in
//    1 TransparentFX    built-in
//    2 Ignore Raycast   built-in (MultCoins.cs sets layer 2)
//    4 Water            built-in
//    5 UI               built-in
//    8 Platform         free pick (EnemyVars.WorldLayerMask = GetMask("Default", "Platform"))
//    9 BGThings         free pick
//   10 Lava             code: TNT.cs:76 "//lava", SplashDecal.cs:44/83, SpikedBall.cs:143, DeathCube.cs:12
//   11 ItemPushColl     free pick
//   12 EnemyHitBox      code: SpikedBall.cs:147, Explosion.cs:46, Bomb.cs:44, SpinningMacePlayer.cs:35 "//HitBox"
//   13 EnemyProjectile  code: SafetyDuck.cs:27, BombGhost.cs:51, Bomb.cs:110
//   14 PlayerShotsBlock free pick
//   15 Fly              free pick
//   16 Spikes           free pick (the layer of the Spikes prefab; MyFunctions.LayerMaskIndex.SPIKES must be 16)
//   17 FireFeet         free pick (the layer of the FireFeet prefab's tile marker)
//   18 GlitchHSV        free pick (the layer of the GlitchHSV prefab)
//   26 (no name)        code: MultCoins.cs:220 "gameObject.layer = 26; //No collider": a layer nothing names or queries
//   30 BombTrigger      code: Explosion.cs:57, Bomb.cs:55
// Every other index has no name: LayerToName gives "" and NameToLayer of an unknown name gives -1, as Unity.
namespace UnityEngine
{
	public struct LayerMask
	{
		private int m_Mask;

		private static readonly string[] LayerNames = BuildLayerNames();

		private static string[] BuildLayerNames()
		{
			string[] names = new string[32];
			for (int i = 0; i < 32; i++) {
				names[i] = string.Empty;
			}
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Platform";
			names[9] = "BGThings";
			names[10] = "Lava";
			names[11] = "ItemPushColl";
			names[12] = "EnemyHitBox";
			names[13] = "EnemyProjectile";
			names[14] = "PlayerShotsBlock";
			names[15] = "Fly";
			names[16] = "Spikes";
			names[17] = "FireFeet";
			names[18] = "GlitchHSV";
			names[30] = "BombTrigger";
			return names;
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) {
				return -1;
			}
			for (int i = 0; i < 32; i++) {
				if (LayerNames[i] == layerName) {
					return i;
				}
			}
			return -1;
		}

		// Unknown names add nothing.
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames) {
				int layer = NameToLayer(name);
				if (layer != -1) {
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
