// Stand-in for UnityEngine's CapsuleCollider (no engine here): a segment along X, Y or Z grown by the radius, scaled as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		private float m_Radius = 0.5f;
		private float m_Height = 2f;
		private int m_Direction = 1;   // 0 = X, 1 = Y, 2 = Z

		internal override void AppendShapes(Matrix4x4 pose, Vector3 scale, List<PhysicsShape> shapes)
		{
			AppendCapsule(pose, scale, Vector3.zero, Mathf.Clamp(m_Direction, 0, 2), m_Radius, m_Height, shapes);
		}
	}
}
