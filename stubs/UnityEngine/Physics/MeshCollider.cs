// Stand-in for UnityEngine's MeshCollider (no engine here): the mesh as the bounding boxes of its triangles, through the transform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		// The MeshFilter's mesh on the same object (what Unity assigns when the collider is added).
		internal override bool KeepsWorldShapes
		{
			get { return false; }
		}

		internal override void AppendShapes(Matrix4x4 pose, Vector3 scale, List<PhysicsShape> shapes)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null) {
				return;
			}
			Mesh mesh = filter.sharedMesh;
			Vector3[] vertices = mesh.vertices;
			int[] triangles = mesh.triangles;
			if (vertices == null || triangles == null) {
				return;
			}
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				int a = triangles[i];
				int b = triangles[i + 1];
				int c = triangles[i + 2];
				if (a < 0 || b < 0 || c < 0 || a >= vertices.Length || b >= vertices.Length || c >= vertices.Length) {
					continue;
				}
				Vector3 min = Vector3.Min(vertices[a], Vector3.Min(vertices[b], vertices[c]));
				Vector3 max = Vector3.Max(vertices[a], Vector3.Max(vertices[b], vertices[c]));
				shapes.Add(PhysicsShape.BoxFromMatrix(pose, (min + max) * 0.5f, (max - min) * 0.5f, this));
			}
		}
	}
}
