// The host's part: builds the game's two scenes, loads scene 0 and runs frames headless, driven by plain
// commands on standard input (see README). Prints each log line and, when it changes, what the GUI drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Start
{
	public static class Program
	{
		static string LastScreen = "";

		public static void Main(string[] args)
		{
			GameScenes.Register();
			UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}
				string rest = words.Length > 1 ? words[1] : "";
				switch (words[0])
				{
					case "frames":
						RunFrames(int.Parse(rest));
						break;
					case "press":
						Input.SetKey(Key(rest), true);
						RunFrames(1);
						Input.SetKey(Key(rest), false);
						RunFrames(1);
						break;
					case "hold":
						Input.SetKey(Key(rest), true);
						break;
					case "release":
						Input.SetKey(Key(rest), false);
						break;
					case "mouse":
						MoveMouse(rest);
						break;
					case "click":
						MoveMouse(rest);
						Input.SetMouseButton(0, true);
						RunFrames(1);
						Input.SetMouseButton(0, false);
						RunFrames(1);
						break;
					case "type":
						Input.SetInputString(rest);
						RunFrames(1);
						Input.SetInputString("");
						break;
					case "screen":
						Console.WriteLine(Screen(Drawn(GUI.Drawn)));
						break;
					case "world":
						Console.WriteLine(World());
						break;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
		}

		static void RunFrames(int count)
		{
			for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
			{
				EngineHost.Frame();
				string drawn = Drawn(GUI.Drawn);
				if (drawn != LastScreen)
				{
					LastScreen = drawn;
					Console.WriteLine(Screen(drawn));
				}
			}
		}

		// "X Y" in GUI coordinates (origin top left), or the text of a drawn element to aim at its centre.
		static void MoveMouse(string where)
		{
			string[] xy = where.Split(' ');
			Vector2 guiPos;
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			{
				guiPos = new Vector2(x, y);
			}
			else
			{
				GUIRecord target = GUI.Drawn.LastOrDefault(r => r.Text == where);
				if (target.Text == null)
				{
					Console.WriteLine("nothing drawn reads: " + where);
					return;
				}
				guiPos = new Vector2(target.Rect.x + target.Rect.width * 0.5f, target.Rect.y + target.Rect.height * 0.5f);
			}
			Input.SetMousePosition(new Vector3(guiPos.x, UnityEngine.Screen.height - guiPos.y, 0));
		}

		static KeyCode Key(string name)
		{
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		static string Screen(string drawn)
		{
			return "--- screen (frame " + Time.frameCount + ") ---" + drawn;
		}

		// The texts placed in the world (TextMesh) that the camera sees, at their GUI coordinates.
		static string World()
		{
			var lines = new System.Text.StringBuilder("--- world (frame " + Time.frameCount + ") ---");
			foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			{
				Renderer renderer = text.GetComponent<Renderer>();
				if (text.text != "" && renderer != null && renderer.enabled && renderer.isVisible)
				{
					Vector3 at = Cam._Camera.WorldToScreenPoint(text.transform.position);
					lines.Append(string.Format(CultureInfo.InvariantCulture, "\n{0,-9} ({1:0},{2:0}) {3}", "Text", at.x, UnityEngine.Screen.height - at.y, text.text));
				}
			}
			return lines.ToString();
		}

		static string Drawn(List<GUIRecord> drawn)
		{
			var lines = new System.Text.StringBuilder();
			foreach (GUIRecord r in drawn)
			{
				lines.Append(string.Format(CultureInfo.InvariantCulture, "\n{0,-9} ({1:0},{2:0} {3:0}x{4:0}) {5}", r.Kind, r.Rect.x, r.Rect.y, r.Rect.width, r.Rect.height, r.Text));
			}
			return lines.ToString();
		}
	}
}
