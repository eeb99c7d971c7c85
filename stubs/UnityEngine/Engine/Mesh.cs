// Stand-in for UnityEngine's Mesh and MeshFilter (no GPU here): vertex data kept, bounds computed as Unity does.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] _Vertices = new Vector3[0];
		private int[] _Triangles = new int[0];
		// The token of the mesh filter that made this mesh as its own instance (MeshFilter.mesh), else null.
		// A plain object, so a copy of the mesh does not take it over.
		internal object _InstanceOwner;

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name;
			_Vertices = (Vector3[])source._Vertices.Clone();
			_Triangles = (int[])source._Triangles.Clone();
			bounds = source.bounds;
		}

		// Getters give copies, as Unity's do.
		public Vector3[] vertices
		{
			get { return (Vector3[])_Vertices.Clone(); }
			set { _Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		// Setting the triangles recalculates the bounds, as in Unity.
		public int[] triangles
		{
			get { return (int[])_Triangles.Clone(); }
			set
			{
				_Triangles = value == null ? new int[0] : (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public int vertexCount
		{
			get { return _Vertices.Length; }
		}

		public Bounds bounds { get; set; }

		public void RecalculateBounds()
		{
			if (_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_Vertices[0], Vector3.zero);
			for (int i = 1; i < _Vertices.Length; i++)
			{
				b.Encapsulate(_Vertices[i]);
			}
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		private Mesh _Mesh;
		// Marks the mesh this filter made as its own; a copy of the filter gets a new one.
		private readonly object _Token = new object();

		// A filter whose mesh was never set holds a blank mesh (missing art).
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

		// Like Unity: the first access gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				Mesh m = sharedMesh;
				if (m._InstanceOwner != _Token)
				{
					m = new Mesh(m);
					m.name = _Mesh.name + " Instance";
					m._InstanceOwner = _Token;
					_Mesh = m;
				}
				return m;
			}
			set
			{
				_Mesh = value;
				if (value != null && value._InstanceOwner == null)
				{
					value._InstanceOwner = _Token;
				}
			}
		}
	}
}
