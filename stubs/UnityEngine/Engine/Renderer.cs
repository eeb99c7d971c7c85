// Stand-in for UnityEngine's Renderer family (no renderer here): materials with Unity's instancing rule, world bounds,
// visibility to the cameras, and the settings of the mesh, skinned mesh and trail renderers.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool _Enabled = true;
		private Material[] _Materials;
		// Marks the materials this renderer made as its own; a copy of the renderer gets a new one.
		private readonly object _Token = new object();

		public bool enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		// A renderer whose materials were never set holds one blank material (missing art).
		private Material[] Slots
		{
			get
			{
				if (_Materials == null)
				{
					_Materials = new Material[] { new Material() };
				}
				return _Materials;
			}
		}

		// The array is replaced, never changed in place, so what a caller got from it stays as it was.
		private void SetSlot(int i, Material m)
		{
			Material[] slots = Slots;
			Material[] next = new Material[Mathf.Max(slots.Length, i + 1)];
			slots.CopyTo(next, 0);
			next[i] = m;
			_Materials = next;
		}

		// Unity's rule: reading a material gives this renderer its own copy, unless it already is its own.
		private Material Own(int i)
		{
			Material m = Slots[i];
			if (m == null || m._InstanceOwner == _Token)
			{
				return m;
			}
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy._InstanceOwner = _Token;
			SetSlot(i, copy);
			return copy;
		}

		// A material given to the renderer becomes its own unless another renderer already owns it.
		private void Claim(Material m)
		{
			if (m != null && m._InstanceOwner == null)
			{
				m._InstanceOwner = _Token;
			}
		}

		public Material sharedMaterial
		{
			get { return Slots.Length > 0 ? Slots[0] : null; }
			set { SetSlot(0, value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots.Clone(); }
			set { _Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return Slots.Length > 0 ? Own(0) : null; }
			set
			{
				SetSlot(0, value);
				Claim(value);
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < Slots.Length; i++)
				{
					Own(i);
				}
				return (Material[])Slots.Clone();
			}
			set
			{
				sharedMaterials = value;
				foreach (Material m in Slots)
				{
					Claim(m);
				}
			}
		}

		// The box the renderer draws in object space: the text of a TextMesh, the mesh, or a unit box (Unity's
		// quad and cube) when there is no mesh data.
		internal virtual Bounds LocalBounds()
		{
			TextMesh text = GetComponent<TextMesh>();
			if (text != null)
			{
				return text.LocalBounds();
			}
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh.vertexCount > 0)
			{
				return filter.sharedMesh.bounds;
			}
			return new Bounds(Vector3.zero, Vector3.one);
		}

		// World axis-aligned box of the local box's eight corners.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 min = local.min;
				Vector3 max = local.max;
				Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
				}
				return world;
			}
		}

		// Visible when enabled on an active object and its bounds fall in the view of an enabled camera.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
				{
					return false;
				}
				Bounds b = bounds;
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam.enabled && cam.Sees(b))
					{
						return true;
					}
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum SkinQuality
	{
		Auto = 0,
		Bone1 = 1,
		Bone2 = 2,
		Bone4 = 4
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality;
		private Mesh _Mesh;
		private Bounds? _LocalBounds;
		private float[] _BlendShapeWeights = new float[0];

		// A skinned renderer whose mesh was never set holds a blank mesh (missing art).
		public Mesh sharedMesh
		{
			get
			{
				if (_Mesh == null)
				{
					_Mesh = new Mesh();
				}
				return _Mesh;
			}
			set { _Mesh = value; }
		}

		public Bounds localBounds
		{
			get
			{
				if (_LocalBounds.HasValue)
				{
					return _LocalBounds.Value;
				}
				return sharedMesh.vertexCount > 0 ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
			}
			set { _LocalBounds = value; }
		}

		internal override Bounds LocalBounds()
		{
			return localBounds;
		}

		public void SetBlendShapeWeight(int index, float value)
		{
			if (index >= _BlendShapeWeights.Length)
			{
				System.Array.Resize(ref _BlendShapeWeights, index + 1);
			}
			_BlendShapeWeights[index] = value;
		}

		public float GetBlendShapeWeight(int index)
		{
			return index < _BlendShapeWeights.Length ? _BlendShapeWeights[index] : 0f;
		}

		// No skinning here: the baked mesh is the shared mesh as it is.
		public void BakeMesh(Mesh mesh)
		{
			mesh.vertices = sharedMesh.vertices;
			mesh.triangles = sharedMesh.triangles;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float widthMultiplier = 1f;

		// No trail points are kept: nothing to clear.
		public void Clear()
		{
		}
	}
}
