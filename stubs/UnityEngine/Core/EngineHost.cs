// Stand-in for the Unity player loop (no engine here): the host's API, the frame loop, the script messages, Destroy, and blank parts for unset references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		// every Debug.Log*/print line goes here
		public static Action<string> LogSink = Console.WriteLine;

		// the folder holding the game's Resources (json prefabs, text assets)
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		// set by Application.Quit()
		public static bool QuitRequested { get; internal set; }

		internal const int PhaseStart = 0, PhaseFixed = 1, PhaseUpdate = 2, PhaseLate = 3, PhaseGUI = 4, PhaseEnd = 5, PhaseIdle = 6;

		internal static int frame;
		internal static int phase = PhaseIdle;
		internal static List<GameObject> objects = new List<GameObject>();        // the objects of the loaded scenes, in creation order
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // their scripts, in the order they were added
		internal static int deferWake;     // > 0 while a scene is built or a hierarchy cloned: Awake/OnEnable wait
		internal static int buildingAsset; // > 0 while a prefab is built: new objects are assets, not scene objects
		static List<Component> sceneBuilt; // scripts the host adds while it builds a scene
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static bool quitSent;

		// Forgets every object, scene, coroutine, GUI record and input; Time goes back to 0.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			behaviours.Clear();
			startQueue.Clear();
			destroyQueue.Clear();
			deferWake = 0;
			buildingAsset = 0;
			sceneBuilt = null;
			frame = 0;
			phase = PhaseIdle;
			QuitRequested = false;
			quitSent = false;
			Coroutines.Reset();
			SceneManager.Reset();
			Input.Reset();
			GUI.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Screen.Reset();
			Random.ResetToStartSeed();
			PhotonNetwork.Reset();
			SteamManager.OnlineDLCOwnedByTest = false;
		}

		// build index = order of registration
		public static void RegisterScene(string name, Action build)
		{
			SceneManager.Register(name, build);
		}

		// One frame: scene loads, Start, FixedUpdate, Update and coroutines, LateUpdate, OnGUI,
		// WaitForEndOfFrame, then the destroys that are due. As Unity's delayed calls, Start runs before FixedUpdate,
		// before Update, after Update's coroutines and after LateUpdate for the scripts made since.
		public static void Frame()
		{
			frame++;
			phase = PhaseStart;
			Input.BeginFrame();
			SceneManager.Tick();
			RunStarts();
			phase = PhaseFixed;
			Each("FixedUpdate");
			Coroutines.Resume(PhaseFixed);
			phase = PhaseUpdate;
			RunStarts();
			Each("Update");
			Coroutines.Resume(PhaseUpdate);
			RunStarts();
			phase = PhaseLate;
			Each("LateUpdate");
			RunStarts();
			phase = PhaseGUI;
			GUI.RunFrame();
			phase = PhaseEnd;
			Coroutines.Resume(PhaseEnd);
			List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(e => e.Value <= Time.time + 0.0001f);
			destroyQueue.RemoveAll(e => e.Value <= Time.time + 0.0001f);
			foreach (KeyValuePair<Object, float> e in due)
			{
				DestroyNow(e.Key);
			}
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (!mb.destroyed && mb.awoken)
					{
						Call(mb, "OnApplicationQuit");
					}
				}
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			phase = PhaseIdle;
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				List<MonoBehaviour> queue = startQueue;
				startQueue = new List<MonoBehaviour>();
				foreach (MonoBehaviour mb in queue)
				{
					if (!mb.destroyed && mb.enabledCalled && !mb.started)
					{
						mb.started = true;
						Call(mb, "Start");
					}
				}
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.enabledCalled && mb.started && Message(mb.GetType(), message) != null)
				{
					Call(mb, message);
				}
			}
		}

		internal static void Register(GameObject go)
		{
			if (buildingAsset > 0)
			{
				return;
			}
			go.inWorld = true;
			go.sceneHandle = SceneManager.activeHandle;
			objects.Add(go);
		}

		// a component added by AddComponent
		internal static void Added(Component c)
		{
			if (sceneBuilt != null && c.m_GameObject.inWorld)
			{
				sceneBuilt.Add(c);
			}
			if (c is MonoBehaviour)
			{
				Refresh((MonoBehaviour)c);
			}
		}

		// The host's scene build: Awake and OnEnable wait until the whole scene stands; the scripts it added get
		// blank parts for their unset references first.
		internal static void BuildScene(Action build)
		{
			List<Component> outer = sceneBuilt;
			sceneBuilt = new List<Component>();
			deferWake++;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				deferWake--;
			}
			List<Component> built = sceneBuilt;
			sceneBuilt = outer;
			foreach (Component c in built)
			{
				if (!c.destroyed)
				{
					FillBlankReferences(c);
				}
			}
			foreach (GameObject go in objects.ToArray())
			{
				WakeObject(go);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			if (!go.inWorld)
			{
				return;
			}
			WakeObject(go);
			foreach (Transform child in go.m_Transform.children.ToArray())
			{
				RefreshTree(child.m_GameObject);
			}
		}

		static void WakeObject(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					Refresh((MonoBehaviour)c);
				}
			}
		}

		// Brings a script's messages in line with its state: Awake the first time its object is active, OnEnable/OnDisable
		// as it becomes active and enabled or not, Start queued for the next delayed calls; coroutines end with the object's activity.
		internal static void Refresh(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (!go.inWorld || mb.dying || mb.destroyed)
			{
				return;
			}
			bool active = go.activeInHierarchy && !go.dying;
			if (active)
			{
				if (deferWake > 0)
				{
					return;
				}
				if (!mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake");
					active = !mb.destroyed && !mb.dying && go.activeInHierarchy;
				}
			}
			if (active && mb.m_Enabled && !mb.enabledCalled)
			{
				mb.enabledCalled = true;
				Call(mb, "OnEnable");
				if (!mb.started)
				{
					startQueue.Add(mb);
				}
			}
			else if ((!active || !mb.m_Enabled) && mb.enabledCalled)
			{
				mb.enabledCalled = false;
				Call(mb, "OnDisable");
			}
			if (!active)
			{
				Coroutines.StopAll(mb);
			}
		}

		static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		// the methods of that name with at most one parameter, most derived first (any access)
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						list.Add(m);
					}
				}
			}
			found = list.ToArray();
			methods[key] = found;
			return found;
		}

		static MethodInfo Message(Type type, string name)
		{
			foreach (MethodInfo m in Methods(type, name))
			{
				if (m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			return null;
		}

		internal static bool Has(MonoBehaviour mb, string message)
		{
			return Message(mb.GetType(), message) != null;
		}

		// Sends a message without argument; a coroutine method (IEnumerator) starts as a coroutine.
		internal static void Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = Message(mb.GetType(), message);
			if (m != null)
			{
				Invoke(mb, m, null);
			}
		}

		// SendMessage: the method with one parameter that takes the value, else the one without parameter.
		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in Methods(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && chosen == null)
				{
					chosen = m;
				}
			}
			if (chosen == null)
			{
				return false;
			}
			Invoke(mb, chosen, chosen.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null && !mb.destroyed)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		static Dictionary<Type, PropertyInfo> enabledProperties = new Dictionary<Type, PropertyInfo>();

		// Behaviour.enabled, or the enabled property of an engine component that has one (Collider, Renderer)
		internal static bool IsEnabled(Component c)
		{
			if (c is Behaviour)
			{
				return ((Behaviour)c).m_Enabled;
			}
			Type t = c.GetType();
			PropertyInfo p;
			if (!enabledProperties.TryGetValue(t, out p))
			{
				p = t.GetProperty("enabled", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType != typeof(bool))
				{
					p = null;
				}
				enabledProperties[t] = p;
			}
			return p == null || (bool)p.GetValue(c);
		}

		internal static void QueueDestroy(Object obj, float at)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				DestroyTree(go);
			}
			else if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			}
			else if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.dying)
					{
						return;
					}
					mb.dying = true;
					Goodbye(mb);
				}
				c.m_GameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void Goodbye(MonoBehaviour mb)
		{
			if (mb.enabledCalled)
			{
				mb.enabledCalled = false;
				Call(mb, "OnDisable");
			}
			if (mb.awoken)
			{
				Call(mb, "OnDestroy");
			}
			Coroutines.Forget(mb);
		}

		static void DestroyTree(GameObject root)
		{
			if (root.dying)
			{
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				go.dying = true;
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.dying)
					{
						mb.dying = true;
						Goodbye(mb);
					}
				}
			}
			Transform t = root.m_Transform;
			if ((object)t.m_Parent != null)
			{
				t.m_Parent.children.Remove(t);
				t.m_Parent = null;
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
				go.destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_Transform.children)
			{
				CollectTree(child.m_GameObject, tree);
			}
		}

		// Points the unset serialized references of a script at blank parts: a GameObject field at a blank child,
		// a Transform at a blank child's transform, another component at an inactive child carrying it (so a blank
		// script does not run and a blank collider or camera is not found), an asset at a new blank asset; each
		// named after the field, the children hidden (HideFlags.HideInHierarchy: Find and FindObjectsOfType skip
		// them). An array of such gets an empty array. Fields hidden from the inspector, plain C# fields and the fields
		// named in none (set to None) stay.
		public static void FillBlankReferences(Component c, ICollection<string> none = null)
		{
			if (!(c is MonoBehaviour))
			{
				return;
			}
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Object.IsSerialized(f) || f.GetCustomAttribute<HideInInspector>() != null || f.GetValue(c) != null || none != null && none.Contains(f.Name))
					{
						continue;
					}
					Type ft = f.FieldType;
					if (typeof(Object).IsAssignableFrom(ft))
					{
						Object blank = Blank(c, f.Name, ft);
						if ((object)blank != null)
						{
							f.SetValue(c, blank);
						}
					}
					else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
					{
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					}
				}
			}
		}

		static Object Blank(Component owner, string name, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract && type != typeof(Object))
				{
					return null;
				}
				bool asset = !owner.m_GameObject.inWorld;
				if (asset)
				{
					buildingAsset++;
				}
				try
				{
					GameObject go = new GameObject(name);
					go.hideFlags = HideFlags.HideInHierarchy;
					go.m_ActiveSelf = !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform);
					go.m_Transform.SetParent(owner.transform, false);
					if (type == typeof(GameObject) || type == typeof(Object))
					{
						return go;
					}
					if (type == typeof(Transform))
					{
						return go.m_Transform;
					}
					return go.AddComponent(type);
				}
				finally
				{
					if (asset)
					{
						buildingAsset--;
					}
				}
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			Object blankAsset = (Object)Activator.CreateInstance(type, true);
			blankAsset.name = name;
			return blankAsset;
		}
	}
}
