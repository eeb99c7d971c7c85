// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture (no GPU here): sizes kept, no pixels drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		// A blank placeholder texture is one pixel.
		public Texture()
		{
			width = 1;
			height = 1;
		}

		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7,
		DefaultHDR = 9
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int antiAliasing = 1;

		public RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}
}
