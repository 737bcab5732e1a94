/*
 * Holds the league menu screen and the button description that handlers send to it. Handlers reach
 * the screen only through the names registered in mach_init: SetButtons takes a list of ButtonInfo
 * and SetTitle takes a title. SelectUp and SelectDown move the highlight, and GetSelectedPayload
 * reads the highlighted button's payload. create_buttons turns each ButtonInfo into a menu data
 * element and hands the list and the start element to the vertical menu controller, which also
 * runs the transitions.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    /// <summary>
    /// One menu entry as a handler describes it; payload is what GetSelectedPayload returns while
    /// this entry is highlighted, and is_start marks the entry the menu opens on.
    /// </summary>
    public struct ButtonInfo
    {
        public UnityEngine.Sprite logo;
        public string label;
        public Common_MachLeagueSelectionReturnValue payload;
        public bool is_start;
        public bool is_enabled;
        public bool is_contract;

        /// <summary>
        /// Form for plain league buttons, with is_contract left false.
        /// </summary>
        public ButtonInfo(UnityEngine.Sprite _logo, string _label, Common_MachLeagueSelectionReturnValue _payload,
                          bool starter, bool enabled)
        {
            logo = _logo;
            label = _label;
            payload = _payload;
            is_start = starter;
            is_enabled = enabled;
            is_contract = false;
        }

        public ButtonInfo(UnityEngine.Sprite _logo, string _label, bool _is_contract, Common_MachLeagueSelectionReturnValue _payload,
                          bool starter, bool enabled)
        {
            logo = _logo;
            label = _label;
            payload = _payload;
            is_start = starter;
            is_enabled = enabled;
            is_contract = _is_contract;
        }
    }

    /* Screen for selecting a league from a vertical menu. */
    public class Common_MachLeagueSelection : AMachScreen
    {
        /// <summary>
        /// Menu controller that holds the entries and the highlight and plays the on and off
        /// transitions; each action below forwards to it.
        /// </summary>
        [SerializeField]
        MachLeagueVerticalMenuController m_main_menu;

        // Title shown above the menu.
        [SerializeField]
        Text m_title;

        /* After translating the input, spin the cycler up. */
        IEnumerator select_up()
        {
            yield return m_main_menu.SelectUp();
        }

        /* After translating the input, spin the cycler down. */
        IEnumerator select_down()
        {
            yield return m_main_menu.SelectDown();
        }

        Common_MachLeagueSelectionReturnValue get_selected_payload()
        {
            return m_main_menu.GetSelectedPayload<Common_MachLeagueSelectionReturnValue>();
        }

        // Creates a data element.
        MachLeagueDataElement make_data_element(string label, UnityEngine.Sprite logo, bool contract, Common_MachLeagueSelectionReturnValue payload)
        {
            // Short form that makes the element enabled, selectable and visible.
            return make_data_element(label, logo, contract, payload, true, true, true);
        }

        // Overload for enabling / disabling buttons.
        MachLeagueDataElement make_data_element(string label, UnityEngine.Sprite logo, bool is_contract, Common_MachLeagueSelectionReturnValue payload,
                                                              bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachLeagueDataElement element = new MachLeagueDataElement(label, logo, is_contract, is_enabled, is_selectable, is_visible);
            element.SetPayload(payload);
            return element;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_main_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_main_menu.TransitionOff();
        }

        protected override void mach_init()
        {
            // These names must match the strings the handlers pass to DoAction, DoImmediateAction
            // and GetValue.
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterRequest<Common_MachLeagueSelectionReturnValue>("GetSelectedPayload", get_selected_payload);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);

            m_msg_handler_registry.RegisterImmediateAction<List<ButtonInfo>>("SetButtons", create_buttons);
        }

        void set_title(string label)
        {
            m_title.text = label;
        }

        /// <summary>
        /// Each entry's is_enabled is passed as both the enabled and the selectable flag, and every
        /// entry is made visible.
        /// </summary>
        void create_buttons(List<ButtonInfo> list_of_buttons)
        {
            List<MachLeagueDataElement> new_list = new List<MachLeagueDataElement>();

            string start_id = null;
            for (int i = 0; i < list_of_buttons.Count; ++i)
            {
                new_list.Add(make_data_element(list_of_buttons[i].label, list_of_buttons[i].logo,
                             list_of_buttons[i].is_contract, list_of_buttons[i].payload, 
                             list_of_buttons[i].is_enabled, list_of_buttons[i].is_enabled, true)); // Show them, even if blocked
                // If several entries carry is_start, the last one wins.
                if (list_of_buttons[i].is_start)
                {
                    start_id = new_list[i].GetId();
                }
            }

            // With no entry flagged, the menu starts on the first one, so the list must hold at
            // least one button.
            if (start_id == null)
                start_id = new_list[0].GetId();

            m_main_menu.Initialize(new_list,start_id,m_anim_system);
        }
    }
}
