// Stand-in for UnityEngine's immediate-mode GUI (no engine here): GUI, GUILayout and GUIUtility draw nothing; each element is recorded with its screen rect and text, and text fields take the host's input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// what one GUI call drew; Rect in screen coordinates (after GUI.matrix and groups), y downwards
	public struct GUIRecord
	{
		public string Kind;
		public Rect Rect;
		public string Text;
	}

	public class GUI
	{
		// what OnGUI drew in the last completed frame
		public static List<GUIRecord> Drawn = new List<GUIRecord>();

		static List<GUIRecord> drawing = new List<GUIRecord>();
		static GUISkin defaultSkin = new GUISkin();
		static GUISkin m_Skin = defaultSkin;
		static Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;

		// keyboard focus: the text field last clicked (by its order in the frame) or named by FocusControl
		static int focusedIndex = -1;
		static string focusedName;
		static string nextName;
		static int textIndex;
		static bool textClicked;

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static bool enabled = true;
		public static bool changed;

		public static GUISkin skin
		{
			get { return m_Skin; }
			set { m_Skin = value ?? defaultSkin; }
		}

		internal static void Reset()
		{
			Drawn = new List<GUIRecord>();
			drawing = new List<GUIRecord>();
			defaultSkin = new GUISkin();
			m_Skin = defaultSkin;
			focusedIndex = -1;
			focusedName = null;
			nextName = null;
			Event.current = null;
		}

		// The OnGUI pass of a frame: scripts by GUI.depth of their last call (higher first, drawn below), each with
		// fresh GUI state; one Event for the frame.
		internal static void RunFrame()
		{
			drawing = new List<GUIRecord>();
			Event.current = Event.ForFrame();
			bool mouseDown = Event.current.type == EventType.MouseDown;
			textIndex = 0;
			textClicked = false;
			IEnumerable<MonoBehaviour> scripts = EngineHost.behaviours.Where(mb => !mb.destroyed && mb.enabledCalled && EngineHost.Has(mb, "OnGUI")).OrderByDescending(mb => mb.guiDepth).ToArray();
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.destroyed || !mb.enabledCalled)
				{
					continue;
				}
				color = Color.white;
				backgroundColor = Color.white;
				contentColor = Color.white;
				matrix = Matrix4x4.identity;
				m_Skin = defaultSkin;
				enabled = true;
				changed = false;
				depth = mb.guiDepth;
				groups.Clear();
				offset = Vector2.zero;
				EngineHost.Call(mb, "OnGUI");
				mb.guiDepth = depth;
			}
			if (mouseDown && !textClicked)
			{
				focusedIndex = -1;
				focusedName = null;
			}
			Drawn = drawing;
			Event.current = null;
		}

		static Rect ToScreen(Rect r)
		{
			float x0 = r.x + offset.x;
			float y0 = r.y + offset.y;
			float x1 = x0 + r.width;
			float y1 = y0 + r.height;
			Vector3[] corners = new Vector3[]
			{
				matrix.MultiplyPoint3x4(new Vector3(x0, y0, 0f)),
				matrix.MultiplyPoint3x4(new Vector3(x1, y0, 0f)),
				matrix.MultiplyPoint3x4(new Vector3(x0, y1, 0f)),
				matrix.MultiplyPoint3x4(new Vector3(x1, y1, 0f))
			};
			float minX = corners.Min(c => c.x);
			float minY = corners.Min(c => c.y);
			return new Rect(minX, minY, corners.Max(c => c.x) - minX, corners.Max(c => c.y) - minY);
		}

		static void Record(string kind, Rect r, string text)
		{
			GUIRecord rec = new GUIRecord();
			rec.Kind = kind;
			rec.Rect = ToScreen(r);
			rec.Text = text ?? "";
			drawing.Add(rec);
		}

		static bool Under(Rect r, Vector2 p)
		{
			Rect s = ToScreen(r);
			return p.x >= s.x && p.x < s.x + s.width && p.y >= s.y && p.y < s.y + s.height;
		}

		// the left button went down this frame inside the rect (the click is used up)
		static bool Clicked(Rect r)
		{
			Event e = Event.current;
			if (!enabled || e == null || e.type != EventType.MouseDown || e.button != 0 || !Under(r, e.mousePosition))
			{
				return false;
			}
			e.Use();
			return true;
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", position, text);
		}

		// The focused field takes this frame's Input.inputString ('\b' removes the last character); a script that
		// changes Event.current.character changes (or with '\0' drops) the first typed character.
		public static string TextField(Rect position, string text, int maxLength)
		{
			text = text ?? "";
			int index = textIndex++;
			string name = nextName;
			nextName = null;
			if (Clicked(position))
			{
				focusedIndex = index;
				focusedName = name;
				textClicked = true;
			}
			bool focused = focusedName != null ? name == focusedName : index == focusedIndex;
			string typed = Input.inputString;
			if (focused && enabled && typed.Length > 0)
			{
				char first = Event.current != null ? Event.current.character : typed[0];
				if (first != typed[0])
				{
					typed = (first == '\0' ? "" : first.ToString()) + typed.Substring(1);
				}
				string before = text;
				foreach (char ch in typed)
				{
					if (ch == '\b')
					{
						if (text.Length > 0)
						{
							text = text.Substring(0, text.Length - 1);
						}
					}
					else if (!char.IsControl(ch) && (maxLength < 0 || text.Length < maxLength))
					{
						text += ch;
					}
				}
				if (text != before)
				{
					changed = true;
				}
			}
			Record("TextField", position, text);
			return text;
		}

		public static void SetNextControlName(string name)
		{
			nextName = name;
		}

		public static void FocusControl(string name)
		{
			focusedName = name;
			focusedIndex = -1;
		}

		public static void UnfocusWindow()
		{
			focusedName = null;
			focusedIndex = -1;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("Texture", position, (object)image != null ? image.name : "");
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image);
		}

		// groups move what is drawn inside by their position
		public static void BeginGroup(Rect position)
		{
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
			{
				offset = groups.Pop();
			}
		}

		internal static Vector2 GroupOffset
		{
			get { return offset; }
		}
	}

	public sealed class GUILayoutOption
	{
	}

	// GUILayout: what the game uses; elements stack downwards in the current area.
	public class GUILayout
	{
		static Stack<float> widths = new Stack<float>();
		static Stack<float> cursors = new Stack<float>();
		static float width = -1f;
		static float cursor;

		public static void BeginArea(Rect screenRect)
		{
			widths.Push(width);
			cursors.Push(cursor);
			width = screenRect.width;
			cursor = 0f;
			GUI.BeginGroup(screenRect);
		}

		public static void EndArea()
		{
			GUI.EndGroup();
			if (widths.Count > 0)
			{
				width = widths.Pop();
				cursor = cursors.Pop();
			}
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			float w = width >= 0f ? width : Screen.width;
			float h = GUI.skin.label.CalcHeight(new GUIContent(text), w);
			GUI.Label(new Rect(0f, cursor, w, h), text);
			cursor += h;
		}
	}

	public class GUIUtility
	{
		// GUI.matrix turns by the angle (degrees) around the pivot (in the current group)
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x + GUI.GroupOffset.x, pivotPoint.y + GUI.GroupOffset.y, 0f);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
