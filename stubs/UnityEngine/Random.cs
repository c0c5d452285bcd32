// Stand-in for Unity's UnityEngine.Random: random numbers from one shared generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		static readonly object gate = new object();

		// min inclusive, max exclusive; returns min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			lock (gate) return rng.Next(min, max);
		}

		// Both ends inclusive.
		public static float Range(float min, float max) => min + (max - min) * value;

		// 0..1, both inclusive.
		public static float value
		{
			get { lock (gate) return (float)(rng.Next(0, 16777217) / 16777216.0); }
		}

		// A point uniformly inside the sphere of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
