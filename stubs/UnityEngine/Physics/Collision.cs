// Stand-in for UnityEngine's Collision and ContactPoint (no engine here): the data of a contact message; with no simulation
// nothing raises OnCollision* by itself, a host or test may build one.
namespace UnityEngine
{
	public struct ContactPoint
	{
		private Vector3 m_Point;
		private Vector3 m_Normal;

		public ContactPoint(Vector3 point, Vector3 normal)
		{
			m_Point = point;
			m_Normal = normal;
		}

		public Vector3 point
		{
			get { return m_Point; }
		}

		public Vector3 normal
		{
			get { return m_Normal; }
		}
	}

	public class Collision
	{
		private Collider m_Collider;
		private ContactPoint[] m_Contacts;

		public Collision()
		{
			m_Contacts = new ContactPoint[0];
		}

		// other: the collider that was hit; contacts: the contact points.
		public Collision(Collider other, ContactPoint[] contacts)
		{
			m_Collider = other;
			m_Contacts = contacts ?? new ContactPoint[0];
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		// As Unity: the other collider's rigidbody transform when there is one, else its own.
		public Transform transform
		{
			get
			{
				if (m_Collider == null) {
					return null;
				}
				Rigidbody body = m_Collider.attachedRigidbody;
				return body != null ? body.transform : m_Collider.transform;
			}
		}

		public GameObject gameObject
		{
			get
			{
				Transform t = transform;
				return t != null ? t.gameObject : null;
			}
		}

		public ContactPoint[] contacts
		{
			get { return m_Contacts; }
		}
	}
}
