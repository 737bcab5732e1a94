/*
 * Drives career mode as a coroutine state machine: Run loops until the state becomes EXIT, and
 * each pass shows one screen through the window manager, waits for it to close, and picks the next
 * state from the screen's return value. Career progress is always read fresh from the global game
 * state, so an action on one screen is visible to the next. A race is tied to the season by
 * comparing the event index before and after it, which decides whether results are committed,
 * videos play and the home page is flagged. On leaving, the career is deactivated if active and
 * unused assets are unloaded.
 */
using UnityEngine;
using DORNEMEX.UI.Screens.Common_MachBasicScreen;
using DORNEMEX.UI.Screens.Career_Event;
using DORNEMEX.UI.Screens.Career_Home;
using DORNEMEX.UI.Screens.Career_Relationships;
using DORNEMEX.UI.Screens.Career_Stats;
using DORNEMEX.UI.Screens.Career_TeamInterest;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_MachLeagueSelection;
using DORNEMEX.UI.Screens.Common_MachRaceResults;
using DORNEMEX.UI.Screens.Common_MachSeasonSchedule_v01;
using DORNEMEX.UI.Screens.Common_PlayoffGrid;
using DORNEMEX.UI.Screens.Career_ContractSelection;
using DORNEMEX.UI.Screens.Career_ContractConfirmation;
using DORNEMEX.UI.Screens.Career_ContinueMenu;
using DORNEMEX.UI.Screens.Common_SeasonStandings_Points;
using DORNEMEX.UI.Screens.Common_SeasonStandings_Chase;
using System.Collections.Generic;
using System.Collections;
using DORNEMEX.Game;
using DORNEMEX.Utility;
using MemCard = DORNEMEX.Utility.MemCard;
using DORNEMEX.GameState;
using static DORNEMEXSpotter;


namespace DORNEMEX.UI {
    /// <summary>
    /// Each state maps to one screen or action, and most screens return to HOME when closed. The
    /// coroutine is meant to be yielded by a caller until it finishes.
    /// </summary>
    public class CareerRunner : AModeRunner {
		/// <summary>
		/// Results of the most recent race, used by update_rewards right after the race. It is
		/// cleared when the events screen is shown and when a race did not move the season forward.
		/// </summary>
		RaceResultsHandler m_race_return;
		/// <summary>
		/// SEASON_PROGRESSION and TROPHY show no screen and go straight to HOME.
		/// </summary>
		enum STATE { HOME, START, EVENTS, RACE, CONTRACT_SELECTION, CONTRACT_SELECTION_LEAGUE, VIEW_STANDINGS_POINTS, VIEW_STANDINGS_CHASE_NEEDS, SEASON_PROGRESSION, SEASON_SCHEDULE, VIEW_RACE_RESULTS, RIVALS, STATS, TROPHY, TEAMS_LEAGUE_SELECTION, TEAMS, PLAYOFF_GRID,  EXIT }
        STATE m_state = STATE.START;
        /// <summary>
        /// An index of -1 means no event is picked for the results view, and it is reset to -1
        /// after that view closes.
        /// </summary>
        int m_view_results_event_idx = -1;

        /// <summary>
        /// Sets the game mode to career before anything reads career or season state, then runs the
        /// loop. The league kept in selected_league starts at MAX, meaning not yet chosen, and
        /// lasts across passes so the standings views keep the same league.
        /// </summary>
        public override IEnumerator Run() {
            GSProxy.SetCurrentGameMode( GSProxy.GameMode.CAREER );
            m_state = STATE.START;
            LeagueType selected_league = LeagueType.MAX;
            while (m_state != STATE.EXIT) {
                switch (m_state) {
                    case STATE.START:
                        // With a career already saved, the continue menu decides between entering
                        // the hub and leaving. A false next_state exits without activating the
                        // career.
                        if (get_career_progress().IsCareerInProgress()) {
                            Career_ContinueMenuHandler continueCareerHandler = new Career_ContinueMenuHandler( HandlerAction.HA_PRESENT);
                            yield return MachUI.MachUIWindowManager.DoScreen(continueCareerHandler);
                            if (continueCareerHandler.GetReturnValue().next_state) {
                                m_state = STATE.HOME;

                                // This is read after the continue menu and before
                                // prepare_for_career, so it reflects whether a career is in
                                // progress at that moment, and a save is written only when none
                                // was.
                                bool should_save = !get_career_progress().IsCareerInProgress();
                                yield return prepare_for_career();

                                if (should_save) {
                                    yield return MemCard.MemCardSystem.Save();
                                }
                            } else {
                                m_state = STATE.EXIT;
                            }
                        } else {
                            // A new career plays the intro, activates, and is saved at once, so a
                            // save exists before the player reaches the hub.
                            m_state = STATE.HOME;
                            yield return prepare_for_career();
                            yield return MemCard.MemCardSystem.Save();
                        }
                        break;
                    case STATE.HOME:
                        Career_HomeHandler homehandler = new Career_HomeHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(homehandler);

                        // A null return is treated the same as NONE and ends the mode.
                        if (homehandler.GetReturnValue() == null) {
                            m_state = STATE.EXIT;
                            break;
                        }

                        switch (homehandler.GetReturnValue().selection)
                        {
                            case Career_HomeReturn.ReturnValue.NONE:
                                m_state = STATE.EXIT;
                                break;
                            case Career_HomeReturn.ReturnValue.EVENTS:
                                m_state = STATE.EVENTS;
                                break;
                            // The new season is announced and saved before the hub is shown again,
                            // so the refreshed home screen reads the new season's state.
                            case Career_HomeReturn.ReturnValue.END_SEASON:
                                yield return get_career_progress().NotifyStartNewSeason();
                                yield return MemCard.MemCardSystem.Save();
                                m_state = STATE.HOME;
                                break;
                            case Career_HomeReturn.ReturnValue.CHASE:
                                m_state = STATE.PLAYOFF_GRID;
                                break;
                            case Career_HomeReturn.ReturnValue.STANDINGS:
                                m_state = STATE.VIEW_STANDINGS_POINTS;
                                break;
                            case Career_HomeReturn.ReturnValue.SCHEDULE:
                                m_state = STATE.SEASON_SCHEDULE;
                                break;
                            case Career_HomeReturn.ReturnValue.RIVALS:
                                m_state = STATE.RIVALS;
                                break;
                            case Career_HomeReturn.ReturnValue.TEAMS:
                                m_state = STATE.TEAMS_LEAGUE_SELECTION;
                                break;
                            case Career_HomeReturn.ReturnValue.TROPHY:
                                m_state = STATE.TROPHY;
                                break;
                            case Career_HomeReturn.ReturnValue.RACE:
                                m_state = STATE.RACE;
                                break;
                            case Career_HomeReturn.ReturnValue.CONTRACTS:
                                m_state = STATE.CONTRACT_SELECTION_LEAGUE;
                                break;
                            case Career_HomeReturn.ReturnValue.STATS:
                                m_state = STATE.STATS;
                                break;
                        }
                        break;


                    // Saving here means progress is stored every time the player comes back from a
                    // race or the hub before picking the next event.
                    case STATE.EVENTS:

                        yield return MemCard.MemCardSystem.Save();

                        Career_EventHandler careerEventHandler = new Career_EventHandler(HandlerAction.HA_PRESENT);
                        yield return MachUI.MachUIWindowManager.DoScreen(careerEventHandler);
                        // The back-from-race flag and the old results are cleared together, so a
                        // later visit to the hub does not show the previous race as just finished.
                        GSProxy.SeasonSetSeasonHomePageBackFromRace(false);
                        m_race_return = null;

                        if (careerEventHandler.GetReturnValue() == null || careerEventHandler.GetReturnValue().back) {
                            m_state = STATE.HOME;
                        } else {
                            m_state = STATE.RACE;
                        }
                        break;
                    case STATE.RACE:
                        // 3033 - In the CC, the rank-based pit crew advice changes when the player moves from CC-C to CC-B.
                        LeagueType playerLeagueType = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                        // Only ranks 3 and 4 choose a spotter phrase override, giving CC_C and
                        // CC_B; any other rank uses NONE. The override lasts through the race and
                        // is reset to NONE after the post-race videos.
                        int playerCCRank = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState().GetPlayerRank(playerLeagueType);
                        SpotterPhraseOverride ccRankOverride = SpotterPhraseOverride.NONE;
                        if (playerCCRank == 3) {
                            ccRankOverride = SpotterPhraseOverride.CC_C;
                        } else if (playerCCRank == 4) {
                            ccRankOverride = SpotterPhraseOverride.CC_B;
                        }
                        SpotterManager.SetSpotterOverride(ccRankOverride);

                        // The event index is captured before the race. Comparing it with the index
                        // afterwards shows whether the race completed an event: for example, 5
                        // before and 6 after means the event counted.
                        int    tempSeasonIndex  = SeasonProgressUtil.GetValidCurrentEventIndex();
                        SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
                        // The race runs the event at the season's raw current index, while the
                        // comparisons below use the validated index from SeasonProgressUtil.
                        IEventInfo nextEvent = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().seasonEventList[GSProxy.gameState.GetSeasonProgress().GetCurrentEventIdx()].eventInfo;
                        yield return UIRaceEntryPoint.DoRace(race_handler, nextEvent);

                        m_race_return = race_handler.results;

                        int    current_evt_idx  = SeasonProgressUtil.GetValidCurrentEventIndex();
                        // Results are committed to the standings only when the index moved, or
                        // when it stayed the same because the season is finished, which happens
                        // after the final event. In the example 5 before and 5 after with the
                        // season still open, nothing is committed.
                        if (tempSeasonIndex != current_evt_idx || (tempSeasonIndex == current_evt_idx && GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())) {
                            IStandingsResultsHandler standingsHandler = GSProxy.gameState.GetStandingsResultsHandler();
                            standingsHandler.CommitRaceResults(m_race_return);
                        }

                        bool  previous_event_is_current_event  = (tempSeasonIndex == SeasonProgressUtil.GetValidCurrentEventIndex());

                        ISeasonProgress sp  = GSProxy.gameState.GetSeasonProgress();
                        // For example, with 36 events in the list, an index of 35 marks the last
                        // event.
                        bool  previous_event_was_last_event    = ((tempSeasonIndex == (sp.GetSeasonInfo().seasonEventList.Count - 1)));

                        // Videos play when the index moved, or when the last event was just run
                        // and the season is finished, so an unfinished race plays none.
                        if (! previous_event_is_current_event || (previous_event_was_last_event && sp.IsSeasonFinished())) {
                        yield return show_post_event_videos();
                        }


                        SpotterManager.SetSpotterOverride(SpotterPhraseOverride.NONE);

                        // Runs for every race, completed or not, and relies on m_race_return
                        // having been set from the race handler just above.
                        update_rewards();

                        int currentSeasonIndex = SeasonProgressUtil.GetValidCurrentEventIndex();
                        // Uses the same test as the commit above. A completed event flags the home
                        // page as back from race; otherwise the results are dropped so nothing
                        // later treats them as committed.
                        if ((tempSeasonIndex != currentSeasonIndex) || (tempSeasonIndex == currentSeasonIndex && GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())) {
                            // player finished an event
                            GSProxy.SeasonSetSeasonHomePageBackFromRace(true);
                        } else {
                            m_race_return = null;
                        }
                        // After a race the player always goes back to the events screen, which
                        // saves and clears the race state before showing it.
                        m_state = STATE.EVENTS;
                        break;
                    case STATE.CONTRACT_SELECTION_LEAGUE:
                        Career_ContractLeagueSelectionHandler leagueSelectionHandler = new Career_ContractLeagueSelectionHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen( leagueSelectionHandler );

                        // NONE means the player backed out of the league list.
                        if (leagueSelectionHandler.GetReturnValue().selection == Common_MachLeagueSelectionReturnValue.NONE) {
                            m_state = STATE.HOME;
                        } else {
                            // make sure the league manager league is setup before we try to look up teams
                            yield return UIUtility.UI_SetCurrentLeague(leagueSelectionHandler.GetReturnValue().GetLeague());
                            m_state = STATE.CONTRACT_SELECTION;
                        }
                    break;
                    case STATE.CONTRACT_SELECTION:
                        bool exit_loop = false;
                        // The join params carry over between passes of the inner loop, so when the
                        // player declines on the confirmation screen the selection screen opens
                        // again with the last choice.
                        TeamJoinParams selected_team_join_params = new TeamJoinParams();
                        while (!exit_loop) {
                            Career_ContractSelectionHandler contractSelection = new Career_ContractSelectionHandler(selected_team_join_params);
                            yield return MachUI.MachUIWindowManager.DoScreen(contractSelection);
                            Career_ContractSelectionReturn selection_return = contractSelection.GetReturnValue();

                            // Only FORWARD leads to confirmation; any other selection ends the
                            // contract flow without joining.
                            if (selection_return.selection == Career_ContractSelectionReturn.ReturnValue.FORWARD) {
                                selected_team_join_params = selection_return.selectedTeamJoinParams;

                                Career_ContractConfirmationHandler contractConfirmation = new Career_ContractConfirmationHandler(selection_return.selectedTeam, selection_return.selectedTeamJoinParams.driver_to_replace);
                                yield return MachUI.MachUIWindowManager.DoScreen(contractConfirmation);

                                if (contractConfirmation.GetReturnValue().accept) {
                                    // The custom player id is passed as null, so a contract that
                                    // names it replaces no driver.
                                    PersonaId driver_to_replace = selection_return.selectedTeamJoinParams.driver_to_replace != PersonaId.CUSTOM_PLAYER_ID ? selection_return.selectedTeamJoinParams.driver_to_replace : null;
                                    get_career_progress().JoinTeam(
                                        selection_return.selectedTeam.id,
                                        driver_to_replace,
                                        selection_return.selectedCarAppearance
                                    );
                                    exit_loop = true;
                                }
                            } else {
                                exit_loop = true;
                            }
                        }
                    // After a contract is joined or the flow is abandoned, control returns to the
                    // hub.
                    m_state = STATE.HOME;
                    break;
                    case STATE.SEASON_PROGRESSION:
                        m_state = STATE.HOME;
                        break;
                    case STATE.SEASON_SCHEDULE:

                        Career_SeasonScheduleHandler seasonScheduleHandler = new Career_SeasonScheduleHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(seasonScheduleHandler);
                        Career_SeasonScheduleReturn ssRetVal = seasonScheduleHandler.GetReturnValue();

                        // Each chosen event shows its results, then the schedule reopens on the
                        // same event and series until EXIT is picked.
                        while (ssRetVal.selection != Career_SeasonScheduleReturn.ReturnValue.EXIT) {
                            ICareerProgress cp  = get_career_progress();
                            Common_MachRaceResultsHandler race_results_handler = new Common_MachRaceResultsHandler(ssRetVal.event_index, cp.GetSeasonProgressByLeague(ssRetVal.series_selected), cp.GetSeasonProgressViewModelByLeague(ssRetVal.series_selected));
                            yield return MachUI.MachUIWindowManager.DoScreen(race_results_handler);
                            seasonScheduleHandler = new Career_SeasonScheduleHandler(ssRetVal.event_index, ssRetVal.series_selected);
                            yield return MachUI.MachUIWindowManager.DoScreen(seasonScheduleHandler);
                            ssRetVal = seasonScheduleHandler.GetReturnValue();
                        }
                        m_state = STATE.HOME;
                        break;
                    case STATE.VIEW_STANDINGS_POINTS:
                        // A league chosen on the chase view is checked again here, so the points
                        // view only shows a league the player is involved in.
                        selected_league = validate_and_retrieve_current_league(selected_league);
                        Career_SeasonStandings_PointsHandler standingsPointsHandler = new Career_SeasonStandings_PointsHandler(selected_league);
                        yield return MachUI.MachUIWindowManager.DoScreen(standingsPointsHandler);

                        // The points and chase views hand off to each other, passing on the league
                        // picked there, until one returns anything other than the switch request.
                        if (standingsPointsHandler.GetReturnValue().next_state == Career_SeasonStandings_PointsReturn.STATE.CHASE) {
                            selected_league = standingsPointsHandler.GetReturnValue().league_selected;
                            m_state = STATE.VIEW_STANDINGS_CHASE_NEEDS;
                        } else {
                            m_state = STATE.HOME;
                        }
                        break;
                    case STATE.VIEW_STANDINGS_CHASE_NEEDS:
                        // As with the points view, an unset or uninvolved league is replaced
                        // before the screen is built.
                        selected_league = validate_and_retrieve_current_league(selected_league);
                        Career_SeasonStandings_ChaseHandler standingsChaseHandler = new Career_SeasonStandings_ChaseHandler( selected_league);
                        yield return MachUI.MachUIWindowManager.DoScreen(standingsChaseHandler);


                        if (standingsChaseHandler.GetReturnValue().next_state == Career_SeasonStandings_ChaseReturn.STATE.POINTS) {
                            selected_league = standingsChaseHandler.GetReturnValue().league_selected;
                            m_state = STATE.VIEW_STANDINGS_POINTS;
                        } else {
                            m_state = STATE.HOME;
                        }
                        break;
                    case STATE.VIEW_RACE_RESULTS:
                        Common_MachRaceResultsHandler results_handler = new Common_MachRaceResultsHandler(m_view_results_event_idx);
                        yield return MachUI.MachUIWindowManager.DoScreen(results_handler);
                        m_view_results_event_idx = -1;
                        break;
                    case STATE.RIVALS:
                        Career_RelationshipsHandler relationships_handler = new Career_RelationshipsHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(relationships_handler);
                        m_state = STATE.HOME;
                        break;
                    case STATE.TEAMS_LEAGUE_SELECTION:
                        bool interested_teams_exist = false;
                        // Stops at the first league, counting up from CUP, that has any available
                        // team; the league selection screen opens only if one exists.
                        for (int i = (int)LeagueType.CUP; i < (int)LeagueType.MAX; i++) {
                            List<TeamDisplay> displays = get_career_progress().GetAvailableTeams((LeagueType)i);
                            if (displays.Count > 0) {
                                interested_teams_exist = true;
                                break;
                            }
                        }

                        if (interested_teams_exist) {
                            Career_TeamLeagueSelectionHandler teamLeagueSelection = new Career_TeamLeagueSelectionHandler();
                            yield return MachUI.MachUIWindowManager.DoScreen(teamLeagueSelection);

                            if (teamLeagueSelection.GetReturnValue().selection == Common_MachLeagueSelectionReturnValue.NONE) {
                                m_state = STATE.HOME;
                            } else {
                                // make sure the league manager league is setup before we try to look up teams
                                yield return UIUtility.UI_SetCurrentLeague(teamLeagueSelection.GetReturnValue().GetLeague());
                                m_state = STATE.TEAMS;
                            }
                        } else {
                            // With no interested teams in any league, a single message screen with
                            // a Back button is shown and control returns to the hub.
                            const string title = "NO TEAMS INTERESTED";
                            const string body  = "No teams are currently interested in signing with you. Teams will become interested in you as you successfully complete hot seat offers.";

                            Common_MachBasicScreenHandler noTeamsHandler = new Common_MachBasicScreenHandler(title, body, "Back", null);
                            yield return MachUI.MachUIWindowManager.DoScreen(noTeamsHandler);
                            m_state = STATE.HOME;
                        }
                        break;
                    case STATE.TEAMS:
                        Career_TeamInterestHandler teamInterestHandler = new Career_TeamInterestHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(teamInterestHandler);
                        // Closing the interest screen goes back to league selection, which checks
                        // for interested teams again and may show the message screen instead.
                        m_state = STATE.TEAMS_LEAGUE_SELECTION;
                        break;
                    case STATE.TROPHY:
                        m_state = STATE.HOME;
                        break;
                    case STATE.PLAYOFF_GRID:
                        Career_PlayoffGridHandler playoff_grid = new Career_PlayoffGridHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(playoff_grid);
                        m_state = STATE.HOME;
                        break;
                    case STATE.STATS:
                        Career_StatsHandler stats_handler = new Career_StatsHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(stats_handler);
                        m_state = STATE.HOME;
                        break;

                }
            }
            // Deactivates only when activation happened, since exiting from the continue menu
            // skips prepare_for_career.
            if (get_career_progress().IsActivated()) {
                get_career_progress().Deactivate();
            }

            // Unloads assets that no longer have references once the mode has left its screens.
            yield return Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Feeds the last race results into stats and awards. Because it reads the player result
        /// straight away, m_race_return must not be null when this runs.
        /// </summary>
        void update_rewards() {
            GSProxy.UpdateRaceCompleteData(m_race_return);
            GSProxy.ClearCacheWinsAtCurrentTrack();
            AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());
            // A finish place of 0 triggers the first-career-win award; awarding it more than once
            // is left to AwardManager.
            if (m_race_return.GetPlayerResult().RecentFinishPlace == 0) {
                AwardManager.NotifyAwardCompleted(AwardType.FIRST_CAREER_WIN);
            }
            DORNEMEX.UI.UIWorld.UIW_UIWorld.ProfileReturningFromRacing();
        }

        /// <summary>
        /// Builds a results handler from the player's stored track record instead of from a race.
        /// It uses the previous valid event, clamping a negative index to 0 so the first event is
        /// used, and the current league. It then pops the pre-race screen fader.
        /// </summary>
        void create_fake_race_return() {
            int                 idx = SeasonProgressUtil.GetValidPreviousEventIndex();
            IEventInfo          event_info = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().seasonEventList[(idx < 0) ? 0 : idx].eventInfo;
            TrackId             track_id = event_info.track.id;

            LeagueType leagueType = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            TrackRecord track_record = GSProxy.playerState.GetTrackRecord(leagueType, track_id, 0);
            m_race_return = new RaceResultsHandler(track_id, event_info.id, track_record);
            UI.Elements.MUI_ScreenFader fader = Attach.UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<Elements.MUI_ScreenFader>();
            fader.PopFader("PreRace_Fade");
        }

        /// <summary>
        /// Sets the next state before returning the screen coroutine, so the state is already in
        /// place while the caller yields on the screen.
        /// </summary>
        Coroutine HandleScreen(IScreenHandler handler, STATE nextState) {
            m_state = nextState;
            return DoScreen(handler);
        }

        /// <summary>
        /// Order matters: the intro plays only when no career is in progress, the DLC update
        /// follows the intro, and activation with the game data provider comes last so it sees the
        /// updated content.
        /// </summary>
        IEnumerator prepare_for_career() {
            ICareerProgress career_progress = this.get_career_progress();

            //play CareerMode_Intro video if we don't have an in-progress CareerStore (meaning that we don't have a CareerStore at all).
            if (! career_progress.IsCareerInProgress()) {
                yield return MoviePlayer.PlayMovieFrontEnd( "Career/CareerMode_Intro",
                    this.career_intro_should_be_skippable() ? MoviePlaybackFlags.ALLOW_SKIP : MoviePlaybackFlags.NONE);
            }

            //Note: Must call this AFTER playing CareerMode_Intro, since we must download our league's teams
            yield return DLCManager.UpdateDLC();

            // Activation is awaited here, so callers can rely on the career being active once this
            // coroutine ends.
            yield return GSProxy.gameState.GetCareerProgress().Activate(GSProxy.gameState.GetGameDataProvider());
        }

        /// <summary>
        /// No caching, so every call returns whatever career progress the game state holds at that
        /// moment.
        /// </summary>
        DORNEMEX.GameState.ICareerProgress get_career_progress() {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();

            return career_progress;
        }

        /// <summary>
        /// MAX means no league has been chosen. Outside the post-season the league of the next
        /// event is used. In the post-season the first league from CUP upward with available teams
        /// or a joined team is returned at once, without the involvement check below.
        /// </summary>
        LeagueType validate_and_retrieve_current_league(LeagueType current_league) {
            if (current_league == LeagueType.MAX) {
                if (get_career_progress().GetCurrentState() != CareerProgressState.POST_SEASON) {
                    current_league = get_career_progress().GetLeagueTypeForNextEvent();
                } else {
                    // Get first league with a joined team
                    for (int i = (int)LeagueType.CUP; i < (int) LeagueType.MAX; i++) {
                        List<TeamDisplay> displays = get_career_progress().GetAvailableTeams((LeagueType) i);
                        TeamDisplay joined_team = get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague((LeagueType)i);
                        if ((displays != null && displays.Count >= 1) || joined_team != null) {
                            return (LeagueType)i;
                        }
                    }
                }
            }

            // Steps forward through the leagues, wrapping past the last value below MAX back to 0,
            // until the player is involved in one. For example, with MAX at 3 and leagues 2 and 0
            // not involved, 2 moves to 0 and then to 1.
            while (!Screens.Common_SeasonStandings_Chase.SeasonStandingsUtil.IsPlayerInvolvedInLeague( current_league )) {
                int i = (int) current_league;  i = (++i) % (int)LeagueType.MAX;
                current_league = (LeagueType)i;
            }

            return current_league;
        }

        /// <summary>
        /// Plays at most one skippable video, the first that matches in this order: a cup, Xfinity
        /// or truck title, reaching the championship race, making the playoffs, then the brackets
        /// of 12, 8 and 6.
        /// </summary>
        IEnumerator show_post_event_videos() {
            ICareerProgress career_progress = get_career_progress();
            ISeasonProgressPlayerViewModel player_vm = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
            if (player_vm.JustWonCupChampionship()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_MonsterChampionCongrats", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (player_vm.JustWonXfinityChampionship()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_NXSChampionCongrats", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (player_vm.JustWonTruckChampionship()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_TruckChampionCongrats", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (player_vm.JustMadeChampionshipRace()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToChampionship", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (career_progress.JustMadeThePlayoffs()) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_MadePlayoffs", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (career_progress.JustMadeBracketX(12)) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToRoundOf12", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (career_progress.JustMadeBracketX(8)) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToRoundOf8", MoviePlaybackFlags.ALLOW_SKIP);
            } else if (career_progress.JustMadeBracketX(6)) {
                yield return MoviePlayer.PlayMovieFrontEnd("Season/Season_SizzlerVideo_AdvancedToRoundOf6", MoviePlaybackFlags.ALLOW_SKIP);
            }
        }

        /// <summary>
        /// Returning false makes prepare_for_career play the career intro with no skip flag.
        /// </summary>
        bool career_intro_should_be_skippable() {
            return false;
        }
    }
}
