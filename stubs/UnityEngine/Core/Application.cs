// Stand-in for UnityEngine's Application, Time, Screen and Cursor (no engine here): a headless desktop player with a fixed time step.
using System;
using System.IO;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isMobilePlatform
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// a folder "Data" beside the build
		public static string dataPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
		}

		// the folder the environment variable GAME_DATA_DIR names, else "PersistentData" beside the build
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		internal static void Logged(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
			{
				logMessageReceived(condition, stackTrace, type);
			}
		}
	}

	// Each frame lasts the fixed step: deltaTime = fixedDeltaTime = 0.02 s, so runs repeat.
	public class Time
	{
		public static float deltaTime
		{
			get { return 0.02f; }
		}

		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static float time
		{
			get { return EngineHost.frame * 0.02f; }
		}

		public static float realtimeSinceStartup
		{
			get { return EngineHost.frame * 0.02f; }
		}

		public static int frameCount
		{
			get { return EngineHost.frame; }
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public class Screen
	{
		static int w = 1280;
		static int h = 720;
		static bool full;

		internal static void Reset()
		{
			w = 1280;
			h = 720;
			full = false;
		}

		public static int width
		{
			get { return w; }
		}

		public static int height
		{
			get { return h; }
		}

		public static bool fullScreen
		{
			get { return full; }
			set { full = value; }
		}

		public static Resolution currentResolution
		{
			get
			{
				Resolution r = new Resolution();
				r.width = w;
				r.height = h;
				r.refreshRate = 60;
				return r;
			}
		}

		public static Resolution[] resolutions
		{
			get { return new Resolution[] { currentResolution }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			w = width;
			h = height;
			full = fullscreen;
		}
	}

	public class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
