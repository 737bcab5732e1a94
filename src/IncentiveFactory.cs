/*
 * Builds incentive offers for a league from the per-league offer lists and payout schedules
 * supplied at construction. An offer is found either by id or at random among the list entries
 * whose race count equals the races left in the season, capped at the longest offer, and whose
 * class matches the league rank. Each of the offer's easy, medium and hard incentives then gets a
 * payout from that league's schedule. MakeIncentive rebuilds a single incentive from stored ids.
 * The longest race count per league is computed once in the constructor.
 */
using DORNEMEX;

public class IncentiveFactory
{
    /// <summary>
    /// The offer lists must be stored before fill_max_race_counts runs, because it reads them; a
    /// null list in the params makes that step throw.
    /// </summary>
    public IncentiveFactory(IncentiveFactoryParams p)
    {
        m_incentive_offer_lists = new System.Collections.Generic.Dictionary<LeagueType, IIncentiveOfferList>();
        m_incentive_offer_lists.Add(LeagueType.CUP, p.cupIncentiveOfferList);
        m_incentive_offer_lists.Add(LeagueType.XFINITY, p.xfinityIncentiveOfferList);
        m_incentive_offer_lists.Add(LeagueType.TRUCK, p.truckIncentiveOfferList);

        m_incentive_payout_schedules = new System.Collections.Generic.Dictionary<LeagueType, IIncentivePayoutSchedule>();
        m_incentive_payout_schedules.Add(LeagueType.CUP, p.cupIncentivePayoutSchedule);
        m_incentive_payout_schedules.Add(LeagueType.XFINITY, p.xfinityIncentivePayoutSchedule);
        m_incentive_payout_schedules.Add(LeagueType.TRUCK, p.truckIncentivePayoutSchedule);

        fill_max_race_counts();
    }

    /// <summary>
    /// Ranks 5, 4 and 3 map to A, B and C; any other rank, including 0 or a negative one, falls
    /// back to class C.
    /// </summary>
    private IncentiveOfferClass convert_rank_to_offer_class(int rank)
    {
        switch (rank)
        {
            case 3: return IncentiveOfferClass.IOC_RANK_C;
            case 4: return IncentiveOfferClass.IOC_RANK_B;
            case 5: return IncentiveOfferClass.IOC_RANK_A;
            default: return IncentiveOfferClass.IOC_RANK_C;
        }
    }

    private System.Collections.Generic.List<IIncentiveOfferInfo> find_all_by_race_count_and_class(
        IIncentiveOfferList offer_list,
        int race_count,
        IncentiveOfferClass offer_class)
    {
        System.Collections.Generic.List<IIncentiveOfferInfo> ret = new System.Collections.Generic.List<IIncentiveOfferInfo>();
        for (int i = 0; i < offer_list.Count; ++i)
        {
            if (offer_list[i].raceCount == race_count && offer_list[i].offerClass == offer_class)
            {
                ret.Add(offer_list[i]);
            }
        }
        return ret;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so idx spans 0..Count-1. If no
    /// entry matches, Count is 0, Range returns 0, and maylist[0] throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private IIncentiveOfferInfo find_random_incentive_by_race_count_and_class(
        IIncentiveOfferList offer_list,
        int race_count,
        IncentiveOfferClass offer_class)
    {
        System.Collections.Generic.List<IIncentiveOfferInfo> maylist = find_all_by_race_count_and_class(
            offer_list, race_count, offer_class);
        int idx = UnityEngine.Random.Range(0, maylist.Count);
        return maylist[idx];
    }

    private void fill_max_race_counts()
    {
        m_max_race_counts_for_offers = new System.Collections.Generic.Dictionary<LeagueType, int>();
        LeagueType league = LeagueType.CUP;
        m_max_race_counts_for_offers.Add(league, this.find_max_race_count(league));
        league = LeagueType.XFINITY;
        m_max_race_counts_for_offers.Add(league, this.find_max_race_count(league));
        league = LeagueType.TRUCK;
        m_max_race_counts_for_offers.Add(league, this.find_max_race_count(league));
    }

    /// <summary>
    /// Starts at -1, which is the result for an empty list; otherwise it returns the largest
    /// raceCount in the list.
    /// </summary>
    private int find_max_race_count(LeagueType league)
    {
        int val = -1;
        for (int idx = 0; idx < m_incentive_offer_lists[league].Count; ++idx)
        {
            if (m_incentive_offer_lists[league][idx].raceCount > val)
            {
                val = m_incentive_offer_lists[league][idx].raceCount;
            }
        }
        return val;
    }

    /// <summary>
    /// A finished season counts as zero races left. Example: with 10 events and current index 4, 6
    /// races are left. If the league's longest offer covers 3 races, the result is 3, so the random
    /// offer is drawn among the 3-race entries.
    /// </summary>
    private int calc_races_left(DORNEMEX.GameState.ISeasonProgress season_progress)
    {
        ISeasonInfo info = season_progress.GetSeasonInfo();
        int event_count = info.seasonEventList.Count;

        int cur_idx;
        if (season_progress.IsSeasonFinished()) cur_idx = event_count;
        else cur_idx = season_progress.GetCurrentEventIdx();

        int races_left = event_count - cur_idx;
        return DORNEMEXMath.iMin(races_left, m_max_race_counts_for_offers[info.leagueType]);
    }

    /// <summary>
    /// The payout schedule is chosen by the info's own league, not the caller's. All three
    /// difficulties use the info's race count with the same class and standings position.
    /// </summary>
    private IncentiveOffer make_incentive_offer(IIncentiveOfferInfo offer_info, IncentiveOfferClass offer_class, int standings_position)
    {
        IncentiveOffer ret = new IncentiveOffer();
        int easy_payout = m_incentive_payout_schedules[offer_info.league].CalcPayout(offer_info.raceCount, offer_class, IncentiveDifficulty.ID_EASY, standings_position);
        int med_payout = m_incentive_payout_schedules[offer_info.league].CalcPayout(offer_info.raceCount, offer_class, IncentiveDifficulty.ID_MEDIUM, standings_position);
        int hard_payout = m_incentive_payout_schedules[offer_info.league].CalcPayout(offer_info.raceCount, offer_class, IncentiveDifficulty.ID_HARD, standings_position);
        ret.id = offer_info.id;
        ret.league = offer_info.league;
        ret.offerClass = offer_class;
        ret.easyIncentive = new Incentive(offer_info.easyIncentive, easy_payout);
        ret.mediumIncentive = new Incentive(offer_info.mediumIncentive, med_payout);
        ret.hardIncentive = new Incentive(offer_info.hardIncentive, hard_payout);
        return ret;
    }

    public int GetNextPayoutIncreasePos(int standings_position, LeagueType league)
    {
        return m_incentive_payout_schedules[league].GetNextPayoutIncreasePos(standings_position);
    }

    public int GetMaxRaceCountForOffer(LeagueType league)
    {
        return m_max_race_counts_for_offers[league];
    }

    /// <summary>
    /// Here the offer is looked up by id, and season progress plays no part, unlike in the random
    /// path.
    /// </summary>
    public IncentiveOffer MakeIncentiveOffer(IncentiveOfferCreationParams p)
    {
        IncentiveOfferClass offer_class = convert_rank_to_offer_class(p.leagueRank);
        IIncentiveOfferInfo info = m_incentive_offer_lists[p.league].GetById(p.incentiveOfferId);
        return make_incentive_offer(info, offer_class, p.standingsPosition);
    }

    public IncentiveOffer MakeRandomIncentiveOffer(RandomIncentiveOfferCreationParams p)
    {
        IncentiveOfferClass offer_class = convert_rank_to_offer_class(p.leagueRank);
        int races_left = calc_races_left(p.seasonProgress);

        IIncentiveOfferInfo info = find_random_incentive_by_race_count_and_class(
            m_incentive_offer_lists[p.league], races_left, offer_class);

        return make_incentive_offer(info, offer_class, p.standingsPosition);
    }

    /// <summary>
    /// The incentive id is matched against the easy, medium and hard entries in that order; with no
    /// match, incentive_info stays null and difficulty stays easy. The payout uses p.numberOfRaces
    /// rather than the info's raceCount.
    /// </summary>
    public Incentive MakeIncentive(IncentiveCreationParams p)
    {
        IIncentiveOfferInfo info = m_incentive_offer_lists[p.league].GetById(p.incentive_offer_id);
        IncentiveInfo incentive_info = null;
        IncentiveDifficulty difficulty = IncentiveDifficulty.ID_EASY;
        if (info.easyIncentive.id == p.incentive_id)
        {
            incentive_info = info.easyIncentive;
            difficulty = IncentiveDifficulty.ID_EASY;
        }
        else if (info.mediumIncentive.id == p.incentive_id)
        {
            incentive_info = info.mediumIncentive;
            difficulty = IncentiveDifficulty.ID_MEDIUM;
        }
        else if (info.hardIncentive.id == p.incentive_id)
        {
            incentive_info = info.hardIncentive;
            difficulty = IncentiveDifficulty.ID_HARD;
        }

        IncentiveOfferClass offer_class = convert_rank_to_offer_class(p.leagueRank);
        int payout = m_incentive_payout_schedules[p.league].CalcPayout(p.numberOfRaces, offer_class, difficulty, p.standingsPosition);
        return new Incentive(incentive_info, payout);
    }

    System.Collections.Generic.Dictionary<LeagueType, IIncentivePayoutSchedule> m_incentive_payout_schedules;
    System.Collections.Generic.Dictionary<LeagueType, IIncentiveOfferList> m_incentive_offer_lists;
    /// <summary>
    /// Filled once by fill_max_race_counts and read by GetMaxRaceCountForOffer and calc_races_left.
    /// </summary>
    System.Collections.Generic.Dictionary<LeagueType, int> m_max_race_counts_for_offers;
}
