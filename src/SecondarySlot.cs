/// <summary>
/// Four secondary slots numbered 0 to 3, so ONE maps to zero.
/// </summary>
public enum SecondarySlot : int
{
	ONE = 0,
	TWO = 1,
	THREE = 2,
	FOUR = 3,
}
