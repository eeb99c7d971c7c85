// Stand-in for UnityEngine's SphereCollider (no engine here): a sphere whose radius grows with the largest absolute scale axis.
using System.Collections.Generic;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private float m_Radius = 0.5f;

		public Vector3 center
		{
			get { return m_Center; }
			set
			{
				m_Center = value;
				ShapeChanged();
			}
		}

		public float radius
		{
			get { return m_Radius; }
			set
			{
				m_Radius = value;
				ShapeChanged();
			}
		}

		internal override void AppendShapes(Matrix4x4 pose, Vector3 scale, List<PhysicsShape> shapes)
		{
			float s = Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
			shapes.Add(PhysicsShape.Sphere(pose.MultiplyPoint3x4(m_Center), m_Radius * s, this));
		}
	}
}
