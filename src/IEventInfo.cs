/*
 * Id-keyed event description: its track, name, distance, lap count and lap offset, calendar fields
 * with a sort value, winnings, an hour and sky index for practice, qualifying and each of three
 * stages, the lap each stage ends on, plus signage, time of day, logo, trophy and victory lane
 * info.
 */
using UnityEngine;
using DORNEMEX;

public interface IEventInfo : IIdResourceType<EventId>
{
	ITrackInfo track
	{
		get;
	}

	string eventName
	{
		get;
	}
	
	float distance
	{
		get;
	}

	int laps
	{
		get;
	}

	int lapOffset
	{
		get;
	}

	int month
	{
		get;
	}

	int day
	{
		get;
	}
	
	int year
	{
		get;
	}
	
	int sortValue
	{
		get;
	}

	int winningsValue
	{
		get;
	}
	
	float practiceHour
	{
		get;
	}
	
	int practiceSkyIdx
	{
		get;
	}
	
	float qualifyHour
	{
		get;
	}
	
	int qualifySkyIdx
	{
		get;
	}
	
	float stage1Hour
	{
		get;
	}
	
	int stage1SkyIdx
	{
		get;
	}
	
	float stage2Hour
	{
		get;
	}
	
	int stage2SkyIdx
	{
		get;
	}
	
	float stage3Hour
	{
		get;
	}
	
	int stage3SkyIdx
	{
		get;
	}

	int stage1EndLap
	{
		get;
	}
	
	int stage2EndLap
	{
		get;
	}
	
	int stage3EndLap
	{
		get;
	}
	
	int eventSignageIdx
	{
		get;
	}

	DORNEMEX.EventData.TimeOfDay timeOfDay
	{
		get;
	}

	Sprite eventLogo
	{
		get;
	}
	
	ITrophyInfo trophy
	{
		get;
	}

	IVictoryLaneInfo victoryLaneInfo
	{
		get;
	}

	/// <summary>
	/// Takes the field size along with the finish position, so payout lookups need both values from
	/// a race result.
	/// </summary>
	int GetPayoutBasedOnFinishPosition(int finishPosition, int totalRacers);
}
