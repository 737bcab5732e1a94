/*
 * Shows four input cards, controller, wheel, configure controls and other settings, in a
 * horizontal list. Each card carries an int payload from 0 to 3 in that order. Navigation comes in
 * through the "SelectLeft" and "SelectRight" actions, and the selected card's payload is read
 * through the "GetSelection" request. Both are registered in mach_init after the list is built.
 */
namespace DORNEMEX.UI.Screens.Options_InputSelection
{
    using System.Collections;
    using System.Collections.Generic;
    using DORNEMEX.UI.ElementControllers.MachElementControllers;
    using DORNEMEX.UI.Elements.MachElements;
    using DORNEMEX.UI.MachUI;
    using UnityEngine;

    public class Options_InputSelection : AMachScreen
    {
        // ----- constants -----
        private const string TITLE = "CHOOSE YOUR INPUT DEVICE";
        private const string CONTROLLER_TITLE = "CONTROLLER";
        private const string WHEEL_TITLE = "WHEEL";
        private const string CONFIG_TITLE = "CONFIGURE CONTROLS";
        private const string OTHER_TITLE = "OTHER SETTINGS";

        // ----- public properties -----

        // ----- private non-serializable fields -----
        // ----- serializable fields -----
        [SerializeField] private InputHorizontalListController m_list_controller;
        [SerializeField] private Sprite m_controller_logo;
        [SerializeField] private Sprite m_wheel_logo;
        [SerializeField] private Sprite m_config_logo;
        [SerializeField] private Sprite m_other_logo;

        // ----- private methods -----
        private IEnumerator select_left()
        {
            yield return m_list_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_list_controller.SelectRight();
        }

        private int get_selection()
        {
            // Returns the selected card's payload, for example 1 when the wheel card is selected.
            return m_list_controller.GetSelectedPayload<int>();
        }

        private InputListDataElement make_input_card_data(string title, Sprite logo, int payload)
        {
            var result = new InputListDataElement(title, logo);
            result.SetPayload(payload);
            return result;
        }

        /// <summary>
        /// The add order sets both the list order and the payloads, and the first card is the
        /// initial selection.
        /// </summary>
        private void init_buttons()
        {
            List<InputListDataElement> data = new List<InputListDataElement>();
            data.Add(make_input_card_data(CONTROLLER_TITLE, m_controller_logo, 0));
            data.Add(make_input_card_data(WHEEL_TITLE, m_wheel_logo, 1));
            data.Add(make_input_card_data(CONFIG_TITLE, m_config_logo, 2));
            data.Add(make_input_card_data(OTHER_TITLE, m_other_logo, 3));

            // initialize controller
            string first_id = data[0].GetId();

            m_list_controller.Initialize(data, first_id, m_anim_system);
            m_list_controller.SetTitle(TITLE);
        }

        protected override void mach_init()
        {
            init_buttons();
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterRequest<int>("GetSelection", get_selection);
        }

        /// <summary>
        /// Transitions are delegated wholly to the list controller, with no base transition call.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return m_list_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_list_controller.TransitionOff();
        }

    }
}
