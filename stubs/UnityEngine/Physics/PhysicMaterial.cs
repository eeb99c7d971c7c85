// Stand-in for UnityEngine's PhysicMaterial (no engine here): friction and bounce settings kept, nothing simulated with them.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		private float m_DynamicFriction = 0.6f;
		private float m_StaticFriction = 0.6f;
		private PhysicMaterialCombine m_FrictionCombine = PhysicMaterialCombine.Average;
		private PhysicMaterialCombine m_BounceCombine = PhysicMaterialCombine.Average;

		public float dynamicFriction
		{
			get { return m_DynamicFriction; }
			set { m_DynamicFriction = value; }
		}

		public float staticFriction
		{
			get { return m_StaticFriction; }
			set { m_StaticFriction = value; }
		}

		public PhysicMaterialCombine frictionCombine
		{
			get { return m_FrictionCombine; }
			set { m_FrictionCombine = value; }
		}

		public PhysicMaterialCombine bounceCombine
		{
			get { return m_BounceCombine; }
			set { m_BounceCombine = value; }
		}
	}
}
