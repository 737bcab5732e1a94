/// <summary>
/// Id-keyed seat offer giving a required finish position, a payout, a ranking, the persona to
/// replace, the team and an asset id.
/// </summary>
public interface IHotSeat : IIdResourceType<HotSeatId>
{
	int finishPosRequired
	{
		get;
	}
	
	int payout
	{
		get;
	}
	
	int ranking
	{
		get;
	}
	
	IPersona personaToReplace
	{
		get;
	}

	ITeamInfo team
	{
		get;
	}

	HotSeatId assetId
	{
		get;
	}
}
