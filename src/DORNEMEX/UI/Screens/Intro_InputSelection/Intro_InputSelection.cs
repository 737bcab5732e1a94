/*
 * Shows a horizontal list of two input cards, the controller with payload 0 and the wheel with
 * payload 1, starting on the controller card. mach_init builds the list and registers SelectLeft,
 * SelectRight and GetSelection for the handler, which maps the selected payload to its return
 * value. The transitions play the list controller's own on and off transitions and wait for them.
 */
namespace DORNEMEX.UI.Screens.Intro_InputSelection
{
    using DORNEMEX.UI.ElementControllers.MachElementControllers;
    using DORNEMEX.UI.Elements.MachElements;
    using DORNEMEX.UI.MachUI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class Intro_InputSelection : AMachScreen
    {
        [SerializeField]
        private InputHorizontalListController m_list_controller;
        [SerializeField]
        private Sprite m_controller_logo;
        [SerializeField]
        private Sprite m_wheel_logo;
        private const string TITLE = "CHOOSE YOUR INPUT DEVICE";
        private const string CONTROLLER_TITLE = "CONTROLLER";
        private const string WHEEL_TITLE = "WHEEL";

        private IEnumerator select_left()
        {
            yield return this.m_list_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return this.m_list_controller.SelectRight();
        }

        /// <summary>
        /// The payload of the selected card, 0 or 1, is what the handler tests to choose between
        /// controller and wheel.
        /// </summary>
        private int get_selection()
        {
            return this.m_list_controller.GetSelectedPayload<int>();
        }

        /// <summary>
        /// Pairs a title and logo with an int payload. The payload, not the list position, is what
        /// get_selection reports.
        /// </summary>
        private InputListDataElement make_input_card_data(string title, Sprite logo, int payload)
        {
            InputListDataElement blank1 = new InputListDataElement(title, logo);
            blank1.SetPayload<int>(payload);
            return blank1;
        }

        private void init_buttons()
        {
            List<InputListDataElement> data_list = new List<InputListDataElement>();
            data_list.Add(this.make_input_card_data(CONTROLLER_TITLE, this.m_controller_logo, 0));
            data_list.Add(this.make_input_card_data(WHEEL_TITLE, this.m_wheel_logo, 1));
            // The first card's id is the initial selection, so the screen opens on the controller.
            string id = data_list[0].GetId();
            this.m_list_controller.Initialize(data_list, id, this.m_anim_system);
            this.m_list_controller.SetTitle(TITLE);
        }

        protected override void mach_init()
        {
            this.init_buttons();
            this.m_msg_handler_registry.RegisterAction("SelectLeft", new MessageHandlerRegistry.CrtAction(this.select_left));
            this.m_msg_handler_registry.RegisterAction("SelectRight", new MessageHandlerRegistry.CrtAction(this.select_right));
            this.m_msg_handler_registry.RegisterRequest<int>("GetSelection", new Func<int>(this.get_selection));
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return this.m_list_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return this.m_list_controller.TransitionOff();
        }
    }
}
