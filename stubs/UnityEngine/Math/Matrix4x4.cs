// Stand-in for UnityEngine's Matrix4x4 (no engine here): column-vector 4x4 matrix (mRowCol), TRS, inverse, point/vector transforms.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		// Column-major index, as Unity.
		public float this[int index]
		{
			get
			{
				switch (index) {
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index) {
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		// Translation * Rotation * Scale.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 c0 = q * new Vector3(s.x, 0f, 0f);
			Vector3 c1 = q * new Vector3(0f, s.y, 0f);
			Vector3 c2 = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
			m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
			m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 res = new Matrix4x4();
			for (int r = 0; r < 4; r++) {
				for (int c = 0; c < 4; c++) {
					res[r, c] = lhs[r, 0] * rhs[0, c] + lhs[r, 1] * rhs[1, c] + lhs[r, 2] * rhs[2, c] + lhs[r, 3] * rhs[3, c];
				}
			}
			return res;
		}

		// Affine transform of a point (ignores the projective row).
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			Vector3 res;
			res.x = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			res.y = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			res.z = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			return res;
		}

		public Vector3 MultiplyVector(Vector3 vector)
		{
			Vector3 res;
			res.x = m00 * vector.x + m01 * vector.y + m02 * vector.z;
			res.y = m10 * vector.x + m11 * vector.y + m12 * vector.z;
			res.z = m20 * vector.x + m21 * vector.y + m22 * vector.z;
			return res;
		}

		// General inverse by Gauss-Jordan elimination with partial pivoting (in double); zero matrix if singular, as Unity.
		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) {
						a[r, c] = this[r, c];
					}
					a[r, r + 4] = 1.0;
				}
				for (int col = 0; col < 4; col++) {
					int pivot = col;
					for (int r = col + 1; r < 4; r++) {
						if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) {
							pivot = r;
						}
					}
					if (Math.Abs(a[pivot, col]) < 1e-30) {
						return zero;
					}
					if (pivot != col) {
						for (int c = 0; c < 8; c++) {
							double tmp = a[col, c];
							a[col, c] = a[pivot, c];
							a[pivot, c] = tmp;
						}
					}
					double inv = 1.0 / a[col, col];
					for (int c = 0; c < 8; c++) {
						a[col, c] *= inv;
					}
					for (int r = 0; r < 4; r++) {
						if (r != col && a[r, col] != 0.0) {
							double f = a[r, col];
							for (int c = 0; c < 8; c++) {
								a[r, c] -= f * a[col, c];
							}
						}
					}
				}
				Matrix4x4 res = new Matrix4x4();
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) {
						res[r, c] = (float)a[r, c + 4];
					}
				}
				return res;
			}
		}

		public override bool Equals(object other)
		{
			return other is Matrix4x4 && Equals((Matrix4x4)other);
		}

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++) {
				if (this[i] != other[i]) {
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int h = 0;
			for (int i = 0; i < 16; i++) {
				h = h * 31 + this[i].GetHashCode();
			}
			return h;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int r = 0; r < 4; r++) {
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
			}
			return sb.ToString();
		}
	}
}
