// Stand-in for UnityEngine's Transform (no engine here): the hierarchy and real position/rotation/scale matrix math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		// Each new transform and each change of a local position, rotation, scale or parent takes the next stamp: the
		// physics queries keep a collider's world shapes while no transform from it up to the root is newer than they are.
		internal static long changes;
		internal long m_Changed = ++changes;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == (object)m_Parent)
			{
				return;
			}
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
			{
				if ((object)t == (object)this)
				{
					Debug.LogError("Cannot parent '" + name + "' under itself or one of its children.");
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			int scene = root.m_GameObject.sceneHandle;
			if ((object)m_Parent != null)
			{
				m_Parent.children.Remove(this);
			}
			m_Parent = parent;
			m_Changed = ++changes;
			GameObject.hierarchyChanges++;
			if ((object)parent != null)
			{
				parent.children.Add(this);
			}
			else
			{
				m_GameObject.sceneHandle = scene;
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = (object)parent != null ? parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.RefreshTree(m_GameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		// A child (active or not) by name, or a path "a/b/c" of names below this transform.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; m_Changed = ++changes; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; m_Changed = ++changes; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; m_Changed = ++changes; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); m_Changed = ++changes; }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); m_Changed = ++changes; }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; m_Changed = ++changes; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return localToWorldMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return worldToLocalMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				m_LocalRotation = m_LocalRotation * q;
				m_Changed = ++changes;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}
	}
}
