using System.Collections;
using UnityEngine;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using WebAPI;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_MachMainMenu;

using DORNEMEX.UI.Screens.Intro_InputSelection;
using DORNEMEX.UI.Screens.Intro_MachDifficultySelection;
using DORNEMEX.UI.Screens.Intro_MachWelcome;
using DORNEMEX.UI.Screens.Intro_MachShowSpeedPoints;
using DORNEMEX.UI.Screens.Common_MachChooseDriverIcon;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;

namespace DORNEMEX.UI
{
    /// <summary>
    /// Runs the first-launch sequence as a state machine: welcome, input choice on PC only, driver
    /// icon, points, difficulty, and settings for expert. It ends only after the intro flag is set
    /// and the save is written.
    /// </summary>
    public class IntroRunner : AModeRunner
    {
        /// <summary>
        /// The STATE enum.
        /// </summary>
        private enum STATE
        {
            /// <summary>
            /// Welcome_Screen state.
            /// </summary>
            WELCOME,
            /// <summary>
            /// Driver Icon screen state.
            /// </summary>
            CHOOSE_DRIVER_ICON,
            /// <summary>
            /// Show Speed Points screen state.
            /// </summary>
            SHOW_SPEED_POINTS,
            /// <summary>
            /// Choose experience state.
            /// </summary>
            CHOOSE_EXPERIENCE,
            /// <summary>
            /// Adjust Settings state.
            /// </summary>
            ADJUST_SETTINGS,
            /// <summary>
            /// Choose input type screen.
            /// </summary>
            INPUT_SELECTION,
            /// <summary>
            /// exit state.
            /// </summary>
            EXIT
        }

        /// <summary>
        /// The additive state for this runner.
        /// </summary>
        STATE state;

        /// <summary>
        /// Initializes a new instance of the IntroRunner class.
        /// </summary>
        public IntroRunner()
        {

        }



        /// <summary>
        /// Determines if the input selection screen should be shown. This occurs if the platform is
        /// a PC.
        /// </summary>
        /// <returns>
        /// true if input selection screen should be shown, false if not.
        /// </returns>
        private bool should_show_input_selection_screen()
        {
            // Only PC builds ask for an input device; every other platform skips straight from
            // welcome to the driver icon.
            return PlatformProxy.platformFeatures.GetPlatformType().isPC;
        }

        /// <summary>
        /// Bootstrap for running the intro.
        /// </summary>
        /// <returns>
        /// Standard Unity coroutine return object.
        /// </returns>
        public override IEnumerator Run()
        {
            state = STATE.WELCOME;
            while (state != STATE.EXIT)
            {
                switch (state)
                {
                    case STATE.WELCOME:
                        {
                            Intro_MachWelcomeHandler handler = new Intro_MachWelcomeHandler();
                            yield return MachUIWindowManager.DoScreen(handler);

                            if(should_show_input_selection_screen())
                            {
                                state = STATE.INPUT_SELECTION;
                            }
                            else
                            {
                                state = STATE.CHOOSE_DRIVER_ICON;
                            }
                        }
                        break;

                    case STATE.INPUT_SELECTION:
                        {
                            Intro_InputSelectionHandler input_selection_handler = new Intro_InputSelectionHandler();
                            yield return MachUIWindowManager.DoScreen(input_selection_handler);

                            // as the user changed their default wheel selection setting
                            // we now use this to mark if we should show them the controller hint screen at race time
                            Intro_InputSelectionReturn retval = input_selection_handler.GetReturnValue();
                            DORNEMEX.GameState.SettingsAddenda.SettingsAddendum1.Data sda1 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data();
                            // Any selection other than WHEEL clears the hint, so an earlier true
                            // value is overwritten rather than kept.
                            sda1.wheelHint = retval.selection == Intro_InputSelectionReturn.ReturnValue.WHEEL;

                            state = STATE.CHOOSE_DRIVER_ICON;
                        }
                        break;

                    case STATE.CHOOSE_DRIVER_ICON:
                        {
                            Intro_MachChooseDriverIconHandler chooseDriverIconHandler = new Intro_MachChooseDriverIconHandler();
                            yield return MachUIWindowManager.DoScreen(chooseDriverIconHandler);

                            state = STATE.SHOW_SPEED_POINTS;
                        }
                        break;

                    //Show the points earned
                    case STATE.SHOW_SPEED_POINTS:
                        {
                            Intro_MachShowSpeedPointsHandler speedpointhandler = new Intro_MachShowSpeedPointsHandler();
                            yield return MachUIWindowManager.DoScreen(speedpointhandler);

                            state = STATE.CHOOSE_EXPERIENCE;
                        }
                        break;

                    case STATE.CHOOSE_EXPERIENCE:
                        {
                            Intro_MachDifficultySelectionHandler handler = new Intro_MachDifficultySelectionHandler();
                            yield return MachUIWindowManager.DoScreen(handler);

                            // Expert players get expert defaults and then the settings screen;
                            // everyone else gets normal defaults and the intro ends without that
                            // screen.
                            if (handler.GetReturnValue().selection == Intro_MachDifficultySelectionReturn.ReturnValue.EXPERT)
                            {
                                set_all_settings(Settings.Experience.Expert);
                                state = STATE.ADJUST_SETTINGS;
                            }
                            else
                            {
                                set_all_settings(Settings.Experience.Normal);
                                // The intro flag and the save must finish before EXIT, because the
                                // loop ends as soon as the state is EXIT.
                                yield return prep_for_exit();
                                state = STATE.EXIT;
                            }
                        }
                        break;

                    case STATE.ADJUST_SETTINGS:
                        {
                            Common_MachAdjustSettingsHandler handler = new Common_MachAdjustSettingsHandler(
                                ScreenSource.INTRO,
                                typeof(DORNEMEX.UI.Screens.Common_MachAdjustSettings.Common_MachAdjustSettings).ToString(),
                                HandlerAction.HA_PRESENT
                            );
                            yield return MachUIWindowManager.DoScreen(handler);

                            // Backing out of the settings screen returns to the difficulty choice,
                            // and the next pick reapplies its defaults.
                            if (handler.GetReturnValue().proceed)
                            {
                                yield return prep_for_exit();
                                state = STATE.EXIT;
                            }
                            else
                            {
                                state = STATE.CHOOSE_EXPERIENCE;
                            }
                        }
                        break;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Handle screen transition.
        /// </summary>
        /// <param name="handler">
        /// The handler instance for the new screen.
        /// </param>
        /// <param name="nextState">
        /// The new state.
        /// </param>
        /// <returns>
        /// Standard Unity coroutine return object.
        /// </returns>
        private Coroutine HandleScreen(IScreenHandler handler, STATE nextState)
        {
            // The state is set before the screen runs, so the loop moves on once the returned
            // coroutine finishes.
            state = nextState;
            return DoScreen(handler);
        }

        /// <summary>
        /// Prep for exit. Mark the system as having shown intro screens, then save driver and
        /// option information immediately.
        /// </summary>
        /// <returns>
        /// Standard Unity coroutine return object.
        /// </returns>
        private static IEnumerator prep_for_exit()
        {
            // The flag is set before saving so that the save records it; without it the intro
            // would run again on the next launch.
            GSProxy.playerState.SetHasShownIntro(true);

            yield return MemCardSystem.Save();
        }

        /// <summary>
        /// Set all settings to be experience defaults.
        /// </summary>
        /// <param name="experience">
        /// The experience to use.
        /// </param>
        private static void set_all_settings(Settings.Experience experience)
        {
            Settings.Defaults.SetDefaultsForExperience(GSProxy.playerState.GetSettingsData(), experience);
            set_all_track_settings(experience);
        }

        /// <summary>
        /// Set all track settings to be experience defaults.
        /// </summary>
        /// <param name="experience">
        /// The experience to use.
        /// </param>
        private static void set_all_track_settings(Settings.Experience experience)
        {
            // Track settings are read for the current game mode, so each mode is selected in turn
            // before its defaults are written.
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
            set_track_settings_for_experience(experience);

            GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
            set_track_settings_for_experience(experience);

            GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
            set_track_settings_for_experience(experience);

            // Returning to MAIN_MENU afterwards leaves the mode as the main menu expects it.
            GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
        }

        /// <summary>
        /// Sets track settings for experience.
        /// </summary>
        /// <param name="experience">
        /// The experience to use.
        /// </param>
        private static void set_track_settings_for_experience(Settings.Experience experience)
        {
            TrackSettingsDefaults.SetDefaultsForExperience(GSProxy.gameState.GetTrackSettingsData(), experience);
        }
    }
} //end namespace
