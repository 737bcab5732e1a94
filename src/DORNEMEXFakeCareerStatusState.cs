/// <summary>
/// Implements ICareerStatus with fixed values: a sponsor payout that is always present, a team
/// payout of 10000 with no icon or logo, finish position 5 and money 250000.
/// </summary>
public class DORNEMEXFakeCareerStatusState : ICareerStatus
{

	public DORNEMEXFakeCareerStatusState()
	{
		
	}

	bool ICareerStatus.HasSponsorPayout()
	{
		return true;
	}

	TeamPayout ICareerStatus.GetTeamPayout()
	{
		return new TeamPayout(10000.0f, null, null);
	}

	int ICareerStatus.GetFinishPosition()
	{
		return 5;
	}

	int ICareerStatus.GetMoney()
	{
		return 250000;
	}
}
