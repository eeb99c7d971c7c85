// Stand-in for the collision geometry inside Unity's physics engine (no PhysX here): world-space convex pieces and exact tests.
//
// Every collider is turned into one or more convex pieces, each a "core" grown by a radius:
//   sphere  = a point grown by its radius,      capsule = a segment grown by its radius,
//   box     = an oriented box (OBB), radius 0,  mesh collider = one OBB per triangle (the triangle's local bounding box
//             taken through the transform's matrix), radius 0.
// On these pieces:
//   - Ray tests are analytic: slab test for the OBB, quadratic for the sphere, cylinder + end spheres for the capsule.
//     A ray that starts strictly inside a piece does not hit it (Unity's rule); one starting on its surface and
//     going in hits it at distance 0.
//   - Distance between two cores is exact: closed forms for point/segment pairs, clamping for point-box, and for
//     segment-box and box-box the minimum over vertex-to-box and edge-to-edge distances once a slab/SAT test has
//     shown they are apart (the closest pair of two disjoint convex polyhedra always involves a vertex or two edges).
//   - Overlap is "core distance <= sum of radii" (touching counts, as PhysX does); box-box overlap is the 15-axis SAT.
//   - Casts (SphereCast, BoxCast, CapsuleCast) are exact sweeps by conservative advancement on that distance:
//     step along the direction by gap / (closing speed toward the nearest points) until the gap is closed.
//     A piece that the cast shape overlaps at its start is not reported (Unity's rule for the single-hit casts).
//   - Penetration (ComputePenetration) is the separating distance along the nearest points when the cores are apart,
//     else the smallest overlap over candidate axes (box axes, segment direction and their cross products): exact for
//     box-box and point-in-box, a close estimate for a segment inside a box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal enum ShapeCore
	{
		Point,
		Segment,
		Box
	}

	internal struct PhysicsShape
	{
		public ShapeCore Core;
		public Vector3 A;       // point, segment start, box centre
		public Vector3 B;       // segment end
		public Vector3 Ax0;     // box unit axes
		public Vector3 Ax1;
		public Vector3 Ax2;
		public Vector3 Ext;     // box half extents along the axes (>= 0)
		public float Radius;
		public Collider Owner;

		public static PhysicsShape Sphere(Vector3 center, float radius, Collider owner)
		{
			PhysicsShape s = new PhysicsShape();
			s.Core = ShapeCore.Point;
			s.A = center;
			s.B = center;
			s.Radius = Math.Abs(radius);
			s.Owner = owner;
			return s;
		}

		public static PhysicsShape Capsule(Vector3 a, Vector3 b, float radius, Collider owner)
		{
			PhysicsShape s = new PhysicsShape();
			s.Core = ShapeCore.Segment;
			s.A = a;
			s.B = b;
			s.Radius = Math.Abs(radius);
			s.Owner = owner;
			return s;
		}

		public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents, Collider owner)
		{
			PhysicsShape s = new PhysicsShape();
			s.Core = ShapeCore.Box;
			s.A = center;
			s.B = center;
			s.Ax0 = (rotation * Vector3.right).normalized;
			s.Ax1 = (rotation * Vector3.up).normalized;
			s.Ax2 = (rotation * Vector3.forward).normalized;
			s.Ext = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
			s.Owner = owner;
			return s;
		}

		// The local box (localCenter, localHalf) taken through matrix m. Scale goes into the extents; a sheared matrix
		// is squared up (Gram-Schmidt) and a zero-scaled axis is rebuilt from the others.
		public static PhysicsShape BoxFromMatrix(Matrix4x4 m, Vector3 localCenter, Vector3 localHalf, Collider owner)
		{
			Vector3 c0 = new Vector3(m.m00, m.m10, m.m20);
			Vector3 c1 = new Vector3(m.m01, m.m11, m.m21);
			Vector3 c2 = new Vector3(m.m02, m.m12, m.m22);
			float l0 = c0.magnitude;
			float l1 = c1.magnitude;
			float l2 = c2.magnitude;
			Vector3 a0 = c0;
			Vector3 a1 = c1;
			Vector3 a2 = c2;
			bool h0 = SquareUp(ref a0, l0, false, a1, false, a2);
			bool h1 = SquareUp(ref a1, l1, h0, a0, false, a2);
			bool h2 = SquareUp(ref a2, l2, h0, a0, h1, a1);
			int count = (h0 ? 1 : 0) + (h1 ? 1 : 0) + (h2 ? 1 : 0);
			if (count == 0) {
				a0 = Vector3.right;
				a1 = Vector3.up;
				a2 = Vector3.forward;
			} else if (count == 1) {
				Vector3 k = h0 ? a0 : (h1 ? a1 : a2);
				Vector3 p = Vector3.Cross(Math.Abs(k.y) < 0.9f ? Vector3.up : Vector3.right, k).normalized;
				Vector3 r = Vector3.Cross(k, p).normalized;
				if (h0) {
					a1 = p;
					a2 = r;
				} else if (h1) {
					a2 = p;
					a0 = r;
				} else {
					a0 = p;
					a1 = r;
				}
			} else if (count == 2) {
				if (!h0) {
					a0 = Vector3.Cross(a1, a2).normalized;
				} else if (!h1) {
					a1 = Vector3.Cross(a2, a0).normalized;
				} else {
					a2 = Vector3.Cross(a0, a1).normalized;
				}
			}
			PhysicsShape s = new PhysicsShape();
			s.Core = ShapeCore.Box;
			s.A = m.MultiplyPoint3x4(localCenter);
			s.B = s.A;
			s.Ax0 = a0;
			s.Ax1 = a1;
			s.Ax2 = a2;
			s.Ext = new Vector3(Math.Abs(localHalf.x) * l0, Math.Abs(localHalf.y) * l1, Math.Abs(localHalf.z) * l2);
			s.Owner = owner;
			return s;
		}

		// Normalises column v (of length len) after removing its parts along the axes already kept; false when nothing is left.
		private static bool SquareUp(ref Vector3 v, float len, bool useP, Vector3 p, bool useQ, Vector3 q)
		{
			if (len < 1e-9f) {
				return false;
			}
			Vector3 u = v / len;
			if (useP) {
				u = u - p * Vector3.Dot(u, p);
			}
			if (useQ) {
				u = u - q * Vector3.Dot(u, q);
			}
			float m = u.magnitude;
			if (m < 1e-6f) {
				return false;
			}
			v = u / m;
			return true;
		}

		public Vector3 Axis(int i)
		{
			return i == 0 ? Ax0 : (i == 1 ? Ax1 : Ax2);
		}

		public PhysicsShape Moved(Vector3 offset)
		{
			PhysicsShape s = this;
			s.A = A + offset;
			s.B = B + offset;
			return s;
		}

		public Vector3 Center
		{
			get { return Core == ShapeCore.Segment ? (A + B) * 0.5f : A; }
		}

		// World axis-aligned bounds, radius included.
		public void GetAabb(out Vector3 min, out Vector3 max)
		{
			Vector3 r = new Vector3(Radius, Radius, Radius);
			if (Core == ShapeCore.Box) {
				Vector3 h = new Vector3(
					Math.Abs(Ax0.x) * Ext.x + Math.Abs(Ax1.x) * Ext.y + Math.Abs(Ax2.x) * Ext.z,
					Math.Abs(Ax0.y) * Ext.x + Math.Abs(Ax1.y) * Ext.y + Math.Abs(Ax2.y) * Ext.z,
					Math.Abs(Ax0.z) * Ext.x + Math.Abs(Ax1.z) * Ext.y + Math.Abs(Ax2.z) * Ext.z);
				min = A - h - r;
				max = A + h + r;
			} else {
				min = Vector3.Min(A, B) - r;
				max = Vector3.Max(A, B) + r;
			}
		}

		// Interval of the core (without radius) projected on n.
		public void Project(Vector3 n, out float lo, out float hi)
		{
			if (Core == ShapeCore.Box) {
				float c = Vector3.Dot(A, n);
				float e = Ext.x * Math.Abs(Vector3.Dot(Ax0, n)) + Ext.y * Math.Abs(Vector3.Dot(Ax1, n)) + Ext.z * Math.Abs(Vector3.Dot(Ax2, n));
				lo = c - e;
				hi = c + e;
			} else {
				float a = Vector3.Dot(A, n);
				float b = Vector3.Dot(B, n);
				lo = Math.Min(a, b);
				hi = Math.Max(a, b);
			}
		}

		public Vector3[] BoxVertices()
		{
			Vector3[] v = new Vector3[8];
			int k = 0;
			for (int i = -1; i <= 1; i += 2) {
				for (int j = -1; j <= 1; j += 2) {
					for (int l = -1; l <= 1; l += 2) {
						v[k++] = A + Ax0 * (Ext.x * i) + Ax1 * (Ext.y * j) + Ax2 * (Ext.z * l);
					}
				}
			}
			return v;
		}

		// Vertex index pairs of the 12 edges (indices as BoxVertices: bit 2 = x, bit 1 = y, bit 0 = z).
		private static readonly int[] EdgePairs = new int[] {
			0, 4, 1, 5, 2, 6, 3, 7,
			0, 2, 1, 3, 4, 6, 5, 7,
			0, 1, 2, 3, 4, 5, 6, 7
		};

		// ---- ray -----------------------------------------------------------------------------------------------

		// dir must be unit length. Hit at distance t in [0, maxDistance] with the outward normal.
		public bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
		{
			switch (Core) {
				case ShapeCore.Box:
					return RayBox(origin, dir, maxDistance, out t, out normal);
				case ShapeCore.Point:
					return RaySphere(origin, dir, A, Radius, maxDistance, out t, out normal);
				default:
					return RayCapsule(origin, dir, maxDistance, out t, out normal);
			}
		}

		private bool RayBox(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			Vector3 d = origin - A;
			float tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				Vector3 ax = Axis(i);
				float e = Ext[i];
				float lo = Vector3.Dot(d, ax);
				float ld = Vector3.Dot(dir, ax);
				if (!(lo > -e && lo < e)) {
					inside = false;
				}
				if (Math.Abs(ld) < 1e-12f) {
					if (lo < -e || lo > e) {
						return false;
					}
					continue;
				}
				float t1 = (-e - lo) / ld;
				float t2 = (e - lo) / ld;
				float enter = Math.Min(t1, t2);
				float exit = Math.Max(t1, t2);
				if (enter > tmin) {
					tmin = enter;
					normal = ld > 0f ? -ax : ax;
				}
				if (exit < tmax) {
					tmax = exit;
				}
				if (tmin > tmax) {
					return false;
				}
			}
			if (inside || tmin < 0f || tmin > maxDistance || float.IsNegativeInfinity(tmin)) {
				return false;
			}
			t = tmin;
			return true;
		}

		private static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, float maxDistance, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			Vector3 m = origin - center;
			float c = Vector3.Dot(m, m) - radius * radius;
			if (c < 0f) {
				return false;
			}
			float b = Vector3.Dot(m, dir);
			if (b > 0f) {
				return false;
			}
			float disc = b * b - c;
			if (disc < 0f) {
				return false;
			}
			t = -b - (float)Math.Sqrt(disc);
			if (t < 0f) {
				t = 0f;
			}
			if (t > maxDistance) {
				return false;
			}
			normal = radius > 0f ? (origin + dir * t - center).normalized : -dir;
			return true;
		}

		private bool RayCapsule(Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			float r = Radius;
			if ((ClosestOnSegment(origin, A, B) - origin).sqrMagnitude < r * r) {
				return false;
			}
			bool found = false;
			float best = float.PositiveInfinity;
			float ts;
			Vector3 ns;
			if (RaySphere(origin, dir, A, r, maxDistance, out ts, out ns) && ts < best) {
				best = ts;
				normal = ns;
				found = true;
			}
			if (RaySphere(origin, dir, B, r, maxDistance, out ts, out ns) && ts < best) {
				best = ts;
				normal = ns;
				found = true;
			}
			Vector3 axis = B - A;
			float len = axis.magnitude;
			if (len > 1e-9f) {
				Vector3 u = axis / len;
				Vector3 w = origin - A;
				Vector3 dp = dir - u * Vector3.Dot(dir, u);
				Vector3 wp = w - u * Vector3.Dot(w, u);
				float qa = Vector3.Dot(dp, dp);
				if (qa > 1e-12f) {
					float qb = 2f * Vector3.Dot(wp, dp);
					float qc = Vector3.Dot(wp, wp) - r * r;
					float disc = qb * qb - 4f * qa * qc;
					if (disc >= 0f) {
						float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
						if (tc >= 0f && tc <= maxDistance && tc < best) {
							Vector3 p = origin + dir * tc;
							float s = Vector3.Dot(p - A, u);
							if (s >= 0f && s <= len) {
								best = tc;
								normal = (p - (A + u * s)).normalized;
								found = true;
							}
						}
					}
				}
			}
			if (found) {
				t = best;
			}
			return found;
		}

		// ---- distances between cores ---------------------------------------------------------------------------

		public static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float l2 = Vector3.Dot(ab, ab);
			if (l2 < 1e-20f) {
				return a;
			}
			float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
			return a + ab * t;
		}

		// Closest points of segments p1q1 and p2q2 (Ericson, Real-Time Collision Detection 5.1.9).
		public static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1;
			Vector3 d2 = q2 - p2;
			Vector3 r = p1 - p2;
			float a = Vector3.Dot(d1, d1);
			float e = Vector3.Dot(d2, d2);
			float f = Vector3.Dot(d2, r);
			float s;
			float t;
			const float eps = 1e-12f;
			if (a <= eps && e <= eps) {
				c1 = p1;
				c2 = p2;
				return;
			}
			if (a <= eps) {
				s = 0f;
				t = Mathf.Clamp01(f / e);
			} else {
				float c = Vector3.Dot(d1, r);
				if (e <= eps) {
					t = 0f;
					s = Mathf.Clamp01(-c / a);
				} else {
					float b = Vector3.Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom > eps * a * e ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) {
						t = 0f;
						s = Mathf.Clamp01(-c / a);
					} else if (t > 1f) {
						t = 1f;
						s = Mathf.Clamp01((b - c) / a);
					}
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		// Nearest point of the box to p (p itself when inside).
		public Vector3 ClosestOnBox(Vector3 p, out bool inside)
		{
			Vector3 d = p - A;
			Vector3 q = A;
			inside = true;
			for (int i = 0; i < 3; i++) {
				Vector3 ax = Axis(i);
				float e = Ext[i];
				float v = Vector3.Dot(d, ax);
				if (v > e) {
					v = e;
					inside = false;
				} else if (v < -e) {
					v = -e;
					inside = false;
				}
				q += ax * v;
			}
			return inside ? p : q;
		}

		// Clips segment ab to the box; true when some part of it is inside (or on) the box.
		public bool SegmentTouchesBox(Vector3 a, Vector3 b, out Vector3 inner)
		{
			inner = a;
			Vector3 dir = b - a;
			Vector3 d = a - A;
			float t0 = 0f;
			float t1 = 1f;
			for (int i = 0; i < 3; i++) {
				Vector3 ax = Axis(i);
				float e = Ext[i];
				float lo = Vector3.Dot(d, ax);
				float ld = Vector3.Dot(dir, ax);
				if (Math.Abs(ld) < 1e-12f) {
					if (lo < -e || lo > e) {
						return false;
					}
					continue;
				}
				float ta = (-e - lo) / ld;
				float tb = (e - lo) / ld;
				if (ta > tb) {
					float tmp = ta;
					ta = tb;
					tb = tmp;
				}
				if (ta > t0) {
					t0 = ta;
				}
				if (tb < t1) {
					t1 = tb;
				}
				if (t0 > t1) {
					return false;
				}
			}
			inner = a + dir * ((t0 + t1) * 0.5f);
			return true;
		}

		// 15-axis separating axis test of two boxes; touching counts as overlapping.
		public static bool BoxesOverlap(PhysicsShape p, PhysicsShape q)
		{
			Vector3 t = q.A - p.A;
			Span<float> R = stackalloc float[9];
			Span<float> absR = stackalloc float[9];
			const float eps = 1e-6f;
			for (int i = 0; i < 3; i++) {
				for (int j = 0; j < 3; j++) {
					R[i * 3 + j] = Vector3.Dot(p.Axis(i), q.Axis(j));
					absR[i * 3 + j] = Math.Abs(R[i * 3 + j]) + eps;
				}
			}
			Vector3 tl = new Vector3(Vector3.Dot(t, p.Ax0), Vector3.Dot(t, p.Ax1), Vector3.Dot(t, p.Ax2));
			Vector3 ea = p.Ext;
			Vector3 eb = q.Ext;
			for (int i = 0; i < 3; i++) {
				float ra = ea[i];
				float rb = eb.x * absR[i * 3 + 0] + eb.y * absR[i * 3 + 1] + eb.z * absR[i * 3 + 2];
				if (Math.Abs(tl[i]) > ra + rb) {
					return false;
				}
			}
			for (int j = 0; j < 3; j++) {
				float ra = ea.x * absR[0 * 3 + j] + ea.y * absR[1 * 3 + j] + ea.z * absR[2 * 3 + j];
				float rb = eb[j];
				float proj = tl.x * R[0 * 3 + j] + tl.y * R[1 * 3 + j] + tl.z * R[2 * 3 + j];
				if (Math.Abs(proj) > ra + rb) {
					return false;
				}
			}
			for (int i = 0; i < 3; i++) {
				int i1 = (i + 1) % 3;
				int i2 = (i + 2) % 3;
				for (int j = 0; j < 3; j++) {
					int j1 = (j + 1) % 3;
					int j2 = (j + 2) % 3;
					float ra = ea[i1] * absR[i2 * 3 + j] + ea[i2] * absR[i1 * 3 + j];
					float rb = eb[j1] * absR[i * 3 + j2] + eb[j2] * absR[i * 3 + j1];
					float proj = tl[i2] * R[i1 * 3 + j] - tl[i1] * R[i2 * 3 + j];
					if (Math.Abs(proj) > ra + rb) {
						return false;
					}
				}
			}
			return true;
		}

		// Exact distance between the cores of s and o (radii not included); 0 when they intersect.
		// pS and pO are the nearest points (equal when they intersect).
		public static float CoreDistance(PhysicsShape s, PhysicsShape o, out Vector3 pS, out Vector3 pO)
		{
			if ((int)s.Core > (int)o.Core) {
				return CoreDistance(o, s, out pO, out pS);
			}
			if (o.Core != ShapeCore.Box) {
				// point/segment against point/segment
				ClosestSegmentSegment(s.A, s.B, o.A, o.B, out pS, out pO);
				return (pS - pO).magnitude;
			}
			bool inside;
			if (s.Core == ShapeCore.Point) {
				pO = o.ClosestOnBox(s.A, out inside);
				pS = s.A;
				return inside ? 0f : (pS - pO).magnitude;
			}
			Vector3[] verts = o.BoxVertices();
			float best = float.PositiveInfinity;
			pS = s.A;
			pO = o.A;
			if (s.Core == ShapeCore.Segment) {
				Vector3 inner;
				if (o.SegmentTouchesBox(s.A, s.B, out inner)) {
					pS = inner;
					pO = inner;
					return 0f;
				}
				ConsiderPointBox(s.A, o, true, ref best, ref pS, ref pO);
				ConsiderPointBox(s.B, o, true, ref best, ref pS, ref pO);
				for (int k = 0; k < 24; k += 2) {
					ConsiderSegments(s.A, s.B, verts[EdgePairs[k]], verts[EdgePairs[k + 1]], ref best, ref pS, ref pO);
				}
				return best;
			}
			// box against box
			if (BoxesOverlap(s, o)) {
				Vector3 mid = (s.A + o.A) * 0.5f;
				pS = mid;
				pO = mid;
				return 0f;
			}
			Vector3[] sv = s.BoxVertices();
			for (int k = 0; k < 8; k++) {
				ConsiderPointBox(sv[k], o, true, ref best, ref pS, ref pO);
				ConsiderPointBox(verts[k], s, false, ref best, ref pS, ref pO);
			}
			for (int k = 0; k < 24; k += 2) {
				for (int l = 0; l < 24; l += 2) {
					ConsiderSegments(sv[EdgePairs[k]], sv[EdgePairs[k + 1]], verts[EdgePairs[l]], verts[EdgePairs[l + 1]], ref best, ref pS, ref pO);
				}
			}
			return best;
		}

		// pointIsS: the point belongs to the first shape (pS), the box to the second (pO); else the other way round.
		private static void ConsiderPointBox(Vector3 p, PhysicsShape box, bool pointIsS, ref float best, ref Vector3 pS, ref Vector3 pO)
		{
			bool inside;
			Vector3 q = box.ClosestOnBox(p, out inside);
			float d = inside ? 0f : (p - q).magnitude;
			if (d < best) {
				best = d;
				pS = pointIsS ? p : q;
				pO = pointIsS ? q : p;
			}
		}

		private static void ConsiderSegments(Vector3 a1, Vector3 b1, Vector3 a2, Vector3 b2, ref float best, ref Vector3 pS, ref Vector3 pO)
		{
			Vector3 c1;
			Vector3 c2;
			ClosestSegmentSegment(a1, b1, a2, b2, out c1, out c2);
			float d = (c1 - c2).magnitude;
			if (d < best) {
				best = d;
				pS = c1;
				pO = c2;
			}
		}

		public static bool Overlap(PhysicsShape s, PhysicsShape o)
		{
			if (s.Core == ShapeCore.Box && o.Core == ShapeCore.Box && s.Radius == 0f && o.Radius == 0f) {
				return BoxesOverlap(s, o);
			}
			Vector3 ps;
			Vector3 po;
			return CoreDistance(s, o, out ps, out po) <= s.Radius + o.Radius;
		}

		// ---- sweeps --------------------------------------------------------------------------------------------

		// Moves s along unit dir up to maxDistance until it touches o. Reports the travelled distance, the contact
		// point on o and o's surface normal there. No hit when s already overlaps o at the start.
		public static bool Sweep(PhysicsShape s, Vector3 dir, float maxDistance, PhysicsShape o, out float distance, out Vector3 point, out Vector3 normal)
		{
			distance = 0f;
			point = Vector3.zero;
			normal = Vector3.zero;
			float radii = s.Radius + o.Radius;
			Vector3 ps;
			Vector3 po;
			float d = CoreDistance(s, o, out ps, out po);
			if (d <= radii) {
				return false;
			}
			Vector3 lastNormal = (ps - po) / d;
			Vector3 lastPoint = po;
			float t = 0f;
			for (int iter = 0; iter < 100; iter++) {
				float gap = d - radii;
				if (gap <= 1e-5f * (1f + t)) {
					distance = t;
					normal = lastNormal;
					point = lastPoint + lastNormal * o.Radius;
					return true;
				}
				float closing = -Vector3.Dot(dir, lastNormal);
				if (closing <= 1e-7f) {
					return false;
				}
				t += gap / closing;
				if (t > maxDistance) {
					return false;
				}
				d = CoreDistance(s.Moved(dir * t), o, out ps, out po);
				if (d > 1e-6f) {
					lastNormal = (ps - po) / d;
				}
				lastPoint = po;
			}
			// Still not closed after that many steps: a grazing pass; count it only when practically touching.
			if (d - radii > 1e-3f) {
				return false;
			}
			distance = t;
			normal = lastNormal;
			point = lastPoint + lastNormal * o.Radius;
			return true;
		}

		// ---- penetration ---------------------------------------------------------------------------------------

		// Direction (unit) and distance to move s so that it no longer overlaps o; false when they do not overlap.
		public static bool Penetration(PhysicsShape s, PhysicsShape o, out Vector3 direction, out float depth)
		{
			direction = Vector3.zero;
			depth = 0f;
			float radii = s.Radius + o.Radius;
			Vector3 ps;
			Vector3 po;
			float d = CoreDistance(s, o, out ps, out po);
			if (d > radii) {
				return false;
			}
			if (d > 1e-6f) {
				direction = (ps - po) / d;
				depth = radii - d;
				return true;
			}
			List<Vector3> axes = new List<Vector3>();
			List<Vector3> dirsS = Directions(s);
			List<Vector3> dirsO = Directions(o);
			axes.AddRange(dirsS);
			axes.AddRange(dirsO);
			foreach (Vector3 a in dirsS) {
				foreach (Vector3 b in dirsO) {
					axes.Add(Vector3.Cross(a, b));
				}
			}
			Vector3 between = s.Center - o.Center;
			axes.Add(between);
			if (axes.Count == 1 && between.sqrMagnitude < 1e-12f) {
				// Two coincident points or crossing segments with nothing else to go by.
				if (dirsS.Count + dirsO.Count > 0) {
					Vector3 any = dirsS.Count > 0 ? dirsS[0] : dirsO[0];
					axes.Add(Vector3.Cross(any, Math.Abs(any.y) < 0.9f ? Vector3.up : Vector3.right));
				} else {
					axes.Add(Vector3.up);
				}
			}
			float best = float.PositiveInfinity;
			foreach (Vector3 raw in axes) {
				float m = raw.magnitude;
				if (m < 1e-6f) {
					continue;
				}
				Vector3 n = raw / m;
				float sLo, sHi, oLo, oHi;
				s.Project(n, out sLo, out sHi);
				o.Project(n, out oLo, out oHi);
				sLo -= s.Radius;
				sHi += s.Radius;
				oLo -= o.Radius;
				oHi += o.Radius;
				float up = oHi - sLo;   // move s along +n
				float down = sHi - oLo; // move s along -n
				if (up < best) {
					best = up;
					direction = n;
				}
				if (down < best) {
					best = down;
					direction = -n;
				}
			}
			if (float.IsPositiveInfinity(best)) {
				direction = Vector3.up;
				best = radii;
			}
			depth = Math.Max(best, 0f);
			return true;
		}

		private static List<Vector3> Directions(PhysicsShape s)
		{
			List<Vector3> list = new List<Vector3>();
			if (s.Core == ShapeCore.Box) {
				list.Add(s.Ax0);
				list.Add(s.Ax1);
				list.Add(s.Ax2);
			} else if (s.Core == ShapeCore.Segment && (s.B - s.A).sqrMagnitude > 1e-12f) {
				list.Add((s.B - s.A).normalized);
			}
			return list;
		}
	}
}
