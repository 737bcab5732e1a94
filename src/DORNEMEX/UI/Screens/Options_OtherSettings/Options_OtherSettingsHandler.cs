/*
 * Edits the controller type, steering range and dead zone settings for two players. mach_init
 * snapshots the stored values into an OptionsPackage and sends it to the screen as InitScreen. The
 * update loop forwards navigation and, after left or right moves, shows a player's steering range
 * row only while that player's type is Wheel. Accepting with changes writes the screen's current
 * values into the settings data and its two addenda and saves; discarding leaves them untouched,
 * because nothing is written before that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;


using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.UI.Screens.Options_OtherSettings
{
    /// <summary>
    /// Snapshot of the stored values: it seeds the screen's initial selections and is the baseline
    /// that changes_were_made compares against.
    /// </summary>
    public class OptionsPackage
    {
        public ControllerType p1_type;
        public ControllerType p2_type;

        public int p1_steering_range;
        public int p2_steering_range;

        public float steering_dz;
        public float throttle_dz;
        public float brake_dz;
        public float clutch_dz;

        /// <summary>
        /// Player 1's type and range come from the settings data and the first addendum; everything
        /// else comes from the second addendum.
        /// </summary>
        public void DiscoverOpts()
        {
            Data sd = GSProxy.playerState.GetSettingsData();
            DORNEMEX.GameState.SettingsAddenda.SettingsAddendum1.Data sda1 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data();
            DORNEMEX.GameState.SettingsAddenda.SettingsAddendum2.Data sda2 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data();

            // A stored wheel hint of true maps to Wheel and false to Gamepad.
            p1_type = sda1.wheelHint ? ControllerType.WHEEL : ControllerType.GAMEPAD;
            p2_type = sda2.player2WheelHint ? ControllerType.WHEEL : ControllerType.GAMEPAD;

            p1_steering_range = sd.steeringRange;
            p2_steering_range = sda2.player2WheelSteeringRange;

            steering_dz = sda2.deadzoneSteering;
            throttle_dz = sda2.deadzoneThrottle;
            brake_dz = sda2.deadzoneBrake;
            clutch_dz = sda2.deadzoneClutch;
        }
    }

    public class Options_OtherSettingsReturn : HandlerReturn
    {
        /// <summary>
        /// EXIT is the first member, so a new return whose selection is never set reads as EXIT.
        /// </summary>
        public enum ReturnValue
        {
            EXIT,
            NONE
        }
        public Options_OtherSettingsReturn.ReturnValue selection;

        public Options_OtherSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Options_OtherSettingsHandler : AMachScreenHandler<Options_OtherSettingsReturn>
    {
        /// <summary>
        /// Created once in mach_init, so after a declined popup the comparison is still against the
        /// values loaded on entry.
        /// </summary>
        private OptionsPackage m_opts;

        public Options_OtherSettingsHandler() : base(typeof(Options_OtherSettings).ToString(), HandlerAction.HA_PRESENT) { }

        /// <summary>
        /// The snapshot must be read and sent first, since the screen has no rows until InitScreen
        /// runs.
        /// </summary>
        protected override void mach_init()
        {
            m_opts = new OptionsPackage();
            m_opts.DiscoverOpts();
            m_screen.DoImmediateAction<OptionsPackage>("InitScreen", m_opts);
        }

        protected override IEnumerator mach_transition_on()
        {
            // Visibility is set before the base transition, so the range row of a Gamepad player
            // is already hidden when the screen appears.
            check_steering_range_visibility();

            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            // Each pass handles at most one input, in the order accept, cancel, up, down, right,
            // left, and then waits one frame.
            while (false == should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    if (changes_were_made())
                    {
                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        // Declining keeps the loop running with the edits still on screen.
                        if (popupHandler.GetReturnValue().accept)
                        {
                            // The return value is set before the save, but the loop ends only
                            // after this pass, so the save finishes first.
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);
                            yield return set_changes();
                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_ACCEPT);
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    if (changes_were_made())
                    {
                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK,
                                                                            "Discard Changes",
                                                                            "Are you sure you would like to discard your changes?",
                                                                            "Discard",
                                                                            "Cancel",
                                                                            true);
                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        // Discarding exits without saving; the stored settings were never changed
                        // while editing.
                        if (popupHandler.GetReturnValue().accept)
                        {
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);
                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_BACK);
                    }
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
                    // Only a horizontal move can change a controller type row, so visibility is
                    // rechecked only after left or right.
                    check_steering_range_visibility();
                }
                else if (m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");
                    check_steering_range_visibility();
                }

                yield return null;
            }
        }

        public override Options_OtherSettingsReturn GetExitValue()
        {
            return new Options_OtherSettingsReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// A Wheel type shows and enables the row; any other type hides and disables it.
        /// </summary>
        private void set_range_visibility(string id, ControllerType type)
        {
            if (type == ControllerType.WHEEL)
            {
                m_screen.DoImmediateAction<string>("SetOptionVisible", id);
            }
            else
            {
                m_screen.DoImmediateAction<string>("SetOptionHidden", id);
            }
        }

        private void check_steering_range_visibility()
        {
            // Reads the selected node payload of each player's type row through the
            // GetControllerType request.
            ControllerType p1_type = m_screen.GetValue<string, ControllerType>("GetControllerType", Options_OtherSettingsConstants.P1_CONTROLLER_ID);
            ControllerType p2_type = m_screen.GetValue<string, ControllerType>("GetControllerType", Options_OtherSettingsConstants.P2_CONTROLLER_ID);

            set_range_visibility(Options_OtherSettingsConstants.P1_RANGE_ID, p1_type);
            set_range_visibility(Options_OtherSettingsConstants.P2_RANGE_ID, p2_type);
        }

        /// <summary>
        /// Range rows are compared by the degree value their index selects in the wheel rotation
        /// list, not by index, and every value goes through Mathf.Approximately. Dead zones come
        /// back as sums of DZ_STEP, so a stored value that is not on a step counts as a change: a
        /// stored 0.05 is shown as index 3, read back as 0.06, and differs.
        /// </summary>
        private bool changes_were_made()
        {
            ControllerType p1_controller_type = m_screen.GetValue<string, ControllerType>("GetControllerType", Options_OtherSettingsConstants.P1_CONTROLLER_ID);
            ControllerType p2_controller_type = m_screen.GetValue<string, ControllerType>("GetControllerType", Options_OtherSettingsConstants.P2_CONTROLLER_ID);

            int p1_steering_range_idx = m_screen.GetValue<string, int>("GetSteeringRangeIdx", Options_OtherSettingsConstants.P1_RANGE_ID);
            int p2_steering_range_idx = m_screen.GetValue<string, int>("GetSteeringRangeIdx", Options_OtherSettingsConstants.P2_RANGE_ID);

            int[] range_list = Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.GetWheelRotationRangeList();

            float p1_steering_range = range_list[p1_steering_range_idx];
            float p2_steering_range = range_list[p2_steering_range_idx];

            float steering_dz = m_screen.GetValue<float>("GetSteeringDZ");
            float throttle_dz = m_screen.GetValue<float>("GetThrottleDZ");
            float brake_dz    = m_screen.GetValue<float>("GetBrakeDZ");
            float clutch_dz   = m_screen.GetValue<float>("GetClutchDZ");

            return (m_opts.p1_type != p1_controller_type ||
                    m_opts.p2_type != p2_controller_type ||
                    !Mathf.Approximately(m_opts.p1_steering_range, p1_steering_range) ||
                    !Mathf.Approximately(m_opts.p2_steering_range, p2_steering_range) ||
                    !Mathf.Approximately(m_opts.steering_dz, steering_dz)             ||
                    !Mathf.Approximately(m_opts.throttle_dz, throttle_dz)             ||
                    !Mathf.Approximately(m_opts.brake_dz, brake_dz)                   ||
                    !Mathf.Approximately(m_opts.clutch_dz, clutch_dz));
        }

        /// <summary>
        /// Reads the current screen values the same way changes_were_made does, writes them into
        /// the settings objects and saves once at the end.
        /// </summary>
        private IEnumerator set_changes()
        {
            Data sd  = GSProxy.playerState.GetSettingsData();
            DORNEMEX.GameState.SettingsAddenda.SettingsAddendum1.Data sda1 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data();
            DORNEMEX.GameState.SettingsAddenda.SettingsAddendum2.Data sda2 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data();

            ControllerType p1_controller_type = m_screen.GetValue<string, ControllerType>("GetControllerType", Options_OtherSettingsConstants.P1_CONTROLLER_ID);
            ControllerType p2_controller_type = m_screen.GetValue<string, ControllerType>("GetControllerType", Options_OtherSettingsConstants.P2_CONTROLLER_ID);

            int p1_steering_range_idx = m_screen.GetValue<string, int>("GetSteeringRangeIdx", Options_OtherSettingsConstants.P1_RANGE_ID);
            int p2_steering_range_idx = m_screen.GetValue<string, int>("GetSteeringRangeIdx", Options_OtherSettingsConstants.P2_RANGE_ID);

            int[] range_list = Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.GetWheelRotationRangeList();

            int p1_steering_range = range_list[p1_steering_range_idx];
            int p2_steering_range = range_list[p2_steering_range_idx];

            float steering_dz = m_screen.GetValue<float>("GetSteeringDZ");
            float throttle_dz = m_screen.GetValue<float>("GetThrottleDZ");
            float brake_dz    = m_screen.GetValue<float>("GetBrakeDZ");
            float clutch_dz   = m_screen.GetValue<float>("GetClutchDZ");

            // Only player 1's range lives in the main settings data; player 2's range and all dead
            // zones go to the second addendum, and player 1's type goes to the first.
            sd.steeringRange = p1_steering_range;

            sda1.wheelHint = p1_controller_type == ControllerType.WHEEL;

            sda2.player2WheelHint        = p2_controller_type == ControllerType.WHEEL;
            sda2.player2WheelSteeringRange = p2_steering_range;
            sda2.deadzoneSteering        = steering_dz;
            sda2.deadzoneThrottle        = throttle_dz;
            sda2.deadzoneBrake           = brake_dz;
            sda2.deadzoneClutch          = clutch_dz;
            yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
        }

        /// <summary>
        /// Always returns true so that the result can end the loop; the action tells accept,
        /// confirm and back apart.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit)
        {
            Options_OtherSettingsReturn ret = new Options_OtherSettingsReturn(action_to_exit);
            ret.selection = Options_OtherSettingsReturn.ReturnValue.EXIT;
            SetReturnValue(ret);
            return true;
        }
    }

    /// <summary>
    /// Row ids and titles shared by the screen and its handler; each must equal the literal used
    /// when the rows are built in Options_OtherSettings.
    /// </summary>
    class Options_OtherSettingsConstants
    {
        public const string PLAYER_1_TITLE         = "PLAYER 1";
        public const string PLAYER_2_TITLE         = "PLAYER 2";
        public const string CONTROLLER_TYPE_TITLE  = "Controller Type";
        public const string P1_CONTROLLER_ID       = "Player 1 Controller";
        public const string P2_CONTROLLER_ID       = "Player 2 Controller";
        public const string STEERING_RANGE         = "\tSteering Range";
        public const string P1_RANGE_ID            = "P1_Range";
        public const string P2_RANGE_ID            = "P2_Range";
        public const string CONTROLLER_DEAD_ZONES_TITLE = "CONTROLLER DEAD ZONES";
        public const string STEERING               = "Steering";
        public const string THROTTLE               = "Throttle";
        public const string BRAKE                  = "Brake";
        public const string CLUTCH                 = "Clutch";
        public const string WHEEL_OPTION           = "Wheel";
        public const string CONTROLLER_OPTION      = "Gamepad";
    }
}
