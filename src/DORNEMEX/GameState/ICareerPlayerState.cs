/*
 * Declares two views of the career player. ICareerPlayerState mostly reads state, per league
 * wherever a LeagueType is passed. ICareerPlayerStateController changes state and moves it through
 * the season. The controller's calls for preparing a season, readying a race and starting a new
 * season return IEnumerator for the caller to step through. Committing race results and starting
 * the post season return at once. Hot seat handling is split into scheduling, activating and
 * completing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.GameState
{
    public interface ICareerPlayerState
    {
        // Getters
        CarAppearanceId GetNextEventAppearance();
        Sprite GetPlayerPic();
        bool PlayerIsInLeague(LeagueType league);
        bool PlayerIsInHotSeatLeague();
        LeagueType GetHotSeatLeague();
        int GetPlayerRank(LeagueType league);
        bool IsFirstFullSeason(LeagueType league);
        int GetMoney();
        int GetFans();
        bool HasMomentum();
        bool JustGainedMomentum();
        List<TeamDisplay> GetJoinedTeams();
        TeamDisplay GetJoinedTeamByLeague(LeagueType league_type);
        TeamDisplay GetJoinedTeamByLeagueInRecentSeason(LeagueType league_type);
        CarAppearanceId GetPlayerTeamAppearance(LeagueType league_type);
        IncentiveDisplay GetCurrentIncentive(LeagueType league);
        /// <summary>
        /// The one member of this reader interface that changes state instead of reading it.
        /// </summary>
        void AcceptIncentiveContract(IncentiveId incentive_id, LeagueType league);
        HotSeatDisplay GetActiveHotSeat();
        float GetRecentPosUpRaceTimeDelta();
        float GetRecentPosDownRaceTimeDelta();
    }

    public interface ICareerPlayerStateController
    {
        /// <summary>
        /// Returns an IEnumerator for the caller to step through, the way Unity coroutines run.
        /// </summary>
        System.Collections.IEnumerator NotifyPrepareSeason();
        void NotifyCommitRaceResults(Game.RaceResultsHandler race_results, LeagueType league);
        System.Collections.IEnumerator NotifyReadyToRace();
        System.Collections.IEnumerator NotifyStartNewSeason();
        void NotifyStartPostSeason();

        List<TeamId> GetHotSeatExcludeTeams();
        void ResetHotSeatExcludeTeams();
        // Setters
        void SetLeagueRank(int rank, LeagueType league);
        int GetLeagueRank(LeagueType league);
        void SetHotSeatRank(int rank);
        int GetHotSeatRank();
        /// <summary>
        /// Takes the outcome, the event and the finishing position of a hot seat.
        /// </summary>
        void CompleteHotSeat(bool success, EventId event_id, int finish_pos);
        /// <summary>
        /// Covers a hot seat before it is active; the reader's GetActiveHotSeat returns the active
        /// one.
        /// </summary>
        void SetScheduledHotSeat(IHotSeat hot_seat);
        bool HasHotSeat();
        HotSeatDisplay GetScheduledHotSeat();
        void ActivateHotSeat();
        /// <summary>
        /// Takes a team's display record together with the car appearance for next season;
        /// GetNextSeasonCar returns a next season car per league.
        /// </summary>
        void JoinTeam(TeamDisplay team, CarAppearanceId next_season_car);
        void LeaveTeam(TeamId team_id);
        /// <summary>
        /// Money can be added or removed, but fans can only be added.
        /// </summary>
        void AddMoney(int money);
        void RemoveMoney(int money);
        void AddFans(int fans);
        /// <summary>
        /// Each league keeps its own incentive offer and incentive, and every call here acts on one
        /// league.
        /// </summary>
        void SetIncentiveOffer(IncentiveOffer incentive_offer, LeagueType league);
        IncentiveOffer GetIncentiveOffer(LeagueType league);
        Incentive GetIncentive(LeagueType league);
        void CompleteIncentive(LeagueType league);
        List<TeamId> GetUnlockedHotSeatTeamIds();

        bool IsIntroSeason();

        // Serialization stuffs
        bool LoadExtraData(CPS_ExtraDataParams p);

        // for debug save file editor
        CarAppearanceId GetNextSeasonCar(LeagueType league);
    }
}
