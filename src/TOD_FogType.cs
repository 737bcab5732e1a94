/// <summary>
/// Fog modes: none, plain color or directional, numbered 0 to 2.
/// </summary>
public enum TOD_FogType : int
{
	None = 0,
	Color = 1,
	Directional = 2,
}
