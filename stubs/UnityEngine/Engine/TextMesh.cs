// Stand-in for UnityEngine's TextMesh (no renderer here): the text and its settings, and the box the text takes,
// measured by a plain rule (a line is fontSize * characterSize / 10 units high, a character half as wide).
namespace UnityEngine
{
	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;

		// The box of the text in object space, placed by the anchor.
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Mathf.Max(longest, line.Length);
			}
			// Font size 0 means the font's own size: 16 for Unity's built-in Arial.
			float lineHeight = (fontSize > 0 ? fontSize : 16) * characterSize * 0.1f;
			float width = longest * lineHeight * 0.5f;
			float height = lineHeight + (lines.Length - 1) * lineHeight * lineSpacing;
			float left = 0f;
			float top = 0f;
			switch (anchor)
			{
				case TextAnchor.UpperCenter:
				case TextAnchor.MiddleCenter:
				case TextAnchor.LowerCenter:
					left = -width * 0.5f;
					break;
				case TextAnchor.UpperRight:
				case TextAnchor.MiddleRight:
				case TextAnchor.LowerRight:
					left = -width;
					break;
			}
			switch (anchor)
			{
				case TextAnchor.MiddleLeft:
				case TextAnchor.MiddleCenter:
				case TextAnchor.MiddleRight:
					top = height * 0.5f;
					break;
				case TextAnchor.LowerLeft:
				case TextAnchor.LowerCenter:
				case TextAnchor.LowerRight:
					top = height;
					break;
			}
			return new Bounds(new Vector3(left + width * 0.5f, top - height * 0.5f, 0f), new Vector3(width, height, 0f));
		}
	}
}
