/*
 * Id-keyed offer tied to a league and an offer class, with a race count and one incentive for each
 * difficulty: easy, medium and hard.
 */
using DORNEMEX;

public interface IIncentiveOfferInfo : IIdResourceType<IncentiveOfferId>
{
	LeagueType league
	{
		get;
	}
	
	IncentiveOfferClass offerClass
	{
		get;
	}
	
	int raceCount
	{
		get;
	}
	
	IncentiveInfo easyIncentive
	{
		get;
	}
	
	IncentiveInfo mediumIncentive
	{
		get;
	}
	
	IncentiveInfo hardIncentive
	{
		get;
	}
}
