// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (no engine here): the script side of a GameObject; the loop in EngineHost sends the messages.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (this is MonoBehaviour)
				{
					EngineHost.Refresh((MonoBehaviour)this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool enabledCalled;  // OnEnable was the last of OnEnable/OnDisable sent
		internal bool started;
		internal bool dying;
		internal int guiDepth;

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.inWorld || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
