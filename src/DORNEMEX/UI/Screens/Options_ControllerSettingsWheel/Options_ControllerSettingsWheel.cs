/*
 * Builds the wheel-settings screen as a vertical list of rows filled from the player's settings
 * data. Options_ControllerSettingsWheelHandler drives it only through named messages: actions such
 * as "SelectUp", "SetDefaults" and "EnterTestingState", and typed requests such as
 * "GetSteeringSensitivity". mach_init must run before any of those messages, because it both fills
 * the list and registers the handlers. The list holds the edited values until the handler reads
 * them back and writes them into the settings data. While testing is on, the screen stops list
 * navigation and Update mirrors live brake, throttle and steering input onto the test sliders
 * every frame.
 */
namespace DORNEMEX.UI.Screens.Options_ControllerSettingsWheel
{
    using System.Collections;
    using System.Collections.Generic;
    using DORNEMEX.GameState;
    using static DORNEMEX.GameState.Settings;
    using DORNEMEX.UI.ElementControllers.MachElementControllers;
    using DORNEMEX.UI.Elements;
    using DORNEMEX.UI.Elements.MachElements;
    using DORNEMEX.UI.MachUI;
    using UnityEngine;

    public class Options_ControllerSettingsWheel : AMachScreen
    {
        // ----- constants -----
        private const string DEVICE_ROTATION_RANGE_ID = "Device Rotation Range";
        /// <summary>
        /// Each ID is both the row id given to the list and the key every later lookup uses, so
        /// building, selecting and reading a row must all pass the same constant.
        /// </summary>
        private const string STEERING_SENSITIVITY_ID = "Steering Sensitivity";
        private const string BRAKE_SENSITIVITY_ID = "Brake Sensitivity";
        private const string THROTTLE_SENSITIVITY_ID = "Throttle Sensitivity";
        private const string FORCE_FEEDBACK_STRENGTH_ID = "Force Feedback Strength";
        /// <summary>
        /// Lookups match this string exactly, including its leading spaces.
        /// </summary>
        private const string IMPACT_EFFECTS_ID = "    Impact Effects"; // yes, there are 4 spaces in the front
        private const string SHIFT_TYPE_ID = "Shift Type";
        private const string CLUTCH_W_STICK_SHIFT_ID = "Clutch w/ Stick Shift";

        // ----- public properties -----

        // ----- private non-serializable fields -----
        private bool m_testing_controls_enabled;


        // ----- serializable fields -----
        [SerializeField] private MachBasicVerticalListController m_controller_settings_controller;
        /// <summary>
        /// Hidden while testing and shown again on exit, so only the test prompts stay visible
        /// during a test.
        /// </summary>
        [SerializeField] private GameObject m_prompt_controller;
        /// <summary>
        /// Exactly one of the two test displays is active, depending on should_show_steering_range
        /// in mach_init.
        /// </summary>
        [SerializeField] private GameObject m_non_pc_test_display;
        [SerializeField] private GameObject m_pc_test_display;
        /// <summary>
        /// Every slider in each of these arrays is written every frame by Update, so a layout can
        /// show the same axis in several places.
        /// </summary>
        [SerializeField] private MUI_Slider[] m_brake_slider;
        [SerializeField] private MUI_Slider[] m_throttle_slider;
        [SerializeField] private MUI_Slider[] m_steering_slider;
        /// <summary>
        /// Relabeled on each change of testing state: "Back" on CANCEL while testing, "Test
        /// Sensitivity" on ALT1 otherwise.
        /// </summary>
        [SerializeField] private MUI_ButtonPrompt[] m_test_prompt;
        /// <summary>
        /// Active only while testing.
        /// </summary>
        [SerializeField] private GameObject[] m_test_highlight;
        /// <summary>
        /// Shown only when the platform reports itself as PC.
        /// </summary>
        [SerializeField] private GameObject m_pc_diagram_tip_text;

        // ----- private methods -----
        private bool should_show_steering_range()
        {
            // Because this returns false, mach_init hides the rotation-range row and the PC test
            // display, and restore_default_settings skips resetting that row.
            return false;
        }

        /// <summary>
        /// Runs every frame. While testing it copies the analog values of player 0's controller
        /// onto the sliders. Otherwise it writes 0 each frame, so no reading from the last test
        /// stays on screen.
        /// </summary>
        private void Update()
        {
            // update testing sliders
            if (m_testing_controls_enabled)
            {
                // Only player index 0 is read, whichever device the other players use.
                var pc = InputSys.Global().GetPlayerControls(0);
                var gc = pc.GetGameControllerState();
                foreach (var slider in m_brake_slider)
                {
                    slider.selectedAmt = gc.GetAnalog(DORNEMEX.Input.GameAnalogControlType.BRAKE);
                }

                foreach (var slider in m_throttle_slider)
                {
                    slider.selectedAmt = gc.GetAnalog(DORNEMEX.Input.GameAnalogControlType.THROTTLE);
                }

                foreach (var slider in m_steering_slider)
                {
                    slider.selectedAmt = gc.GetAnalog(DORNEMEX.Input.GameAnalogControlType.STEER);
                }
            }
            else
            {
                foreach (var slider in m_brake_slider)
                {
                    slider.selectedAmt = 0.0f;
                }

                foreach (var slider in m_throttle_slider)
                {
                    slider.selectedAmt = 0.0f;
                }

                foreach (var slider in m_steering_slider)
                {
                    slider.selectedAmt = 0.0f;
                }
            }
        }

        /// <summary>
        /// The four select wrappers yield the list's own coroutine, so the handler's DoAction waits
        /// until the move finishes.
        /// </summary>
        private IEnumerator select_up()
        {
            yield return m_controller_settings_controller.SelectUp();
        }

        private IEnumerator select_down()
        {
            yield return m_controller_settings_controller.SelectDown();
        }

        private IEnumerator select_left()
        {
            yield return m_controller_settings_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_controller_settings_controller.SelectRight();
        }

        /// <summary>
        /// Registered as "GetPayloadById". The payload is always read as int, so it fits only rows
        /// whose payload is an int.
        /// </summary>
        private int get_payload_by_id(string id)
        {
            return m_controller_settings_controller.GetPayloadById<int>(id);
        }

        /// <summary>
        /// Builds one row per setting, with its value nodes and its current selection. The add
        /// order is the display order.
        /// </summary>
        private void init_settings_controller()
        {
            List<string> strings = new List<string>();

            // Order matters: the pair is passed to CreateBoolControlNodes for the two bool rows.
            string[] enabledOptions = { "Off", "On" };
            string[] shiftTypeOptions = { "Paddle", "Stick Shift" };

            Data data = GSProxy.playerState.GetSettingsData();
            var wheelDataList = new List<MachVListSubDataElement>();
     

            // Labels come from the handler's shared range table in the same order, so a row index
            // maps back to degrees through that table. For example, 540 becomes "540 degrees" at
            // index 5.
            int[] steering_range_values = Options_ControllerSettingsWheelHandler.GetWheelRotationRangeList();
            for (int i = 0; i < steering_range_values.Length; i++)
            {
                strings.Add(string.Format("{0} degrees", steering_range_values[i]));
            }

            // A saved range missing from the table falls back to index 0, which is 90 degrees.
            var range_idx = Options_ControllerSettingsWheelHandler.FindSteeringRangeIdx(data.steeringRange);
            // This row's selection is the index as a string, such as "5", not the degree value.
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(DEVICE_ROTATION_RANGE_ID, MachDataElementUtil.CreateControlNodes(strings.ToArray()), range_idx.ToString()));
            // Sensitivity rows span 0.0 to 1.0 in 0.1 steps. The current value is passed as a
            // one-decimal "N1" string, for example 0.5 becomes "0.5". restore_default_settings
            // uses the same format when it selects by id.
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(STEERING_SENSITIVITY_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.wheelSteeringSensitivity.ToString("N1")));
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(BRAKE_SENSITIVITY_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.wheelBrakeSensitivity.ToString("N1")));
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(THROTTLE_SENSITIVITY_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.wheelThrottleSensitivity.ToString("N1")));
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(FORCE_FEEDBACK_STRENGTH_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.wheelForceFeedbackStrength.ToString("N1")));
            // bool.ToString gives "True" or "False" as the selection string.
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(IMPACT_EFFECTS_ID, MachDataElementUtil.CreateBoolControlNodes(enabledOptions, false), data.wheelForceEffectsOn.ToString()));
            // The ShiftType enum type is passed with the display labels, and the current value is
            // selected by its enum name.
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(SHIFT_TYPE_ID, MachDataElementUtil.CreateControlNodes(typeof(ShiftType), shiftTypeOptions), data.wheelShiftType.ToString()));
            wheelDataList.Add(MachDataElementUtil.MakeVListSubDataElement(CLUTCH_W_STICK_SHIFT_ID, MachDataElementUtil.CreateBoolControlNodes(enabledOptions, false), data.wheelClutchOn.ToString()));

            // The first row added, rotation range, becomes the initial selection before mach_init
            // decides whether that row is visible.
            IMachMenuButtonDisplayable firstItem = wheelDataList[0];
            string firstItemId = firstItem.GetId();
            m_controller_settings_controller.Initialize(wheelDataList, firstItemId, m_anim_system);
        }

        /// <summary>
        /// Builds defaults for the current experience setting and only changes the list's
        /// selections. Nothing is written to the settings data here, so the handler sees the change
        /// through were_changes_made and saves it only after confirmation.
        /// </summary>
        private IEnumerator restore_default_settings()
        {
            var defaultSettings = Defaults.MakeDefaults(GSProxy.playerState.GetSettingsData().experience);

            // The range row is reset only when it is shown.
            if(should_show_steering_range())
            {
                int range_idx = Options_ControllerSettingsWheelHandler.FindSteeringRangeIdx(defaultSettings.steeringRange);
                m_controller_settings_controller.SetSubControlSelectedById(DEVICE_ROTATION_RANGE_ID, range_idx.ToString());
            }
            m_controller_settings_controller.SetSubControlSelectedById(STEERING_SENSITIVITY_ID, defaultSettings.wheelSteeringSensitivity.ToString("N1"));
            m_controller_settings_controller.SetSubControlSelectedById(BRAKE_SENSITIVITY_ID, defaultSettings.wheelBrakeSensitivity.ToString("N1"));
            m_controller_settings_controller.SetSubControlSelectedById(THROTTLE_SENSITIVITY_ID, defaultSettings.wheelThrottleSensitivity.ToString("N1"));
            m_controller_settings_controller.SetSubControlSelectedById(FORCE_FEEDBACK_STRENGTH_ID, defaultSettings.wheelForceFeedbackStrength.ToString("N1"));
            m_controller_settings_controller.SetSubControlSelectedById(IMPACT_EFFECTS_ID, defaultSettings.wheelForceEffectsOn.ToString());
            m_controller_settings_controller.SetSubControlSelectedById(SHIFT_TYPE_ID, defaultSettings.wheelShiftType.ToString());
            m_controller_settings_controller.SetSubControlSelectedById(CLUTCH_W_STICK_SHIFT_ID, defaultSettings.wheelClutchOn.ToString());

            yield break;
        }

        /// <summary>
        /// Sets the flag first so the next Update starts mirroring live input. Then it swaps the
        /// prompts and highlights and disables the list, so direction input cannot change values
        /// during a test.
        /// </summary>
        private IEnumerator enter_testing_state()
        {
            m_testing_controls_enabled = true;
            foreach (var mui in m_test_prompt)
            {
                mui.buttonPromptButton = DORNEMEX.Input.CONTROLLER_BUTTONS.CANCEL;
                mui.UpdateData();
                mui.SetButtonPromptText("Back");
            }

            // The main prompt bar is hidden while the test prompts show "Back".
            m_prompt_controller.SetActive(false);
            foreach (var highlight in m_test_highlight)
            {
                highlight.SetActive(true);
            }

            // ready to test sensitivity values!
            m_controller_settings_controller.SetEnabled(false);
            yield break;
        }

        /// <summary>
        /// Undoes enter_testing_state in the same order: the flag clears first, so Update zeroes
        /// the sliders from the next frame. The list is re-enabled last.
        /// </summary>
        private IEnumerator exit_testing_state()
        {
            m_testing_controls_enabled = false;
            foreach (var mui in m_test_prompt)
            {
                mui.buttonPromptButton = DORNEMEX.Input.CONTROLLER_BUTTONS.ALT1;
                mui.UpdateData();
                mui.SetButtonPromptText("Test Sensitivity");
            }

            m_prompt_controller.SetActive(true);
            foreach (var highlight in m_test_highlight)
            {
                highlight.SetActive(false);
            }

            // Without this the list would stay locked after a test.
            m_controller_settings_controller.SetEnabled(true);
            yield break;
        }

        /// <summary>
        /// The typed getters below are registered as requests. The handler calls them to snapshot
        /// values, detect changes and save, so each type must match the payload stored by that
        /// row's nodes.
        /// </summary>
        private int get_steering_range_idx()
        {
            return m_controller_settings_controller.GetPayloadById<int>(DEVICE_ROTATION_RANGE_ID);
        }

        private float get_steering_sensitivity()
        {
            return m_controller_settings_controller.GetPayloadById<float>(STEERING_SENSITIVITY_ID);
        }

        private float get_brake_sensitivity()
        {
            return m_controller_settings_controller.GetPayloadById<float>(BRAKE_SENSITIVITY_ID);
        }

        private float get_throttle_sensitivity()
        {
            return m_controller_settings_controller.GetPayloadById<float>(THROTTLE_SENSITIVITY_ID);
        }

        private float get_force_feedback_strength()
        {
            return m_controller_settings_controller.GetPayloadById<float>(FORCE_FEEDBACK_STRENGTH_ID);
        }

        private bool get_force_effects()
        {
            return m_controller_settings_controller.GetPayloadById<bool>(IMPACT_EFFECTS_ID);
        }

        private ShiftType get_shift_type()
        {
            return m_controller_settings_controller.GetPayloadById<ShiftType>(SHIFT_TYPE_ID);
        }

        private bool get_wheel_clutch_on()
        {
            return m_controller_settings_controller.GetPayloadById<bool>(CLUTCH_W_STICK_SHIFT_ID);
        }

        /// <summary>
        /// Order matters here: the list must be initialized before the SetIs*ById calls, because
        /// rows exist only after Initialize. The registered names must match the strings the
        /// handler passes to DoAction and GetValue.
        /// </summary>
        protected override void mach_init()
        {
            // The tip is tied to the platform type, while the test displays below depend on
            // should_show_steering_range.
            if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
            {
                m_pc_diagram_tip_text.SetActive(true);
            }
            else
            {
                m_pc_diagram_tip_text.SetActive(false);
            }

            init_settings_controller();
            // Enabled, selectable and visible are all set together, so a hidden row cannot be
            // reached by navigation either.
            if (should_show_steering_range())
            {
                m_controller_settings_controller.SetIsEnabledById(DEVICE_ROTATION_RANGE_ID, true);
                m_controller_settings_controller.SetIsSelectableById(DEVICE_ROTATION_RANGE_ID, true);
                m_controller_settings_controller.SetIsVisibleById(DEVICE_ROTATION_RANGE_ID, true);
                m_pc_test_display.SetActive(true);
                m_non_pc_test_display.SetActive(false);
            }
            else
            {
                m_controller_settings_controller.SetIsEnabledById(DEVICE_ROTATION_RANGE_ID, false);
                m_controller_settings_controller.SetIsSelectableById(DEVICE_ROTATION_RANGE_ID, false);
                m_controller_settings_controller.SetIsVisibleById(DEVICE_ROTATION_RANGE_ID, false);
                m_pc_test_display.SetActive(false);
                m_non_pc_test_display.SetActive(true);
            }

            // Actions are coroutines that the handler yields on; requests return values
            // synchronously.
            m_msg_handler_registry.RegisterAction("EnterTestingState", enter_testing_state);
            m_msg_handler_registry.RegisterAction("ExitTestingState", exit_testing_state);
            m_msg_handler_registry.RegisterAction("SetDefaults", restore_default_settings);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);

            // The two-type form passes the row id string in and returns an int.
            m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById", get_payload_by_id);
            m_msg_handler_registry.RegisterRequest<int>("GetSteeringRangeIdx", get_steering_range_idx);
            m_msg_handler_registry.RegisterRequest<float>("GetSteeringSensitivity", get_steering_sensitivity);
            m_msg_handler_registry.RegisterRequest<float>("GetBrakeSensitivity", get_brake_sensitivity);
            m_msg_handler_registry.RegisterRequest<float>("GetThrottleSensitivity", get_throttle_sensitivity);
            m_msg_handler_registry.RegisterRequest<float>("GetForceFeedbackStrength", get_force_feedback_strength);
            m_msg_handler_registry.RegisterRequest<bool>("GetForceEffects", get_force_effects);
            m_msg_handler_registry.RegisterRequest<ShiftType>("GetShiftType", get_shift_type);
            m_msg_handler_registry.RegisterRequest<bool>("GetWheelClutchOn", get_wheel_clutch_on);
        }

        /// <summary>
        /// Runs the base transition first, then plays the "TransitionOn" clip on m_anim and waits
        /// for it to finish through m_anim_system.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on, false);
        }

        /// <summary>
        /// Same order as transition on: base first, then the "TransitionOff" clip.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
            yield return m_anim_system.PlayTransition(transition_off, false);
        }


        /// <summary>
        /// Animator used only by the two transition coroutines, with the clip names below.
        /// </summary>
        [SerializeField] Animator m_anim;
        const string ANIM_TRANSITION_ON = "TransitionOn";
        const string ANIM_TRANSITION_OFF = "TransitionOff";
    }
}
