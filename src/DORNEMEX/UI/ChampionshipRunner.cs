/*
 * Runs championship mode as a coroutine state machine. It starts at the championship slot list and
 * loops, one screen or race per pass, until EXIT, then clears the current championship. From the
 * slot list the player either continues a saved season, which goes to its home page, or creates
 * one by picking a season and a driver, which begins the championship in the chosen slot. The home
 * page leads to races, standings, the schedule, past results, the playoff grid or a challenge, and
 * most of these return to it. Fields keep the chosen slot, season id, viewed event and scenario
 * across passes, while private coroutines set the league, championship and car appearance in a
 * fixed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility;
using MemCard = DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI {
    public class ChampionshipRunner : AModeRunner {
        /// <summary>
        /// Each case sets the next state. A screen result that no case handles leaves the state
        /// unchanged, so that screen shows again.
        /// </summary>
        private enum STATE {
            HOME,
            RACE,
            CHAMPIONSHIP_PROGRESSION,
            DRIVER_SELECT,
            SEASON_DRIVER_POPUP,
            CHAMPIONSHIP_SELECT,
            VIEW_TRACKS,
            VIEW_STANDINGS_POINTS,
            VIEW_STANDINGS_CHASE_NEEDS,
            CHAMPIONSHIP_SCHEDULE,
            PAST_RACE_RESULTS,
            CHASE_STANDINGS,
            SEASON_SELECT,
            CHALLENGE,
            EXIT
        }
        private STATE m_state = STATE.CHAMPIONSHIP_SELECT;
        /// <summary>
        /// Results of the last race, kept for the progression screen. Cleared when the home page
        /// closes, or at once when the race did not advance the season.
        /// </summary>
        private Game.RaceResultsHandler m_race_return = null;
        private SeasonId m_selected_season_id;
        /// <summary>
        /// Save slot chosen on the selection screen; -1 until one is chosen. It is used by the
        /// begin, activate, set-current and delete calls on the championship.
        /// </summary>
        private int m_selected_season_slot_idx = -1;
        /// <summary>
        /// Event index viewed from the schedule; -1 means none. It is passed to the schedule screen
        /// and reset to -1 when the schedule exits.
        /// </summary>
        private int m_view_race_results_idx = -1;
        /// <summary>
        /// Scenario index picked on the home page, passed to ChallengeRunner so that mode starts
        /// directly in its race.
        /// </summary>
        private int m_scenario_idx = -1;
        public ChampionshipRunner() {
        }
        public override IEnumerator Run() {
            GameState.GSProxy.SetCurrentGameMode(GameState.GSProxy.GameMode.CHAMPIONSHIP);
            // The championship is notified before the first screen. After the loop the current
            // championship is cleared, so every path out of this mode ends with none set.
            GameState.GSProxy.gameState.GetChampionship().NotifyEnteringChampionshipMode();
            m_state = STATE.CHAMPIONSHIP_SELECT;
            while (m_state != STATE.EXIT) {
                switch (m_state) {
                    case STATE.CHAMPIONSHIP_SELECT: {
                        Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionHandler selectionHandler = new Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(selectionHandler);
                        Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionReturn retval = selectionHandler.GetReturnValue();
                        switch (retval.nextScreen) {
                            case Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CONTINUE:
                                m_state = STATE.HOME;
                                m_selected_season_slot_idx = retval.selection;
                                m_selected_season_id = retval.selectedSeasonId;
                                // Continuing sets the league, activates the slot if it needs it
                                // and makes the slot current, all before the home page opens.
                                yield return continue_season();
                                break;
                            // Creating keeps the slot and season id but goes to season selection;
                            // nothing is begun until a driver is confirmed.
                            case Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CREATE:
                                m_state = STATE.SEASON_SELECT;
                                m_selected_season_slot_idx = retval.selection;
                                m_selected_season_id = retval.selectedSeasonId;
                                break;
                            case Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.VIEW_TRACK:
                                m_state = STATE.VIEW_TRACKS;
                                m_selected_season_slot_idx = retval.selection;
                                m_selected_season_id = retval.selectedSeasonId;
                                break;
                            case Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.EXIT:
                                m_state = STATE.EXIT;
                                break;
                        }
                        break;
                    }
                    case STATE.VIEW_TRACKS: {
                        // Shows the schedule for m_selected_season_id and returns to season
                        // selection whatever the screen returns.
                        Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonScheduleHandler_v01 schedule_handler
                            = new Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonScheduleHandler_v01(m_selected_season_id);
                        yield return MachUI.MachUIWindowManager.DoScreen(schedule_handler);
                        m_state = STATE.SEASON_SELECT;
                        break;
                    }
                    case STATE.DRIVER_SELECT: {
                            yield return DLCManager.UpdateDLC();
                            // The driver screen is built with 0. A FORWARD result begins the
                            // season with the first selected driver; any other result goes back to
                            // the slot list.
                            Screens.Common_MachDriverSelection.Common_MachDriverSelectionHandler handler = new Screens.Common_MachDriverSelection.Common_MachDriverSelectionHandler(0);
                            yield return MachUI.MachUIWindowManager.DoScreen(handler);
                            if (handler.GetReturnValue().selection == Screens.Common_MachDriverSelection.Common_MachDriverSelectionReturn.ReturnValue.FORWARD) {
                                yield return start_season();
                                m_state = STATE.HOME;
                            } else {
                                m_state = STATE.CHAMPIONSHIP_SELECT;
                            }
                        }
                        break;
                    case STATE.HOME: {
                        GameState.ISeasonProgress sp = GameState.GSProxy.gameState.GetSeasonProgress();
                        // Progress is saved and awaited every time, before the home page is shown.
                        yield return MemCard.MemCardSystem.Save();
                        Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeHandler homeHandler = new Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(homeHandler);
                        Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn retval = homeHandler.GetReturnValue();
                        // Race results and the back-from-race flag are reset once the home page
                        // closes, so they apply only to the first visit after a race.
                        m_race_return = null;                        
                        GameState.GSProxy.SeasonSetSeasonHomePageBackFromRace(false);
                        switch (retval.selection) {
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.NONE:
                                m_state = STATE.EXIT;
                                break;
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.RACE:
                                m_state = STATE.RACE;
                                break;
                            // Ending the season deletes its slot and saves before the slot list
                            // shows again.
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.END_SEASON:
                                m_state = STATE.CHAMPIONSHIP_SELECT;
                                GameState.GSProxy.gameState.GetChampionship().DeleteChampionship(m_selected_season_slot_idx);
                                yield return MemCard.MemCardSystem.Save();
                                break;
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.STANDINGS:
                                m_state = STATE.VIEW_STANDINGS_POINTS;
                                break;
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.SCHEDULE:
                                m_state = STATE.CHAMPIONSHIP_SCHEDULE;
                                break;
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.CHASE:
                                m_state = STATE.CHASE_STANDINGS;
                                break;
                            // The scenario index is stored for the CHALLENGE state, which runs it
                            // as a nested challenge mode.
                            case Screens.Championship_MachSeasonHome.Championship_MachSeasonHomeReturn.ReturnValue.CHALLENGE:
                                m_state = STATE.CHALLENGE;
                                m_scenario_idx = retval.scenarioIdx;
                                break;
                        }
                        break;
                    }
                    case STATE.VIEW_STANDINGS_POINTS: {
                            Screens.Common_SeasonStandings_Points.Common_SeasonStandings_PointsHandler standingsPointsHandler = new Screens.Common_SeasonStandings_Points.Common_SeasonStandings_PointsHandler();
                            yield return MachUI.MachUIWindowManager.DoScreen(standingsPointsHandler);
                            // The points and chase standings screens switch to each other; any
                            // other result returns to the home page.
                            if (standingsPointsHandler.GetReturnValue().next_state == Screens.Common_SeasonStandings_Points.Common_SeasonStandings_PointsReturn.STATE.CHASE) {
                                m_state = STATE.VIEW_STANDINGS_CHASE_NEEDS;
                            } else {
                                m_state = STATE.HOME;
                            }
                        }
                        break;
                    case STATE.VIEW_STANDINGS_CHASE_NEEDS: {
                            Screens.Common_SeasonStandings_Chase.Common_SeasonStandings_ChaseHandler standingsChaseHandler = new Screens.Common_SeasonStandings_Chase.Common_SeasonStandings_ChaseHandler();
                            yield return MachUI.MachUIWindowManager.DoScreen(standingsChaseHandler);
                            if (standingsChaseHandler.GetReturnValue().next_state == Screens.Common_SeasonStandings_Chase.Common_SeasonStandings_ChaseReturn.STATE.POINTS) {
                                m_state = STATE.VIEW_STANDINGS_POINTS;
                            } else {
                                m_state = STATE.HOME;
                            }
                        }
                        break;
                    case STATE.CHAMPIONSHIP_SCHEDULE: {
                            // The schedule gets the last viewed event index, or -1. EXIT clears it
                            // and goes home, ACCEPT stores the picked event and shows its results,
                            // and any other result shows the schedule again.
                            Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonScheduleHandler_v01 handler = new Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonScheduleHandler_v01(m_view_race_results_idx);
                            yield return MachUI.MachUIWindowManager.DoScreen(handler);
                            switch (handler.GetReturnValue().selection) {
                                case Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonScheduleReturn.ReturnValue.EXIT:
                                    m_view_race_results_idx = -1;
                                    m_state = STATE.HOME;
                                    break;
                                case Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonScheduleReturn.ReturnValue.ACCEPT:
                                    m_view_race_results_idx = handler.GetReturnValue().event_index;
                                    m_state = STATE.PAST_RACE_RESULTS;
                                    break;
                            }
                        }
                        break;
                    case STATE.PAST_RACE_RESULTS: {
                        Screens.Common_MachRaceResults.Common_MachRaceResultsHandler results_handler = new Screens.Common_MachRaceResults.Common_MachRaceResultsHandler(m_view_race_results_idx);
                        yield return MachUI.MachUIWindowManager.DoScreen(results_handler);
                        // The results screen always returns to the schedule, which is given the
                        // same index again.
                        m_state = STATE.CHAMPIONSHIP_SCHEDULE;
                        break;
                    }
                    case STATE.CHASE_STANDINGS: {
                        Screens.Common_PlayoffGrid.Common_PlayoffGridHandler playoff_handler = new Screens.Common_PlayoffGrid.Common_PlayoffGridHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(playoff_handler);
                        m_state = STATE.HOME;
                        break;
                    }
                    case STATE.SEASON_SELECT: {
                        // Season selection starts from m_selected_season_id. Picking a season sets
                        // the league at once, before the driver screen shows.
                        Screens.Championship_SeasonSelection.Championship_SeasonSelectionHandler startANewSeasonHandler = new Screens.Championship_SeasonSelection.Championship_SeasonSelectionHandler(m_selected_season_id);
                        yield return MachUI.MachUIWindowManager.DoScreen(startANewSeasonHandler);
                        Screens.Championship_SeasonSelection.Championship_SeasonSelectionReturn retval = startANewSeasonHandler.GetReturnValue();
                        switch (retval.selection) {
                            case Screens.Championship_SeasonSelection.Championship_SeasonSelectionReturn.ReturnValue.BACK:
                                m_state = STATE.CHAMPIONSHIP_SELECT;
                                break;
                            case Screens.Championship_SeasonSelection.Championship_SeasonSelectionReturn.ReturnValue.SEASON_SELECTED:
                                m_selected_season_id = retval.season_selection;
                                m_state = STATE.DRIVER_SELECT;
                                yield return set_league();
                                break;
                            case Screens.Championship_SeasonSelection.Championship_SeasonSelectionReturn.ReturnValue.VIEW_TRACKS:
                                m_state = STATE.VIEW_TRACKS;
                                m_selected_season_id = retval.season_selection;
                                break;
                        }
                        break;
                    }
                    case STATE.SEASON_DRIVER_POPUP: {
                            Screens.Common_MachBasicScreen.Championship_MachSeasonDriverHandler seasonDriverHandler = new Screens.Common_MachBasicScreen.Championship_MachSeasonDriverHandler(m_selected_season_id);
                            yield return MachUI.MachUIWindowManager.DoScreen(seasonDriverHandler);
                            // Accepting sets the next state to HOME and then begins the season;
                            // declining goes to driver selection.
                            if (seasonDriverHandler.GetReturnValue().accept) {
                                m_state = STATE.HOME;
                                yield return start_season();
                            } else {
                                m_state = STATE.DRIVER_SELECT;
                            }
                        }
                        break;
                    case STATE.RACE: {
                        GameState.ISeasonProgress seasonProgress = GameState.GSProxy.gameState.GetSeasonProgress();
                        // The event index from before the race is kept so the code can tell
                        // whether racing moved the season on. The event raced is read from the
                        // season progress's current event index.
                        int tempSeasonIndex = Utility.SeasonProgressUtil.GetValidCurrentEventIndex();
                        SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
                        IEventInfo nextEvent = seasonProgress.GetSeasonInfo().seasonEventList[seasonProgress.GetCurrentEventIdx()].eventInfo;
                        yield return UIRaceEntryPoint.DoRace(race_handler, nextEvent);
                        m_race_return = race_handler.results;
                        int current_evt_idx = Utility.SeasonProgressUtil.GetValidCurrentEventIndex();
                        // Results are committed only if the index moved, for example from 3 to 4,
                        // or if it stayed the same and the season is finished. If it stays at 3
                        // and the season goes on, the standings are left unchanged.
                        if (tempSeasonIndex != current_evt_idx || (tempSeasonIndex == current_evt_idx && GameState.GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())) {
                            GameState.IStandingsResultsHandler seasonStandings = GameState.GSProxy.gameState.GetStandingsResultsHandler();
                            seasonStandings.CommitRaceResults(m_race_return);
                        }
                        bool previous_event_is_current_event = tempSeasonIndex == Utility.SeasonProgressUtil.GetValidCurrentEventIndex();
                        // Videos and the progression screen need the index to have moved, or the
                        // raced event to be the last in the list with the season finished. For
                        // example, with 36 events, racing index 35 and finishing the season
                        // qualifies.
                        bool previous_event_was_last_event = tempSeasonIndex == (seasonProgress.GetSeasonInfo().seasonEventList.Count - 1);
                        if ((!previous_event_is_current_event) || ((previous_event_was_last_event) && (seasonProgress.IsSeasonFinished()))) {
                            yield return show_post_event_videos();
                        }
                        // These updates run after every race, whether or not it advanced the
                        // season. The awards check calls into m_race_return, so it must be
                        // non-null here.
                        GameState.GSProxy.gameState.GetChampionship().UpdateHeader();
                        GameState.GSProxy.UpdateRaceCompleteData(m_race_return);
                        GameState.GSProxy.ClearCacheWinsAtCurrentTrack();
                        AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());
                        UIWorld.UIW_UIWorld.ProfileReturningFromRacing();
                        // A race that advanced the season marks the home page as back from race
                        // and shows the progression screen first. Otherwise the results are
                        // dropped and the home page shows directly.
                        if ((!previous_event_is_current_event) || ((previous_event_was_last_event) && (seasonProgress.IsSeasonFinished()))) {
                            GameState.GSProxy.SeasonSetSeasonHomePageBackFromRace(true);
                            m_state = STATE.CHAMPIONSHIP_PROGRESSION;
                        } else {
                            m_race_return = null;
                            m_state = STATE.HOME;
                        }
                        break;
                    }
                    case STATE.CHAMPIONSHIP_PROGRESSION: {
                            yield return MachUI.MachUIWindowManager.DoScreen(new Screens.Championship_SeasonScheduleUpdate.Championship_SeasonScheduleUpdateHandler());
                            m_state = STATE.HOME;
                            break;
                        }
                    case STATE.CHALLENGE:{
                            ChallengeRunner challengeRunner = new ChallengeRunner(m_scenario_idx);
                            // ChallengeRunner switches the game mode to CHALLENGES, so
                            // CHAMPIONSHIP is restored afterwards. Championship mode then ends
                            // instead of returning to the home page.
                            yield return DoRunner(challengeRunner);
                            GameState.GSProxy.SetCurrentGameMode(GameState.GSProxy.GameMode.CHAMPIONSHIP);
                            m_state = STATE.EXIT;
                            break;
                        }
                }
            }
            GameState.GSProxy.gameState.GetChampionship().ClearCurrentChampionship();
            yield return null;
        }
        #region Private Implementation
        /// <summary>
        /// Begins the championship in the chosen slot, with the season id and the persona and
        /// appearance of the first selected driver, then makes it current.
        /// m_selected_season_slot_idx and m_selected_season_id must already be set.
        /// </summary>
        private IEnumerator start_season() {
            GameState.ISelectedDriverInfo di = GameState.GSProxy.gameState.GetSelectedDrivers()[0];
            yield return GameState.GSProxy.gameState.GetChampionship().BeginChampionship( m_selected_season_slot_idx, m_selected_season_id, di.base_persona_id, di.appearance_id);
            yield return set_season();
        }
        private IEnumerator continue_season() {
            // The league is set first, and a slot that needs activation is activated and awaited
            // before set_season makes it current.
            yield return set_league();
            IChampionship cs = GameState.GSProxy.gameState.GetChampionship();
            if(cs.ChampionshipNeedsActivation(m_selected_season_slot_idx)){
                Utility.Coroutines.DORNEMEXCoroutine<bool> crt = Utility.Coroutines.DORNEMEXCoroutine<bool>.Start("ActivateChampionship", cs.ActivateChampionship(m_selected_season_slot_idx));
                yield return crt.theCoroutine;
            }
            yield return set_season();
        }
        private IEnumerator set_league() {
            // Called both before a season is begun and when a saved one is continued. The league
            // type comes from the season info for m_selected_season_id.
            ISeasonInfo season_info = Utility.SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_id);
            yield return UIUtility.UI_SetCurrentLeague(season_info.leagueType);
        }
        private IEnumerator set_season() {
            // The slot is made current before set_persona, which reads the player's car appearance
            // from season progress.
            yield return GameState.GSProxy.gameState.GetChampionship().SetCurrentChampionship(m_selected_season_slot_idx);
            yield return set_persona();
        }
        private IEnumerator set_persona() {
            yield return UICar.SetCarAppearance(GameState.GSProxy.
                gameState.GetSeasonProgress().GetPlayerCarAppearanceId());
        }
        private void create_fake_race_return() {
            // Builds race results for the previous event, using event 0 when the previous index is
            // negative, such as -1. It also adds 1000 speed points and pops the pre-race fader.
            int previous_idx = Utility.SeasonProgressUtil.GetValidPreviousEventIndex();
            IEventInfo next_event = GameState.GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().seasonEventList[previous_idx < 0 ? 0 : previous_idx].eventInfo;
            TrackId track_id = next_event.track.id;
            LeagueType league_type = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            GameState.TrackRecord track_record = GameState.GSProxy.playerState.GetTrackRecord(league_type, track_id, 0);
            m_race_return = new Game.RaceResultsHandler(track_id, next_event.id, track_record);
            GameState.GSProxy.playerState.SetPlayerSpeedPoints(GameState.GSProxy.playerState.GetPlayerSpeedPoints() + 1000);
            Elements.MUI_ScreenFader fader = UI.Attach.UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<Elements.MUI_ScreenFader>();
            fader.PopFader("PreRace_Fade");
        }
        private IEnumerator show_post_event_videos() {
            // Plays at most one skippable movie: the one for the first check that matches.
            // Championship wins are checked first, then the championship race, then the playoffs,
            // then rounds of 12, 8 and 6. If nothing matches, no movie plays.
            GameState.ISeasonProgressPlayerViewModel player_vm = GameState.GSProxy.gameState.GetSeasonProgressPlayerViewModel();
            if(player_vm.JustWonCupChampionship()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_MonsterChampionCongrats", MoviePlaybackFlags.ALLOW_SKIP);
            } else if(player_vm.JustWonXfinityChampionship()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_NXSChampionCongrats", MoviePlaybackFlags.ALLOW_SKIP);
            } else if(player_vm.JustWonTruckChampionship()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_TruckChampionCongrats", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (player_vm.JustMadeChampionshipRace()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToChampionship", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (player_vm.JustMadePlayoffs()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_MadePlayoffs", MoviePlaybackFlags.ALLOW_SKIP);
            }else if (player_vm.JustMadeBracketX(12)) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToRoundOf12", MoviePlaybackFlags.ALLOW_SKIP);
            }else if (player_vm.JustMadeBracketX(8)) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToRoundOf8", MoviePlaybackFlags.ALLOW_SKIP);
            }else if (player_vm.JustMadeBracketX(6)) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToRoundOf6", MoviePlaybackFlags.ALLOW_SKIP);
            }
        }
        #endregion
        #region Screen Handlers
        /// <summary>
        /// Sets the state before the screen starts, so the next loop pass runs nextState whatever
        /// the screen returns.
        /// </summary>
        private Coroutine HandleScreen(Screens.IScreenHandler handler, STATE nextState) {
            m_state = nextState;
            return DoScreen(handler);
        }
        #endregion
    }
}
