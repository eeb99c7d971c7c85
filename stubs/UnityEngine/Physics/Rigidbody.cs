// Stand-in for UnityEngine's Rigidbody (no engine here): no simulation; forces change the stored velocity, position and
// rotation are the transform's, MovePosition moves it at once.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		private Vector3 m_Velocity = Vector3.zero;
		private Vector3 m_AngularVelocity = Vector3.zero;
		private bool m_UseGravity = true;
		private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;
		private CollisionDetectionMode m_CollisionDetectionMode = CollisionDetectionMode.Discrete;
		private RigidbodyInterpolation m_Interpolation = RigidbodyInterpolation.None;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public bool useGravity
		{
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return m_Constraints; }
			set { m_Constraints = value; }
		}

		public CollisionDetectionMode collisionDetectionMode
		{
			get { return m_CollisionDetectionMode; }
			set { m_CollisionDetectionMode = value; }
		}

		public RigidbodyInterpolation interpolation
		{
			get { return m_Interpolation; }
			set { m_Interpolation = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		// The velocity change Unity's solver would apply for one fixed step to a body of Unity's default mass, 1 (the
		// game sets no mass).
		private Vector3 VelocityChange(Vector3 amount, ForceMode mode)
		{
			switch (mode) {
				case ForceMode.Force:
				case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
				default: return amount;
			}
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		// Frozen position axes take no velocity.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			Vector3 dv = VelocityChange(force, mode);
			if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) {
				dv.x = 0f;
			}
			if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) {
				dv.y = 0f;
			}
			if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) {
				dv.z = 0f;
			}
			m_Velocity += dv;
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		// The inertia tensor is taken as the mass on every axis (a unit-sized body); frozen rotation axes take nothing.
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Vector3 dw = VelocityChange(torque, mode);
			if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) {
				dw.x = 0f;
			}
			if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) {
				dw.y = 0f;
			}
			if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) {
				dw.z = 0f;
			}
			m_AngularVelocity += dw;
		}
	}
}
