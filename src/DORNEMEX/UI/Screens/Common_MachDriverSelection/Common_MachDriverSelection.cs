/*
 * Builds the screen side of driver selection: a horizontal menu of the league's personas plus one
 * custom player persona, sorted by last name. It shows the focused driver's name, hometown, car
 * number, team logo, headshot and an optional paint job panel. Handlers drive it through messages
 * registered in mach_init. CreateButtons must run first, because it fills m_persona_list, where
 * SetDriverDisplay looks personas up. CreateButtons takes a player index, so the same screen is
 * rebuilt for each split-screen player, with focus on that player's current driver and a title
 * naming the player. Car rotation starts on the way on and stops after the menu has left.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{
    ///<summary>
    /// The MACH-based manager class for BaseScreen managing the
    /// driver selection screen.
    ///</summary>
    public class Common_MachDriverSelection : AMachScreen
    {
        #region Internal UI Elements
        [SerializeField]
        MachDriverIdHorizontalMenuController    m_driver_menu;
        [SerializeField]
        GameObject                              m_paintjob_display;

        /// <summary>
        /// Every Text in this array gets the same driver name.
        /// </summary>
        [SerializeField]
        Text[]          m_driver_names;
        /// <summary>
        /// When the hometown is empty, the left field shows a placeholder and the right field is
        /// hidden instead.
        /// </summary>
        [SerializeField]
        Text            m_driver_hometown_left;
        [SerializeField]
        Text            m_driver_hometown_right;
        [SerializeField]
        Image           m_driver_number;
        [SerializeField]
        Image           m_team_logo;

        [SerializeField]
        MUI_DriverHeadshot m_headshot;

        [SerializeField]
        GameObject[] m_split_screen_displays; // One for each player...activates split screen-specific UI for each player.

        [SerializeField]
        Text m_split_screen_title_text; // Indicates what player we're selecting for


        [SerializeField]
        Animator m_anim;

        #endregion

        const string ANIM_TRANSITION_ON = "On";
        const string ANIM_TRANSITION_OFF = "Off";

        /// <summary>
        /// Rebuilt by each CreateButtons call, in the same index order as the menu buttons.
        /// adjust_driver_display looks personas up here by id.
        /// </summary>
        IPersonaList m_persona_list;


        #region Animation Actions and Requests
        IEnumerator select_left()
        {
            yield return m_driver_menu.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_driver_menu.SelectRight();
        }

        PersonaId get_right_payload()
        {
            return m_driver_menu.GetRightPayload<PersonaId>();
        }

        PersonaId get_left_payload()
        {
            return m_driver_menu.GetLeftPayload<PersonaId>();
        }

        /// <summary>
        /// Returns the PersonaId attached to the focused button.
        /// </summary>
        PersonaId get_selected_payload()
        {
            return m_driver_menu.GetSelectedPayload<PersonaId>();
        }

        /// <summary>
        /// Looks the persona up in m_persona_list, so CreateButtons must have run first. It fills
        /// every name field, the hometown pair, the number and the logo, then awaits the headshot
        /// swap and applies the paint job flag from the same struct.
        /// </summary>
        IEnumerator adjust_driver_display(DriverDisplayStruct driver_display)
        {
            IPersona persona = m_persona_list.GetById(driver_display.persona_id);
            foreach (Text driver_name in m_driver_names)
            {
                driver_name.text = persona.driverName;
            }

            // Example: an empty or null hometown hides the right field and shows "- - -" on the
            // left, while a non-empty hometown appears in both fields.
            bool hometown_is_active = !string.IsNullOrEmpty(persona.homeTown);
            m_driver_hometown_right.gameObject.SetActive(hometown_is_active);

            m_driver_hometown_left.text = hometown_is_active ? persona.homeTown : "- - -";
            m_driver_hometown_right.text = persona.homeTown;
            m_driver_number.sprite = PersonaAssetWarehouse.GetCarNumberImage(persona);
            m_team_logo.sprite = PersonaAssetWarehouse.GetTeamLogo(persona);

            yield return switch_headshots(persona);

            yield return set_paintjob_visibility(driver_display.display_paintjob);
        }

        IEnumerator set_paintjob_visibility(bool is_visible)
        {
            m_paintjob_display.SetActive(is_visible);

            yield break;
        }
        #endregion

        #region Non-Animated Actions and Requests

        /// <summary>
        /// Shorthand for a button that is enabled, selectable and visible.
        /// </summary>
        MachTwoLineMenuDataElement make_data_element( string label, string label2, PersonaId payload )
        {
            return make_data_element ( label, label2, payload, true, true, true);
        }

        /// <summary>
        /// Attaches the persona id as the payload that the Get*Payload requests read back.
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
            // Rotation starts before the base transition; mach_transition_off stops it only after
            // the menu has transitioned off.
            UICar.StartRotatingImmediateAnim();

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

            UICar.StopAnim();
        }

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction<bool>("DisplayPaintjobOption", set_paintjob_visibility);
            m_msg_handler_registry.RegisterAction<DriverDisplayStruct>("SetDriverDisplay", adjust_driver_display);
            // These two take void methods and finish in the same call, with nothing to await.
            m_msg_handler_registry.RegisterImmediateAction<int>("CreateButtons", create_buttons);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowSplitScreen", show_split_screen_displays);

            m_msg_handler_registry.RegisterRequest<PersonaId>("GetRightPayload", get_right_payload);
            m_msg_handler_registry.RegisterRequest<PersonaId>("GetLeftPayload", get_left_payload);
            m_msg_handler_registry.RegisterRequest<PersonaId>("GetSelectedPayload", get_selected_payload);
        }

        /// <summary>
        /// Static. Collects the league personas into a new list, adds one CustomPlayerPersona and
        /// sorts everything by last name. The custom entry therefore lands among the drivers by its
        /// last name instead of at the end.
        /// </summary>
        static List<IPersona> get_ordered_persona_list()
        {
            IPersonaList persona_list = GameDataManager.GetLeagueData().personaList;
            List<IPersona> ordered_persona_list = new List<IPersona>(persona_list.Count);
            foreach (IPersona persona in persona_list)
            {
                ordered_persona_list.Add(persona);
            }

            ordered_persona_list.Add(new CustomPlayerPersona());

            ordered_persona_list.Sort(Persona.SortByLastName);
            return ordered_persona_list;
        }

        void create_buttons(int player_idx)
        {
            // Builds a fresh sorted list on each call; its indexes line up with btn_list below.
            m_persona_list = new SimplePersonaList(get_ordered_persona_list());

            // The player's current base persona decides the starting focus; for example,
            // player_idx 1 reads the second selected-driver slot.
            PersonaId starting_driver = GameState.GSProxy.gameState.GetSelectedDrivers()[player_idx].base_persona_id;
            List<MachTwoLineMenuDataElement> btn_list = new List<MachTwoLineMenuDataElement>();
            string default_payload = string.Empty;

            for (int driver_idx = 0; driver_idx < m_persona_list.Count; ++driver_idx)
            {
                btn_list.Add(make_data_element(m_persona_list[driver_idx].firstName.ToUpper(), m_persona_list[driver_idx].lastName.ToUpper(), m_persona_list[driver_idx].id));

                // A match sets default_payload to that button's id. With no match it stays empty
                // and is passed to Initialize unchanged.
                if (starting_driver == m_persona_list[driver_idx].id)
                {
                    default_payload = btn_list[driver_idx].GetId();
                }
            }

            m_driver_menu.Initialize(btn_list, default_payload, m_anim_system);

            adjust_split_screen_title(player_idx);
        }

        /// <summary>
        /// Completes without waiting; adjust_driver_display awaits it.
        /// </summary>
        IEnumerator switch_headshots(IPersona new_persona)
        {
            m_headshot.SetPersona(new_persona);
            yield break;
        }

        /// <summary>
        /// Switches every per-player split-screen object on or off together.
        /// </summary>
        void show_split_screen_displays(bool is_visible)
        {
            foreach (GameObject split_screen_display in m_split_screen_displays)
            {
                split_screen_display.SetActive(is_visible);
            }
        }

        void adjust_split_screen_title(int player_number)
        {
            // The title number is the index plus one, so index 0 gives "Player 1".
            m_split_screen_title_text.text = "Player " + (player_number + 1);
        }
    }
}
