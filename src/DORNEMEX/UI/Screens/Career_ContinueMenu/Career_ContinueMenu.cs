/*
 * Builds a two-item vertical menu, one item to continue the career and one to reset it, and lets
 * the screen's handler drive it through named messages. mach_init registers "SelectUp",
 * "SelectDown" and "GetSelectedPayload" on the message registry. It then creates one button visual
 * per item under the attach point and passes the data list to the menu controller with the first
 * item selected. Transitions on and off are handed entirely to the menu controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ContinueMenu
{
    public class Career_ContinueMenu : AMachScreen
    {
        [SerializeField]
        MachBasicVerticalMenuController m_vertical_menu;
        [SerializeField]
        MachVerticalMenuButtonVisualElement m_button_prefab;
        [SerializeField]
        Transform m_button_attach_point;

        /// <summary>
        /// The payload of each item is its label, so the handler tells the two choices apart by
        /// comparing the selected payload with these exact strings; changing a label here changes
        /// the text the handler must match.
        /// </summary>
        public const string CONTINUE_LABEL = "CONTINUE CAREER";
        public const string DELETE_LABEL = "RESET CAREER";

        //Mach Message
        // CUSTOM to this screen
        IEnumerator select_up()
        {
            yield return m_vertical_menu.SelectUp();
        }

        // CUSTOM to this screen
        IEnumerator select_down()
        {
            yield return m_vertical_menu.SelectDown();
        }

        // CUSTOM to this screen
        string get_selected_payload()
        {
            return m_vertical_menu.GetSelectedPayload<string>();
        }

        void instantiate_vertical_button()
        {
            // Each call adds one more button visual under the attach point; the instance is set up
            // here but not returned or stored.
            MachVerticalMenuButtonVisualElement instantiated_button = Instantiate<MachVerticalMenuButtonVisualElement>(m_button_prefab);

            instantiated_button.transform.SetParent(m_button_attach_point);
            // SetParent keeps the world position by default, so local position and scale are reset
            // afterwards to put the button at the attach point's origin at unit size.
            instantiated_button.transform.localPosition = Vector3.zero;
            instantiated_button.transform.localScale = Vector3.one;
        }

        MachBasicMenuDataElement make_data_element(string label)
        {
            instantiate_vertical_button();

            MachBasicMenuDataElement data_element = new MachBasicMenuDataElement(label);
            // The label doubles as the string payload that get_selected_payload reads back.
            data_element.SetPayload<string>(label);
            return data_element;
        }

        //Mach Transitions
        protected override IEnumerator mach_transition_on()
        {
            yield return m_vertical_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_vertical_menu.TransitionOff();
        }

        protected override void mach_init()
        {
            //register actions to be called during the do process
            m_msg_handler_registry.RegisterAction ("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction ("SelectUp", select_up);
            
            m_msg_handler_registry.RegisterRequest<string>("GetSelectedPayload", get_selected_payload);
            
            //populate and initialize menu
            List<MachBasicMenuDataElement> data_elements = new List<MachBasicMenuDataElement>();

            MachBasicMenuDataElement data_element = null;
            data_element = make_data_element(CONTINUE_LABEL);
            data_elements.Add(data_element);

            data_element = make_data_element(DELETE_LABEL);
            data_elements.Add(data_element);

            // The first item added, the continue entry, becomes the initial selection.
            string id_of_first_item = data_elements[0].GetId();

            m_vertical_menu.Initialize(data_elements, id_of_first_item, m_anim_system);
        }
    }//end of class
}//end of namespace
