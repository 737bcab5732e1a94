/// <summary>
/// Moon placement: opposite the sun by default, or realistic position.
/// </summary>
public enum TOD_MoonPositionType : int
{
	OppositeToSun = 0,
	Realistic = 1,
}
