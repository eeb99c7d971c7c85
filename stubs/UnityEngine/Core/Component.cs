// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (no engine here): the script side of a GameObject; the loop in EngineHost sends the messages.
using System;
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

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_GameObject.tag == tag;
		}

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, null, options);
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

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject.activeInHierarchy; }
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

		public void StopCoroutine(Coroutine routine)
		{
			Coroutines.Stop(this, routine, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Coroutines.Stop(this, null, routine);
		}

		public void StopAllCoroutines()
		{
			Coroutines.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Coroutines.Invoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Coroutines.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Coroutines.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Coroutines.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Coroutines.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Coroutines.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
