// Stand-in for UnityEngine's Plane (no engine here): normal and distance, ray intersection as Unity computes it.
namespace UnityEngine
{
	public struct Plane
	{
		private Vector3 m_Normal;
		private float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		// enter is the distance along the ray; false when parallel or when the plane is behind the origin.
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0f)) {
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
