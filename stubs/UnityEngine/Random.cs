// Stand-in for UnityEngine.Random (engine not rebuilt): a small deterministic generator whose whole state is seed.
using System;

namespace UnityEngine
{
	public static class Random
	{
		// Setting seed restarts the sequence; every draw moves it, so reading it again gives a new value.
		public static int seed { get; set; }

		// Weyl step on the seed, then an integer hash of it.
		static uint Next()
		{
			seed = unchecked(seed + (int)0x9E3779B9);
			uint z = (uint)seed;
			z = (z ^ (z >> 16)) * 0x85EBCA6B;
			z = (z ^ (z >> 13)) * 0xC2B2AE35;
			return z ^ (z >> 16);
		}

		// In [0, 1], both ends included.
		public static float value => (Next() >> 8) / 16777215f;

		// In [min, max); min when max <= min.
		public static int Range(int min, int max) => max > min ? (int)(min + Next() % (uint)((long)max - min)) : min;

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = value * 2 * Math.PI, r = Math.Sqrt(value);
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = value * 2 - 1, a = value * 2 * Math.PI, r = Math.Sqrt(1 - z * z);
				return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z);
			}
		}

		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(value);

		// Uniform over all rotations (Shoemake's method).
		public static Quaternion rotation
		{
			get
			{
				double u1 = value, u2 = value * 2 * Math.PI, u3 = value * 2 * Math.PI, s1 = Math.Sqrt(1 - u1), s2 = Math.Sqrt(u1);
				return new Quaternion((float)(s1 * Math.Sin(u2)), (float)(s1 * Math.Cos(u2)), (float)(s2 * Math.Sin(u3)), (float)(s2 * Math.Cos(u3)));
			}
		}
	}
}
