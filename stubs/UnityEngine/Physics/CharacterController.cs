// Stand-in for UnityEngine's CharacterController (no engine here): an upright capsule collider; Move moves by what it is given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private float m_Radius = 0.5f;
		private float m_Height = 2f;

		// No collision response here (the game's own raycasts keep the player out of walls): the transform moves by
		// motion and nothing is reported as touched.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			return CollisionFlags.None;
		}

		internal override void AppendShapes(Matrix4x4 pose, Vector3 scale, List<PhysicsShape> shapes)
		{
			// Unity scales the controller's radius by the larger of x and z, its height by y.
			AppendCapsule(pose, new Vector3(MaxAbs(scale.x, scale.z), scale.y, MaxAbs(scale.x, scale.z)), m_Center, 1, m_Radius, m_Height, shapes);
		}
	}
}
