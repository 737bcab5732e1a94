/*
 * Declares the career progress contract. It covers reads of the current state, seasons, schedule,
 * offers and results per league, steps that advance the career, joining and leaving teams, rival
 * and incident queries, activation with a game data provider, and career totals both overall and
 * per league. The methods that advance state, simulate a race, activate, or skip to the post
 * season return IEnumerator for the caller to step through.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    public interface ICareerProgress
    {
        // Getters
        CareerProgressState GetCurrentState();
        bool IsCareerInProgress();
        ISeasonProgress GetSeasonProgressByLeague(LeagueType league_type);
        /// <summary>
        /// Three views of a league's season: its progress, a view model and a player view model.
        /// </summary>
        ISeasonProgressViewModel GetSeasonProgressViewModelByLeague(LeagueType league_type);
        ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModelByLeague(LeagueType league_type);
        IHistoricSeasons GetHistoricSeasonsByLeague(LeagueType league);
        float GetUpgradePercent();
        LeagueType GetLeagueTypeForNextEvent();
        LeagueType GetLeagueTypeForPreviousEvent();
        LeagueType GetLeagueTypeForHighestJoinedTeam();
        bool ArePlayoffsActiveForAnySeason();

        // State related functions
        IEnumerator NotifyEventComplete();
        IEnumerator NotifyReadyToRace();
        IEnumerator NotifyStartNewSeason();
        IEnumerator NotifyPreSeasonComplete();

        // Appearance and Schedule View related functions
        IEnumerator SimRace();
        bool IsPlayerInRace();
        /// <summary>
        /// Returns this namespace's DayOfWeek, MONDAY to SUNDAY, not System.DayOfWeek.
        /// </summary>
        DayOfWeek GetCurrentDay();
        int GetCurrentWeek();
        /// <summary>
        /// Overloaded: one form takes no argument, the other counts for one league.
        /// </summary>
        int GetCurrentSeasonCount();
        int GetCurrentSeasonCount(LeagueType series);
        List<CalendarDay> GetNextWeeksSchedule();
        SimResultDisplay GetSimResult();
        HotSeatOfferDisplay GetHotSeatResult();
        IncentiveResultDisplay GetIncentiveResult();
        OfferDisplay GetOffer();
        HotSeatOfferDisplay GetHotSeatOffer();
        IncentiveOfferDisplay GetIncentiveOffer();

        // Earnings
        bool JustMadeThePlayoffs();
        /// <summary>
        /// Takes a participant count, so one method can test brackets of any size.
        /// </summary>
        bool JustMadeBracketX(int participant_count);

        // Team Slots and Contracted Teams
        List<TeamSlot> GetTeamSlots();
        List<TeamDisplay> GetAvailableTeams(LeagueType league_type);
        List<TeamContract> GetAllTeamContracts(LeagueType league_type);
        TeamDisplay GetTeamById(TeamId team_id);
        TeamDisplay GetTeamByEventId(EventId event_id);
        /// <summary>
        /// Takes a TeamId, a persona to replace and the next season car, whereas the controller's
        /// JoinTeam takes a TeamDisplay.
        /// </summary>
        void JoinTeam(TeamId team_id, PersonaId persona_to_replace, CarAppearanceId next_season_car);
        void LeaveTeam(TeamId team_id);

        // Rivals / Ongoing Alliances
        List<RivalDisplay> GetCurrentRivals(LeagueType league_type);
        int GetRecentIncidentCount();
        /// <summary>
        /// ByAngerLevel and AtAngerLevel are separate counts for the same level and league; the
        /// InAnyLeague form drops the league.
        /// </summary>
        int GetRivalCountByAngerLevel(int anger_level, LeagueType league_type);
        int GetRivalCountAtAngerLevel(int anger_level, LeagueType league_type);
        int GetRivalCountByAngerLevelInAnyLeague(int anger_level);
        bool HadAnIncidentWith(PersonaId racer);
        /// <summary>
        /// Returns a single PersonaId rather than a list.
        /// </summary>
        PersonaId GetRandomRecentIncidentWith();

        // Player Stats
        ICareerPlayerState GetCareerPlayerState();

        // Activation
        IEnumerator Activate(IGameDataProvider game_data_provider);
        void Deactivate();
        bool IsActivated();
        IEnumerator SkipToPostSeason();

        // Stats
        int CalcTotalWins();
        int CalcTotalChampionshipWins();
        int CalcTotalTop5s();
        int CalcTotalTop10s();
        int CalcTotalRaces();

        int CalcTotalWinsInLeague(LeagueType league);
        int CalcTotalChampionshipWinsInLeague(LeagueType league);
        int CalcTotalTop5sInLeague(LeagueType league);
        int CalcTotalTop10sInLeague(LeagueType league);
        int CalcTotalRacesInLeague(LeagueType league);
    }
}
