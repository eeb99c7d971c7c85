// Stand-in for UnityEngine's GameObject (no engine here): its components, tag, layer, activation, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal List<Component> components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool inWorld;     // part of a loaded scene; false for prefabs and other assets
		internal int sceneHandle;  // the scene of a root object
		internal bool dying;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			EngineHost.Register(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			hierarchyChanges++;
			EngineHost.RefreshTree(this);
		}

		// Counts the components attached, the objects activated or deactivated and the transforms re-parented, anywhere:
		// Physics lists the colliders again when it changes.
		internal static long hierarchyChanges;

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			hierarchyChanges++;
			if (inWorld && c is MonoBehaviour)
			{
				EngineHost.behaviours.Add((MonoBehaviour)c);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			EngineHost.Added(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), false, false, found);
			return Cast<T>(found);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), true, includeInactive, found);
			return Cast<T>(found);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (t.m_GameObject.activeInHierarchy)
				{
					Component c = t.m_GameObject.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		// this object's components of the type, then (deep) those of its children, depth first
		void Collect(Type type, bool deep, bool includeInactive, List<Component> found)
		{
			if (deep && !includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			if (deep)
			{
				foreach (Transform child in m_Transform.children)
				{
					child.m_GameObject.Collect(type, true, includeInactive, found);
				}
			}
		}

		static T[] Cast<T>(List<Component> found)
		{
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		// Calls the method of that name on every script of an active object (whatever its access, with the value
		// when it takes one parameter).
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && EngineHost.Send(mb, methodName, value))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// An active object by name, or by a path "a/b/c" (each part the name of the next child; "/a/b" starts at a root);
		// blank parts (hidden) are not found.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy || (go.hideFlags & HideFlags.HideInHierarchy) != 0)
				{
					continue;
				}
				Transform t = go.m_Transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_Parent;
					if ((object)t == null || t.m_GameObject.name != parts[i])
					{
						break;
					}
				}
				if (i < 0 && (!name.StartsWith("/") || (object)t.m_Parent == null))
				{
					return go;
				}
			}
			return null;
		}

		// A primitive: a GameObject with a mesh filter, a mesh renderer and the matching collider.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder:
					go.AddComponent<CapsuleCollider>();
					break;
				case PrimitiveType.Cube:
					go.AddComponent<BoxCollider>();
					break;
				default:
					go.AddComponent<MeshCollider>();
					break;
			}
			return go;
		}
	}
}
