/*
 * Drives the controller options screen: it builds a vertical list of settings rows from the
 * player's stored settings data, keeps the vibration parent row and its two child rows consistent
 * as values change, and shows live analog input on sliders while a test mode is on. Nothing here
 * reads buttons; mach_init registers named actions and requests in the message handler registry,
 * and a separate handler drives the screen by invoking those names and reading row payloads back.
 * The state kept across calls is the testing flag, read every frame by Update, and the last
 * vibration parent value, used to detect when the parent row flips so the child rows are rewritten
 * only then.
 */
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Input;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Options_ControllerSettings
{
    /// <summary>
    /// Row values live in the list controller, not in fields here; the getters read them back as
    /// typed payloads keyed by row id, so every lookup must use the same id constants that
    /// init_settings_controller built the rows with.
    /// </summary>
    public class Options_ControllerSettings : AMachScreen
    {
        [SerializeField]
        private MachBasicVerticalListController m_controller_settings_controller;
        /// <summary>
        /// Every slider in one array mirrors the same analog channel, so several diagrams on the
        /// screen can show the same input at once.
        /// </summary>
        [SerializeField]
        private MUI_Slider[] m_brake_slider;
        [SerializeField]
        private MUI_Slider[] m_throttle_slider;
        [SerializeField]
        private MUI_Slider[] m_steering_slider;
        [SerializeField]
        private MUI_ButtonPrompt m_test_prompt;
        [SerializeField]
        private GameObject m_prompt_controller;
        [SerializeField]
        private GameObject m_test_highlight;
        [SerializeField]
        private GameObject ps4Controller;
        [SerializeField]
        private GameObject xboxController;
        /// <summary>
        /// Captions rewritten by set_configuration_display; each array holds every on-screen copy
        /// of one button's caption, and all copies are set to the same text.
        /// </summary>
        [SerializeField]
        private Text[] m_left_shoulder_text;
        [SerializeField]
        private Text[] m_right_shoulder_text;
        [SerializeField]
        private Text[] m_alt_1_text;
        [SerializeField]
        private Text[] m_alt_2_text;
        [SerializeField]
        private GameObject m_console_test_input;
        [SerializeField]
        private GameObject m_pc_test_input;
        [SerializeField]
        private GameObject m_pc_diagram_tip;

        //VList IDs
        const string CONFIGURATION_ID = "Configuration";
        /// <summary>
        /// The ids are the lookup keys for every SetXById and GetPayloadById call; the leading
        /// spaces on the two child ids are part of the key, so lookups must use these constants
        /// rather than retyped strings.
        /// </summary>
        const string ALL_VIBRATION_ID = "Vibration";
        const string RUMBLE_ID = "     Physics Effects";
        const string DRAFT_ID = "     Draft Effects";
        const string STEERING_SENSITIVITY_ID = "Steering Sensitivity";
        const string BRAKE_SENSITIVITY_ID = "Brake Sensitivity";
        const string THROTTLE_SENSITIVITY_ID = "Throttle Sensitivity";

        /// <summary>
        /// Read every frame by Update; only enter_testing_state and exit_testing_state change it.
        /// </summary>
        private bool m_testing_controls_enabled = false;
        /// <summary>
        /// Value of the vibration parent row as last acted on; select_left and select_right compare
        /// the live payload with it to tell when the parent flipped, and only then rewrite the
        /// child rows.
        /// </summary>
        private bool m_last_vibration_setting;

        #region Animation Fields

        [SerializeField]
        private Animator m_anim;
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        #endregion Animation Fields

        /// <summary>
        /// Each frame, while testing, copies player 0's brake, throttle and steer analog values
        /// into every matching slider; otherwise every slider is pinned at zero so no stale reading
        /// stays on screen after a test ends.
        /// </summary>
        void Update()
        {
            if (m_testing_controls_enabled)
            {
                var player_controls = InputSys.Global().GetPlayerControls(0);
                var game_controller_state = player_controls.GetGameControllerState();
                foreach (MUI_Slider slider in m_brake_slider)
                {
                    slider.selectedAmt = game_controller_state.GetAnalog(GameAnalogControlType.BRAKE);
                }
                foreach (MUI_Slider slider in m_throttle_slider)
                {
                    slider.selectedAmt = game_controller_state.GetAnalog(GameAnalogControlType.THROTTLE);
                }
                foreach (MUI_Slider slider in m_steering_slider)
                {
                    slider.selectedAmt = game_controller_state.GetAnalog(GameAnalogControlType.STEER);
                }
            }
            else
            {
                foreach (MUI_Slider slider in m_brake_slider)
                {
                    slider.selectedAmt = 0.0f;
                }
                foreach (MUI_Slider slider in m_throttle_slider)
                {
                    slider.selectedAmt = 0.0f;
                }
                foreach (MUI_Slider slider in m_steering_slider)
                {
                    slider.selectedAmt = 0.0f;
                }
            }
        }

        #region CRT Methods

        /// <summary>
        /// Thin wrapper so the handler's string action can yield on the list controller's own
        /// coroutine until the move finishes.
        /// </summary>
        private IEnumerator select_up()
        {
            yield return m_controller_settings_controller.SelectUp();
        }

        private IEnumerator select_down()
        {
            yield return m_controller_settings_controller.SelectDown();
        }

        /// <summary>
        /// After the row value changes, the parent is first cleared if both children are now off,
        /// then the children are updated only if the parent differs from the remembered value.
        /// Example: parent on, rumble on, draft off; moving left on rumble turns it off,
        /// adjust_vibration_parent sets the parent to false, true differs from false, so
        /// m_last_vibration_setting becomes false and adjust_vibration_children(false) disables
        /// both child rows.
        /// </summary>
        private IEnumerator select_left()
        {
            yield return m_controller_settings_controller.SelectLeft();
            adjust_vibration_parent();
            if (m_last_vibration_setting != get_all_vibration())
            {
                m_last_vibration_setting = get_all_vibration();
                yield return adjust_vibration_children(m_last_vibration_setting);
            }
        }

        /// <summary>
        /// Same sequence as select_left, so a change in either direction keeps parent and children
        /// in step.
        /// </summary>
        private IEnumerator select_right()
        {
            yield return m_controller_settings_controller.SelectRight();
            adjust_vibration_parent();
            if (m_last_vibration_setting != get_all_vibration())
            {
                m_last_vibration_setting = get_all_vibration();
                yield return adjust_vibration_children(m_last_vibration_setting);
            }
        }

        /// <summary>
        /// Builds seven rows in display order from the stored settings; each row's selected value
        /// is passed as the string form of its payload, and the first row, configuration, starts
        /// selected.
        /// </summary>
        private void init_settings_controller()
        {
            var off_on_strings = new string[] { "Off", "On" };
            var configuration_strings = new string[] { "Default", "Alternative" };

            var data = GSProxy.playerState.GetSettingsData();
            var settings_addenda_2 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data();

            List<MachVListSubDataElement> data_l = new List<MachVListSubDataElement>();

            // The parent row has no stored field; it reads on when either child flag is nonzero,
            // e.g. rumble 0 and draft 1 gives true, and both 0 gives false.
            m_last_vibration_setting = data.rumbleEnabled != 0 || data.draftRumbleEnabled != 0;
            int configuration = settings_addenda_2.gamepadConfiguration;
            // Sets the button captions from the stored configuration up front, so they match
            // before any row change triggers set_configuration_display.
            set_configuration_display(configuration);
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(CONFIGURATION_ID, MachDataElementUtil.CreateControlNodes(configuration_strings), configuration.ToString()));
            // Bool rows take the selected value as the bool's string form, "True" or "False",
            // built from the same value the parent was derived from.
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(ALL_VIBRATION_ID, MachDataElementUtil.CreateBoolControlNodes(off_on_strings, false), m_last_vibration_setting.ToString()));
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(RUMBLE_ID, MachDataElementUtil.CreateBoolControlNodes(off_on_strings, false), MachDataElementUtil.GetBoolFromInt(data.rumbleEnabled).ToString()));
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(DRAFT_ID, MachDataElementUtil.CreateBoolControlNodes(off_on_strings, false), MachDataElementUtil.GetBoolFromInt(data.draftRumbleEnabled).ToString()));
            // Sensitivity rows run from 0.0 to 1.0 in 0.1 steps, and the stored float is formatted
            // with N1 to give a one-decimal string, e.g. 0.7 becomes "0.7".
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(STEERING_SENSITIVITY_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.steeringSensitivity.ToString("N1")));
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(BRAKE_SENSITIVITY_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.brakeSensitivity.ToString("N1")));
            data_l.Add(MachDataElementUtil.MakeVListSubDataElement(THROTTLE_SENSITIVITY_ID, MachDataElementUtil.CreateControlNodes(0.0f, 1.0f, 0.1f), data.throttleSensitivity.ToString("N1")));

            var selected_ele = data_l[0];
            string selected_id = selected_ele.GetId();
            // Initialization must happen before any SetXById call, since those calls find rows by
            // id.
            m_controller_settings_controller.Initialize(data_l, selected_id, m_anim_system);
            // When vibration starts off, the child rows still need disabling; init is not a
            // coroutine, so the work is started as a separate one.
            if (!m_last_vibration_setting)
            {
                DORNEMEXCoroutine.StartCoroutine(adjust_vibration_children(m_last_vibration_setting));
            }
        }

        /// <summary>
        /// Defaults come from the current experience value; the configuration row is forced to
        /// index 0 and the parent row to true, independent of the default rumble and draft values.
        /// </summary>
        private IEnumerator restore_default_settings()
        {
            var def_settings = Defaults.MakeDefaults(GSProxy.playerState.GetSettingsData().experience);
            m_controller_settings_controller.SetSubControlSelectedById(CONFIGURATION_ID, 0.ToString());
            m_controller_settings_controller.SetSubControlSelectedById(ALL_VIBRATION_ID, true.ToString());
            m_controller_settings_controller.SetSubControlSelectedById(RUMBLE_ID, MachDataElementUtil.GetBoolFromInt(def_settings.rumbleEnabled).ToString());
            m_controller_settings_controller.SetSubControlSelectedById(DRAFT_ID, MachDataElementUtil.GetBoolFromInt(def_settings.draftRumbleEnabled).ToString());
            m_controller_settings_controller.SetSubControlSelectedById(STEERING_SENSITIVITY_ID, def_settings.steeringSensitivity.ToString("N1"));
            m_controller_settings_controller.SetSubControlSelectedById(BRAKE_SENSITIVITY_ID, def_settings.brakeSensitivity.ToString("N1"));
            m_controller_settings_controller.SetSubControlSelectedById(THROTTLE_SENSITIVITY_ID, def_settings.throttleSensitivity.ToString("N1"));
            // With the parent marked on, adjust_vibration_children(true) re-enables both child
            // rows and then sets both to on, replacing the default values just set on those rows.
            m_last_vibration_setting = true;
            yield return adjust_vibration_children(m_last_vibration_setting);
        }

        /// <summary>
        /// Only ever turns the parent off, when it was on and both children are now off; turning it
        /// on is left to changes on the parent row itself or to restore_default_settings.
        /// </summary>
        private void adjust_vibration_parent()
        {
            if (m_last_vibration_setting && !get_rumble_vibration() && !get_draft_vibration())
            {
                m_controller_settings_controller.SetSubControlSelectedById(ALL_VIBRATION_ID, false.ToString());
            }
        }

        /// <summary>
        /// When disabling, both children are forced off and the selection moves to the parent row
        /// before the children become unselectable, so the cursor does not stay on a disabled row.
        /// The enabled and selectable flags then follow the parent, and when enabling both children
        /// are switched on.
        /// </summary>
        private IEnumerator adjust_vibration_children(bool last_vibration_enabled)
        {
            if (!last_vibration_enabled)
            {
                m_controller_settings_controller.SetSubControlSelectedById(RUMBLE_ID, false.ToString());
                m_controller_settings_controller.SetSubControlSelectedById(DRAFT_ID, false.ToString());
                yield return m_controller_settings_controller.SetSelectedById(ALL_VIBRATION_ID);
            }
            bool rumble_and_draft_enabled = last_vibration_enabled;
            m_controller_settings_controller.SetIsEnabledById(RUMBLE_ID, rumble_and_draft_enabled);
            m_controller_settings_controller.SetIsSelectableById(RUMBLE_ID, rumble_and_draft_enabled);
            m_controller_settings_controller.SetIsEnabledById(DRAFT_ID, rumble_and_draft_enabled);
            m_controller_settings_controller.SetIsSelectableById(DRAFT_ID, rumble_and_draft_enabled);
            if (last_vibration_enabled)
            {
                m_controller_settings_controller.SetSubControlSelectedById(RUMBLE_ID, true.ToString());
                m_controller_settings_controller.SetSubControlSelectedById(DRAFT_ID, true.ToString());
            }
            yield break;
        }

        /// <summary>
        /// Sets the flag Update reads, turns the shared prompt into a Back prompt on cancel, hides
        /// the regular prompt bar, shows the test highlight and disables the list controller so the
        /// rows stay put during the test.
        /// </summary>
        private IEnumerator enter_testing_state()
        {
            m_testing_controls_enabled = true;
            m_test_prompt.buttonPromptButton = CONTROLLER_BUTTONS.CANCEL;
            m_test_prompt.UpdateData();
            m_test_prompt.SetButtonPromptText("Back");
            m_prompt_controller.SetActive(false);
            m_test_highlight.SetActive(true);
            m_controller_settings_controller.SetEnabled(false);
            yield break;
        }

        /// <summary>
        /// Undoes each step of enter_testing_state in the same order, restoring the ALT1 prompt
        /// that starts a test and re-enabling the list.
        /// </summary>
        private IEnumerator exit_testing_state()
        {
            m_testing_controls_enabled = false;
            m_test_prompt.buttonPromptButton = CONTROLLER_BUTTONS.ALT1;
            m_test_prompt.UpdateData();
            m_test_prompt.SetButtonPromptText("Test Sensitivity");
            m_prompt_controller.SetActive(true);
            m_test_highlight.SetActive(false);
            m_controller_settings_controller.SetEnabled(true);
            yield break;
        }

        /// <summary>
        /// Request targets for the handler; each reads one row's current payload by id with the
        /// type the row was built with, and the configuration row is read as an int.
        /// </summary>
        private int get_configuration()
        {
            return m_controller_settings_controller.GetPayloadById<int>(CONFIGURATION_ID);
        }

        private bool get_all_vibration()
        {
            return m_controller_settings_controller.GetPayloadById<bool>(ALL_VIBRATION_ID);
        }

        private bool get_rumble_vibration()
        {
            return m_controller_settings_controller.GetPayloadById<bool>(RUMBLE_ID);
        }

        private bool get_draft_vibration()
        {
            return m_controller_settings_controller.GetPayloadById<bool>(DRAFT_ID);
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

        /// <summary>
        /// Only indices 0 and 1 are handled; any other value leaves the captions unchanged. Index 0
        /// puts manual shifting on the shoulder buttons and camera and mirror on ALT1 and ALT2;
        /// index 1 swaps those two groups.
        /// </summary>
        private void set_configuration_display(int configuration_idx)
        {
            if (configuration_idx == 0)
            {
                foreach (Text text_element in m_left_shoulder_text)
                {
                    text_element.text = "Shift Down (Manual)";
                }
                foreach (Text text_element in m_right_shoulder_text)
                {
                    text_element.text = "Shift Up (Manual)";
                }
                foreach (Text text_element in m_alt_1_text)
                {
                    text_element.text = "Change Camera";
                }
                foreach (Text text_element in m_alt_2_text)
                {
                    text_element.text = "Toggle Mirror";
                }
            }
            else if (configuration_idx == 1)
            {
                foreach (Text text_element in m_left_shoulder_text)
                {
                    text_element.text = "Toggle Mirror";
                }
                foreach (Text text_element in m_right_shoulder_text)
                {
                    text_element.text = "Change Camera";
                }
                foreach (Text text_element in m_alt_1_text)
                {
                    text_element.text = "Shift Down (Manual)";
                }
                foreach (Text text_element in m_alt_2_text)
                {
                    text_element.text = "Shift Up (Manual)";
                }
            }
        }

        #endregion CRT Methods

        #region Overrides

        /// <summary>
        /// Builds the rows before any row is hidden or made unselectable by id. On PC the
        /// configuration row is hidden and made unselectable, and the PC test input and diagram tip
        /// are shown instead of the console test input.
        /// </summary>
        protected override void mach_init()
        {
            init_settings_controller();
            if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
            {
                m_pc_diagram_tip.SetActive(true);
                m_controller_settings_controller.SetIsSelectableById(CONFIGURATION_ID, false);
                m_controller_settings_controller.SetIsVisibleById(CONFIGURATION_ID, false);
                m_pc_test_input.SetActive(true);
                m_console_test_input.SetActive(false);
            }
            else //Configuration options are based on hardware
            {
                m_pc_diagram_tip.SetActive(false);
                m_pc_test_input.SetActive(false);
                m_console_test_input.SetActive(true);
            }


            var current_platform = PlatformProxy.platformFeatures.GetPlatformType().platform;
            // Exactly one controller picture is shown: the PS4 one on PS4, the other on every
            // other platform, PC included.
            ps4Controller.SetActive(current_platform == PlatformType.Platform.PS4);
            xboxController.SetActive(current_platform != PlatformType.Platform.PS4);
            // The handler uses these exact strings with DoAction, DoImmediateAction and GetValue,
            // so renaming one side means renaming the other.
            m_msg_handler_registry.RegisterAction("EnterTestingState", enter_testing_state);
            m_msg_handler_registry.RegisterAction("ExitTestingState", exit_testing_state);

            m_msg_handler_registry.RegisterAction("SetDefaults", restore_default_settings);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetConfigurationDisplay", set_configuration_display);
            m_msg_handler_registry.RegisterRequest<int>("GetConfiguration", get_configuration);
            m_msg_handler_registry.RegisterRequest<bool>("GetAllVibration", get_all_vibration);
            m_msg_handler_registry.RegisterRequest<bool>("GetRumbleVibration", get_rumble_vibration);
            m_msg_handler_registry.RegisterRequest<bool>("GetDraftVibration", get_draft_vibration);
            m_msg_handler_registry.RegisterRequest<float>("GetSteeringSensitivity", get_steering_sensitivity);
            m_msg_handler_registry.RegisterRequest<float>("GetBrakeSensitivity", get_brake_sensitivity);
            m_msg_handler_registry.RegisterRequest<float>("GetThrottleSensitivity", get_throttle_sensitivity);
        }

        /// <summary>
        /// The base transition runs to completion before this screen's own on animation plays.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            var transition_on_anim = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on_anim, false);
        }

        /// <summary>
        /// The base transition runs to completion before this screen's own off animation plays.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();

            var transition_off_anim = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
            yield return m_anim_system.PlayTransition(transition_off_anim, false);
        }

        #endregion Overrides
    }
}
