// Stand-in for UnityEngine's Quaternion (no engine here): rotations with Unity's conventions (Euler applies Z, then X, then Y; degrees).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 0.000001f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		// Rotates the point (the same formula Unity uses).
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 res;
			res.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return res;
		}

		private static bool IsEqualUsingDot(float dot)
		{
			return dot > 1f - kEpsilon;
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return IsEqualUsingDot(dot) ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public Quaternion normalized { get { return Normalize(this); } }

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon) {
				return identity;
			}
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			if (n < Mathf.Epsilon) {
				return identity;
			}
			return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float mag = axis.magnitude;
			if (mag < Vector3.kEpsilon) {
				return identity;
			}
			axis = axis / mag;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		// Unity order: rotate z degrees around the z axis, then x around x, then y around y.
		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f;
			float hy = y * Mathf.Deg2Rad * 0.5f;
			float hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		// Angles in degrees, each in [0, 360), for the Z-X-Y order of Euler.
		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix entries (in double), then R = Ry * Rx * Rz solved for the three angles.
				Quaternion n = Normalize(this);
				double qx = n.x, qy = n.y, qz = n.z, qw = n.w;
				double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
				double m02 = 2.0 * (qx * qz + qw * qy);
				double m10 = 2.0 * (qx * qy + qw * qz);
				double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
				double m12 = 2.0 * (qy * qz - qw * qx);
				double m20 = 2.0 * (qx * qz - qw * qy);
				double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
				double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
				double rx = Math.Atan2(-m12, cosX);
				double ry;
				double rz;
				if (cosX > 1e-6) {
					ry = Math.Atan2(m02, m22);
					rz = Math.Atan2(m10, m11);
				} else {
					// Gimbal lock (x = +-90): the z turn folds into y.
					ry = Math.Atan2(-m20, m00);
					rz = 0.0;
				}
				float ex = (float)(rx * 180.0 / Math.PI);
				float ey = (float)(ry * 180.0 / Math.PI);
				float ez = (float)(rz * 180.0 / Math.PI);
				return new Vector3(WrapAngle(ex), WrapAngle(ey), WrapAngle(ez));
			}
		}

		private static float WrapAngle(float a)
		{
			a = a % 360f;
			if (a < 0f) {
				a += 360f;
			}
			if (a >= 360f) {
				a -= 360f;
			}
			return a;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon) {
				return identity;
			}
			Vector3 zAxis = forward.normalized;
			Vector3 xAxis = Vector3.Cross(upwards, zAxis);
			if (xAxis.sqrMagnitude < 1e-12f) {
				// forward parallel to up: any perpendicular will do.
				xAxis = Vector3.Cross(Math.Abs(zAxis.y) < 0.9f ? Vector3.up : Vector3.right, zAxis);
			}
			xAxis = xAxis.normalized;
			Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
			return FromBasis(xAxis, yAxis, zAxis);
		}

		// Rotation whose matrix has the given (orthonormal) columns.
		internal static Quaternion FromBasis(Vector3 c0, Vector3 c1, Vector3 c2)
		{
			float m00 = c0.x, m10 = c0.y, m20 = c0.z;
			float m01 = c1.x, m11 = c1.y, m21 = c1.z;
			float m02 = c2.x, m12 = c2.y, m22 = c2.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f) {
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return LerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			// Take the short way round, then normalise (what Unity's Lerp does).
			if (Dot(a, b) < 0f) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			Quaternion r = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			return Normalize(r);
		}

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float cos = Dot(a, b);
			if (cos < 0f) {
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			if (cos > 0.9995f) {
				return LerpUnclamped(a, b, t);
			}
			float theta = (float)Math.Acos(Math.Min(cos, 1f));
			float sin = (float)Math.Sin(theta);
			float wa = (float)Math.Sin((1f - t) * theta) / sin;
			float wb = (float)Math.Sin(t * theta) / sin;
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f) {
				return to;
			}
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		public override bool Equals(object other)
		{
			return other is Quaternion && Equals((Quaternion)other);
		}

		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
