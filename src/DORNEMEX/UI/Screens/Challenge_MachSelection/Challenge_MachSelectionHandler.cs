/*
 * Runs the challenge list screen for one pack. Each frame it reads input and moves the highlighted
 * challenge. It then either plays a completed challenge's reward video, or confirms the challenge
 * through a popup and launches a race after a fade and an optional intro video.
 * update_button_prompts sets a_button_mode and x_button_enabled from the selected challenge's
 * completion and video state, and mach_update reads those two fields to decide what ACCEPT and
 * ALT1 do, so the prompts are refreshed after every selection change. When the previous race just
 * beat the challenge, the transition animates a new checkmark, checks pack awards and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Game;

namespace DORNEMEX.UI.Screens.Challenge_MachSelection
{
    public class Challenge_MachSelectionHandler : AMachScreenHandler<Challenge_MachSelectionReturn>
    {

        /// <summary>
        /// Seconds waited after the screen has transitioned on before the new checkmark is animated
        /// in.
        /// </summary>
        float m_update_delay = 0.4f;

        /// <summary>
        /// Results of the race that led to this screen; may be null, and then no checkmark or award
        /// processing happens on transition.
        /// </summary>
        RaceResultsHandler m_race_return;


        /// <summary>
        /// What ACCEPT does for the selected challenge; NONE disables ACCEPT so the press falls
        /// through to the other input checks.
        /// </summary>
        private enum A_BUTTON_MODES
        {
            PLAY_CHALLENGE,
            PLAY_VIDEO,
            NONE
        }

        /// <summary>
        /// Holds PLAY_CHALLENGE, the enum's zero value, until update_button_prompts first runs
        /// during the transition on.
        /// </summary>
        A_BUTTON_MODES a_button_mode;

        /// <summary>
        /// When true, ALT1 replays a completed challenge through the same confirm path that
        /// PLAY_CHALLENGE uses.
        /// </summary>
        bool x_button_enabled;

        public Challenge_MachSelectionHandler(RaceResultsHandler race_return, int fromMenu) : base(typeof(Challenge_MachSelection).ToString(), HandlerAction.HA_PRESENT)
        {
            m_race_return = race_return;
        }

        /// <summary>
        /// Each pass handles at most one input, in this priority: accept or replay, cancel, up,
        /// down. Only the idle branch yields a bare frame; the others yield on their own actions.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {

                // ACCEPT counts only when its mode is not NONE, and ALT1 only when replay is
                // enabled; otherwise the press drops through to the cancel and navigation checks.
                if ((m_input_state.ACCEPT_BTN && a_button_mode != A_BUTTON_MODES.NONE) || (m_input_state.ALT1_BTN && x_button_enabled))
                {

                    // If ACCEPT and ALT1 are both down in PLAY_VIDEO mode, the video branch wins;
                    // every other qualifying press takes the confirm path below.
                    if (m_input_state.ACCEPT_BTN && a_button_mode == A_BUTTON_MODES.PLAY_VIDEO)
                    {
                        int selection = m_screen.GetValue<int>("GetSelectedPayload");

                        var cur_pack = GSProxy.gameState.GetScenarioManager().GetCurrentPack();
                        DORNEMEXScenario selected_scenario = cur_pack.GetScenario(selection);

                        // Blank or whitespace-only names skip playback. A named file is also
                        // skipped when MoviePlayer.MovieExists reports it missing, and the loop
                        // simply continues.
                        if (!string.IsNullOrEmpty(selected_scenario.m_display.rewardVideoName.Trim()))
                        {
                            string challenge_video = "Challenges/" + selected_scenario.m_display.rewardVideoName;
                            if (MoviePlayer.MovieExists(challenge_video))
                                yield return MoviePlayer.PlayMovieFrontEnd(challenge_video, MoviePlaybackFlags.ALLOW_SKIP);
                        }

                        yield return null;
                    }
                    else
                    {

                        // The current scenario is set before the popup is built, so the popup can
                        // be constructed from GetCurrentScenario.
                        int selection = m_screen.GetValue<int>("GetSelectedPayload");
                        GSProxy.gameState.GetScenarioManager().SetCurrentScenario(selection);


                        var popup = new UI.Screens.Popups.MachChallenge_Popup.MachChallenge_PopupHandler(HandlerAction.HA_ACCEPT, GSProxy.gameState.GetScenarioManager().GetCurrentScenario());

                        yield return MachUIWindowManager.DoScreen(popup);

                        // A declined popup leaves should_exit false, and the loop resumes with the
                        // same selection.
                        if (popup.GetReturnValue().accept)
                        {
                            var cur_scenario_pack = GSProxy.gameState.GetScenarioManager().GetCurrentPack();
                            DORNEMEXScenario selected_scenario2 = cur_scenario_pack.GetScenario(selection);


                            // Load up the fader system
                            var screen_fader = DORNEMEX.Types.BaseMonoSingleton<DORNEMEX.UI.Attach.UI_Attach, UI.Attach.UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<UI.Elements.MUI_ScreenFader>();
                            // The return value is set before the fade and the intro video, but the
                            // loop only ends after the video finishes and should_exit is set.
                            var retVal = new Challenge_MachSelectionReturn(HandlerAction.HA_CONFIRM);
                            retVal.next_state = Challenge_MachSelectionReturn.STATE.RACE;
                            retVal.rewardVideoName = String.Empty;
                            SetReturnValue(retVal);

                            yield return screen_fader.PushFaderAndWait("PreRace_Fade");

                            // Play the intro video.
                            if (!string.IsNullOrEmpty(selected_scenario2.m_display.introVideoName.Trim()))
                            {
                                string challenge_video = "Challenges/" + selected_scenario2.m_display.introVideoName;
                                if (MoviePlayer.MovieExists(challenge_video))
                                    yield return MoviePlayer.PlayMovieFrontEnd(challenge_video, MoviePlaybackFlags.ALLOW_SKIP);
                            }

                            should_exit = true;
                            this.m_screen.SetSkipTransitionOff(true);
                        }
                    }

                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Cancel backs out with next_state left at its default.
                    SetReturnValue(new Challenge_MachSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.UP)
                {
                    yield return m_screen.DoAction("SelectUp");
                    // Prompts are refreshed after each move because mach_update relies on the mode
                    // fields matching the new selection.
                    yield return update_button_prompts();
                }
                else if (m_input_state.DOWN)
                {
                    yield return m_screen.DoAction("SelectDown");
                    yield return update_button_prompts();
                }
                else
                {
                    yield return null; // Added to cycle the while loop
                }

            }
        }

        /// <summary>
        /// Uses the selected payload as the scenario index within the current pack.
        /// </summary>
        bool is_current_challenge_complete()
        {
            int selection = m_screen.GetValue<int>("GetSelectedPayload");

            var cur_pack = GSProxy.gameState.GetScenarioManager().GetCurrentPack();

            return GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(cur_pack.id, selection);
        }

        /// <summary>
        /// Only the reward video name, not the intro video, decides whether PLAY_VIDEO mode is
        /// offered.
        /// </summary>
        bool does_current_challenge_have_a_video()
        {
            int selection = m_screen.GetValue<int>("GetSelectedPayload");

            var cur_pack = GSProxy.gameState.GetScenarioManager().GetCurrentPack();

            DORNEMEXScenario scenario = cur_pack.GetScenario(selection);

            return !string.IsNullOrEmpty(scenario.m_display.rewardVideoName.Trim());
        }


        /// <summary>
        /// Three cases: completed with a video gives PLAY_VIDEO plus replay; completed without a
        /// video gives NONE, which leaves only the replay button; not completed gives
        /// PLAY_CHALLENGE with replay off.
        /// </summary>
        IEnumerator update_button_prompts()
        {

            bool is_completed = is_current_challenge_complete();
            bool has_video = does_current_challenge_have_a_video();

            if(is_completed && has_video)
            {
                a_button_mode = A_BUTTON_MODES.PLAY_VIDEO;
                x_button_enabled = true;
                yield return m_screen.DoAction("ShowVideoAndReplayButtons");
            }
            else if (is_completed && !has_video)
            {
                a_button_mode = A_BUTTON_MODES.NONE;
                x_button_enabled = true;
                yield return m_screen.DoAction("ShowReplayButton");
            }
            else
            {
                a_button_mode = A_BUTTON_MODES.PLAY_CHALLENGE;
                x_button_enabled = false;
                yield return m_screen.DoAction("ShowPlayButton");
            }
        }



        public override Challenge_MachSelectionReturn GetExitValue()
        {
            return new Challenge_MachSelectionReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Prompts are set before the base transition, so the mode fields and buttons match the
        /// initial selection when the screen appears.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {

            bool going_to_show_new_checkmark = false;
            if (m_race_return != null && m_race_return.GetPlayerResult().JustBeatChallenge)
            {
                going_to_show_new_checkmark = true;
            }

            yield return update_button_prompts();

            if (going_to_show_new_checkmark)
            {
                // The checkmark is cleared before the screen transitions on so that it can be
                // animated in afterwards instead of already showing.
                m_screen.DoImmediateAction("ClearCheckMark");
            }

            yield return base.mach_transition_on();

            if (going_to_show_new_checkmark)
            {
                yield return new WaitForSeconds(m_update_delay);
                yield return m_screen.DoAction("ShowCheckMark");
                check_for_challenge_awards();

                // Saves only once the checkmark and award checks are done; nothing is saved when
                // no challenge was just beaten.
                yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
            }
        }

        /// <summary>
        /// Awards apply only to Standard packs, and COMPLETE_FIRST_CHALLENGE is notified on every
        /// call. Completed scenarios are then counted by index across the pack. The half test uses
        /// integer division: with 7 scenarios the threshold is 7 / 2 = 3, so 3 completed scenarios
        /// qualify. An empty pack passes both the half test and the all test.
        /// </summary>
        void check_for_challenge_awards()
        {
            IScenarioPack cur_pack = GSProxy.gameState.GetScenarioManager().GetCurrentPack();
            if (cur_pack.scenarioSet != ScenarioSet.Standard)
            {
                return;
            }

            AwardManager.NotifyAwardCompleted(AwardType.COMPLETE_FIRST_CHALLENGE);

            int numberOfCompletedScenarios = 0;

            for (int i = 0; i < cur_pack.GetNumberOfScenarios(); i++)
            {
                if (GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(cur_pack.id, i))
                {
                    numberOfCompletedScenarios++;
                }
            }

            if (numberOfCompletedScenarios >= cur_pack.GetNumberOfScenarios() / 2)
            {
                AwardManager.NotifyAwardCompleted(AwardType.COMPLETE_HALF_CHALLENGES);
            }

            if (numberOfCompletedScenarios == cur_pack.GetNumberOfScenarios())
            {
                AwardManager.NotifyAwardCompleted(AwardType.COMPLETE_ALL_CHALLENGES);
            }
        }

    }
}
