/*
 * Builds and runs the contract choice screen. mach_init walks the teams available in the current
 * league and makes one button per member, plus one "CUSTOM" button when a team has fewer than four
 * members. Each button carries a TeamJoinParams payload naming the persona, the team and the
 * team's index in m_available_teams. Every later selection goes through set_driver, which loads
 * the car preview and then sets m_selected_team; mach_update does not read input until that field
 * is set. Accepting, or confirming the custom-car popup, returns a FORWARD result built from the
 * stored selection; cancel returns HA_BACK.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_ContractSelection{

    /// <summary>
    /// Values handed to the screen's "SetTeamDisplay" action for the selected team.
    /// </summary>
    public struct TeamDisplayStruct {
        public Sprite team_logo;
        public int team_rating;
        public long team_payout;
        public Sprite car_number;

        public TeamDisplayStruct(Sprite logo, int rating, long payout, Sprite car_num) {
            team_logo = logo;
            team_rating = rating;
            team_payout = payout;
            car_number = car_num;
        }
    }

    /// <summary>
    /// Label pair and payload for one selection button; the payload is read back through
    /// "GetSelectedPayload".
    /// </summary>
    public struct ButtonInfo
    {
        public string team_label;
        public string driver_slot_label;
        public TeamJoinParams button_payload;

        public ButtonInfo(string team_name, string car_number, TeamJoinParams payload) {
            team_label = team_name;
            driver_slot_label = car_number;
            button_payload = payload;
        }
    }

    /// <summary>
    /// Identifies one selectable slot; available_team_display_idx indexes m_available_teams, so it
    /// is only valid for the list built in mach_init.
    /// </summary>
    public struct TeamJoinParams {
        public PersonaId driver_to_replace;
        public TeamId team_to_join;
        public int available_team_display_idx;

        public TeamJoinParams(PersonaId d_to_replace, TeamId team_id, int team_display_idx) {
            driver_to_replace = d_to_replace;
            team_to_join = team_id;
            available_team_display_idx = team_display_idx;
        }
    }

    public class Career_ContractSelectionHandler : AMachScreenHandler<Career_ContractSelectionReturn>
    {
        private TeamJoinParams m_selected_team_join_params;
        private TeamDisplay m_selected_team;
        private CarAppearanceId m_selected_appearance;
        private List<CarAppearanceId> m_car_appearances;
        private List<TeamDisplay> m_available_teams;
        private IPersonaList m_persona_list;
        /// <summary>
        /// A team holding this many members gets no CUSTOM button, and only such a full team allows
        /// the ALT2 custom-car replacement.
        /// </summary>
        private const int MAX_TEAM_MEMBERS = 4;

        public Career_ContractSelectionHandler(TeamJoinParams preselected_team_join_params)
            : base(typeof(Career_ContractSelection).ToString(), HandlerAction.HA_PRESENT)
        {
            m_selected_team_join_params = preselected_team_join_params;
        }

        protected override void mach_init()
        {
            // The screen is told about a preselection only when the incoming params name a driver.
            if (m_selected_team_join_params.driver_to_replace != null) {
                m_screen.DoImmediateAction<TeamJoinParams>("SetPreSelected", m_selected_team_join_params);
            }

            m_available_teams = (GSProxy.gameState.GetCareerProgress()).GetAvailableTeams(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
            List<ButtonInfo> button_infos = new List<ButtonInfo>();
            List<IPersona> persona_list = new List<IPersona>();
            for (int i = 0; i < m_available_teams.Count; i++) {
                TeamDisplay cur_list_team = m_available_teams[i];
                int members_to_show = 0;
                foreach (IPersona cur_team_persona in cur_list_team.members) {
                    // For example, carNumberString "7" gives the slot label "#7 CAR".
                    string car_num = "#" + cur_team_persona.carNumberString + " CAR";
                    button_infos.Add(new ButtonInfo(cur_list_team.teamName.ToUpper(), car_num, new TeamJoinParams(cur_team_persona.id, cur_list_team.id, i)));
                    persona_list.Add(cur_team_persona);
                    members_to_show++;
                }

                // A team with 3 members gets 3 driver buttons plus one CUSTOM button; a team with
                // 4 gets only its 4 driver buttons. The custom persona is added to persona_list as
                // well, so get_persona_by_id can resolve its id later.
                if (members_to_show < MAX_TEAM_MEMBERS) {
                    IPersona customPersona = new CustomPlayerPersona();
                    button_infos.Add(new ButtonInfo(cur_list_team.teamName.ToUpper(), "CUSTOM", new TeamJoinParams(customPersona.id, cur_list_team.id, i)));
                    persona_list.Add(customPersona);
                }
            }

            // Holds every persona referenced by a button payload; set_driver and the ALT2 branch
            // look personas up here.
            m_persona_list = new SimplePersonaList(persona_list);
            m_screen.DoImmediateAction<List<ButtonInfo>>("CreateButtons", button_infos);
            // The screen may already point at a preselected button, so the first preview uses
            // whatever payload it reports rather than the first team.
            TeamJoinParams new_selected_team_params = m_screen.GetValue<TeamJoinParams>("GetSelectedPayload");
            // Starts the first preview without waiting, since mach_init is not a coroutine; the
            // car may still be loading when mach_update starts, so it waits for the selection.
            DORNEMEXCoroutine.StartCoroutine(switch_team(new_selected_team_params));
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            // m_selected_team stays null until the first set_driver call has finished loading the
            // car appearance.
            while (m_selected_team == null) {
                yield return null;
            }
            while (!should_exit) {
                if (m_input_state.ACCEPT_BTN) {
                    set_moving_forward_return_value(HandlerAction.HA_ACCEPT);
                    should_exit = true;
                } else if (m_input_state.CANCEL_BTN) {
                    SetReturnValue(new Career_ContractSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                } else if (m_input_state.LEFT) {
                    // The screen moves its selection first, so the payload read next belongs to
                    // the newly selected button.
                    yield return m_screen.DoAction("SelectLeft");                    
                    TeamJoinParams next_team = m_screen.GetValue<TeamJoinParams>("GetSelectedPayload");
                    yield return switch_team(next_team);
                } else if (m_input_state.RIGHT) {
                    yield return m_screen.DoAction("SelectRight");
                    TeamJoinParams next_team = m_screen.GetValue<TeamJoinParams>("GetSelectedPayload");
                    yield return switch_team(next_team);
                } 
                else if (m_input_state.ALT2_BTN && m_selected_team.members.Count == MAX_TEAM_MEMBERS) {
                    string car_num = get_persona_by_id(m_selected_team_join_params.driver_to_replace).carNumberString;
                    string body_text = "Would you like to replace the #" + car_num + " car with your custom car?";
                    MachPopupHandler popHandler = new MachPopupHandler(HandlerAction.HA_OPTION, "USE CUSTOM CAR", body_text, "Accept", "Cancel", true);
                    yield return MachUIWindowManager.DoScreen(popHandler);
                    if (popHandler.retval.accept) {
                        // Choosing the custom car forces CAREER_ID and exits with HA_CONFIRM
                        // instead of HA_ACCEPT.
                        m_selected_appearance = CarAppearanceId.CAREER_ID;
                        set_moving_forward_return_value(HandlerAction.HA_CONFIRM);
                        should_exit = true;
                    }
                }
                yield return null;
            }
        }

        public override Career_ContractSelectionReturn GetExitValue()
        {
            return new Career_ContractSelectionReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Loads the persona's appearance list before set_car_appearance, which picks from it. The
        /// selection fields are written only after the car has loaded; that write ends
        /// mach_update's wait.
        /// </summary>
        private IEnumerator set_driver(TeamJoinParams team_join, CarAppearanceId appearance_id)
        {
            m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(team_join.driver_to_replace);
            yield return set_car_appearance(team_join.driver_to_replace, appearance_id);
            m_selected_team_join_params = team_join;
            m_selected_team = m_available_teams[team_join.available_team_display_idx];
            Sprite car_num_sprite = PersonaAssetWarehouse.GetCarNumberImage(get_persona_by_id(m_selected_team_join_params.driver_to_replace));
            TeamDisplayStruct team_display = new TeamDisplayStruct(m_selected_team.teamLogo, m_selected_team.ranking, m_selected_team.payout, car_num_sprite);
            m_screen.DoImmediateAction<bool>("ShowCustomButton", m_selected_team.members.Count == MAX_TEAM_MEMBERS);
            yield return m_screen.DoAction<TeamDisplayStruct>("SetTeamDisplay", team_display);
        }

        private IEnumerator switch_team(TeamJoinParams team_join)
        {
            yield return set_driver(team_join, CarAppearanceId.INVALID_ID);
        }

        private IEnumerator next_paintjob()
        {
            // Steps to the next appearance and wraps around: with 3 appearances and the current
            // one at index 2, it moves to index 0. When the current one is not in the list,
            // FindIndex gives -1, so index 0 is chosen.
            int i = m_car_appearances.FindIndex(x => x == m_selected_appearance);
            i++;
            i %= m_car_appearances.Count;
            return set_car_appearance(m_selected_team_join_params.driver_to_replace, m_car_appearances[i]);
        }

        private IEnumerator set_car_appearance(PersonaId persona_id, CarAppearanceId appearance_id)
        {
            // Any id not in the list, such as the INVALID_ID passed by switch_team, falls back to
            // the first appearance. The list must therefore be non-empty.
            if (m_car_appearances.Find(x => x == appearance_id) == null) {
                appearance_id = m_car_appearances[0];
            }
            m_selected_appearance = appearance_id;
            yield return UICar.SetCarAppearance(appearance_id);
        }

        private ICareerProgress get_career_progress() {
            ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
            return progress;
        }

        private void set_moving_forward_return_value(HandlerAction action_to_exit) {
            SetReturnValue(get_moving_forward_return_value(action_to_exit));
        }

        private Career_ContractSelectionReturn get_moving_forward_return_value(HandlerAction action_to_exit) {
            return new Career_ContractSelectionReturn(action_to_exit) {
                selection = Career_ContractSelectionReturn.ReturnValue.FORWARD,
                selectedTeam = m_selected_team,
                selectedTeamJoinParams = m_selected_team_join_params,
                selectedCarAppearance = m_selected_appearance == CarAppearanceId.GetLocalCustomAppearanceId(m_selected_team.league) ? CarAppearanceId.CAREER_ID : m_selected_appearance
            };
        }

        private IPersona get_persona_by_id(PersonaId p_id)
        {
            IPersona retval = m_persona_list.GetById(p_id);
            return retval;
        }
    }
}
