/*
 * Holds one team list per league (cup, xfinity, truck), handed in through the constructor, and
 * answers lookups against them. Each public query first maps a league to its list through
 * get_team_list_by_league, then either looks a team up by id or filters the list. The rank queries
 * share one filter that keeps teams with the requested ranking, flagged useForHotSeat and not in
 * an exclusion list. Because of that, the count, the random pick and the plain list all see the
 * same candidates.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.GameState;

namespace DORNEMEX.Game
{
    public class TeamManager
    {
        /// <summary>
        /// Stores the three list references from the params as they are; the lists are not copied.
        /// </summary>
        public TeamManager(TeamManagerParams team_manager_params)
        {
            m_cup_teams = team_manager_params.cupTeams;
            m_xfinity_teams = team_manager_params.xfinityTeams;
            m_truck_teams = team_manager_params.truckTeams;
        }

        //////////////////////////////////////////////////////////////////////////
        // Helpers

        ITeamList m_cup_teams, m_xfinity_teams, m_truck_teams;

        ITeamList get_team_list_by_league(LeagueType league)
        {
            switch (league)
            {
                case LeagueType.CUP:
                    return m_cup_teams;
                case LeagueType.TRUCK:
                    return m_truck_teams;
                case LeagueType.XFINITY:
                    return m_xfinity_teams;
            }
            // Any LeagueType other than the three handled ones yields null.
            return null;
        }

        /// <summary>
        /// A team is kept only if all three tests pass: its ranking equals rank, its id is not in
        /// exclude_team_ids, and useForHotSeat is set. Results keep list order. exclude_team_ids is
        /// read for every team whose ranking matches, so it has to be a list, even if an empty one.
        /// </summary>
        List<ITeamInfo> find_teams_by_rank_excluding_teams(ITeamList team_list, int rank, List<TeamId> exclude_team_ids)
        {
            List<ITeamInfo> ret = new List<ITeamInfo>();
            for (int i = 0; i < team_list.Count; i++)
            {
                if (team_list[i].ranking == rank && exclude_team_ids.Contains(team_list[i].id) == false && team_list[i].useForHotSeat)
                {
                    ret.Add(team_list[i]);
                }
            }
            return ret;
        }

        ITeamInfo find_team_by_id_and_league(TeamId team_id, LeagueType league)
        {
            ITeamList team_list = get_team_list_by_league(league);
            return team_list.GetById(team_id);
        }

        public ITeamInfo FindTeamById(TeamId team_id)
        {
            // Leagues are searched in the order cup, xfinity, truck, so an id found in cup is
            // returned without looking further.
            ITeamInfo team = find_team_by_id_and_league(team_id, LeagueType.CUP);
            if (team == null)
            {
                team = find_team_by_id_and_league(team_id, LeagueType.XFINITY);
            }
            if (team == null)
            {
                team = find_team_by_id_and_league(team_id, LeagueType.TRUCK);
            }
            return team;
        }

        public ITeamInfo FindTeamByIdAndLeague(TeamId team_id, LeagueType league)
        {
            ITeamList team_list = get_team_list_by_league(league);
            return team_list.GetById(team_id);
        }

        public ITeamInfo FindRandomTeamByRankExcludingTeams(int rank, List<TeamId> exclude_team_ids, LeagueType league)
        {
            ITeamList team_list = get_team_list_by_league(league);
            List<ITeamInfo> candidates = find_teams_by_rank_excluding_teams(team_list, rank, exclude_team_ids);
            // The int overload of Random.Range excludes its upper bound, so with 3 candidates the
            // index is 0, 1 or 2. With no candidates, index 0 is out of range and the list access
            // throws, so CountTeamsByRankExcludingTeams lets a caller check first.
            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        /// <summary>
        /// Uses the same filter as FindRandomTeamByRankExcludingTeams, so a count above zero means
        /// a random pick with the same arguments has a candidate.
        /// </summary>
        public int CountTeamsByRankExcludingTeams(int rank, List<TeamId> exclude_team_ids, LeagueType league)
        {
            ITeamList team_list = get_team_list_by_league(league);
            List<ITeamInfo> candidates = find_teams_by_rank_excluding_teams(team_list, rank, exclude_team_ids);
            return candidates.Count;
        }

        public List<ITeamInfo> FindTeamsByRank(int rank, LeagueType league)
        {
            ITeamList team_list = get_team_list_by_league(league);
            // An empty exclusion list leaves only the ranking and useForHotSeat tests in effect.
            return find_teams_by_rank_excluding_teams(team_list, rank, new List<TeamId>());
        }

        public List<TeamDisplay> FindAvailableTeamsByPositionAndLeague(int position, LeagueType league)
        {
            ITeamList team_list = get_team_list_by_league(league);
            List<TeamDisplay> result = new List<TeamDisplay>();
            for (int i = 0; i < team_list.Count; i++)
            {
                // A team is offered for every position up to its unlockFinishPos. For example,
                // unlockFinishPos 5 makes it available at position 3 but not at 7. useForHotSeat
                // is not checked here.
                if (team_list[i].unlockFinishPos >= position)
                {
                    result.Add(new TeamDisplay(team_list[i]));
                }
            }
            return result;
        }

        public ITeamList GetAllTeamsByLeague(LeagueType league)
        {
            // Returns the stored list itself, so changes made through it are seen by every other
            // query.
            return get_team_list_by_league(league);
        }
    } // class TeamManager
} // namespace DORNEMEX.Game
