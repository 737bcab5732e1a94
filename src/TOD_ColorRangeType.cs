/// <summary>
/// Color range choice: Auto at 0, otherwise forced HDR or LDR.
/// </summary>
public enum TOD_ColorRangeType : int
{
	Auto = 0,
	HDR = 1,
	LDR = 2,
}
