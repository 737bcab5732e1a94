// Stands in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();
		/// <summary>
		/// Unlike Unity, never returns 1 or max.
		/// </summary>
		public static float value => (float)s_rng.NextDouble();
		public static float Range(float min, float max) => min + (float)s_rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);
		public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
	}
}
