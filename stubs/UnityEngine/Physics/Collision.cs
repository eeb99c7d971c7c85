// Stand-in for UnityEngine's Collision and ContactPoint (no engine here): the data of a contact message. With no
// simulation nothing raises OnCollision*, so none is ever made; they hold what the game's handlers read.
namespace UnityEngine
{
	public struct ContactPoint
	{
		private Vector3 m_Normal;

		public Vector3 normal
		{
			get { return m_Normal; }
		}
	}

	public class Collision
	{
		private Collider m_Collider;
		private ContactPoint[] m_Contacts = new ContactPoint[0];

		internal Collision()
		{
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
