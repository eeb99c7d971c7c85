// Stand-in for UnityEngine's Collider (no engine here): base of the collider shapes the physics queries read in world space.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;
		private bool m_IsTrigger;
		private PhysicMaterial m_Material;

		// Unity's Collider is not a Behaviour but has its own enabled flag.
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		// As Unity: reading material gives this collider its own instance.
		public PhysicMaterial material
		{
			get
			{
				if (m_Material == null) {
					m_Material = new PhysicMaterial();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		// The Rigidbody on this object or the nearest parent, as Unity.
		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		// World axis-aligned bounds; empty (zero centre, zero size) when disabled or inactive, as Unity.
		public Bounds bounds
		{
			get
			{
				if (!m_Enabled || !gameObject.activeInHierarchy) {
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				List<PhysicsShape> shapes = new List<PhysicsShape>();
				AppendWorldShapes(shapes);
				if (shapes.Count == 0) {
					return new Bounds(transform.position, Vector3.zero);
				}
				Vector3 min;
				Vector3 max;
				shapes[0].GetAabb(out min, out max);
				for (int i = 1; i < shapes.Count; i++) {
					Vector3 lo;
					Vector3 hi;
					shapes[i].GetAabb(out lo, out hi);
					min = Vector3.Min(min, lo);
					max = Vector3.Max(max, hi);
				}
				Bounds b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}

		// The collider's convex pieces for the pose matrix (position, rotation and scale of its transform) and that
		// pose's scale (lossyScale). Each shape type overrides it.
		internal virtual void AppendShapes(Matrix4x4 pose, Vector3 scale, List<PhysicsShape> shapes)
		{
		}

		// The world pieces are made once and kept until this transform or one above it changes (Transform's stamps) or
		// the collider's own shape does. A copy made by Instantiate has new transforms, so it makes its own.
		private List<PhysicsShape> m_WorldShapes;
		private long m_WorldShapesAt;

		internal void AppendWorldShapes(List<PhysicsShape> shapes)
		{
			if (!WorldShapesKept()) {
				Transform t = transform;
				m_WorldShapes = new List<PhysicsShape>();
				AppendShapes(t.localToWorldMatrix, t.lossyScale, m_WorldShapes);
				m_WorldShapesAt = Transform.changes;
			}
			shapes.AddRange(m_WorldShapes);
		}

		private bool WorldShapesKept()
		{
			if (m_WorldShapes == null || !KeepsWorldShapes) {
				return false;
			}
			for (Transform t = transform; (object)t != null; t = t.m_Parent) {
				if (t.m_Changed > m_WorldShapesAt) {
					return false;
				}
			}
			return true;
		}

		// A mesh can change under its collider unseen: a mesh collider makes its pieces at each query.
		internal virtual bool KeepsWorldShapes
		{
			get { return true; }
		}

		// Called by the setters of a collider's centre, size or radius.
		internal void ShapeChanged()
		{
			m_WorldShapes = null;
		}

		internal static float MaxAbs(float a, float b)
		{
			return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
		}

		// Segment of a capsule of the given local centre, axis (0 = X, 1 = Y, 2 = Z), radius and height, through the pose.
		internal void AppendCapsule(Matrix4x4 pose, Vector3 scale, Vector3 center, int direction, float radius, float height, List<PhysicsShape> shapes)
		{
			Vector3 localAxis = direction == 0 ? Vector3.right : (direction == 2 ? Vector3.forward : Vector3.up);
			float heightScale = Mathf.Abs(scale[direction]);
			float radiusScale = MaxAbs(scale[(direction + 1) % 3], scale[(direction + 2) % 3]);
			float r = Mathf.Abs(radius) * radiusScale;
			float half = Mathf.Max(Mathf.Abs(height) * heightScale * 0.5f - r, 0f);
			Vector3 c = pose.MultiplyPoint3x4(center);
			Vector3 axis = pose.MultiplyVector(localAxis).normalized;
			shapes.Add(PhysicsShape.Capsule(c - axis * half, c + axis * half, r, this));
		}
	}
}
