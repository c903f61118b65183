// Stand-in for UnityEngine's Random (engine stand-in, see README).
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random rng = new System.Random();

		// Stand-in host hook: reseeds the generator so runs repeat.
		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		public static float value { get { return (float)rng.Next(0, 16777217) / 16777216f; } }

		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
