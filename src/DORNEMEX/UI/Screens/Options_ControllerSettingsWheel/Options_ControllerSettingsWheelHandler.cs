/*
 * Runs the wheel-settings screen as a per-frame coroutine with two modes, CONFIG and TESTING. On
 * transition on it snapshots every value from the screen, so it can later ask whether anything
 * changed. Accept with changes asks for confirmation, writes the list values into the settings
 * data and saves to the memory card. Cancel with changes asks before discarding them. Entering
 * TESTING first stores the current settings data, then writes the on-screen values into it so they
 * can be tried live. Leaving with cancel restores the stored values. The static range table and
 * lookup are shared with the screen so that row indices and degrees agree.
 */
namespace DORNEMEX.UI.Screens.Options_ControllerSettingsWheel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DORNEMEX.GameState;
    using static DORNEMEX.GameState.Settings;
    using DORNEMEX.UI.MachUI;
    using DORNEMEX.UI.Screens.Popups.MachPopup;
    using DORNEMEX.Utility.MemCard;

    /// <summary>
    /// Result handed back when the screen closes: the exit action plus a selection.
    /// </summary>
    public class Options_ControllerSettingsWheelReturn : HandlerReturn
    {
        /// <summary>
        /// Only EXIT is ever set by exit_screen. It is also 0, so it is the field's default.
        /// </summary>
        public enum ReturnValue
        {
            EXIT,
            NONE,
            ADVANCED,
        }

        public Options_ControllerSettingsWheelReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        {
        }

        /// <summary>
        /// Left at its default, EXIT, when the return comes from GetExitValue.
        /// </summary>
        public Options_ControllerSettingsWheelReturn.ReturnValue selection;
    }

    public class Options_ControllerSettingsWheelHandler : AMachScreenHandler<Options_ControllerSettingsWheelReturn>
    {
        // ----- constants -----
        private enum ScreenMode
        {
            TESTING,
            CONFIG,
        }


        // ----- public properties -----

        // ----- private non-serializable fields -----
        private int m_wheel_rotation_range_idx;
        /// <summary>
        /// Snapshot of the screen's values at transition on. Only were_changes_made reads it.
        /// </summary>
        private float m_steering_sensitivity;
        private float m_brake_sensitivity;
        private float m_throttle_sensitivity;
        private float m_force_feedback_strength;
        private bool m_impact_effects;
        private ShiftType m_shift_type;
        private bool m_wheel_clutch;

        /// <summary>
        /// Settings-data values captured when testing starts. revert_to_retained_values writes them
        /// back when testing is cancelled.
        /// </summary>
        private int m_temp_wheel_rotation_range_idx;
        private float m_temp_steering_sensitivity;
        private float m_temp_brake_sensitivity;
        private float m_temp_throttle_sensitivity;
        private float m_temp_force_feedback_strength;
        private bool m_temp_impact_effects;
        private ShiftType m_temp_shift_type;
        private bool m_temp_wheel_clutch;

        /// <summary>
        /// Starts in CONFIG, so the first input pass handles navigation and accept or cancel.
        /// </summary>
        ScreenMode m_screen_mode = ScreenMode.CONFIG;

        // ----- public methods -----
        public Options_ControllerSettingsWheelHandler()
            : base(typeof(Options_ControllerSettingsWheel).ToString(), HandlerAction.HA_PRESENT)
        {
        }


        // ----- protected methods -----
        protected override IEnumerator mach_transition_on()
        {
            // Read from the screen rather than the settings data, so the comparison in
            // were_changes_made uses the same types and rounding as the list. This happens before
            // the base transition.
            m_wheel_rotation_range_idx = m_screen.GetValue<int>("GetSteeringRangeIdx");
            m_steering_sensitivity = m_screen.GetValue<float>("GetSteeringSensitivity");
            m_brake_sensitivity = m_screen.GetValue<float>("GetBrakeSensitivity");
            m_throttle_sensitivity = m_screen.GetValue<float>("GetThrottleSensitivity");
            m_force_feedback_strength = m_screen.GetValue<float>("GetForceFeedbackStrength");
            m_impact_effects = m_screen.GetValue<bool>("GetForceEffects");
            m_shift_type = m_screen.GetValue<ShiftType>("GetShiftType");
            m_wheel_clutch = m_screen.GetValue<bool>("GetWheelClutchOn");
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Copies the current list selections into the settings data. It does not persist anything;
        /// mach_update calls MemCardSystem.Save itself after calling this.
        /// </summary>
        private void save_settings()
        {
            Data data = GSProxy.playerState.GetSettingsData();
            // Turns the row index back into degrees. For example, index 5 becomes 540.
            data.steeringRange = GetWheelRotationRangeList()[m_screen.GetValue<int>("GetSteeringRangeIdx")];
            data.wheelSteeringSensitivity = m_screen.GetValue<float>("GetSteeringSensitivity");
            data.wheelBrakeSensitivity = m_screen.GetValue<float>("GetBrakeSensitivity");
            data.wheelThrottleSensitivity = m_screen.GetValue<float>("GetThrottleSensitivity");
            data.wheelForceFeedbackStrength = m_screen.GetValue<float>("GetForceFeedbackStrength");
            data.wheelForceEffectsOn = m_screen.GetValue<bool>("GetForceEffects");
            data.wheelShiftType = m_screen.GetValue<ShiftType>("GetShiftType");
            data.wheelClutchOn = m_screen.GetValue<bool>("GetWheelClutchOn");
        }

        /// <summary>
        /// Order matters: the current settings values are captured before save_settings overwrites
        /// them with the on-screen ones. Swapping the two steps would retain the edited values, and
        /// cancelling a test would then not restore anything.
        /// </summary>
        private void apply_and_retain()
        {
            Data data = GSProxy.playerState.GetSettingsData();
            // Stored as an index. A range not in the table is stored as 0, so reverting would
            // write 90.
            m_temp_wheel_rotation_range_idx = FindSteeringRangeIdx(data.steeringRange);
            m_temp_steering_sensitivity = data.wheelSteeringSensitivity;
            m_temp_brake_sensitivity = data.wheelBrakeSensitivity;
            m_temp_throttle_sensitivity = data.wheelThrottleSensitivity;
            m_temp_force_feedback_strength = data.wheelForceFeedbackStrength;
            m_temp_impact_effects = data.wheelForceEffectsOn;
            m_temp_shift_type = data.wheelShiftType;
            m_temp_wheel_clutch = data.wheelClutchOn;

            save_settings();
        }

        /// <summary>
        /// Ordered table of rotation ranges in degrees. Both the screen's row labels and all index
        /// conversions use it, so its order defines what each index means. A new array is returned
        /// on each call.
        /// </summary>
        public static int[] GetWheelRotationRangeList()
        {
            int[] array = {90, 180, 240, 270, 360, 540, 720, 900, 1080};
            return array;
        }

        /// <summary>
        /// Linear search for an exact match. For example, 270 returns 3, while 100 is not found and
        /// returns 0.
        /// </summary>
        public static int FindSteeringRangeIdx(int range)
        {
            int[] steering_range = GetWheelRotationRangeList();
            int idx = Array.FindIndex(steering_range, x => x == range);
            if (idx < 0)        // default arr idx
            {
                idx = 0;
            }
            return idx;
        }

        /// <summary>
        /// Writes the values retained by apply_and_retain back into the settings data. It assumes
        /// apply_and_retain ran first, since the index is used directly on the table.
        /// </summary>
        private void revert_to_retained_values()
        {
            Data data = GSProxy.playerState.GetSettingsData();
            data.steeringRange = GetWheelRotationRangeList()[m_temp_wheel_rotation_range_idx];
            data.wheelSteeringSensitivity = m_temp_steering_sensitivity;
            data.wheelBrakeSensitivity = m_temp_brake_sensitivity;
            data.wheelThrottleSensitivity = m_temp_throttle_sensitivity;
            data.wheelForceFeedbackStrength = m_temp_force_feedback_strength;
            data.wheelForceEffectsOn = m_temp_impact_effects;
            data.wheelShiftType = m_temp_shift_type;
            data.wheelClutchOn = m_temp_wheel_clutch;
        }

        /// <summary>
        /// Checks input once per frame until exit_screen sets should_exit. In CONFIG the else-if
        /// chain handles at most one input per frame, in the order accept, cancel, ALT1, ALT2, up,
        /// down, right, left.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                switch (m_screen_mode)
                {
                    case ScreenMode.TESTING:
                        // In TESTING only cancel is handled; everything else is cleared each
                        // frame.
                        if (m_input_state.CANCEL_BTN)
                        {
                            play_sound(HandlerAction.HA_BACK);
                            m_screen_mode = ScreenMode.CONFIG;
                            // The settings data is restored before the screen unlocks the list, so
                            // after a test it holds its earlier values again.
                            revert_to_retained_values();
                            yield return m_screen.DoAction("ExitTestingState");
                        }

                        break;

                    case ScreenMode.CONFIG:
                        if (m_input_state.ACCEPT_BTN)
                        {
                            if (were_changes_made())
                            {
                                MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
                                yield return MachUIWindowManager.DoScreen(popupHandler);
                                MachPopupReturn returnValue = popupHandler.GetReturnValue();                                
                                // If the popup is declined, nothing is saved and the loop keeps
                                // running in CONFIG.
                                if (returnValue.accept)
                                {
                                    save_settings();
                                    // The settings data is written first, so the save covers the
                                    // confirmed values.
                                    yield return MemCardSystem.Save();
                                    should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_ControllerSettingsWheelReturn.ReturnValue.EXIT);
                                }
                            }
                            else
                            {
                                // With nothing changed, the screen exits without saving.
                                should_exit = exit_screen(HandlerAction.HA_ACCEPT, Options_ControllerSettingsWheelReturn.ReturnValue.EXIT);
                            }
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                            if (were_changes_made())
                            {
                                MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "Discard Changes", "Are you sure you would like to discard your changes?", "Discard", "Cancel", true);
                                yield return MachUIWindowManager.DoScreen(popupHandler);
                                MachPopupReturn returnValue = popupHandler.GetReturnValue();
                                if (returnValue.accept)
                                {
                                    // Discarding exits without save_settings, so the list edits
                                    // never reach the settings data.
                                    should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_ControllerSettingsWheelReturn.ReturnValue.EXIT);
                                }
                            }
                            else
                            {
                                should_exit = exit_screen(HandlerAction.HA_BACK, Options_ControllerSettingsWheelReturn.ReturnValue.EXIT);
                            }
                        }
                        else if (m_input_state.ALT1_BTN)
                        {
                            play_sound(HandlerAction.HA_OPTION);
                            m_screen_mode = ScreenMode.TESTING;
                            // Live test values go into the settings data before the screen
                            // switches into testing.
                            apply_and_retain();
                            yield return m_screen.DoAction("EnterTestingState");
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                            play_sound(HandlerAction.HA_OPTION);
                            // Only the list changes, so the defaults count as changes and must
                            // still be confirmed with accept to be saved.
                            yield return m_screen.DoAction("SetDefaults");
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
                            yield return m_screen.DoAction("SelectRight");
                        }
                        else if (m_input_state.LEFT)
                        {
                            yield return m_screen.DoAction("SelectLeft");
                        }

                        break;
                }

                // Input is cleared after each pass so one press is not handled again on the next
                // frame. yield return null then waits one frame.
                ClearInput();
                yield return null;
            }

            yield break;
        }

        /// <summary>
        /// Used when the screen is closed from outside this loop. The action is HA_EXIT and the
        /// selection stays EXIT.
        /// </summary>
        public override Options_ControllerSettingsWheelReturn GetExitValue()
        {
            return new Options_ControllerSettingsWheelReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Compares each snapshot value with the screen's current value and stops at the first
        /// difference. A value edited and then set back to its original counts as unchanged.
        /// </summary>
        private bool were_changes_made()
        {
            return m_wheel_rotation_range_idx != m_screen.GetValue<int>("GetSteeringRangeIdx") ||
                   m_steering_sensitivity != m_screen.GetValue<float>("GetSteeringSensitivity") ||
                   m_brake_sensitivity != m_screen.GetValue<float>("GetBrakeSensitivity") ||
                   m_throttle_sensitivity != m_screen.GetValue<float>("GetThrottleSensitivity") ||
                   m_force_feedback_strength != m_screen.GetValue<float>("GetForceFeedbackStrength") ||
                   m_impact_effects != m_screen.GetValue<bool>("GetForceEffects") ||
                   m_shift_type != m_screen.GetValue<ShiftType>("GetShiftType") ||
                   m_wheel_clutch != m_screen.GetValue<bool>("GetWheelClutchOn");
        }

        /// <summary>
        /// Stores the return value and always returns true, so callers assign the result to
        /// should_exit to end the loop.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit, Options_ControllerSettingsWheelReturn.ReturnValue return_value)
        {
            Options_ControllerSettingsWheelReturn ret = new Options_ControllerSettingsWheelReturn(action_to_exit);
            ret.selection = return_value;
            SetReturnValue(ret);
            return true;
        }
    }
}
