// Stand-in for UnityEngine's RaycastHit (no engine here): what a ray or cast touched; transform is the rigidbody's when there is one.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 m_Point;
		private Vector3 m_Normal;
		private float m_Distance;
		private Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
		}

		public Vector3 point
		{
			get { return m_Point; }
			set { m_Point = value; }
		}

		public Vector3 normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		public Rigidbody rigidbody
		{
			get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
		}

		// As Unity: the attached rigidbody's transform, else the collider's.
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) {
					return body.transform;
				}
				if (m_Collider != null) {
					return m_Collider.transform;
				}
				return null;
			}
		}
	}
}
