// Stand-in for UnityEngine's Graphics and QualitySettings (no GPU here): a blit draws nothing; the quality level is kept.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public static class QualitySettings
	{
		private static int _Level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			_Level = index;
		}
	}
}
