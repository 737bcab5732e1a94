/// <summary>
/// Star field either static by default or rotating at 1.
/// </summary>
public enum TOD_StarsPositionType : int
{
	Static = 0,
	Rotating = 1,
}
