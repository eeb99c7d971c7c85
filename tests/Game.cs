using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// Runs the game as the start does: its scenes, scene 0 first, frame by frame, with a fresh save folder and the
// game's static state as a new process has it.
public static class Game
{
	public static void Start(bool keepSave = false)
	{
		if (!keepSave) // else a restart: the last run's PlayerPrefs and save file stay
		{
			string data = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
			System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
			File.Delete(Path.Combine(Application.dataPath, "../SaveData.glitch"));
		}
		EngineHost.Reset();
		ResetStatics();
		global::Start.GameScenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
		Frames(1);
	}

	// From the booted menu, the Play choice: MainNetwork makes room "Off" and the hub is built.
	public static void PlayOffline()
	{
		for (int i = 0; i < 300 && !GUI.Drawn.Any(r => r.Text == "Play"); i++)
		{
			EngineHost.Frame();
		}
		Click("Play");
		WaitForLevel(0);
	}

	// the frames until the level of that index (0 = hub, 1..6 = zones) is built
	public static void WaitForLevel(int index)
	{
		for (int i = 0; i < 300 && (LevelMaster.LevelIndex != index || LevelMaster.IsCurrentlyLoadingLevel); i++)
		{
			Frames(1);
		}
	}

	// the master moves the run on to the next zone
	public static void NextZone()
	{
		int next = LevelMaster.LevelIndex + 1;
		MainNetwork.GenerateLevel(true, false);
		WaitForLevel(next);
	}

	// zone 1 of the first seed (from 1 on) whose level has a room that matches
	public static LevelSettings ZoneOneWith(System.Predicate<LevelSettings> match)
	{
		for (int seed = 1; ; seed++)
		{
			MainNetwork.ChangeSeed(seed);
			Frames(5);
			MainNetwork.GenerateLevel(true, false);
			WaitForLevel(1);
			LevelSettings room = IngameGui.LevelArray_LevelSettings.Find(match);
			if (room != null)
			{
				return room;
			}
		}
	}

	// the player brought to the room's arrival point, as a portal brings players
	public static void TeleportTo(LevelSettings room)
	{
		MainNetwork.MyPlayerPhotonView.RPC("DoTeleportTo", PhotonTargets.All, LevelMaster.GetArrival(room));
	}

	public static T[] InRoom<T>(LevelSettings room) where T : Component
	{
		return Object.FindObjectsOfType<T>().Where(c => Mathf.Abs(c.transform.position.z - room.Zpos) < 5).ToArray();
	}

	// as the start's "click TEXT": the centre of the last drawing of TEXT (the lit face), button down one frame, up the next
	public static void Click(string text)
	{
		GUIRecord face = GUI.Drawn.Last(r => r.Text == text);
		Input.SetMousePosition(new Vector3(face.Rect.x + face.Rect.width * 0.5f, Screen.height - (face.Rect.y + face.Rect.height * 0.5f), 0));
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(20);
	}

	// as the start's "press KEY"
	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Frame();
		}
	}

	// The game's static fields as they stood before it first ran, copied back in before each run.
	static Dictionary<FieldInfo, object> InitialStatics;

	static void ResetStatics()
	{
		if (InitialStatics == null)
		{
			InitialStatics = new Dictionary<FieldInfo, object>();
			foreach (System.Type type in typeof(MainNetwork).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						InitialStatics[field] = Copy(field.GetValue(null));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> initial in InitialStatics)
		{
			initial.Key.SetValue(null, Copy(initial.Value));
		}
	}

	static object Copy(object value)
	{
		if (value == null || value is string || value is System.Delegate || value is MemberInfo || value is UnityEngine.Object || value.GetType().IsPrimitive || value.GetType().IsEnum)
		{
			return value;
		}
		if (value is System.Array array && array.Rank == 1)
		{
			System.Array arrayCopy = (System.Array)array.Clone();
			for (int i = 0; i < array.Length; i++)
			{
				arrayCopy.SetValue(Copy(array.GetValue(i)), i);
			}
			return arrayCopy;
		}
		object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
		for (System.Type type = value.GetType(); type != null; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				field.SetValue(copy, Copy(field.GetValue(value)));
			}
		}
		return copy;
	}
}
