// Stand-in for UnityEngine's Camera (no renderer here): its settings, and the real screen/world mapping of a perspective
// or orthographic view from the camera's transform, as Unity computes it (the camera looks along its transform's forward).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture;
		public bool allowMSAA = true;

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		// Half the size of the view at a distance in front of the camera.
		private Vector2 HalfView(float distance)
		{
			float halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		// Screen point in pixels, z = distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView(position.z);
			Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * half.x, (position.y / pixelHeight * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView(local.z);
			return new Vector3((local.x / half.x + 1f) * 0.5f * pixelWidth, (local.y / half.y + 1f) * 0.5f * pixelHeight, local.z);
		}

		// Whether a world box overlaps the view (screen rectangle, between the clip planes).
		internal bool Sees(Bounds b)
		{
			Vector3 min = b.min;
			Vector3 max = b.max;
			float x0 = float.MaxValue, y0 = float.MaxValue, z0 = float.MaxValue;
			float x1 = float.MinValue, y1 = float.MinValue, z1 = float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				Vector3 local = Quaternion.Inverse(transform.rotation) * (corner - transform.position);
				z0 = Mathf.Min(z0, local.z);
				z1 = Mathf.Max(z1, local.z);
				if (!orthographic && local.z <= 0f)
				{
					continue;
				}
				Vector3 s = WorldToScreenPoint(corner);
				x0 = Mathf.Min(x0, s.x);
				y0 = Mathf.Min(y0, s.y);
				x1 = Mathf.Max(x1, s.x);
				y1 = Mathf.Max(y1, s.y);
			}
			return z1 >= nearClipPlane && z0 <= farClipPlane && x1 >= 0f && x0 <= pixelWidth && y1 >= 0f && y0 <= pixelHeight;
		}
	}
}
