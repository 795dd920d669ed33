// Stand-in for Unity's engine API: Random, the engine's seedable random numbers (xorshift128).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static uint s_X, s_Y, s_Z, s_W;

		static Random()
		{
			seed = Environment.TickCount ^ Guid.NewGuid().GetHashCode();
		}

		// Setting the seed restarts the sequence; the same seed gives the same numbers.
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
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		// 0 to 1, both inclusive.
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / 8388607f; }
		}

		// min to max, both inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min inclusive, max exclusive; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + Next() % (uint)((long)max - min));
			}
			if (min > max)
			{
				return (int)(min - Next() % (uint)((long)min - max));
			}
			return min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = insideUnitSphere;
					float sqr = p.sqrMagnitude;
					if (sqr > 1E-06f)
					{
						return p / (float)Math.Sqrt(sqr);
					}
				}
			}
		}

		// A uniformly distributed rotation.
		public static Quaternion rotation
		{
			get
			{
				float u1 = value;
				float u2 = value * 2f * Mathf.PI;
				float u3 = value * 2f * Mathf.PI;
				float a = (float)Math.Sqrt(1f - u1);
				float b = (float)Math.Sqrt(u1);
				return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
			}
		}
	}
}
