/// <summary>
/// Ambient lighting modes, None through Spherical, numbered 0 to 3.
/// </summary>
public enum TOD_AmbientType : int
{
	None = 0,
	Color = 1,
	Gradient = 2,
	Spherical = 3,
}
