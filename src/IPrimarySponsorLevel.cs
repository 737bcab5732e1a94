/// <summary>
/// Sponsor tier: its available sponsors, fans required, payout, and fans gained for a finish
/// position within a given field size.
/// </summary>
public interface IPrimarySponsorLevel
{
	IPrimarySponsorInfo[] sponsors
	{
		get;
	}

	int fansRequired
	{
		get;
	}

	int payout
	{
		get;
	}

	int GetFansGained(int totalDrivers, int finishPosition);
}
