/*
 * Builds the screen side of the favorite-driver picker: a horizontal menu of every cup-league
 * persona, sorted by last name. Handlers drive it through named messages. mach_init registers
 * SelectLeft, SelectRight, SetIntroDisplay and GetSelectedPayload and then builds the buttons, so
 * the menu exists before any handler sends a message. Each button carries its PersonaId as
 * payload, and handlers read it back after every move. The on and off transitions play the
 * screen's animator and then the menu's own transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.Types;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Common_MachChooseDriverIcon
{
    ///<summary>
    /// The MACH system manager for the driver icon selection screen.
    ///</summary>
    public class Common_MachChooseDriverIcon : AMachScreen
    {
        #region Internal Properties
        [SerializeField]
        Animator                                m_anim;
        /// <summary>
        /// Holds the driver buttons; every selection change and payload lookup goes through it.
        /// </summary>
        [SerializeField]
        MachDriverIdHorizontalMenuController    m_driver_menu;
        /// <summary>
        /// Hidden or shown through the SetIntroDisplay message.
        /// </summary>
        [SerializeField]
        MUI_ButtonPrompt                        m_cancel_button;
        #endregion

        /// <summary>
        /// State names played on m_anim by the on and off transitions.
        /// </summary>
        const string ANIM_TRANSITION_ON = "On";
        const string ANIM_TRANSITION_OFF = "Off";

        #region Animation Routines
        IEnumerator select_left()
        {
            yield return m_driver_menu.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_driver_menu.SelectRight();
        }

        /// <summary>
        /// Returns the PersonaId of the focused button. Handlers call it after SelectLeft or
        /// SelectRight to learn which driver is now chosen.
        /// </summary>
        PersonaId get_selected_payload()
        {
            return m_driver_menu.GetSelectedPayload<PersonaId>();
        }

        /// <summary>
        /// Hides the cancel prompt when is_intro is true. The intro handler acts only on accept,
        /// left and right. Completes without waiting.
        /// </summary>
        IEnumerator set_for_intro_display(bool is_intro)
        {
            m_cancel_button.SetHidden(is_intro);
            yield break;
        }
        #endregion

        #region Non-Animating Messages
        /// <summary>
        /// Shorthand for a button that is enabled, selectable and visible.
        /// </summary>
        MachTwoLineMenuDataElement make_data_element(string label, string label2, PersonaId payload)
        {
            return make_data_element(label, label2, payload, true, true, true);
        }

        /// <summary>
        /// Builds a two-line button and attaches the persona id as its payload, which
        /// get_selected_payload later reads back.
        /// </summary>
        MachTwoLineMenuDataElement make_data_element(string label, string label2, PersonaId payload, bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachTwoLineMenuDataElement element = new MachTwoLineMenuDataElement(label, label2, is_enabled, is_selectable, is_visible);
            element.SetPayload<PersonaId>(payload);
            return element;
        }
        #endregion

        protected override IEnumerator mach_transition_on()
        {
            // Runs the base transition first, then the animator's On state, then the menu's own
            // transition, each awaited in turn.
            yield return base.mach_transition_on();

            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on, false);

            yield return m_driver_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();

            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
            yield return m_anim_system.PlayTransition(transition_off, false);

            yield return m_driver_menu.TransitionOff();
        }

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction<bool>("SetIntroDisplay", set_for_intro_display);
            m_msg_handler_registry.RegisterRequest<PersonaId>("GetSelectedPayload", get_selected_payload);

            // Building the buttons during init means the menu is ready before any transition or
            // message reaches it.
            create_buttons();
        }

        /// <summary>
        /// Copies the cup league's personas into a new list and sorts the copy by last name, so the
        /// league's own list keeps its order.
        /// </summary>
        List<Persona> get_ordered_driver_list()
        {
            IPersonaList persona_list = LeagueManager.Instance.GetLeagueDataProvider(LeagueType.CUP).personaList;
            List<Persona> ordered_driver_list = new List<Persona>(persona_list.Count);
            foreach (Persona persona in persona_list)
            {
                ordered_driver_list.Add(persona);
            }

            ordered_driver_list.Sort(Persona.SortByLastName);
            return ordered_driver_list;
        }

        void create_buttons()
        {
            List<MachTwoLineMenuDataElement> btn_list = new List<MachTwoLineMenuDataElement>();
            List<Persona> ordered_persona_list = get_ordered_driver_list();

            // The stored favorite decides which button starts with focus.
            PersonaId starting_driver = GSProxy.playerState.GetFavoritePersonaId();
            string default_button = string.Empty;

            for (int driver_idx = 0; driver_idx < ordered_persona_list.Count; ++driver_idx)
            {
                // First and last names become the two upper-cased lines. Exactly one button is
                // added per persona, so btn_list[driver_idx] is always the button just added.
                btn_list.Add(make_data_element(ordered_persona_list[driver_idx].firstName.ToUpper(), ordered_persona_list[driver_idx].lastName.ToUpper(), ordered_persona_list[driver_idx].id));

                if (starting_driver == ordered_persona_list[driver_idx].id)
                {
                    default_button = btn_list[driver_idx].GetId();
                }
            }
            // If no persona matches the favorite, focus falls back to the first button. For
            // example, a favorite missing from the cup list starts on the alphabetically first
            // driver.
            if ( default_button == string.Empty )
            {
                default_button = btn_list[0].GetId();
            }
            m_driver_menu.Initialize(btn_list, default_button, m_anim_system);
        }
    }
}
