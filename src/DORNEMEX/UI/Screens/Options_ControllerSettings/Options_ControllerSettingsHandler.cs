/*
 * Runs the controller options screen's input loop and decides whether its edits are kept. When the
 * screen transitions on, it snapshots every row value; later it compares the live rows against
 * that snapshot to decide whether leaving needs a confirm popup. Each frame the loop acts on at
 * most one input, in either CONFIG or TESTING mode. Entering a test backs up the stored settings
 * and writes the edited rows into them, and cancelling the test restores the backup. Accepting
 * with changes asks for confirmation, writes the rows into the settings and saves through the
 * memory card system before exiting.
 */
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using System.Collections;

namespace DORNEMEX.UI.Screens.Options_ControllerSettings
{
    /// <summary>
    /// Result handed back when the screen closes; exit_screen sets selection together with the
    /// action that closed the screen.
    /// </summary>
    public class Options_ControllerSettingsReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            NONE,
            ADVANCED
        }
        public ReturnValue selection;

        public Options_ControllerSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Options_ControllerSettingsHandler : AMachScreenHandler<Options_ControllerSettingsReturn>
    {
        /// <summary>
        /// CONFIG navigates and edits rows; TESTING ignores every input except cancel while the
        /// screen shows live analog values.
        /// </summary>
        enum ScreenMode
        {
            TESTING,
            CONFIG
        }
        private ScreenMode m_screen_mode = ScreenMode.CONFIG;
        /// <summary>
        /// Snapshot of the rows taken in mach_transition_on; were_changes_made compares against it,
        /// and mach_update seeds its caption tracking from m_configuration.
        /// </summary>
        private int m_configuration;
        private bool m_all_vibration;
        private bool m_rumble_vibration;
        private bool m_draft_vibration;
        private float m_steering_sensitivity;
        private float m_brake_sensitivity;
        private float m_throttle_sensitivity;

        /// <summary>
        /// Stored values backed up by apply_and_retain and written back by
        /// revert_to_retained_values; they hold meaning only between entering and leaving a test.
        /// </summary>
        private int m_temp_rumble;
        private int m_temp_draft;
        private float m_temp_steer;
        private float m_temp_brake;
        private float m_temp_throttle;
        private int m_temp_configuration;

        /// <summary>
        /// Passes the screen type's full name to the base, tying this handler to
        /// Options_ControllerSettings.
        /// </summary>
        public Options_ControllerSettingsHandler() : base(typeof(Options_ControllerSettings).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        /// <summary>
        /// The snapshot is taken before the base transition runs, while no input has yet been
        /// handled.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            m_configuration = m_screen.GetValue<int>("GetConfiguration");
            m_all_vibration = m_screen.GetValue<bool>("GetAllVibration");
            m_rumble_vibration = m_screen.GetValue<bool>("GetRumbleVibration");
            m_draft_vibration = m_screen.GetValue<bool>("GetDraftVibration");
            m_steering_sensitivity = m_screen.GetValue<float>("GetSteeringSensitivity");
            m_brake_sensitivity = m_screen.GetValue<float>("GetBrakeSensitivity");
            m_throttle_sensitivity = m_screen.GetValue<float>("GetThrottleSensitivity");
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Copies the live row values into the settings data, with bools stored as 1 or 0; it does
        /// not write to the memory card, which the accept path does separately. The parent
        /// vibration row is not stored and is kept only through the two child flags.
        /// </summary>
        private void save_settings()
        {
            Data sData = GSProxy.playerState.GetSettingsData();
            sData.rumbleEnabled = m_screen.GetValue<bool>("GetRumbleVibration") ? 1 : 0;
            sData.draftRumbleEnabled = m_screen.GetValue<bool>("GetDraftVibration") ? 1 : 0;
            sData.steeringSensitivity = m_screen.GetValue<float>("GetSteeringSensitivity");
            sData.brakeSensitivity = m_screen.GetValue<float>("GetBrakeSensitivity");
            sData.throttleSensitivity = m_screen.GetValue<float>("GetThrottleSensitivity");

            var sAddenda = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data();
            sAddenda.gamepadConfiguration = m_screen.GetValue<int>("GetConfiguration");

        }

        /// <summary>
        /// Backs up the stored values, then applies the current rows, so the test uses the
        /// sensitivities being edited. The gamepad configuration is backed up as well and restored
        /// after the test.
        /// </summary>
        private void apply_and_retain()
        {
            Data sData = GSProxy.playerState.GetSettingsData();
            m_temp_rumble = sData.rumbleEnabled;
            m_temp_draft = sData.draftRumbleEnabled;
            m_temp_steer = sData.steeringSensitivity;
            m_temp_brake = sData.brakeSensitivity;
            m_temp_throttle = sData.throttleSensitivity;
            m_temp_configuration = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data().gamepadConfiguration;
            save_settings();
        }

        /// <summary>
        /// Writes back exactly the six values apply_and_retain took, so cancelling a test returns
        /// the settings data to its values before the test.
        /// </summary>
        private void revert_to_retained_values()
        {
            Data sData = GSProxy.playerState.GetSettingsData();
            sData.rumbleEnabled = m_temp_rumble;
            sData.draftRumbleEnabled = m_temp_draft;
            sData.steeringSensitivity = m_temp_steer;
            sData.brakeSensitivity = m_temp_brake;
            sData.throttleSensitivity = m_temp_throttle;
            GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data().gamepadConfiguration = m_temp_configuration;
        }

        /// <summary>
        /// Handles at most one input per frame, checked in a fixed priority order, then clears
        /// input and waits a frame; should_exit becomes true only through exit_screen.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            // Tracks the configuration the captions currently show, so they are rewritten only
            // when the row value actually changes.
            int last_configuration = m_configuration;
            bool should_exit = false;
            while (!should_exit)
            {
                switch (m_screen_mode)
                {
                    case ScreenMode.TESTING:
                        // Cancel is the only way out of testing; the stored values are restored
                        // before the screen leaves its testing state.
                        if (m_input_state.CANCEL_BTN)
                        {
                            play_sound(HandlerAction.HA_BACK);
                            m_screen_mode = ScreenMode.CONFIG;
                            revert_to_retained_values();
                            yield return m_screen.DoAction("ExitTestingState");
                        }
                        break;

                    case ScreenMode.CONFIG:
                        if (m_input_state.ACCEPT_BTN)
                        {
                            // If the popup is declined, should_exit stays false and the loop
                            // continues in CONFIG with the edits still on screen.
                            if (were_changes_made())
                            {
                                var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
                                yield return MachUIWindowManager.DoScreen(popupHandler);

								if ( popupHandler.GetReturnValue().accept )
								{
									save_settings();
                                    // save_settings only updates the settings data; this yield
                                    // performs the save before the screen exits.
                                    yield return MemCardSystem.Save();
                                    should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_ControllerSettingsReturn.ReturnValue.EXIT);
								}
                            }
                            else
                            {
                                should_exit = exit_screen(HandlerAction.HA_ACCEPT, Options_ControllerSettingsReturn.ReturnValue.EXIT);
                            }
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                            // Discarding never calls save_settings, so the settings data keeps its
                            // earlier values and the edited rows are abandoned.
                            if (were_changes_made())
                            {
                                var popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "Discard Changes",
                                    "Are you sure you would like to discard your changes?", "Discard", "Cancel", true);
                                    yield return MachUIWindowManager.DoScreen(popupHandler);

                                if (popupHandler.GetReturnValue().accept)
                                {
                                    should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_ControllerSettingsReturn.ReturnValue.EXIT);
                                }
                            }
                            else
                            {
                                should_exit = exit_screen(HandlerAction.HA_BACK, Options_ControllerSettingsReturn.ReturnValue.EXIT);
                            }
                        }
                        else if (m_input_state.ALT1_BTN)
                        {
                            play_sound(HandlerAction.HA_OPTION);
                            m_screen_mode = ScreenMode.TESTING;
                            // The backup and apply happen before the screen enters its testing
                            // state, so the test reads the sensitivities currently shown.
                            apply_and_retain();
                            yield return m_screen.DoAction("EnterTestingState");
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                            play_sound(HandlerAction.HA_OPTION);
                            yield return m_screen.DoAction("SetDefaults");
                            // Defaults force configuration 0, so the captions are refreshed if
                            // they showed 1.
                            last_configuration = test_and_adjust_configuration(last_configuration);
                        }
                        else if (m_input_state.UP)
                        {
                            yield return m_screen.DoAction("SelectUp");
                        }
                        else if (m_input_state.DOWN)
                        {
                            yield return m_screen.DoAction("SelectDown");
                        }
                        else if (m_input_state.RIGHT)
                        {
                            // Only left, right and defaults can change a row value, so only they
                            // need the configuration caption check.
                            yield return m_screen.DoAction("SelectRight");
                            last_configuration = test_and_adjust_configuration(last_configuration);
                        }
                        else if (m_input_state.LEFT)
                        {
                            yield return m_screen.DoAction("SelectLeft");
                            last_configuration = test_and_adjust_configuration(last_configuration);
                        }
                        break;
                }
                ClearInput();
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// The selection is left at its default, EXIT, the first enum member.
        /// </summary>
        public override Options_ControllerSettingsReturn GetExitValue()
        {
            return new Options_ControllerSettingsReturn(HandlerAction.HA_EXIT);
        }

        #region Utility

        /// <summary>
        /// Any single row that differs from the snapshot counts as a change, including the parent
        /// vibration row even though it is not stored.
        /// </summary>
        private bool were_changes_made()
        {
            return m_all_vibration != m_screen.GetValue<bool>("GetAllVibration") ||
                m_rumble_vibration != m_screen.GetValue<bool>("GetRumbleVibration") ||
                m_draft_vibration != m_screen.GetValue<bool>("GetDraftVibration") ||
                m_steering_sensitivity != m_screen.GetValue<float>("GetSteeringSensitivity") ||
                m_brake_sensitivity != m_screen.GetValue<float>("GetBrakeSensitivity") ||
                m_throttle_sensitivity != m_screen.GetValue<float>("GetThrottleSensitivity") ||
                m_configuration != m_screen.GetValue<int>("GetConfiguration");
        }

        /// <summary>
        /// Always returns true so callers can assign the result straight to should_exit.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit, Options_ControllerSettingsReturn.ReturnValue return_value)
        {
            var return_val = new Options_ControllerSettingsReturn(action_to_exit);
            return_val.selection = return_value;
            SetReturnValue(return_val);
            return true;
        }

        /// <summary>
        /// Example: the captions show 0 and the player moves the configuration row to 1; config is
        /// 1, the captions are switched, and 1 is returned as the new last value.
        /// </summary>
        private int test_and_adjust_configuration(int last_config)
        {
            int config = m_screen.GetValue<int>("GetConfiguration");
            if (last_config != config)
            {
                m_screen.DoImmediateAction<int>("SetConfigurationDisplay", config);
            }
            return config;
        }
        #endregion Utility
    }
}
