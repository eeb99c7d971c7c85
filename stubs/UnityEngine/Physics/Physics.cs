// Stand-in for UnityEngine's Physics (no engine here): scene queries answered from the enabled colliders of active objects.
//
// Colliders are those that Object.FindObjectsOfType<Collider>() lists, in its order, filtered by layer mask and triggers
// (QueryTriggerInteraction; UseGlobal hits triggers, Unity's default), and are cut into the world-space pieces
// PhysicsShape describes (with the exact tests used below); a collider keeps its pieces until it moves. Raycast and the
// casts give the nearest hit; the Overlap calls list each collider once. Nothing is simulated (IgnoreCollision has
// nothing to act on).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		// ---- gathering -----------------------------------------------------------------------------------------

		// The colliders of the active objects in the world but the hidden blank parts, in their order, listed again after
		// a change of the hierarchy (GameObject.hierarchyChanges: a new object gets its Transform so, and a blank part
		// its flag before its components); the rest is read at each query.
		private static List<Collider> s_Colliders = new List<Collider>();
		private static long s_CollidersAt = -1;

		private static List<PhysicsShape> Gather(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			// UseGlobal follows Unity's default setting: queries hit triggers
			bool hitTriggers = queryTriggerInteraction != QueryTriggerInteraction.Ignore;
			if (s_CollidersAt != GameObject.hierarchyChanges) {
				s_Colliders.Clear();
				foreach (GameObject go in EngineHost.objects) {
					if ((go.hideFlags & HideFlags.HideInHierarchy) != 0 || !go.activeInHierarchy) {
						continue;
					}
					foreach (Component c in go.components) {
						if (c is Collider) {
							s_Colliders.Add((Collider)c);
						}
					}
				}
				s_CollidersAt = GameObject.hierarchyChanges;
			}
			List<PhysicsShape> shapes = new List<PhysicsShape>();
			foreach (Collider c in s_Colliders) {
				GameObject go = c.m_GameObject;
				if (c.destroyed || !c.enabled) {
					continue;
				}
				if (((1 << go.layer) & layerMask) == 0) {
					continue;
				}
				if (c.isTrigger && !hitTriggers) {
					continue;
				}
				c.AppendWorldShapes(shapes);
			}
			return shapes;
		}

		private static bool AabbOverlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
		{
			return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		// Bounds of a shape moved along dir by up to distance (a long or endless sweep is cut to a large finite reach).
		private static void SweptAabb(PhysicsShape s, Vector3 dir, float distance, out Vector3 min, out Vector3 max)
		{
			if (float.IsInfinity(distance) || distance > 1e7f) {
				distance = 1e7f;
			}
			if (distance < 0f) {
				distance = 0f;
			}
			Vector3 lo;
			Vector3 hi;
			s.GetAabb(out lo, out hi);
			Vector3 far = dir * distance;
			min = Vector3.Min(lo, lo + far);
			max = Vector3.Max(hi, hi + far);
		}

		// ---- ray -----------------------------------------------------------------------------------------------

		private static bool RaycastNearest(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-9f || maxDistance < 0f || float.IsNaN(maxDistance)) {
				return false;
			}
			Vector3 dir = direction / len;
			PhysicsShape ray = PhysicsShape.Sphere(origin, 0f, null);
			Vector3 rayMin;
			Vector3 rayMax;
			SweptAabb(ray, dir, maxDistance, out rayMin, out rayMax);
			bool found = false;
			float best = float.PositiveInfinity;
			foreach (PhysicsShape s in Gather(layerMask, queryTriggerInteraction)) {
				Vector3 lo;
				Vector3 hi;
				s.GetAabb(out lo, out hi);
				if (!AabbOverlap(rayMin, rayMax, lo, hi)) {
					continue;
				}
				float t;
				Vector3 n;
				if (s.Raycast(origin, dir, maxDistance, out t, out n) && t < best) {
					best = t;
					hitInfo = new RaycastHit(s.Owner, origin + dir * t, n, t);
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return RaycastNearest(origin, direction, maxDistance, layerMask, queryTriggerInteraction, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastNearest(origin, direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
		}

		// ---- casts ---------------------------------------------------------------------------------------------

		private static bool Cast(PhysicsShape moving, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-9f || maxDistance < 0f || float.IsNaN(maxDistance)) {
				return false;
			}
			Vector3 dir = direction / len;
			Vector3 sweepMin;
			Vector3 sweepMax;
			SweptAabb(moving, dir, maxDistance, out sweepMin, out sweepMax);
			bool found = false;
			float best = float.PositiveInfinity;
			foreach (PhysicsShape s in Gather(layerMask, queryTriggerInteraction)) {
				Vector3 lo;
				Vector3 hi;
				s.GetAabb(out lo, out hi);
				if (!AabbOverlap(sweepMin, sweepMax, lo, hi)) {
					continue;
				}
				float t;
				Vector3 p;
				Vector3 n;
				if (PhysicsShape.Sweep(moving, dir, maxDistance, s, out t, out p, out n) && t < best) {
					best = t;
					hitInfo = new RaycastHit(s.Owner, p, n, t);
					found = true;
				}
			}
			return found;
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(PhysicsShape.Sphere(origin, radius, null), direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Cast(PhysicsShape.Box(center, orientation, halfExtents, null), direction, maxDistance, layerMask, queryTriggerInteraction, out hit);
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(PhysicsShape.Box(center, orientation, halfExtents, null), direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Cast(PhysicsShape.Capsule(point1, point2, radius, null), direction, maxDistance, layerMask, queryTriggerInteraction, out hit);
		}

		// ---- overlaps ------------------------------------------------------------------------------------------

		private static List<Collider> OverlapAll(PhysicsShape query, int layerMask, QueryTriggerInteraction queryTriggerInteraction, bool firstOnly)
		{
			List<Collider> result = new List<Collider>();
			Vector3 qMin;
			Vector3 qMax;
			query.GetAabb(out qMin, out qMax);
			foreach (PhysicsShape s in Gather(layerMask, queryTriggerInteraction)) {
				if (result.Count > 0 && result[result.Count - 1] == s.Owner) {
					continue;
				}
				Vector3 lo;
				Vector3 hi;
				s.GetAabb(out lo, out hi);
				if (!AabbOverlap(qMin, qMax, lo, hi)) {
					continue;
				}
				if (PhysicsShape.Overlap(query, s) && !result.Contains(s.Owner)) {
					result.Add(s.Owner);
					if (firstOnly) {
						break;
					}
				}
			}
			return result;
		}

		private static int Fill(List<Collider> found, Collider[] results)
		{
			int n = 0;
			for (int i = 0; i < found.Count && n < results.Length; i++) {
				results[n++] = found[i];
			}
			return n;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapAll(PhysicsShape.Sphere(position, radius, null), layerMask, queryTriggerInteraction, true).Count > 0;
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapAll(PhysicsShape.Box(center, orientation, halfExtents, null), layermask, queryTriggerInteraction, true).Count > 0;
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapAll(PhysicsShape.Capsule(start, end, radius, null), layermask, queryTriggerInteraction, true).Count > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapAll(PhysicsShape.Sphere(position, radius, null), layerMask, queryTriggerInteraction, false).ToArray();
		}

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Fill(OverlapAll(PhysicsShape.Sphere(position, radius, null), layerMask, queryTriggerInteraction, false), results);
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapAll(PhysicsShape.Box(center, orientation, halfExtents, null), layerMask, queryTriggerInteraction, false).ToArray();
		}

		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Fill(OverlapAll(PhysicsShape.Box(center, orientation, halfExtents, null), mask, queryTriggerInteraction, false), results);
		}

		public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return OverlapAll(PhysicsShape.Capsule(point0, point1, radius, null), layerMask, queryTriggerInteraction, false).ToArray();
		}

		// ---- penetration ---------------------------------------------------------------------------------------

		// The two colliders' shapes at the given poses (their own transforms' scale kept). direction is where to move
		// colliderA, distance how far; for a mesh collider (several pieces) the deepest piece pair answers.
		public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
		{
			direction = Vector3.zero;
			distance = 0f;
			if (colliderA == null || colliderB == null) {
				return false;
			}
			Vector3 scaleA = colliderA.transform.lossyScale;
			Vector3 scaleB = colliderB.transform.lossyScale;
			List<PhysicsShape> shapesA = new List<PhysicsShape>();
			List<PhysicsShape> shapesB = new List<PhysicsShape>();
			colliderA.AppendShapes(Matrix4x4.TRS(positionA, rotationA, scaleA), scaleA, shapesA);
			colliderB.AppendShapes(Matrix4x4.TRS(positionB, rotationB, scaleB), scaleB, shapesB);
			bool found = false;
			foreach (PhysicsShape a in shapesA) {
				foreach (PhysicsShape b in shapesB) {
					Vector3 dir;
					float depth;
					if (PhysicsShape.Penetration(a, b, out dir, out depth) && (!found || depth > distance)) {
						direction = dir;
						distance = depth;
						found = true;
					}
				}
			}
			return found;
		}

		// ---- simulation settings -------------------------------------------------------------------------------

		// Nothing is simulated here, so there is no collision to ignore.
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
		}
	}
}
