/*
 * Plain struct of league rank, standings position, league and offer id for creating an offer.
 */
using DORNEMEX;

public struct IncentiveOfferCreationParams
{
	public int leagueRank;
	public int standingsPosition;
	public LeagueType league;

	public IncentiveOfferId incentiveOfferId;
}
