// Stand-in for UnityEngine's IMGUI styles (no engine here): GUIStyle, GUISkin, GUIContent, Font and friends; text is measured as characters times font size.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}

	public class Font : Object
	{
		public Font()
		{
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIContent
	{
		public string text = "";
		public string tooltip = "";

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText = true;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();

		public GUIStyle()
		{
		}

		// font size 0 means the default, 14
		int Size
		{
			get { return fontSize > 0 ? fontSize : 14; }
		}

		// widest line in characters times the font size, by the number of lines times the font size
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int widest = 0;
			foreach (string line in lines)
			{
				widest = Math.Max(widest, line.Length);
			}
			return new Vector2(widest * Size, lines.Length * Size);
		}

		// the lines a word-wrapping style breaks at that width, times the font size
		public float CalcHeight(GUIContent content, float width)
		{
			int count = 0;
			foreach (string line in (content.text ?? "").Split('\n'))
			{
				count += wordWrap && width > 0f ? Math.Max(1, (int)Math.Ceiling(line.Length * Size / width)) : 1;
			}
			return count * Size;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle window = new GUIStyle();

		public GUISkin()
		{
			box.alignment = TextAnchor.UpperCenter;
			button.alignment = TextAnchor.MiddleCenter;
			label.wordWrap = true;
			textArea.wordWrap = true;
			window.alignment = TextAnchor.UpperCenter;
		}
	}
}
