// Stand-in for UnityEngine's Rect (no engine here): x/y/width/height rectangle (GUI coordinates, y down) with Contains.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public Rect(Rect source)
		{
			m_XMin = source.m_XMin;
			m_YMin = source.m_YMin;
			m_Width = source.m_Width;
			m_Height = source.m_Height;
		}

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		// Min edges inclusive, max edges exclusive; negative sizes are not flipped (Unity's Contains(Vector2)).
		public bool Contains(Vector2 point)
		{
			return point.x >= m_XMin && point.x < m_XMin + m_Width && point.y >= m_YMin && point.y < m_YMin + m_Height;
		}

		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
		}

		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			return other is Rect && Equals((Rect)other);
		}

		public bool Equals(Rect other) { return this == other; }

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
