// Stand-in for UnityEngine.Random (the engine is not here): a seeded xorshift128 generator whose
// state can be read and put back.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			int s0;
			int s1;
			int s2;
			int s3;

			internal State(int seed)
			{
				s0 = seed;
				s1 = s0 * 1812433253 + 1;
				s2 = s1 * 1812433253 + 1;
				s3 = s2 * 1812433253 + 1;
			}

			internal uint Next()
			{
				uint t = (uint)s0;
				t ^= t << 11;
				s0 = s1;
				s1 = s2;
				s2 = s3;
				uint w = (uint)s3;
				w = w ^ (w >> 19) ^ t ^ (t >> 8);
				s3 = (int)w;
				return w;
			}
		}

		static State s_state = new State(Environment.TickCount);

		public static State state { get { return s_state; } set { s_state = value; } }

		public static void InitState(int seed) { s_state = new State(seed); }

		// 0..1, both ends included.
		public static float value { get { return (s_state.Next() & 0x7FFFFF) / 8388607f; } }

		// min..max, both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min..max, max excluded (when max < min: max excluded, min included).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (max > min) return (int)(min + (long)(s_state.Next() % (uint)((long)max - min)));
			return (int)(min - (long)(s_state.Next() % (uint)((long)min - max)));
		}
	}
}
