// Stand-in for UnityEngine.SceneManagement (no engine here): the scenes the host registers, loaded by name or build index at the start of a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal int handle;

		internal Scene(int handle)
		{
			this.handle = handle;
		}

		// The game does not read it; the tests check the loaded scene by it.
		public string name
		{
			get { return SceneManager.NameOf(handle); }
		}

		public int buildIndex
		{
			get { return SceneManager.BuildIndexOf(handle); }
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.destroyed && (object)go.m_Transform.m_Parent == null && go.sceneHandle == handle)
				{
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).handle == handle;
		}

		public override int GetHashCode()
		{
			return handle;
		}
	}

	public static class SceneManager
	{
		internal const int DontDestroyHandle = -1;

		class LoadRequest
		{
			public int buildIndex;
			public LoadSceneMode mode;
			public AsyncOperation op;
			public int frame;
		}

		static List<string> names = new List<string>();
		static List<Action> builds = new List<Action>();
		static Dictionary<int, int> buildIndexOf = new Dictionary<int, int>();
		static List<LoadRequest> requests = new List<LoadRequest>();
		static int lastHandle;
		internal static int activeHandle;  // 0: the untitled scene before the first load

		internal static void Reset()
		{
			names.Clear();
			builds.Clear();
			buildIndexOf.Clear();
			requests.Clear();
			lastHandle = 0;
			activeHandle = 0;
		}

		internal static void Register(string name, Action build)
		{
			names.Add(name);
			builds.Add(build);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(activeHandle);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Request(sceneBuildIndex, sceneBuildIndex.ToString(), mode, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return Request(names.IndexOf(sceneName), sceneName, mode, new AsyncOperation());
		}

		static AsyncOperation Request(int index, string what, LoadSceneMode mode, AsyncOperation op)
		{
			if (index < 0 || index >= builds.Count)
			{
				Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			LoadRequest r = new LoadRequest();
			r.buildIndex = index;
			r.mode = mode;
			r.op = op;
			r.frame = EngineHost.frame + 1;
			requests.Add(r);
			return op;
		}

		// At the start of a frame: LoadScene loads in the frame after the call; LoadSceneAsync reports progress 0.9
		// in that frame and loads in the next one (once allowSceneActivation).
		internal static void Tick()
		{
			foreach (LoadRequest r in requests.ToArray())
			{
				if (EngineHost.frame < r.frame)
				{
					continue;
				}
				if (r.op != null && (EngineHost.frame == r.frame || !r.op.allowSceneActivation))
				{
					r.op.m_Progress = 0.9f;
					continue;
				}
				requests.Remove(r);
				Load(r.buildIndex, r.mode);
				if (r.op != null)
				{
					r.op.Complete();
				}
			}
		}

		// Single: the roots not kept by DontDestroyOnLoad go, then the host's build makes the scene.
		static void Load(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineHost.objects.ToArray())
				{
					if (!go.destroyed && (object)go.m_Transform.m_Parent == null && go.sceneHandle != DontDestroyHandle)
					{
						EngineHost.DestroyNow(go);
					}
				}
			}
			int handle = ++lastHandle;
			buildIndexOf[handle] = index;
			int previous = activeHandle;
			activeHandle = handle;
			EngineHost.BuildScene(builds[index]);
			if (mode == LoadSceneMode.Additive)
			{
				activeHandle = previous;
			}
		}

		internal static string NameOf(int handle)
		{
			if (handle == DontDestroyHandle)
			{
				return "DontDestroyOnLoad";
			}
			int index;
			return buildIndexOf.TryGetValue(handle, out index) ? names[index] : "";
		}

		internal static int BuildIndexOf(int handle)
		{
			int index;
			return buildIndexOf.TryGetValue(handle, out index) ? index : -1;
		}
	}
}
