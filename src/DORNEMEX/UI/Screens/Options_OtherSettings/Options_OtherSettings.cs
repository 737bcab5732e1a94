/*
 * Builds and drives the controller options list. init_settings_controller turns an OptionsPackage
 * into a vertical list of dead zone sliders plus controller type and steering range rows for each
 * player. mach_init exposes navigation, visibility changes and value reads under string message
 * names that a handler calls. Dead zones are held as row indices and turned back into floats on
 * request, so the index and value conversions must stay in step with how the slider rows are
 * numbered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Options_OtherSettings
{
    public class Options_OtherSettings : AMachScreen
    {
        /// <summary>
        /// List controller that owns every row; every message registered here goes through it.
        /// </summary>
        [SerializeField] private MachBasicVerticalListController m_settings_controller = null; 

        /// <summary>
        /// Dead zone sliders run from DZ_MIN to DZ_MAX in DZ_STEP increments. The three helpers
        /// that walk this range all build values by adding the step repeatedly from zero, so an
        /// index means the same value in each of them.
        /// </summary>
        const float DZ_STEP = 0.02f;
        const float DZ_MIN  = 0.0f;
        const float DZ_MAX  = 0.6f;

        private IEnumerator select_up()
        {
            yield return m_settings_controller.SelectUp();
        }

        private IEnumerator select_down()
        {
            yield return m_settings_controller.SelectDown();
        }

        private IEnumerator select_left()
        {
            yield return m_settings_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_settings_controller.SelectRight();
        }

        /// <summary>
        /// Reads the payload of the selected node in the named row; for a controller type row this
        /// is the ControllerType stored on the Gamepad or Wheel node.
        /// </summary>
        private ControllerType get_controller_type(string id)
        {
            return m_settings_controller.GetPayloadById<ControllerType>(id);
        }

        /// <summary>
        /// For a steering range row the payload is the node index, which the handler uses to index
        /// the wheel rotation range list.
        /// </summary>
        private int get_steering_range_idx(string id)
        {
            return m_settings_controller.GetPayloadById<int>(id);
        }

        /// <summary>
        /// The four dead zone requests read fixed row ids instead of taking one, so these strings
        /// must match the titles used when the rows are made.
        /// </summary>
        private float get_steering_deadzone()
        {
            return get_dz_val(m_settings_controller.GetPayloadById<int>("Steering"));
        }

        private float get_throttle_deadzone()
        {
            return get_dz_val(m_settings_controller.GetPayloadById<int>("Throttle"));
        }

        private float get_brake_deadzone()
        {
            return get_dz_val(m_settings_controller.GetPayloadById<int>("Brake"));
        }

        private float get_clutch_deadzone()
        {
            return get_dz_val(m_settings_controller.GetPayloadById<int>("Clutch"));
        }

        /// <summary>
        /// Rounds up to the first slider step that is at least val. For 0.05, the steps 0, 0.02 and
        /// 0.04 are passed and 0.06 matches, giving index 3. Zero or any negative value gives 0; a
        /// value above DZ_MAX leaves the loop and gets the last index visited.
        /// </summary>
        private int get_nearest_dz_id(float val)
        {
            int retId = 0;
            for (float i = 0f; i <= DZ_MAX; i += DZ_STEP)
            {
                if (val <= i)
                {
                    return retId;
                }
                retId++;
            }

            return retId-1;
        }

        /// <summary>
        /// Adds DZ_STEP idx times, so index 3 gives about 0.06; an index of zero or less gives 0.
        /// </summary>
        private float get_dz_val(int idx)
        {
            float val = 0;

            for (int i = 0; i < idx; i++)
            {
                val += DZ_STEP;
            }

            return val;
        }

        /// <summary>
        /// Node ids are consecutive integers from 0 and the labels are the float values as text, so
        /// a node id is the same index that get_nearest_dz_id returns.
        /// </summary>
        private List<MachVListBasicControlNode> create_slider_control_nodes(float min_value, float max_value, float step_value)
        {
            List<MachVListBasicControlNode> values = new List<MachVListBasicControlNode>();

            int i = 0;
            for (float curr = min_value; curr <= max_value; curr += step_value)
            {
                values.Add(MachDataElementUtil.CreateControlNode(i, curr.ToString()));
                i++;
            }

            return values;
        }

        private MachVListSubDataElement make_data_element(string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            // The title serves as both the row id and its label, which is why the dead zone
            // requests can look rows up by title.
            MachVListSubDataElement element = new MachVListSubDataElement(title,
                                                        title, values, selected_id);

            return element;
        }

        private void init_settings_controller(OptionsPackage opts)
        {
            List<MachVListSubDataElement> sub_elements = new List<MachVListSubDataElement>();

            // Rows appear in the order they are added: a category header and four dead zone
            // sliders, then a header, controller type and steering range for each player.
            sub_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("CONTROLLER DEAD ZONES"));

            int idx = get_nearest_dz_id(opts.steering_dz);
            MachVListSubDataElement steering_element = make_data_element("Steering", create_slider_control_nodes(DZ_MIN, DZ_MAX, DZ_STEP), idx.ToString());
            // The steering slider's id becomes the initial selection passed to Initialize.
            string default_selected_id = steering_element.GetId();
            sub_elements.Add(steering_element);


            idx = get_nearest_dz_id(opts.throttle_dz);
            sub_elements.Add(make_data_element("Throttle", create_slider_control_nodes(DZ_MIN, DZ_MAX, DZ_STEP), idx.ToString()));

            idx = get_nearest_dz_id(opts.brake_dz);
            sub_elements.Add(make_data_element("Brake", create_slider_control_nodes(DZ_MIN, DZ_MAX, DZ_STEP), idx.ToString()));

            idx = get_nearest_dz_id(opts.clutch_dz);
            sub_elements.Add(make_data_element("Clutch", create_slider_control_nodes(DZ_MIN, DZ_MAX, DZ_STEP), idx.ToString()));

            //
            // P1 Settings
            //

            sub_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("PLAYER 1"));

            // A single pair of Gamepad and Wheel nodes is built and handed to the type rows of
            // both players.
            List<MachVListBasicControlNode> ct_nodes = new List<MachVListBasicControlNode>();

            ct_nodes.Add(new MachVListBasicControlNode("Gamepad", "Gamepad", ControllerType.GAMEPAD));
            ct_nodes.Add(new MachVListBasicControlNode("Wheel", "Wheel", ControllerType.WHEEL));

            // Any type other than GAMEPAD selects the Wheel node.
            string p1_controller_type_id = opts.p1_type == ControllerType.GAMEPAD ? ct_nodes[0].id : ct_nodes[1].id;

            sub_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Player 1 Controller", "Controller Type", ct_nodes, p1_controller_type_id));


            List<string> steeringRanges = new List<string>();
            // Labels follow the order of the wheel rotation list, so the selected node index also
            // indexes that same list.
            int[] sr = Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.GetWheelRotationRangeList();
            for(int i = 0; i < sr.Length; i++) {
                steeringRanges.Add(string.Format("{0} degrees", sr[i]));               
            }

            // The stored range in degrees is turned into a list index for the initial selection.
            int p1_selected_steering_idx = Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.FindSteeringRangeIdx(opts.p1_steering_range);

            // The handler shows or hides the rows with ids P1_Range and P2_Range depending on each
            // player's controller type.
            sub_elements.Add(MachDataElementUtil.MakeVListSubDataElement("P1_Range", "\tSteering Range", MachDataElementUtil.CreateControlNodes(steeringRanges.ToArray()), p1_selected_steering_idx.ToString()));

            //
            // P2 Settings
            //

            sub_elements.Add((MachVListSubDataElement)MachDataElementUtil.MakeVListCategory("PLAYER 2"));

            string p2_controller_type_id = opts.p2_type == ControllerType.GAMEPAD ? ct_nodes[0].id : ct_nodes[1].id;
            sub_elements.Add(MachDataElementUtil.MakeVListSubDataElement("Player 2 Controller", "Controller Type", ct_nodes, p2_controller_type_id));

            int p2_selected_steering_idx = Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.FindSteeringRangeIdx(opts.p2_steering_range);
            sub_elements.Add(MachDataElementUtil.MakeVListSubDataElement("P2_Range", "\tSteering Range", MachDataElementUtil.CreateControlNodes(steeringRanges.ToArray()), p2_selected_steering_idx.ToString()));

            // Rows exist only after this call, so InitScreen must come before any other message.
            m_settings_controller.Initialize(sub_elements, default_selected_id, m_anim_system);
        }

        /// <summary>
        /// Clears both enabled and selectable, so a hidden row can neither act nor be landed on
        /// during navigation; set_as_enabled reverses both.
        /// </summary>
        private void set_as_disabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, false);
            m_settings_controller.SetIsSelectableById(id, false);
        }

        private void set_as_enabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, true);
            m_settings_controller.SetIsSelectableById(id, true);
        }

        private void set_as_visible(string id)
        {
            m_settings_controller.SetIsVisibleById(id, true);
            set_as_enabled(id);
        }

        private void set_as_hidden(string id)
        {
            set_as_disabled(id);
            m_settings_controller.SetIsVisibleById(id, false);
        }

        private bool is_option_selectable(string id)
        {
            return m_settings_controller.GetIsSelectableById(id);
        }

        /// <summary>
        /// The handler sends these exact message names through DoAction, DoImmediateAction and
        /// GetValue.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);

            m_msg_handler_registry.RegisterImmediateAction<OptionsPackage>("InitScreen",
                init_settings_controller);

            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionVisible",
                set_as_visible);

            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionHidden",
                set_as_hidden);

            m_msg_handler_registry.RegisterRequest<string, ControllerType>("GetControllerType",
                get_controller_type);

            m_msg_handler_registry.RegisterRequest<string, int>("GetSteeringRangeIdx",
                get_steering_range_idx);

            m_msg_handler_registry.RegisterRequest<float>("GetSteeringDZ",
                get_steering_deadzone);

            m_msg_handler_registry.RegisterRequest<float>("GetThrottleDZ",
                get_throttle_deadzone);

            m_msg_handler_registry.RegisterRequest<float>("GetBrakeDZ",
                get_brake_deadzone);

            m_msg_handler_registry.RegisterRequest<float>("GetClutchDZ",
                get_clutch_deadzone);

            m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionSelectable",
                is_option_selectable);
        }

        /// <summary>
        /// Both transitions are handed over entirely to the list controller.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return m_settings_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_settings_controller.TransitionOff();
        }
    }
}
