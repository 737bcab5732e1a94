/*
 * Id-keyed incentive holding a race count and a list of goals.
 */
using System.Collections.Generic;

public interface IIncentiveInfo : IIdResourceType<IncentiveId>
{
	int races
	{
		get;
	}
	
	List<IncentiveGoal> goals
	{
		get;
	}
}
