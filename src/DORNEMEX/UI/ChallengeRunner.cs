/*
 * Runs challenge mode as a coroutine state machine. Run picks a start state, then loops until
 * EXIT, showing one screen or race per state and yielding a frame after each pass. The player
 * picks a scenario pack, then a scenario from it, races it, and returns to the selection screen
 * with the results. A scenario index given to the constructor skips the pack screen and races that
 * scenario from pack 0 at once. m_race_return and m_outside_selected_scenario carry the last
 * race's outcome and the outside index into the next selection screen, which takes them only once.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI {
    public class ChallengeRunner : AModeRunner {
        #region Private
        /// <summary>
        /// States of the Run loop. Each case sets the next state, and a screen result that a case
        /// does not handle leaves the state as it was, so that screen shows again.
        /// </summary>
        private enum STATE {
            START,
            CHALLENGE_SELECTION,
            CHALLENGE_ZERO,
            SOURCE_SELECTION,
            RACE,
            STORE,
            EXIT
        }
        private STATE m_state = STATE.START;
		/// <summary>
		/// Results of the last race, handed to the next selection screen. Null when no race has
		/// just finished or when its scenario was not completed.
		/// </summary>
		Game.RaceResultsHandler m_race_return = null;
        /// <summary>
        /// -1 means no outside choice. Any other value makes Run start in RACE with that scenario,
        /// and the value is passed once to the next selection screen.
        /// </summary>
        private int m_outside_selected_scenario = -1;
        #endregion
        #region Public accessors
        public ChallengeRunner () {}
        /// <summary>
        /// Used when another mode sends the player straight into one scenario, as
        /// ChampionshipRunner does with its stored scenario index.
        /// </summary>
        public ChallengeRunner (int selectedScenario) {
            this.m_outside_selected_scenario = selectedScenario;
        }
        #endregion
        #region AModeRunner
        /// <summary>
        /// The league is set to CUP and awaited before any state runs, so every challenge screen
        /// and race in this mode uses that league.
        /// </summary>
        public override IEnumerator Run() {
			GameState.GSProxy.SetCurrentGameMode(GameState.GSProxy.GameMode.CHALLENGES);
			yield return UIUtility.UI_SetCurrentLeague(LeagueType.CUP);
            // With no outside index the loop starts at START. Otherwise pack 0 and the given
            // scenario are made current here, because the RACE state reads them back from the
            // scenario manager.
            if (m_outside_selected_scenario == -1) {
                m_state = STATE.START;
            } else {
                m_state = STATE.RACE;
                int pack_id = 0;
                IScenarioPack pack = ScenarioWarehouse.GetScenarioPack(pack_id);
                GameState.GSProxy.gameState.GetScenarioManager().SetCurrentPack(pack);
                GameState.GSProxy.gameState.GetScenarioManager().SetCurrentScenario(m_outside_selected_scenario);
            }
            while (m_state != STATE.EXIT) {
                switch (m_state) {
                    case STATE.START:
                        m_state = STATE.SOURCE_SELECTION;
                        break;
                    case STATE.SOURCE_SELECTION: {
                        // DLC state is updated and awaited before the pack screen is built.
                        yield return DLCManager.UpdateDLC();

                        UI.Screens.Challenge_MachSourceSelection.Challenge_MachSourceSelectionHandler handler = new UI.Screens.Challenge_MachSourceSelection.Challenge_MachSourceSelectionHandler();
                        yield return MachUI.MachUIWindowManager.DoScreen(handler);
                        switch (handler.GetReturnValue().selection) {
                            case UI.Screens.Challenge_MachSourceSelection.Challenge_MachSourceSelectionReturn.ReturnValue.STORE:
                                m_state = STATE.STORE;
                                break;
                            case UI.Screens.Challenge_MachSourceSelection.Challenge_MachSourceSelectionReturn.ReturnValue.SELECT_CHALLENGE:
                                GameState.GSProxy.gameState.GetScenarioManager().SetCurrentPack(handler.GetReturnValue().scenario_selection);
                                IScenarioPack current_pack = GameState.GSProxy.gameState.GetScenarioManager().GetCurrentPack();
                                // Counts the unlocked scenarios in the chosen pack. For example, a
                                // pack of 4 with indices 0 and 2 unlocked gives 2 and leads to
                                // CHALLENGE_SELECTION, while a pack with none unlocked gives 0 and
                                // leads to CHALLENGE_ZERO.
                                int collection_size = 0;
                                for (int i = 0; i < current_pack.GetNumberOfScenarios(); i++) {
                                    if (current_pack.IsScenarioUnlocked(i)) {
                                        collection_size = collection_size + 1;
                                    }
                                }
                                if (collection_size <= 0) {
                                    m_state = STATE.CHALLENGE_ZERO;
                                }
                                else {
                                    m_state = STATE.CHALLENGE_SELECTION;
                                }
                                break;
                            // Any other result from the pack screen ends the mode.
                            default:
                                m_state = STATE.EXIT;
                                break;
                        }
                    }
                    break;
                    case STATE.CHALLENGE_SELECTION: {
                        UI.Screens.Challenge_MachSelection.Challenge_MachSelectionHandler handler = new UI.Screens.Challenge_MachSelection.Challenge_MachSelectionHandler(m_race_return, m_outside_selected_scenario);
                        yield return MachUI.MachUIWindowManager.DoScreen(handler);
                        // Both values are cleared right after the screen takes them, so later
                        // visits start without race results or an outside index.
                        m_race_return = null;
                        m_outside_selected_scenario = -1;
                        // Only NONE and RACE move on; any other value leaves the state unchanged
                        // and shows this screen again.
                        switch (handler.GetReturnValue().next_state) {
                            case UI.Screens.Challenge_MachSelection.Challenge_MachSelectionReturn.STATE.NONE:
                                m_state = STATE.SOURCE_SELECTION;
                                break;
                            case UI.Screens.Challenge_MachSelection.Challenge_MachSelectionReturn.STATE.RACE:
                                m_state = STATE.RACE;
                                break;
                        }
                    }
                    break;
				    case STATE.CHALLENGE_ZERO: {
                            UI.Screens.Challenge_MachZero.Challenge_MachZeroHandler handler = new UI.Screens.Challenge_MachZero.Challenge_MachZeroHandler(m_race_return, m_outside_selected_scenario);
                            yield return MachUI.MachUIWindowManager.DoScreen(handler);
                            m_race_return = null;
                            m_outside_selected_scenario = -1;
                            // Only NONE leaves this state; any other result shows this screen
                            // again.
                            switch (handler.GetReturnValue().next_state) {
                                case UI.Screens.Challenge_MachZero.Challenge_MachZeroReturn.STATE.NONE:
                                    m_state = STATE.SOURCE_SELECTION;
                                    break;
                            }
                        }
                        break;
                    case STATE.RACE: {
                        SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
                        IScenarioManager sm = GameState.GSProxy.gameState.GetScenarioManager();
                        // The scenario is prepared and awaited before it is read for its event id
                        // and win threshold.
                        yield return sm.PrepareToLaunchScenario();
                        DORNEMEXScenario scenario = sm.GetCurrentScenario();
                        IEventInfo event_info = GameState.GSProxy.gameState.GetGameDataProvider().eventList.GetById(scenario.GetEventId());

                        // Maps the finish position needed to win to a spotter phrase: 1 gives
                        // CH_WIN, 5 gives CH_TOP5 and 10 gives CH_TOP10, while any other value,
                        // such as 3, gives NONE.
                        int win_threshold = scenario.GetWinningFinishPositionThreshold();
                        DORNEMEXSpotter.SpotterPhraseOverride preRaceWinSpot = 
                            (win_threshold == 1  ? DORNEMEXSpotter.SpotterPhraseOverride.CH_WIN : 
                            (win_threshold == 5  ? DORNEMEXSpotter.SpotterPhraseOverride.CH_TOP5 : 
                            (win_threshold == 10 ? DORNEMEXSpotter.SpotterPhraseOverride.CH_TOP10 : 
                            (DORNEMEXSpotter.SpotterPhraseOverride.NONE))));
                        // The override holds only for this race; it is reset to NONE as soon as
                        // DoRace returns.
                        SpotterManager.SetSpotterOverride(preRaceWinSpot);
                        yield return UIRaceEntryPoint.DoRace(race_handler, event_info);
                        m_race_return = race_handler.results;
                        SpotterManager.SetSpotterOverride(DORNEMEXSpotter.SpotterPhraseOverride.NONE);

                        sm.NotifyReturnedFromScenario();
                        // Results are recorded before the completion check below, because
                        // record_race_results calls a method on m_race_return and would throw if
                        // it were already null.
                        yield return Utility.Coroutines.DORNEMEXCoroutine<Utility.Coroutines.DORNEMEXCoroutineNoReturnVal>.Start(
                                "record_race_results", record_race_results()).theCoroutine;
                        // Results of an incomplete scenario are dropped, so the selection screen
                        // receives null.
                        if (!sm.IsCurrentScenarioComplete()) {
                            m_race_return = null;
                        }
                        m_state = STATE.CHALLENGE_SELECTION;
                    }
                    break;
                    // STORE shows nothing here and goes straight back to the pack screen.
                    case STATE.STORE:
                        m_state = STATE.SOURCE_SELECTION;
                    break;
                }
                // Yields one frame after every pass, so a frame still passes even when a state
                // repeats, for example when a screen is shown again.
                yield return null;
            }
        }
        #endregion
        #region Private
        /// <summary>
        /// Clears the cached track wins, checks generic awards against the player's result, updates
        /// the profile after racing, and then awaits a save. m_race_return must be non-null when
        /// this runs.
        /// </summary>
        private IEnumerator record_race_results() {
            GameState.GSProxy.ClearCacheWinsAtCurrentTrack();
            AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());
            UIWorld.UIW_UIWorld.ProfileReturningFromRacing();
            yield return Utility.MemCard.MemCardSystem.Save();
        }
        #endregion
    }
}
