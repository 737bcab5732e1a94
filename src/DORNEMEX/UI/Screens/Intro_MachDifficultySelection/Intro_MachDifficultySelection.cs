/*
 * Shows a horizontal list of two experience cards under a fixed heading: normal with payload 0 and
 * expert with payload 1, each with a title, description and logo. mach_init builds the list with
 * the normal card selected first, and registers SelectLeft, SelectRight and GetSelection. The
 * difficulty handler uses these to move and read the selection. The transitions play the list
 * controller's own on and off transitions and wait for them.
 */
namespace DORNEMEX.UI.Screens.Intro_MachDifficultySelection
{
    using DORNEMEX.UI.ElementControllers.MachElementControllers;
    using DORNEMEX.UI.Elements;
    using DORNEMEX.UI.Elements.MachElements;
    using DORNEMEX.UI.MachUI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class Intro_MachDifficultySelection : AMachScreen
    {
        [SerializeField]
        private MachExperienceHorizontalListController m_list_controller;
        [SerializeField]
        private MachExperienceListDisplayElement m_button_prefab;
        [SerializeField]
        private Transform m_button_attach_point;
        [SerializeField]
        private Sprite m_normal_logo;
        [SerializeField]
        private Sprite m_expert_logo;
        private const string TITLE = "CHOOSE YOUR DRIVING EXPERIENCE";
        private const string NORMAL_TITLE = "NORMAL";
        private const string NORMAL_TEXT = "A more casual experience with easier AI, stability help, and short races. A great choice for all skill levels.";
        private const string EXPERT_TITLE = "EXPERT";
        private const string EXPERT_TEXT = "A more challenging experience with hard AI, no stability help, and races that require pitting. The choice for the seasoned driver.";

        private IEnumerator select_left()
        {
            yield return this.m_list_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return this.m_list_controller.SelectRight();
        }

        private int get_selection()
        {
            // Returns the selected card's payload, which the handler maps to NORMAL for 0 and
            // EXPERT for anything else.
            return this.m_list_controller.GetSelectedPayload<int>();
        }

        /// <summary>
        /// The payload is stored on the data element, so the payload values given in init_buttons
        /// must agree with the handler's mapping.
        /// </summary>
        private MachExperienceListDataElement make_experience_card_data(string title, string body, Sprite track_logo, int payload)
        {
            MachExperienceListDataElement blank1 = new MachExperienceListDataElement(title, body, track_logo);
            blank1.SetPayload<int>(payload);
            return blank1;
        }

        private MachExperienceListDisplayElement make_experience_card_display()
        {
            MachExperienceListDisplayElement element = UnityEngine.Object.Instantiate<MachExperienceListDisplayElement>(this.m_button_prefab, m_button_attach_point, false);
            element.transform.position = Vector3.zero;
            element.transform.localScale = Vector3.one;
            return element;
        }

        private void init_buttons()
        {
            List<MachExperienceListDataElement> data_list = new List<MachExperienceListDataElement>();
            // Payload 0 must stay on the normal card because the handler treats 0 as NORMAL.
            data_list.Add(this.make_experience_card_data(NORMAL_TITLE, NORMAL_TEXT, this.m_normal_logo, 0));
            data_list.Add(this.make_experience_card_data(EXPERT_TITLE, EXPERT_TEXT, this.m_expert_logo, 1));
            // The initial selection is the first card's id, so the screen opens on normal.
            string id = data_list[0].GetId();
            this.m_list_controller.Initialize(data_list, id, this.m_anim_system);
            this.m_list_controller.SetTitle(TITLE);
        }

        protected override void mach_init()
        {
            // The list is built before the messages that read from it are registered.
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
