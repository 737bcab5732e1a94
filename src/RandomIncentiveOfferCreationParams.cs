/*
 * Input bundle for creating a random incentive offer: rank, standing, season progress, league.
 */
using DORNEMEX;
using DORNEMEX.GameState;

public struct RandomIncentiveOfferCreationParams
{
	public int leagueRank;

	public int standingsPosition;

	public ISeasonProgress seasonProgress;

	public LeagueType league;
}
