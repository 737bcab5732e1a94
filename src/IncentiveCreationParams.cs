/*
 * Plain struct of inputs for creating an incentive: league rank, standings position, race count,
 * offer and incentive ids, and league.
 */
using DORNEMEX;

public struct IncentiveCreationParams
{
	public int leagueRank;
	public int standingsPosition;
	public int numberOfRaces;

	public IncentiveOfferId incentive_offer_id;
	public IncentiveId incentive_id;
	public LeagueType league;
}
