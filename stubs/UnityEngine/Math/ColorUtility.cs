// Stand-in for UnityEngine's ColorUtility (no engine here): hex strings to and from Color (hex forms only, no colour names).
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		private static int ToByte(float f)
		{
			return Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255);
		}

		public static string ToHtmlStringRGB(Color color)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
		}

		// "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA"; anything else returns false with color (0, 0, 0, 0).
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') {
				return false;
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4) {
				string wide = string.Empty;
				foreach (char ch in hex) {
					wide += new string(ch, 2);
				}
				hex = wide;
			}
			if (hex.Length != 6 && hex.Length != 8) {
				return false;
			}
			uint value;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) {
				return false;
			}
			if (hex.Length == 6) {
				value = (value << 8) | 0xFFu;
			}
			color = new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
			return true;
		}
	}
}
