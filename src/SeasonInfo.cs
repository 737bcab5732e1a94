/*
 * A serialized Unity asset describing one season: its display and licence settings, its trophy,
 * its brackets and its events, read through ISeasonInfo. Each event holds a bracket index into the
 * bracket list, and the lookups here scan these lists in stored order. The playoff lookups return
 * bracket indices, and -1 when no bracket matches.
 */
using System;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using UnityEngine;

/// <summary>
/// Season asset: its brackets in order and its events in date order; each event names the bracket
/// it belongs to.
/// </summary>
[Serializable]
public class SeasonInfo : ScriptableObject, ISeasonInfo
{
	[SerializeField] SeasonId _id;
	[SerializeField] string _seasonName;
	[SerializeField] Sprite _seasonLogo;
	[SerializeField] int _licenseLevel;
	[SerializeField] bool _hasChase;
	[SerializeField] int _sortOrder;
	[SerializeField] int _targetFinishPosition;
	[SerializeField] int _numberOfTargetFinishes;
	[SerializeField] TrophyInfo _trophy;
	[SerializeField] LeagueType _leagueType;
	[SerializeField] List<SeasonBracket> _seasonBracketList = new List<SeasonBracket>();
	[SerializeField] List<SeasonEvent> _seasonEventList = new List<SeasonEvent>();

	public SeasonId id { get { return _id; } }
	public string seasonName { get { return _seasonName; } }
	public Sprite seasonLogo { get { return _seasonLogo; } }
	public int licenseLevel { get { return _licenseLevel; } }
	public bool hasChase { get { return _hasChase; } }
	public int sortOrder { get { return _sortOrder; } }
	public int targetFinishPosition { get { return _targetFinishPosition; } }
	public int numberOfTargetFinishes { get { return _numberOfTargetFinishes; } }
	public ITrophyInfo trophy { get { return _trophy; } }
	public LeagueType leagueType { get { return _leagueType; } }
	/// <summary>
	/// ConvertAll builds a new list on every read, so edits to the result never reach the asset,
	/// and a loop should read it once.
	/// </summary>
	public List<ISeasonBracket> seasonBracketList { get { return _seasonBracketList.ConvertAll<ISeasonBracket>(b => b); } }
	/// <summary>
	/// Returns the stored list itself, so changes to it change the asset's events in memory.
	/// </summary>
	public List<SeasonEvent> seasonEventList { get { return _seasonEventList; } }

	/// <summary>
	/// Gives event indices in list order, for example bracket indices [0, 0, 1, 0] with bracket_idx
	/// 0 give {0, 1, 3}; no match gives an empty array.
	/// </summary>
	public int[] GetEventIndicesForBracketIdx(int bracket_idx)
	{
		List<int> idxs = new List<int>();
		for (int i = 0; i < _seasonEventList.Count; ++i)
		{
			if (_seasonEventList[i].seasonBracketIdx == bracket_idx)
			{
				idxs.Add(i);
			}
		}
		return idxs.ToArray();
	}

	/// <summary>
	/// -1 when the season has no chase bracket.
	/// </summary>
	public int FindFirstPlayoffBracketIdx()
	{
		return _seasonBracketList.FindIndex(b => b.isChase);
	}

	public int FindLastPlayoffBracketIdx()
	{
		// Also -1 when no bracket is a chase bracket.
		return _seasonBracketList.FindLastIndex(b => b.isChase);
	}

	public int FindPlayoffBracketIdxByParticipants(int num_participants)
	{
		// Takes the earliest chase bracket whose chase driver count equals num_participants, or -1
		// if none does.
		return _seasonBracketList.FindIndex(b => b.isChase && b.numChaseDrivers == num_participants);
	}

	/// <summary>
	/// Ascending sortOrder, for use as a Comparison.
	/// </summary>
	public static int SortBySeasonOrder(ISeasonInfo a, ISeasonInfo b)
	{
		// Equal sortOrder values compare as 0, and List.Sort is not stable, so seasons that tie
		// can come out in any order.
		return a.sortOrder.CompareTo(b.sortOrder);
	}
}
