// Stand-in for UnityEngine's BoxCollider (no engine here): a box of the given centre and size, oriented and scaled by its transform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set
			{
				m_Center = value;
				ShapeChanged();
			}
		}

		public Vector3 size
		{
			get { return m_Size; }
			set
			{
				m_Size = value;
				ShapeChanged();
			}
		}

		internal override void AppendShapes(Matrix4x4 pose, Vector3 scale, List<PhysicsShape> shapes)
		{
			shapes.Add(PhysicsShape.BoxFromMatrix(pose, m_Center, m_Size * 0.5f, this));
		}
	}
}
