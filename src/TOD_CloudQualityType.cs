/// <summary>
/// Cloud quality levels Low, Medium, High, numbered 0 to 2.
/// </summary>
public enum TOD_CloudQualityType : int
{
	Low = 0,
	Medium = 1,
	High = 2,
}
