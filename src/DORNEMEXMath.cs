/// <summary>
/// Small math helpers. Map is an unclamped linear map; Bound clamps.
/// </summary>
public static class DORNEMEXMath
{
	public static float Abs(float f) { return f < 0.0f ? -f : f; }
	public static int iAbs(int i) { return i < 0 ? -i : i; }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int iMin(int a, int b) { return a < b ? a : b; }
	public static int iMax(int a, int b) { return a > b ? a : b; }
	public static float Bound(float f, float lo, float hi) { return Min(Max(f, lo), hi); }
	public static int iBound(int i, int lo, int hi) { return iMin(iMax(i, lo), hi); }
	public static float Square(float f) { return f * f; }
	public static float SignOf(float f) { return f > 0.0f ? 1.0f : (f < 0.0f ? -1.0f : 0.0f); }

	/// <summary>
	/// Always in [0, m) for a positive m, also for negative f.
	/// </summary>
	public static float Mod(float f, float m) { return f - m * (float)System.Math.Floor(f / m); }

	public static float Interpolate(float a, float b, float t) { return a + (b - a) * t; }

	/// <summary>
	/// Maps x from the range [in0, in1] onto [out0, out1], without clamping.
	/// </summary>
	public static float Map(float in0, float in1, float out0, float out1, float x)
	{
		return out0 + (x - in0) * (out1 - out0) / (in1 - in0);
	}

	public static float RadToDegree(float r) { return r * (180.0f / (float)System.Math.PI); }
	public static float DegreeToRad(float d) { return d * ((float)System.Math.PI / 180.0f); }
}
