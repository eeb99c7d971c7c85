// Stand-in for UnityEngine's Random (no engine here): xorshift128 generator, seeded by InitState; a fixed start seed so runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		// Seed used before any InitState call (Unity picks a time-based one; here it is fixed so that runs repeat).
		private const int StartSeed = 0;

		private static uint s0;
		private static uint s1;
		private static uint s2;
		private static uint s3;

		static Random()
		{
			InitState(StartSeed);
		}

		// The host's reset (EngineHost.Reset) may call this to start the sequence afresh.
		internal static void ResetToStartSeed()
		{
			InitState(StartSeed);
		}

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		private static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// In [0, 1], both ends included.
		public static float value
		{
			get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
		}

		// Both ends included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		// max excluded; when min > max the result lies in (max, min]; when equal, min.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) {
				uint span = (uint)((long)maxExclusive - minInclusive);
				return (int)((long)minInclusive + NextUInt() % span);
			}
			if (minInclusive > maxExclusive) {
				uint span = (uint)((long)minInclusive - maxExclusive);
				return (int)((long)minInclusive - NextUInt() % span);
			}
			return minInclusive;
		}

		// Uniform over the disc of radius 1.
		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * 2f * Mathf.PI;
				float radius = (float)Math.Sqrt(value);
				return new Vector2((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius);
			}
		}
	}
}
