using DORNEMEX;
using DORNEMEX.GameState;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Season setup: its win rule, trophy, brackets and events.
/// </summary>
public interface ISeasonInfo : IIdResourceType<SeasonId>
{
	string seasonName
	{
		get;
	}

	Sprite seasonLogo
	{
		get;
	}

	int licenseLevel
	{
		get;
	}

	bool hasChase
	{
		get;
	}

	int sortOrder
	{
		get;
	}

	/// <summary>
	/// The win rule pairs this finish position with numberOfTargetFinishes.
	/// </summary>
	int targetFinishPosition
	{
		get;
	}

	// The number of times we have to finish in the above target pos to win.
	int numberOfTargetFinishes
	{
		get;
	}

	ITrophyInfo trophy
	{
		get;
	}

	LeagueType leagueType
	{
		get;
	}

	List<ISeasonBracket> seasonBracketList
	{
		get;
	}

	List<SeasonEvent> seasonEventList
	{
		get;
	}
	
	/// <summary>
	/// Returns the event indices that belong to the given bracket.
	/// </summary>
	int[] GetEventIndicesForBracketIdx(int bracket_idx);
	int FindFirstPlayoffBracketIdx();
	int FindLastPlayoffBracketIdx();
	/// <summary>
	/// Finds the playoff bracket that has the given number of drivers.
	/// </summary>
	int FindPlayoffBracketIdxByParticipants(int num_participants);
}
