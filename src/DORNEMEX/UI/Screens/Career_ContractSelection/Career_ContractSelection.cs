/*
 * Shows contract offers as a horizontal menu of driver slots, each carrying a TeamJoinParams
 * payload, beside the league logo, career status and the focused team's details. The handler
 * drives it through named messages. "SetPreSelected" must arrive before "CreateButtons" so that
 * the matching offer starts focused. "SetTeamDisplay" updates logo, stars, payout and car number,
 * "ShowCustomButton" toggles a prompt, and "SelectLeft", "SelectRight" and "GetSelectedPayload"
 * move and read the selection. mach_init records the current league, registers these messages and
 * fills the season and status displays. The league and pre-selection are static fields, so they
 * are shared by every instance of the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Career_ContractSelection
{
    public class Career_ContractSelection : AMachScreen
    {
        [SerializeField]
        Mach_CareerStatusDisplay m_career_status_display;
        [SerializeField]
        MachDriverIdHorizontalMenuController m_driver_menu;
        [SerializeField]
        Image[] m_league_logo;
        [SerializeField]
        Image m_team_logo;
        [SerializeField]
        StarDisplay m_stars;
        [SerializeField]
        Text m_season_year;
        [SerializeField]
        Image m_car_number;
        [SerializeField]
        Text m_payout_side;
        [SerializeField]
        Text m_payout_main;
        [SerializeField]
        MUI_ButtonPrompt m_custom_button;
        [SerializeField]
        Animator m_anim;
        private const string ANIM_TRANSITION_ON = "On";
        private const string ANIM_TRANSITION_OFF = "Off";
        
        /// <summary>
        /// Holds LeagueType.MAX until set_league first runs; adjust_team_display reads it for the
        /// player's rank.
        /// </summary>
        private static LeagueType m_current_league = LeagueType.MAX;
        private static IPersonaList m_persona_list = null;//Stored here between screen cycles to save on memory
        /// <summary>
        /// Because it is static, a value set during an earlier visit stays in effect until
        /// "SetPreSelected" is sent again.
        /// </summary>
        private static TeamJoinParams m_pre_selected_team_params;//Team to pre-select in the teambuilder options

        // Mach Messages
        // CUSTOM to this screen
        IEnumerator select_left()
        {
            yield return m_driver_menu.SelectLeft();
        }

        // CUSTOM to this screen
        IEnumerator select_right()
        {
            yield return m_driver_menu.SelectRight();
        }
        
        // CUSTOM to this screen
        TeamJoinParams get_selected_payload()
        {
            return m_driver_menu.GetSelectedPayload<TeamJoinParams>();
        }
        
        // CUSTOM to this screen
        IEnumerator adjust_team_display(TeamDisplayStruct team_display)
        {
            m_team_logo.sprite = team_display.team_logo;
            // The team rating is weighed against the player's rank in the league that set_league
            // last stored.
            m_stars.SetStars(team_display.team_rating, GetCareerProgress().GetCareerPlayerState().GetPlayerRank(m_current_league));

            string cash_amount = StringUtil.MakeCashString(team_display.team_payout);
            // Both payout texts get the same string. For example, 25000 becomes "$25,000 Per Race"
            // under a culture that groups digits with commas.
            m_payout_side.text = cash_amount + " Per Race";
            m_payout_main.text = cash_amount + " Per Race";

            m_car_number.sprite = team_display.car_number;

            yield break;
        }

        //-Set the league logo, and current league setting
        void set_league()
        {
            // Takes the league that is currently active in LeagueManager, caches it in the static
            // field, and gives every league logo image that league's logo.
            m_current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            Sprite logo = LeagueManager.Instance.GetLeagueInfo(m_current_league).logo;
            foreach (Image img in m_league_logo){
                img.sprite = logo;
            }
        }

        // CUSTOM to this screen
        MachTwoLineMenuDataElement make_data_element(string label, string label2, TeamJoinParams payload)
        {
            // Convenience overload that makes the item enabled, selectable and visible.
            return make_data_element(label, label2, payload, true, true, true);
        }

        MachTwoLineMenuDataElement make_data_element(string label, string label2, TeamJoinParams payload, bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachTwoLineMenuDataElement data_element = new MachTwoLineMenuDataElement(label, label2, is_enabled, is_selectable, is_visible);
            data_element.SetPayload<TeamJoinParams>(payload);
            return data_element;
        }

        // Mach Transitions
        protected override IEnumerator mach_transition_on()
        {
			// Each step waits for the previous one: first the base transition, then the "On"
			// animator clip through the anim system, then the driver menu's own transition.
			// Transition off follows the same order with the "Off" clip.
			yield return base.mach_transition_on();

            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on);

			yield return m_driver_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
			yield return base.mach_transition_off();

            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
			yield return m_anim_system.PlayTransition(transition_off);

			yield return m_driver_menu.TransitionOff();
        }

        // Mach Init
        protected override void mach_init()
        {
            set_league();

            //register actions to be called during the do process
            m_msg_handler_registry.RegisterAction ("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction ("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction<TeamDisplayStruct>("SetTeamDisplay", adjust_team_display);

			m_msg_handler_registry.RegisterImmediateAction<TeamJoinParams>("SetPreSelected", set_preselected_persona);
            m_msg_handler_registry.RegisterImmediateAction<List<ButtonInfo>>("CreateButtons", create_buttons);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCustomButton", show_custom_button);

            m_msg_handler_registry.RegisterRequest<TeamJoinParams>("GetSelectedPayload", get_selected_payload);

            m_season_year.text = "Season " + GSProxy.gameState.GetCareerProgress().GetCurrentSeasonCount().ToString();
            fill_in_place_display();
        }

        #region HelperFunctions
        private static ICareerProgress GetCareerProgress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            
            return career_progress;
        }
        #endregion

        #region Populating Personas
        private void set_preselected_persona(TeamJoinParams pre_selected)
        {
            m_pre_selected_team_params = pre_selected;
        }
        
        private void create_buttons(List<ButtonInfo> list_of_buttons)
        {
            // Refreshes the cached league and logos, so the star ratings and logos use the league
            // that is current when the buttons are built rather than when mach_init ran.
            set_league(); //Center the screen on the desired league

            List<MachTwoLineMenuDataElement> data_elements = new List<MachTwoLineMenuDataElement>();
            
            string id_of_pre_selected = null;
            foreach (ButtonInfo info in list_of_buttons)
            {
                data_elements.Add(make_data_element(info.driver_slot_label, info.team_label, info.button_payload));

                //Check to see if the account is pre-selected
                if (m_pre_selected_team_params.team_to_join == info.button_payload.team_to_join 
                    && m_pre_selected_team_params.driver_to_replace == info.button_payload.driver_to_replace)
                {
                    id_of_pre_selected = make_data_element(info.driver_slot_label, info.team_label, info.button_payload).GetId();
                }
            }

            //If does not match, just use the first
            if (id_of_pre_selected == null)
            {
                // Falls back to the first offer. With an empty list_of_buttons, indexing [0]
                // throws ArgumentOutOfRangeException.
                id_of_pre_selected = data_elements[0].GetId();
            }
            
            m_driver_menu.Initialize(data_elements, id_of_pre_selected, m_anim_system);
        }
        
        private void show_custom_button(bool show)
        {
            // SetHidden takes the opposite sense, so passing true shows the prompt.
            m_custom_button.SetHidden(!show);
        }
        #endregion

        #region Changing Displays
        void fill_in_place_display()
        {
            ICareerProgress career_progress = GetCareerProgress();
            ICareerPlayerState player_state = career_progress.GetCareerPlayerState();

            long fans = player_state.GetFans();
            long cash = player_state.GetMoney();
            int season = GetCareerProgress().GetCurrentSeasonCount();
            
            // The status display takes the season, cash, fans and momentum flag, all read from the
            // same career progress.
            m_career_status_display.SetData(season, cash, fans, player_state.HasMomentum());
		}
        #endregion

    }//end of class
}//end of namespace
