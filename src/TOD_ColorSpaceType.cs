/// <summary>
/// Color space choice: Auto at 0, otherwise Linear or Gamma.
/// </summary>
public enum TOD_ColorSpaceType : int
{
	Auto = 0,
	Linear = 1,
	Gamma = 2,
}
