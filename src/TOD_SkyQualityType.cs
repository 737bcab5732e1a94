/// <summary>
/// Sky shading quality: per-vertex by default, or per-pixel at 1.
/// </summary>
public enum TOD_SkyQualityType : int
{
	PerVertex = 0,
	PerPixel = 1,
}
