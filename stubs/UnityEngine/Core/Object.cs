// Stand-in for UnityEngine.Object (no engine here): names, fake null after Destroy, Destroy, Instantiate (clones a hierarchy and remaps the references inside it) and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		internal bool destroyed;
		int id = ++nextId;
		string m_Name = "";

		public HideFlags hideFlags;

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && (object)c.m_GameObject != null)
				{
					return c.m_GameObject.m_Name;
				}
				return m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c.m_GameObject != null)
				{
					c.m_GameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
			{
				return false;
			}
			return this == o;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null;
			bool yNull = (object)y == null;
			if (xNull && yNull)
			{
				return true;
			}
			if (yNull)
			{
				return x.destroyed;
			}
			if (xNull)
			{
				return y.destroyed;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.destroyed;
		}

		// Destroy waits for the end of the frame (or t seconds more); DestroyImmediate acts at once.
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed)
			{
				return;
			}
			EngineHost.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (!go || !go.inWorld)
			{
				return;
			}
			if ((object)go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
		}

		// Every enabled component (or active GameObject) of the type on active objects of the loaded scenes (blank parts left out).
		// The game does not call it; the tests look its objects up with it.
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || (go.hideFlags & HideFlags.HideInHierarchy) != 0)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && EngineHost.IsEnabled(c))
					{
						found.Add(c);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if ((object)source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Dictionary<object, object> none = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				foreach (FieldInfo f in CopiedFields(original.GetType()))
				{
					object v = CopyValue(f.GetValue(original), none);
					if (v != Skip)
					{
						f.SetValue(copy, v);
					}
				}
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			EngineHost.deferWake++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map, pairs);
				for (int i = 0; i < pairs.Count; i += 2)
				{
					foreach (FieldInfo f in CopiedFields(pairs[i].GetType()))
					{
						object v = CopyValue(f.GetValue(pairs[i]), map);
						if (v != Skip)
						{
							f.SetValue(pairs[i + 1], v);
						}
					}
				}
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform;
				Transform st = source.transform;
				if (position.HasValue)
				{
					t.position = position.Value;
					t.rotation = rotation.Value;
				}
				else
				{
					// where the original stands in the world
					t.m_LocalPosition = st.position;
					t.m_LocalRotation = st.rotation;
					t.m_LocalScale = st.lossyScale;
				}
			}
			finally
			{
				EngineHost.deferWake--;
			}
			EngineHost.RefreshTree(clone);
			return original is Component ? (Object)map[original] : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			Transform st = src.transform;
			Transform t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour)
				{
					((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
				}
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(c);
				pairs.Add(copy);
			}
			foreach (Transform child in st.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map, pairs);
				childCopy.transform.m_Parent = t;
				t.children.Add(childCopy.transform);
			}
			return go;
		}

		static readonly object Skip = new object();
		static Dictionary<Type, List<FieldInfo>> copiedFields = new Dictionary<Type, List<FieldInfo>>();

		// The fields a copy takes over: a script's serialized fields (public or [SerializeField], not [NonSerialized],
		// of a type Unity serializes); every instance field of an engine component or an asset. A value that a copy
		// does not take over is left as the new instance's constructor made it.
		static List<FieldInfo> CopiedFields(Type type)
		{
			List<FieldInfo> list;
			if (copiedFields.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			bool script = typeof(MonoBehaviour).IsAssignableFrom(type);
			for (Type t = type; t != null && !IsBaseType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !script)
					{
						continue;
					}
					if (!script || IsSerialized(f))
					{
						list.Add(f);
					}
				}
			}
			copiedFields[type] = list;
			return list;
		}

		static bool IsBaseType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly)
			{
				return false;
			}
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = t.GetGenericArguments()[0];
				return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System"))
			{
				return false;
			}
			if (t.IsValueType)
			{
				return t.Namespace == "UnityEngine" || (t.Attributes & TypeAttributes.Serializable) != 0;
			}
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract;
		}

		// a serialized class: by its parameterless constructor, without one as an empty object (as Unity does)
		internal static object NewInstance(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(t, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// Objects of the cloned hierarchy map to their copies; other objects (assets, outside objects) stay shared;
		// arrays, lists and [Serializable] classes are copied; any other object is skipped.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
			{
				return v;
			}
			object mapped;
			if (map.TryGetValue(v, out mapped))
			{
				return mapped;
			}
			if (v is Object || v is Delegate)
			{
				return v;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array src = (Array)v;
				if (src.Rank != 1)
				{
					return v;
				}
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				map[v] = dst;
				for (int i = 0; i < src.Length; i++)
				{
					object e = CopyValue(src.GetValue(i), map);
					dst.SetValue(e == Skip ? null : e, i);
				}
				return dst;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(t);
				map[v] = dst;
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map);
					dst.Add(c == Skip ? null : c);
				}
				return dst;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace != null && t.Namespace.StartsWith("System")))
			{
				object copy = NewInstance(t);
				map[v] = copy;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				{
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object c = CopyValue(f.GetValue(v), map);
						if (c != Skip)
						{
							f.SetValue(copy, c);
						}
					}
				}
				return copy;
			}
			return Skip;
		}
	}
}
