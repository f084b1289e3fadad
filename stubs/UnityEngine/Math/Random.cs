// Part of the stand-in for the Unity engine: Random (seeded xorshift generator, repeatable runs).
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static uint s_X, s_Y, s_Z, s_W;

		static Random() { seed = 0; }

		// Setting the seed restarts the sequence.
		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_X = (uint)value;
				s_Y = s_X * 1812433253u + 1u;
				s_Z = s_Y * 1812433253u + 1u;
				s_W = s_Z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y; s_Y = s_Z; s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		// 0..1, both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		// min..max, both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			long span = (long)max - min;
			if (span > 0) return (int)(min + Next() % span);
			return (int)(min - Next() % -span);
		}
	}
}
