/// <summary>
/// Secondary slot with a float multiplier and the fans required to open it.
/// </summary>
public interface ISecondarySlotInfo
{
	SecondarySlot slot
	{
		get;
	}
	
	float multiplier
	{
		get;
	}

	int fansRequired
	{
		get;
	}
}
