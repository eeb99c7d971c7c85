// Stand-in for UnityEngine's Bounds (no engine here): axis-aligned box (center, extents) with Encapsulate and ClosestPoint.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		// The point itself when inside, else the nearest point on the box.
		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
		}

		public override bool Equals(object other)
		{
			return other is Bounds && Equals((Bounds)other);
		}

		public bool Equals(Bounds other) { return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents); }

		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}
}
