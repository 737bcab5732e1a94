/*
 * Serves career progress, standings results, save/load and participant anger mostly with fixed
 * answers, backed by one real season progress bundle. Activate switches the league manager to the
 * cup league, then builds a SeasonProgress from the game data provider's cup regulation with the
 * career persona and appearance ids, wraps it in a bundle and connects its view models. Deactivate
 * disconnects and drops that bundle. The season-progress getters, their by-league variants and the
 * three standings-result calls all read the bundle field, so they only work between Activate and
 * Deactivate. Called outside that window, they dereference a null field and throw
 * NullReferenceException.
 */
using System.Collections.Generic;
using System.Collections;

namespace DORNEMEX.GameState
{
    public class FakeCareerProgress : ICareerProgress, IStandingsResultsHandler, IGameStateSaveable, IParticipantAngerCoordinator
    {
        /// <summary>
        /// One instance for the object's lifetime; GetCareerPlayerState hands out this same object
        /// on every call.
        /// </summary>
        private FakeCareerPlayerState career_player_state = new FakeCareerPlayerState();
        /// <summary>
        /// Null until Activate completes and again after Deactivate.
        /// </summary>
        private SeasonProgressBundle m_season_progress_bundle;
        /// <summary>
        /// Set only after the bundle is assigned, so IsActivated never reports true while the
        /// bundle is still null.
        /// </summary>
        private bool m_is_activated;

        public FakeCareerProgress()
        {
        }

        private TeamDisplay create_default_team()
        {
            TeamDisplay t = new TeamDisplay();
            t.incentiveRating = 0;
            t.league = LeagueType.TRUCK;
            t.payout = 1000;
            t.ranking = 2;
            t.teamName = "Team Name";

            return t;
        }

        /// <summary>
        /// The bundle's view models are connected before it is returned, and Deactivate's
        /// DisconnectViewModels is the matching release.
        /// </summary>
        private SeasonProgressBundle prepare_season_progress(
            LeagueType league_type,
            ISeasonInfo season_info)
        {
            CareerPersonaList cpl = new CareerPersonaList(league_type);
            SeasonProgress sp = new SeasonProgress(season_info, cpl, PersonaId.CAREER_PERSONA_ID, CarAppearanceId.CAREER_ID);
            SeasonProgressBundle spb = new SeasonProgressBundle(sp);
            spb.ConnectViewModels();
            return spb;
        }

        /// <summary>
        /// Throws NullReferenceException if called before Activate has run.
        /// </summary>
        public ISeasonProgress GetCurrentSeasonProgress()
        {
            return m_season_progress_bundle.GetSeasonProgress();
        }

        public ISeasonProgressViewModel GetCurrentSeasonProgressViewModel()
        {
            return m_season_progress_bundle.GetSeasonProgressViewModel();
        }

        public ISeasonProgressPlayerViewModel GetCurrentSeasonProgressPlayerViewModel()
        {
            return m_season_progress_bundle.GetSeasonProgressPlayerViewModel();
        }

        CareerProgressState ICareerProgress.GetCurrentState() { return CareerProgressState.READY_TO_RACE; }

        bool ICareerProgress.IsCareerInProgress() { return true; }

        /// <summary>
        /// league_type is ignored, so every league maps to the single cup bundle.
        /// </summary>
        ISeasonProgress ICareerProgress.GetSeasonProgressByLeague(
            LeagueType league_type
        ) {
            return m_season_progress_bundle.GetSeasonProgress();
        }

        ISeasonProgressViewModel ICareerProgress.GetSeasonProgressViewModelByLeague(
            LeagueType league_type
        ) {
            return m_season_progress_bundle.GetSeasonProgressViewModel();
        }

        ISeasonProgressPlayerViewModel ICareerProgress.GetSeasonProgressPlayerViewModelByLeague(
            LeagueType league_type
        ) {
            return m_season_progress_bundle.GetSeasonProgressPlayerViewModel();
        }

        IHistoricSeasons ICareerProgress.GetHistoricSeasonsByLeague(
            LeagueType league
        ) { return null; }

        /// <summary>
        /// All three league queries return CUP, matching the league Activate selects.
        /// </summary>
        LeagueType ICareerProgress.GetLeagueTypeForNextEvent() { return LeagueType.CUP; }
        LeagueType ICareerProgress.GetLeagueTypeForPreviousEvent() { return LeagueType.CUP; }
        LeagueType ICareerProgress.GetLeagueTypeForHighestJoinedTeam() { return LeagueType.CUP; }
        bool ICareerProgress.ArePlayoffsActiveForAnySeason() { return false; }
        /// <summary>
        /// These coroutines end immediately without yielding anything, so a caller waiting on them
        /// resumes at once.
        /// </summary>
        IEnumerator ICareerProgress.NotifyEventComplete() { yield break; }
        IEnumerator ICareerProgress.NotifyReadyToRace() { yield break; }
        IEnumerator ICareerProgress.NotifyStartNewSeason() { yield break; }
        IEnumerator ICareerProgress.NotifyPreSeasonComplete() { yield break; }
        IEnumerator ICareerProgress.SimRace() { yield break; }
        bool ICareerProgress.IsPlayerInRace() { return true; }
        bool ICareerProgress.JustMadeThePlayoffs() { return false; }
        bool ICareerProgress.JustMadeBracketX(int participant_count) { return false; }
        /// <summary>
        /// The calendar is fixed at Sunday of week 0, with zero seasons counted for any series.
        /// </summary>
        DayOfWeek ICareerProgress.GetCurrentDay() { return DayOfWeek.SUNDAY; }
        int ICareerProgress.GetCurrentWeek() { return 0; }
        int ICareerProgress.GetCurrentSeasonCount() { return 0; }

        int ICareerProgress.GetCurrentSeasonCount(
            LeagueType series
        ) { return 0; }

        List<CalendarDay> ICareerProgress.GetNextWeeksSchedule()
        {
            // Each day is a new CalendarDay with only dayOfWeek set. Reusing one object would add
            // the same entry seven times and leave every entry showing Sunday.
            List<CalendarDay> calendar = new List<CalendarDay>();

            CalendarDay cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.MONDAY;
            calendar.Add(cd);

            cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.TUESDAY;
            calendar.Add(cd);

            cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.WEDNESDAY;
            calendar.Add(cd);

            cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.THURSDAY;
            calendar.Add(cd);

            cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.FRIDAY;
            calendar.Add(cd);

            cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.SATURDAY;
            calendar.Add(cd);

            cd = new CalendarDay();
            cd.dayOfWeek = DayOfWeek.SUNDAY;
            calendar.Add(cd);

            return calendar;
        }

        float ICareerProgress.GetUpgradePercent() { return 1.0f; }
        SimResultDisplay ICareerProgress.GetSimResult() { return null; }
        HotSeatOfferDisplay ICareerProgress.GetHotSeatResult() { return null; }
        IncentiveResultDisplay ICareerProgress.GetIncentiveResult() { return null; }
        OfferDisplay ICareerProgress.GetOffer() { return null; }
        HotSeatOfferDisplay ICareerProgress.GetHotSeatOffer() { return null; }
        IncentiveOfferDisplay ICareerProgress.GetIncentiveOffer() { return null; }

        List<TeamSlot> ICareerProgress.GetTeamSlots()
        {
            // An empty list, so callers see no team slots.
            List<TeamSlot> teams = new List<TeamSlot>();
            return teams;
        }

        /// <summary>
        /// Three teams that differ only in name, all placed in the requested league with ranking 2
        /// and payout 1000.
        /// </summary>
        List<TeamDisplay> ICareerProgress.GetAvailableTeams(LeagueType league_type)
        {
            List<TeamDisplay> teams = new List<TeamDisplay>();
            TeamDisplay td = new TeamDisplay();
            td.incentiveRating = 0;
            td.league = league_type;
            td.payout = 1000;
            td.ranking = 2;
            td.teamName = "Team Name";
            teams.Add(td);

            td = new TeamDisplay();
            td.incentiveRating = 0;
            td.league = league_type;
            td.payout = 1000;
            td.ranking = 2;
            td.teamName = "Team Name 2";
            teams.Add(td);

            td = new TeamDisplay();
            td.incentiveRating = 0;
            td.league = league_type;
            td.payout = 1000;
            td.ranking = 2;
            td.teamName = "Team Name 3";
            teams.Add(td);
            return teams;
        }

        List<TeamContract> ICareerProgress.GetAllTeamContracts(LeagueType league_type) { return new List<TeamContract>(); }

        /// <summary>
        /// Any id returns a new default TeamDisplay whose fields hold their default values.
        /// </summary>
        TeamDisplay ICareerProgress.GetTeamById(TeamId team_id)
        {
            return new TeamDisplay();
        }

        TeamDisplay ICareerProgress.GetTeamByEventId(EventId event_id)
        {
            return new TeamDisplay();
        }

        /// <summary>
        /// Joining or leaving changes nothing, so team queries return the same results afterwards.
        /// </summary>
        void ICareerProgress.JoinTeam(TeamId team_id, PersonaId persona_to_replace, CarAppearanceId next_season_car) { }
        void ICareerProgress.LeaveTeam(TeamId team_id) { }

        List<RivalDisplay> ICareerProgress.GetCurrentRivals(LeagueType league_type)
        {
            return new List<RivalDisplay>();
        }

        /// <summary>
        /// Incident and rival queries report zero counts and no incidents, whatever the anger level
        /// or league.
        /// </summary>
        int ICareerProgress.GetRecentIncidentCount() { return 0; }
        int ICareerProgress.GetRivalCountByAngerLevel(int anger_level, LeagueType league_type) { return 0; }
        int ICareerProgress.GetRivalCountAtAngerLevel(int anger_level, LeagueType league_type) { return 0; }
        int ICareerProgress.GetRivalCountByAngerLevelInAnyLeague(int anger_level) { return 0; }
        
        bool ICareerProgress.HadAnIncidentWith(PersonaId racer) { return false; }
        PersonaId ICareerProgress.GetRandomRecentIncidentWith() { return null; }

        ICareerPlayerState ICareerProgress.GetCareerPlayerState()
        {
            return career_player_state;
        }

        /// <summary>
        /// All career statistics are zero, overall and per league.
        /// </summary>
        int ICareerProgress.CalcTotalWins() { return 0; }
        int ICareerProgress.CalcTotalChampionshipWins() { return 0; }
        int ICareerProgress.CalcTotalTop5s() { return 0; }
        int ICareerProgress.CalcTotalTop10s() { return 0; }
        int ICareerProgress.CalcTotalRaces() { return 0; }
        int ICareerProgress.CalcTotalWinsInLeague(LeagueType league) { return 0; }
        int ICareerProgress.CalcTotalChampionshipWinsInLeague(LeagueType league) { return 0; }
        int ICareerProgress.CalcTotalTop5sInLeague(LeagueType league) { return 0; }
        int ICareerProgress.CalcTotalTop10sInLeague(LeagueType league) { return 0; }
        int ICareerProgress.CalcTotalRacesInLeague(LeagueType league) { return 0; }
        /// <summary>
        /// No participant starts a race angry, and reported incidents are discarded.
        /// </summary>
        bool IParticipantAngerCoordinator.IsParticipantStartingThisRaceMad(ParticipantId p) { return false; }
        void IParticipantAngerCoordinator.NotifyIncidentOccurred(ParticipantId p) { }

        /// <summary>
        /// Race results are passed straight to the season progress, which is used directly as the
        /// results handler; this needs an active bundle.
        /// </summary>
        void IStandingsResultsHandler.SubmitRaceResults(ISPParticipantRaceResults[] race)
        {
            IStandingsResultsHandler srh = m_season_progress_bundle.GetSeasonProgress();
            srh.SubmitRaceResults(race);
        }

        void IStandingsResultsHandler.RemoveLastSubmittedRaceResults(IEventInfo e)
        {
            IStandingsResultsHandler srh = m_season_progress_bundle.GetSeasonProgress();
            srh.RemoveLastSubmittedRaceResults(e);
        }

        void IStandingsResultsHandler.CommitRaceResults(Game.RaceResultsHandler race_results_handler)
        {
            IStandingsResultsHandler srh = m_season_progress_bundle.GetSeasonProgress();
            srh.CommitRaceResults(race_results_handler);
        }

        /// <summary>
        /// The league manager's coroutine is yielded first so the league switch finishes before the
        /// season progress is built for it. If the coroutine is stopped before completing, the
        /// bundle stays null and the object stays inactive.
        /// </summary>
        IEnumerator ICareerProgress.Activate(IGameDataProvider game_data_provider) 
        {
            yield return Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.CUP);
            m_season_progress_bundle = prepare_season_progress(
                LeagueType.CUP,
                game_data_provider.careerSeasonDefinition.cupRegulation
            );
            m_is_activated = true;
        }

        /// <summary>
        /// Calling this twice, or without a prior Activate, throws on the null bundle.
        /// </summary>
        void ICareerProgress.Deactivate() {
            m_season_progress_bundle.DisconnectViewModels();
            m_season_progress_bundle = null;
            m_is_activated = false;
        }

        bool ICareerProgress.IsActivated() { return m_is_activated; }

        IEnumerator ICareerProgress.SkipToPostSeason() { yield break; }

        /// <summary>
        /// Nothing is saved, and NotifyLoad accepts any data, including null, by returning true
        /// without reading it.
        /// </summary>
        public object GetSaveData()
        {
            return null;
        }

        public bool NotifyLoad(object data)
        {
            return true;
        }
    }
}
