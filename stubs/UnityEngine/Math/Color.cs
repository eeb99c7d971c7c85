// Stand-in for UnityEngine's Color (no engine here): RGBA floats, Lerp, HSV conversions with Unity's formulas, Vector4 conversions.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }

		// Approximate, through Vector4, as Unity.
		public static bool operator ==(Color lhs, Color rhs) { return (Vector4)lhs == (Vector4)rhs; }
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		public static Color HSVToRGB(float H, float S, float V)
		{
			return HSVToRGB(H, S, V, true);
		}

		// Unity's own formula: hue outside [0, 1] falls through to black, hdr false clamps the channels.
		public static Color HSVToRGB(float H, float S, float V, bool hdr)
		{
			Color retval = white;
			if (S == 0f) {
				retval.r = V;
				retval.g = V;
				retval.b = V;
			} else if (V == 0f) {
				retval.r = 0f;
				retval.g = 0f;
				retval.b = 0f;
			} else {
				retval.r = 0f;
				retval.g = 0f;
				retval.b = 0f;
				float hToFloor = H * 6f;
				int temp = (int)Math.Floor(hToFloor);
				float t = hToFloor - temp;
				float var1 = V * (1f - S);
				float var2 = V * (1f - S * t);
				float var3 = V * (1f - S * (1f - t));
				switch (temp) {
					case 0: retval.r = V; retval.g = var3; retval.b = var1; break;
					case 1: retval.r = var2; retval.g = V; retval.b = var1; break;
					case 2: retval.r = var1; retval.g = V; retval.b = var3; break;
					case 3: retval.r = var1; retval.g = var2; retval.b = V; break;
					case 4: retval.r = var3; retval.g = var1; retval.b = V; break;
					case 5: retval.r = V; retval.g = var1; retval.b = var2; break;
					case 6: retval.r = V; retval.g = var3; retval.b = var1; break;
					case -1: retval.r = V; retval.g = var1; retval.b = var2; break;
				}
				if (!hdr) {
					retval.r = Mathf.Clamp01(retval.r);
					retval.g = Mathf.Clamp01(retval.g);
					retval.b = Mathf.Clamp01(retval.b);
				}
			}
			return retval;
		}

		public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
		{
			if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r) {
				RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V);
			} else if (rgbColor.g > rgbColor.r) {
				RGBToHSVHelper(2f, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);
			} else {
				RGBToHSVHelper(0f, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);
			}
		}

		private static void RGBToHSVHelper(float offset, float dominant, float one, float two, out float H, out float S, out float V)
		{
			V = dominant;
			if (V != 0f) {
				float small = one > two ? two : one;
				float diff = V - small;
				if (diff != 0f) {
					S = diff / V;
					H = offset + (one - two) / diff;
				} else {
					S = 0f;
					H = offset + (one - two);
				}
				H /= 6f;
				if (H < 0f) {
					H += 1f;
				}
			} else {
				S = 0f;
				H = 0f;
			}
		}

		public override bool Equals(object other)
		{
			return other is Color && Equals((Color)other);
		}

		public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }

		public override int GetHashCode()
		{
			return ((Vector4)this).GetHashCode();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
