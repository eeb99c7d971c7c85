// Stand-in for UnityEngine's Gradient and its keys (no renderer here): the colour and alpha keys set on it.
namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[System.Serializable]
	public class Gradient
	{
		// Unity's default: white, opaque.
		private GradientColorKey[] _ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		private GradientAlphaKey[] _AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			_ColorKeys = (GradientColorKey[])colorKeys.Clone();
			_AlphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
		}
	}
}
