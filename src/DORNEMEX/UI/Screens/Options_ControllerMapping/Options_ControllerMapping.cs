/*
 * Builds and maintains the controller-mapping list for one player: a fixed table of section
 * headers and bindable controls becomes data elements for a vertical menu. The table shows, beside
 * each control, the physical controls currently bound to it. The first refresh also creates a
 * capped set of reusable row buttons and picks the first non-header row as the initial selection.
 * Later refreshes rebuild the table and rewrite every row's text, or only one row, from the PC
 * virtual controller of the current player. Everything is driven by named messages registered in
 * mach_init, so a screen handler calls it by string rather than directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using System.Text;
using System;

namespace DORNEMEX.UI.Screens.Options_ControllerMapping
{
    /// <summary>
    /// Holds only the display state; binding changes themselves are made elsewhere and pushed here
    /// via the "UpdateMappingElement" and "RefreshList" messages.
    /// </summary>
    public class Options_ControllerMapping : AMachScreen
    {
        [SerializeField]
        Text m_title;
        [SerializeField]
        ControllerMappingVerticalMenuController m_vertical_menu;
        [SerializeField]
        ControllerMappingButton m_button_prefab;
        [SerializeField]
        Transform m_button_attach_point;

        /// <summary>
        /// Row buttons, created once on the first refresh; while this list is non-empty,
        /// update_mapping_controller treats the menu as already initialized.
        /// </summary>
        List<ControllerMappingButton> m_visual_elements = new List<ControllerMappingButton>();
        /// <summary>
        /// One data element per table row, in table order, including headers; the vertical menu
        /// receives this list once during initialization.
        /// </summary>
        List<BasicTitleSubTitleBoolDataElement> m_data_elements = new List<BasicTitleSubTitleBoolDataElement>();

        int m_player_idx;
        /// <summary>
        /// ID of the first non-header row; select_up compares against it to decide whether to
        /// scroll the window instead of moving the selection.
        /// </summary>
        string m_top_selectable_id;

        /// <summary>
        /// Rebuilt from scratch on every call, so control labels are re-read from the input system
        /// each refresh; the array order is the order rows appear in the menu.
        /// </summary>
        private ListElem[] get_disp_mappings()
        {
            IInputSystem input_sys = InputSys.Global();

            // A negative value marks the unused half of a control type; both negative marks a section header
            const ControllerDigitalControlType NO_DIG = (ControllerDigitalControlType)(-1);
            const ControllerAnalogControlType NO_ANA = (ControllerAnalogControlType)(-1);

            ListElem[] disp_mappings = new ListElem[] 
            {
				// Menu
				new ListElem(new ControlType(NO_DIG, NO_ANA), "MENUS"),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_ACCEPT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_ACCEPT)),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_CANCEL, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_CANCEL)),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_ALT1, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_ALT1)),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_ALT2, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_ALT2)),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_START, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_START)),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_NEXT_PAGE, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_NEXT_PAGE)),
				new ListElem(new ControlType(ControllerDigitalControlType.UI_PREV_PAGE, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.UI_PREV_PAGE)),
				new ListElem(new ControlType(ControllerDigitalControlType.DPAD_UP, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DPAD_UP)),
				new ListElem(new ControlType(ControllerDigitalControlType.DPAD_DOWN, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DPAD_DOWN)),
				new ListElem(new ControlType(ControllerDigitalControlType.DPAD_LEFT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DPAD_LEFT)),
				new ListElem(new ControlType(ControllerDigitalControlType.DPAD_RIGHT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DPAD_RIGHT)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.UI_UPDOWN), input_sys.GetAnalogControlName(ControllerAnalogControlType.UI_UPDOWN)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.UI_LEFTRIGHT), input_sys.GetAnalogControlName(ControllerAnalogControlType.UI_LEFTRIGHT)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.UI_SCROLL), input_sys.GetAnalogControlName(ControllerAnalogControlType.UI_SCROLL)),

				new ListElem(new ControlType(NO_DIG, NO_ANA), "DRIVING"),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.STEERING), input_sys.GetAnalogControlName(ControllerAnalogControlType.STEERING)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.R_TRIGGER), input_sys.GetAnalogControlName(ControllerAnalogControlType.R_TRIGGER)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.L_TRIGGER), input_sys.GetAnalogControlName(ControllerAnalogControlType.L_TRIGGER)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.CLUTCH_PEDAL), input_sys.GetAnalogControlName(ControllerAnalogControlType.CLUTCH_PEDAL)),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.LOOK), input_sys.GetAnalogControlName(ControllerAnalogControlType.LOOK)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_STEER_LEFT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_STEER_LEFT)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_STEER_RIGHT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_STEER_RIGHT)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_THROTTLE, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_THROTTLE)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_BRAKE, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_BRAKE)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_CLUTCH, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_CLUTCH)),

				new ListElem(new ControlType(ControllerDigitalControlType.DIG_LOOK_LEFT, NO_ANA),input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_LOOK_LEFT)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_LOOK_RIGHT, NO_ANA),input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_LOOK_RIGHT)),

				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_UP, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_UP)),
				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_DOWN, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_DOWN)),
				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_R, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_R)),
				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_1, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_1)),
				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_2, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_2)),
				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_3, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_3)),
				new ListElem(new ControlType(ControllerDigitalControlType.SHIFT_4, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.SHIFT_4)),
				new ListElem(new ControlType(ControllerDigitalControlType.TOGGLE_MIRROR, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.TOGGLE_MIRROR)),
				new ListElem(new ControlType(ControllerDigitalControlType.CHANGE_VIEW, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.CHANGE_VIEW)),
				new ListElem(new ControlType(ControllerDigitalControlType.RACE_INFO, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.RACE_INFO)),
				new ListElem(new ControlType(ControllerDigitalControlType.CAR_INFO, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.CAR_INFO)),
				new ListElem(new ControlType(ControllerDigitalControlType.PAUSE, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.PAUSE)),

				new ListElem(new ControlType(NO_DIG, NO_ANA), "REPLAY"),
				new ListElem(new ControlType(NO_DIG, ControllerAnalogControlType.REPLAY_SHUTTLE), input_sys.GetAnalogControlName(ControllerAnalogControlType.REPLAY_SHUTTLE)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT)),
				new ListElem(new ControlType(ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT)),
				new ListElem(new ControlType(ControllerDigitalControlType.REPLAY_PAUSE, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.REPLAY_PAUSE)),
				new ListElem(new ControlType(ControllerDigitalControlType.REPLAY_FF, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.REPLAY_FF)),
				new ListElem(new ControlType(ControllerDigitalControlType.REPLAY_REW, NO_ANA), input_sys.GetDigitalControlName(ControllerDigitalControlType.REPLAY_REW)),
            };

            return disp_mappings;
        }

        /// <summary>
        /// Pairs a table row's control type with its display label; the label is also the key
        /// passed to UpdateDataElement when the row is rewritten.
        /// </summary>
        class ListElem
        {
            public ControlType type;
            public string name;

            public ListElem(ControlType _type, string _name)
            {
                type = _type;
                name = _name;
            }
        };

        /// <summary>
        /// When the top selectable row is already selected there is nothing selectable above it, so
        /// the visible window is shifted up instead, which can bring the header row above it back
        /// into view.
        /// </summary>
        private IEnumerator select_up()
        {
            if (m_vertical_menu.GetCurrentSelectedID() == m_top_selectable_id)
            {
                yield return m_vertical_menu.ShiftWindowUp();
            }
            else
            {
                yield return m_vertical_menu.SelectUp();
            }
        }

        private IEnumerator select_down()
        {
            yield return m_vertical_menu.SelectDown();
        }

        private void set_title(string title_text)
        {
            m_title.text = title_text;
        }

        private ControlType get_selected_payload()
        {
            return m_vertical_menu.GetSelectedPayload<ControlType>();
        }

        /// <summary>
        /// Resetting local position and scale after reparenting keeps each button at the attach
        /// point at unit size, regardless of the prefab's own transform values.
        /// </summary>
        private ControllerMappingButton instantiate_vertical_button()
        {
            ControllerMappingButton btn = Instantiate<ControllerMappingButton>(m_button_prefab);
            btn.transform.SetParent(m_button_attach_point);
            btn.transform.localPosition = Vector3.zero;
            btn.transform.localScale = Vector3.one;
            return btn;
        }

        /// <summary>
        /// Used for bindable rows: the body text is the comma-separated list of bound physical
        /// controls, or empty when none are bound.
        /// </summary>
        private BasicTitleSubTitleBoolDataElement make_data_element(string title, string body_text, ControlType payload)
        {
            BasicTitleSubTitleBoolDataElement data_elem = new BasicTitleSubTitleBoolDataElement(title, body_text);
            data_elem.SetPayload(payload);
            return data_elem;
        }

        /// <summary>
        /// Used for header rows, which carry only a title; the three boolean flags are passed to
        /// the element constructor as they stand.
        /// </summary>
        private BasicTitleSubTitleBoolDataElement make_data_element(string title, ControlType payload)
        {
            BasicTitleSubTitleBoolDataElement data_elem = new BasicTitleSubTitleBoolDataElement(title, true, false, true);
            data_elem.SetPayload(payload);
            return data_elem;
        }

        /// <summary>
        /// Must run only once, because it appends to both element lists; update_mapping_controller
        /// guarantees this by checking whether any buttons exist yet.
        /// </summary>
        private void initialize_mapping_controller(ListElem[] list_els)
        {
            // Create exactly as many controller buttons as the vertical menu is showing, or we have in the list - whichever is less
            // We do this first, birefly, because we need some IDs to pass to the controller for the first/initial selection
            int visible_size = (list_els.Length < m_vertical_menu.GetVisibleListSize()) ? list_els.Length : m_vertical_menu.GetVisibleListSize();
            // With the 47-row table and a menu showing 10 rows, this loop creates 10 buttons; a
            // menu showing 60 rows would get 47.
            for (int i = 0; i < visible_size; i++)
            {
                m_visual_elements.Add(instantiate_vertical_button());
            }

            // Populate data array with mapping list
            m_top_selectable_id = null;
            string first_selectable_id = null;
            for(int mapping_index = 0; mapping_index < list_els.Length; mapping_index++)
            {
                ListElem e = list_els[mapping_index];
                // Both halves negative is the header marker set up with NO_DIG and NO_ANA in
                // get_disp_mappings; every other row has exactly one non-negative half.
                bool is_spacer = (e.type.dig < 0) && (e.type.ana < 0);
                BasicTitleSubTitleBoolDataElement data_elem;
                if (is_spacer)
                {
                    data_elem = make_data_element(e.name, e.type);
                }
                else
                {
                    data_elem = make_data_element(e.name, string.Empty, e.type);
                    // Only the first non-header row is recorded; in the current table that is the
                    // row after the "MENUS" header.
                    if (first_selectable_id == null)
                    {
                        first_selectable_id = data_elem.GetId();
                        m_top_selectable_id = first_selectable_id;
                    }
                }
                m_data_elements.Add(data_elem);
            }

            // If the table had no bindable rows, null is passed as the initial selection.
            m_vertical_menu.Initialize(m_data_elements, m_visual_elements, first_selectable_id, m_anim_system);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_vertical_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_vertical_menu.TransitionOff();
        }

        /// <summary>
        /// Names shorter than 20 characters pass through unchanged; longer ones keep their first 17
        /// characters plus "...", so the result is always 20 long. For a 25-character name, diff is
        /// 5 and Remove(25 - 8) cuts at index 17.
        /// </summary>
        private string truncate_dev_name(string dev_name)
        {
            const int MAX_LEN = 20;
            if (dev_name.Length < MAX_LEN)
            {
                return dev_name;
            }

            int diff = dev_name.Length - MAX_LEN;
            string trunc = dev_name.Remove(dev_name.Length - (diff + 3));
            return trunc + "...";
        }

        /// <summary>
        /// Produces entries such as "Wheel A Button 3, Keyboard Space"; the separator is added only
        /// when something is already in the builder.
        /// </summary>
        void append_control_to_stringbuilder(StringBuilder sb, string controller, string control)
        {
            if (sb.Length > 0)
            {
                sb.Append(", ");
            }
            sb.Append(string.Format("{0} {1}", truncate_dev_name(controller), control));
        }

        /// <summary>
        /// Returns null on any non-PC platform; both refresh paths then leave the row text
        /// untouched.
        /// </summary>
        IVirtualPCController get_virt_controller()
        {
            IPCPlatformFeatures pc_platform = PlatformProxy.platformFeatures as IPCPlatformFeatures;
            if (pc_platform == null)
            {
                return null;
            }

            IVirtualPCController vcon = pc_platform.GetPCControllerManager().GetVirtualController(m_player_idx);
            return vcon;
        }

        /// <summary>
        /// The body text lists every physical mapping whose virtual control matches this row, in
        /// mapping-list order, with duplicates kept as they appear. A header row matches neither
        /// branch and gets an empty body.
        /// </summary>
        void update_element(ListElem e, IList<IInputMapping<ControllerDigitalControlType>> dig_mappings, IList<IInputMapping<ControllerAnalogControlType>> ana_mappings)
        {
            StringBuilder str = new StringBuilder();
            if (e.type.dig >= 0)
            {
                // For each physical digital control that is currently mapped to this element, add it to the string
                for (int mapping_idx = 0; mapping_idx < dig_mappings.Count; mapping_idx++)
                {
                    IInputMapping<ControllerDigitalControlType> dig = dig_mappings[mapping_idx];
                    if (dig.GetVirtualControl() == e.type.dig)
                    {
                        append_control_to_stringbuilder(str, dig.GetControllerName(), dig.GetControlName());
                    }
                }
            }
            else if (e.type.ana >= 0)
            {
                // For each physical analog control that is currently mapped to this element, add it to the string
                for (int mapping_idx = 0; mapping_idx < ana_mappings.Count; mapping_idx++)
                {
                    IInputMapping<ControllerAnalogControlType> ana = ana_mappings[mapping_idx];
                    if (ana.GetVirtualControl() == e.type.ana)
                    {
                        append_control_to_stringbuilder(str, ana.GetControllerName(), ana.GetControlName());
                    }
                }
            }

            // Replaces the row's data element with a fresh one rather than editing it, keyed by
            // the row's display name.
            m_vertical_menu.UpdateDataElement(e.name, make_data_element(e.name, str.ToString(), e.type));
        }

        // Refreshes every mapping row, creating the data and display elements first if they don't exist yet.
        // To refresh a single control after it has been mapped, use update_single_element instead
        private void update_mapping_controller()
        {
            IList<IInputMapping<ControllerDigitalControlType>> dig_mappings;
            IList<IInputMapping<ControllerAnalogControlType>> ana_mappings;

            ListElem[] disp_mappings = get_disp_mappings();

            // Initialization happens before the virtual-controller check, so the rows and headers
            // exist even when no PC controller is available.
            if (m_visual_elements.Count <= 0)
            {
                initialize_mapping_controller(disp_mappings);
            }

            IVirtualPCController vcon = get_virt_controller();
            // Without a virtual controller the loop below is skipped and rows keep the empty body
            // text given at initialization.
            if (vcon == null)
            {
                return;
            }
            dig_mappings = vcon.GetDigitalMappings();
            ana_mappings = vcon.GetAnalogMappings();

            for (int element_idx = 0; element_idx < disp_mappings.Length; element_idx++)
            {
                if ((disp_mappings[element_idx].type.dig < 0) && (disp_mappings[element_idx].type.ana < 0))
                {
                    // This is just a spacer line, so we don't need to populate it
                    continue; 
                }

                update_element(disp_mappings[element_idx], dig_mappings, ana_mappings);
            }
        }

        /// <summary>
        /// Looks up the row matching the given control type in a freshly built table and rewrites
        /// only that row; types not in the table are ignored.
        /// </summary>
        void update_single_element(ControlType type)
        {
            IVirtualPCController vcon = get_virt_controller();
            if (vcon == null)
            {
                return;
            }
            
            ListElem[] disp_mappings = get_disp_mappings();
            ListElem elem;
            // Returns the first row whose type compares equal to the requested one.
            elem = Array.Find(disp_mappings, delegate(ListElem x) { return x.type == type; });
            if (elem != null)
            {
                update_element(elem, vcon.GetDigitalMappings(), vcon.GetAnalogMappings());
            }
        }

        /// <summary>
        /// The title is one-based for display: index 1 shows "Player 2 Controls". The full refresh
        /// afterwards reloads every row for the new player.
        /// </summary>
        private void set_player(int player_idx)
        {
            m_player_idx = player_idx;

            set_title("Player " + (player_idx + 1) + " Controls");

            update_mapping_controller();
        }

        /// <summary>
        /// These message names are the contract with the handler, which sends "SetPlayer",
        /// "UpdateMappingElement", "GetSelectedPayload", "SelectUp" and "SelectDown" by these exact
        /// strings.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterRequest<ControlType>("GetSelectedPayload", get_selected_payload);
            m_msg_handler_registry.RegisterImmediateAction<ControlType>("UpdateMappingElement", update_single_element);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetPlayer", set_player);
            m_msg_handler_registry.RegisterImmediateAction("RefreshList", update_mapping_controller);
        }

    }
}
