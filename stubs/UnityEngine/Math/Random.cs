// Stand-in for UnityEngine's Random: seedable, backed by System.Random; Reset(seed) lets the core make runs repeatable.
namespace UnityEngine
{
	public static class Random
	{
		static int _seed;
		static System.Random _rng = new System.Random(0);
		internal static void Reset(int seed) { _seed = seed; _rng = new System.Random(seed); }
		public static int seed { get => _seed; set => Reset(value); }
		public static void InitState(int seed) => Reset(seed);
		public static float value => _rng.Next(16777217) / 16777216f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min == max ? min : min < max ? min + _rng.Next(max - min) : min - _rng.Next(min - max);
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
