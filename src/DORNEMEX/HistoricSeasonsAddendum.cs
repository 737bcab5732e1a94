/*
 * Keeps per-season stats (races, wins, top 5s and top 10s) for each participant in three leagues
 * and sums them across all past seasons. The cup, xfinity and truck lists stay index-aligned:
 * AddPastSeason appends one entry to each, so index i means the same past season in all three. The
 * constructor registers the object with MemCardSystem. The lists stay null until ResetSaveData
 * creates them, so that must run before NotifyLoad, AddPastSeason or any total query. GetSaveData
 * copies the lists into private serializable blocks, and NotifyLoad rebuilds them from those
 * blocks, keeping null seasons as null.
 */
using System.Collections.Generic;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.GameState;
using DORNEMEX;
using UnityEngine;
using System;

namespace DORNEMEX
{
public class HistoricSeasonDataAddendum
{
    public List<ParticipantSeasonStats> participantStats = new List<ParticipantSeasonStats>();
    /// <summary>
    /// Stores the caller's list itself, not a copy. A null argument leaves participantStats null,
    /// which the save and total code would then dereference.
    /// </summary>
    public HistoricSeasonDataAddendum(List<ParticipantSeasonStats> participant_stats)
    {
        this.participantStats = participant_stats;
    }
}

/// <summary>
/// Holds one participant's counts for a single season. The same participant appears again in each
/// later season with that season's counts.
/// </summary>
public class ParticipantSeasonStats
{
    public ParticipantId participantId;
    public int races;
    public int wins;
    public int top5s;
    public int top10s;
}

public class HistoricSeasonsAddendum : IMemCardSavable
{
    #region IMemCardSavable

    /// <summary>
    /// The version and blob index are passed with the name to MemCardSystem.RegisterSavable in the
    /// constructor.
    /// </summary>
    private const int	MEMCARD_VERSION					= 1;
    private const int	MEMCARD_BLOB_IDX				= 2;

    #endregion

	//All of these lists must be the same length
	private List<HistoricSeasonDataAddendum>		m_cup_historic_seasons;
    private List<HistoricSeasonDataAddendum>        m_xfinity_historic_seasons;
    private List<HistoricSeasonDataAddendum>        m_truck_historic_seasons;

    public HistoricSeasonsAddendum()
    {
		// Registration happens on construction, so every instance registers itself under the same
		// name.
		MemCardSystem.RegisterSavable("ParticipantSeasonStats", MEMCARD_VERSION, MEMCARD_BLOB_IDX, this);

    }

    /// <summary>
    /// Only CUP, TRUCK and XFINITY map to a list. Any other league returns null, and the public
    /// totals then fail when they read Count.
    /// </summary>
    private List<HistoricSeasonDataAddendum> get_historic_season_data_by_league(LeagueType league)
    {
        switch (league)
        {
            case LeagueType.CUP:
                return m_cup_historic_seasons;
            case LeagueType.TRUCK:
                return m_truck_historic_seasons;
            case LeagueType.XFINITY:
                return m_xfinity_historic_seasons;
            default:
                return null;
        }
    }

    /// <summary>
    /// Sums one stat across all seasons and skips null seasons. Within a season only the first
    /// entry with a matching id counts, because the loop breaks. For example, wins of 2, absent and
    /// 3 over three seasons give 5. A participant with no entries gives 0.
    /// </summary>
    private int get_total_stat_for_participant(List<HistoricSeasonDataAddendum> historic_season_data_addendum, ParticipantId participant_id, SeasonStatType stat_type)
    {
        int count = 0;
        for (int i = 0; i < historic_season_data_addendum.Count; ++i)
        {
            if(historic_season_data_addendum[i] != null)
            {
                List<ParticipantSeasonStats> season_stats = historic_season_data_addendum[i].participantStats;
                for (int j = 0; j < season_stats.Count; ++j)
                {
                    if (participant_id == season_stats[j].participantId)
                    {
                        count += get_stat(season_stats[j], stat_type);
                        break;
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// The callers pass only the four enum values, each of which has a case, so the -1 default is
    /// not reached through the public totals.
    /// </summary>
    private int get_stat(ParticipantSeasonStats stats, SeasonStatType stat_type)
    {
        switch (stat_type)
        {
            case SeasonStatType.RACES:
                return stats.races;
            case SeasonStatType.TOP_10S:
                return stats.top10s;
            case SeasonStatType.TOP_5S:
                return stats.top5s;
            case SeasonStatType.WINS:
                return stats.wins;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Copies each saved block into a new stats object, keeping the saved order. The block's
    /// participantStats array must be non-null.
    /// </summary>
    private List<ParticipantSeasonStats> create_participant_stats_from_save(HistoricSeasonDataAddendumMemCardBlock hsda)
    {
        List<ParticipantSeasonStats> participant_stats = null;
        participant_stats = new List<ParticipantSeasonStats>();
        for (int i = 0; i < hsda.participantStats.Length; ++i)
        {
            ParticipantStatsMemCardBlock p_s_b = hsda.participantStats[i];
            ParticipantSeasonStats p_s = new ParticipantSeasonStats();
            p_s.participantId = p_s_b.participantId;
            p_s.races = p_s_b.races;
            p_s.top10s = p_s_b.top10s;
            p_s.top5s = p_s_b.top5s;
            p_s.wins = p_s_b.wins;
            participant_stats.Add(p_s);
        }
        return participant_stats;
    }

    #region Memcard
    /// <summary>
    /// In the top-level save shape, each league has one array indexed by season, mirroring the
    /// three in-memory lists.
    /// </summary>
    [Serializable]
    private class HistoricSeasonsAddendumMemCardBlock
    {
        public HistoricSeasonDataAddendumMemCardBlock[] cupHistoricSeasonDataAddendum;
        public HistoricSeasonDataAddendumMemCardBlock[] xfinityHistoricSeasonDataAddendum;
        public HistoricSeasonDataAddendumMemCardBlock[] truckHistoricSeasonDataAddendum;

    }

    [Serializable]
    private class HistoricSeasonDataAddendumMemCardBlock
    {
        public HistoricSeasonDataAddendumMemCardBlock() { }
        /// <summary>
        /// Keeps the passed array reference, so GetSaveData can attach the array first and fill its
        /// elements afterwards.
        /// </summary>
        public HistoricSeasonDataAddendumMemCardBlock(ParticipantStatsMemCardBlock[] participant_stats)
        {
            participantStats = participant_stats;
        }
        public ParticipantStatsMemCardBlock[] participantStats;
    }

    [Serializable]
    private class ParticipantStatsMemCardBlock
    {
        public ParticipantStatsMemCardBlock() {}
        /// <summary>
        /// Copies the five values one by one, so the saved block does not share the live stats
        /// object.
        /// </summary>
        public ParticipantStatsMemCardBlock(ParticipantSeasonStats stats)
        {
            participantId = stats.participantId;
            races = stats.races;
            wins = stats.wins;
            top5s = stats.top5s;
            top10s = stats.top10s;
        }
        public ParticipantId participantId;
        public int races;
        public int wins;
        public int top5s;
        public int top10s;
    }

    #endregion

    #region IMemCardSavable members
    /// <summary>
    /// Creates fresh empty lists and drops any seasons held before.
    /// </summary>
    void IMemCardSavable.ResetSaveData()
    {
        m_cup_historic_seasons = new List<HistoricSeasonDataAddendum>();
        m_xfinity_historic_seasons = new List<HistoricSeasonDataAddendum>();
        m_truck_historic_seasons = new List<HistoricSeasonDataAddendum>();
    }

    bool IMemCardSavable.NotifyLoad(System.Object data)
    {
        HistoricSeasonsAddendumMemCardBlock data_proper;
        // When PrepareDataForLoad rejects the data, this returns false before anything is cleared,
        // leaving the current seasons intact. The Clear calls that follow need the lists from
        // ResetSaveData.
        if (!GameStateSaveableUtils.PrepareDataForLoad<HistoricSeasonsAddendumMemCardBlock>(data, out data_proper)) { return false; }

        //clear our data
        m_cup_historic_seasons.Clear();
        m_xfinity_historic_seasons.Clear();
        m_truck_historic_seasons.Clear();

        //Now fill our data from the memcard data
        for(int i = 0; i < data_proper.cupHistoricSeasonDataAddendum.Length; ++i)
        {
            // The loop length comes from the cup array, and the same index is used for the xfinity
            // and truck arrays, so those must be at least as long. This keeps all three lists the
            // same length.
            var block = data_proper.cupHistoricSeasonDataAddendum[i];
            // A null block becomes a null season rather than being skipped, so the three lists
            // stay index-aligned.
            m_cup_historic_seasons.Add((block != null) ? new HistoricSeasonDataAddendum(create_participant_stats_from_save(block)) : null);

            block = data_proper.xfinityHistoricSeasonDataAddendum[i];
            m_xfinity_historic_seasons.Add((block != null) ? new HistoricSeasonDataAddendum(create_participant_stats_from_save(block)) : null);

            block = data_proper.truckHistoricSeasonDataAddendum[i];
            m_truck_historic_seasons.Add((block != null) ? new HistoricSeasonDataAddendum(create_participant_stats_from_save(block)) : null);
        }
        return true;
    }

    /// <summary>
    /// Each array is sized to its own list, but the loop uses the cup count for all three, so it
    /// relies on the lists having equal length. Null seasons are left as null array elements.
    /// </summary>
    System.Object IMemCardSavable.GetSaveData()
    {
        HistoricSeasonsAddendumMemCardBlock block_data = new HistoricSeasonsAddendumMemCardBlock();
        HistoricSeasonDataAddendumMemCardBlock[] cup_seasons = new HistoricSeasonDataAddendumMemCardBlock[m_cup_historic_seasons.Count];
        block_data.cupHistoricSeasonDataAddendum = cup_seasons;

        HistoricSeasonDataAddendumMemCardBlock[] xfinity_seasons = new HistoricSeasonDataAddendumMemCardBlock[m_xfinity_historic_seasons.Count];
        block_data.xfinityHistoricSeasonDataAddendum = xfinity_seasons;

        HistoricSeasonDataAddendumMemCardBlock[] truck_seasons = new HistoricSeasonDataAddendumMemCardBlock[m_truck_historic_seasons.Count];
        block_data.truckHistoricSeasonDataAddendum = truck_seasons;

        for(int i = 0; i < m_cup_historic_seasons.Count; ++i)
        {
            if(m_cup_historic_seasons[i] != null)
            {
                ParticipantStatsMemCardBlock[] participant_stats = new ParticipantStatsMemCardBlock[m_cup_historic_seasons[i].participantStats.Count];
                // The block already holds a reference to participant_stats, so the elements filled
                // in the inner loop end up in the saved block.
                cup_seasons[i] = new HistoricSeasonDataAddendumMemCardBlock(participant_stats);
                for (int j = 0; j < m_cup_historic_seasons[i].participantStats.Count; ++j)
                {
                    participant_stats[j] = new ParticipantStatsMemCardBlock(m_cup_historic_seasons[i].participantStats[j]);
                }
            }
            if (m_xfinity_historic_seasons[i] != null)
            {
                ParticipantStatsMemCardBlock[] participant_stats = new ParticipantStatsMemCardBlock[m_xfinity_historic_seasons[i].participantStats.Count];
                xfinity_seasons[i] = new HistoricSeasonDataAddendumMemCardBlock(participant_stats);
                for (int j = 0; j < m_xfinity_historic_seasons[i].participantStats.Count; ++j)
                {
                    participant_stats[j] = new ParticipantStatsMemCardBlock(m_xfinity_historic_seasons[i].participantStats[j]);
                }
            }
            if (m_truck_historic_seasons[i] != null)
            {
                ParticipantStatsMemCardBlock[] participant_stats = new ParticipantStatsMemCardBlock[m_truck_historic_seasons[i].participantStats.Count];
                truck_seasons[i] = new HistoricSeasonDataAddendumMemCardBlock(participant_stats);
                for (int j = 0; j < m_truck_historic_seasons[i].participantStats.Count; ++j)
                {
                    participant_stats[j] = new ParticipantStatsMemCardBlock(m_truck_historic_seasons[i].participantStats[j]);
                }
            }
        }

        return block_data;
    }
    #endregion

	//the data is serializable so we can grab info about past seasons even after they are no longer running (like the c-final)

	//Get the number of past seasons, this will be the same number for xfinity and truck
	public int GetPastSeasonCount()
	{
		// Reads the cup list alone, which gives the right count only while AddPastSeason is the
		// only way seasons are appended.
		return m_cup_historic_seasons.Count;
	}

	//Add a past seasons
	public void AddPastSeason(HistoricSeasonDataAddendum cup_hsda, HistoricSeasonDataAddendum xfinity_hsda, HistoricSeasonDataAddendum truck_hsda)
	{
        // Any argument may be null. Null seasons are skipped by the totals and saved as null
        // entries.
        m_cup_historic_seasons.Add(cup_hsda);
        m_xfinity_historic_seasons.Add(xfinity_hsda);
        m_truck_historic_seasons.Add(truck_hsda);
	}

	//get stats
	public int GetTotalWins(LeagueType league, ParticipantId participant_id)
	{
        // Each total picks the league's list, then sums the chosen stat over every season in it.
        return get_total_stat_for_participant(get_historic_season_data_by_league(league), participant_id, SeasonStatType.WINS);
	}
	public int GetTotalTop5s(LeagueType league, ParticipantId participant_id)
	{
		return get_total_stat_for_participant(get_historic_season_data_by_league(league), participant_id, SeasonStatType.TOP_5S);
	}
	public int GetTotalTop10s(LeagueType league, ParticipantId participant_id)
	{
		return get_total_stat_for_participant(get_historic_season_data_by_league(league), participant_id, SeasonStatType.TOP_10S);
	}
	public int GetTotalRaces(LeagueType league, ParticipantId participant_id)
	{
		return get_total_stat_for_participant(get_historic_season_data_by_league(league), participant_id, SeasonStatType.RACES);
	}

    /// <summary>
    /// Selects which ParticipantSeasonStats field get_stat returns.
    /// </summary>
    private enum SeasonStatType
    {
        RACES,
        TOP_10S,
        TOP_5S,
        WINS
    }
}
}
