/*
 * Drives the career home screen's visuals: a vertical menu of buttons, a status panel and a row of
 * team cards. In mach_init it registers string-keyed messages ("SetMenu", "SelectUp",
 * "SelectDown", "GetSelectedPayload" and "ShowSettingsOption"), so a handler can build the menu,
 * move the selection, read the selected payload and toggle the settings prompt without touching
 * these components. The status panel is filled once at init from career progress, while the team
 * cards are refilled on every transition on. Both transitions play the menu animation and the
 * screen animator in parallel.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Popups.Career_Tweet_Popup;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.Career_RivalExplanation_Popup;
using DORNEMEX.UI.Screens.Popups.Career_BKMessage;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements;
using DORNEMEX.Utility;
using DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup;

namespace DORNEMEX.UI.Screens.Career_Home {
    public class Career_Home : AMachScreen {
        [SerializeField] private Mach_CareerStatusDisplay m_career_status_display;
        [SerializeField] private MachVerticalMenuButtonVisualElement m_vertical_button_prefab;
        [SerializeField] private MachBasicVerticalMenuController m_vertical_menu;
        /// <summary>
        /// Parent for the button object that is instantiated for each menu entry.
        /// </summary>
        [SerializeField] private Transform m_vertical_menu_attach_point;
        /// <summary>
        /// One card per team slot, indexed the same as GetTeamSlots, so there must be at least as
        /// many cards as slots.
        /// </summary>
        [SerializeField] private TeamDisplayCard[] m_team_displays;
        [SerializeField] private MUI_ButtonPrompt m_setting_button_prompt;
        [SerializeField] private Animator m_screen_animator;

        /// <summary>
        /// Animator state names passed to DORNEMEXAnimator for the screen's on and off transitions.
        /// </summary>
        private const string TRANSITION_ON = "TransitionOn";
        private const string TRANSITION_OFF = "TransitionOff";
        /// <summary>
        /// Named booleans that make the DORNEMEXAnimator and PlayTransition calls readable: both
        /// transitions cannot be skipped and play once.
        /// </summary>
        private const bool NOT_SKIPPABLE = false;
        private const bool DOESNT_LOOP = false;

        private DORNEMEXAnimationSystem GetAnimSys()
        {
            return m_anim_system;
        }

        /// <summary>
        /// Wrapped as coroutines so each registered action yields the menu's own selection
        /// coroutine.
        /// </summary>
        IEnumerator select_up() {
            yield return m_vertical_menu.SelectUp();
        }
        IEnumerator select_down() {
            yield return m_vertical_menu.SelectDown();
        }

        /// <summary>
        /// Returns the selected entry's payload string, which the handler parses back into a
        /// Career_HomeReturn.ReturnValue.
        /// </summary>
        string get_selected_payload() {
            return m_vertical_menu.GetSelectedPayload<string>();
        }

        void show_settings_option(bool show_settings) {
            m_setting_button_prompt.SetHidden(!show_settings);
        }

        protected override void mach_init() {

            // These messages must be registered here before any handler sends them. SetMenu and
            // ShowSettingsOption run immediately, SelectUp and SelectDown are coroutine actions,
            // and GetSelectedPayload returns a value.
            m_msg_handler_registry.RegisterImmediateAction<List<ButtonInfo>>("SetMenu", create_vertical_menu);

            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterRequest<string>("GetSelectedPayload", get_selected_payload);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowSettingsOption", show_settings_option);

            // The status panel is filled only here, so changes to fans or money made later are not
            // shown until the screen is initialised again.
            fill_in_place_display();
        }

        protected override IEnumerator mach_transition_on()
        {
            // Team cards are refreshed on every transition on, so slot states that changed
            // elsewhere show when the screen returns.
            fill_in_team_displays();

            // Both animations start together through ParallelCoroutine instead of one after the
            // other.
            var anim_list = new List<IEnumerator>();
            anim_list.Add(m_vertical_menu.TransitionOn());

            DORNEMEXAnimator screen_on = new DORNEMEXAnimator(m_screen_animator, TRANSITION_ON, NOT_SKIPPABLE);
            anim_list.Add(m_anim_system.PlayTransition(screen_on, DOESNT_LOOP));

            yield return ParallelCoroutine.StartCoroutine(anim_list);
        }

        protected override IEnumerator mach_transition_off()
        {
            // Same parallel pattern as the transition on, using the off state name.
            var anim_list = new List<IEnumerator>();
            anim_list.Add(m_vertical_menu.TransitionOff());

            DORNEMEXAnimator screen_off = new DORNEMEXAnimator(m_screen_animator, TRANSITION_OFF, NOT_SKIPPABLE);
            anim_list.Add(m_anim_system.PlayTransition(screen_off, DOESNT_LOOP));

            yield return ParallelCoroutine.StartCoroutine(anim_list);
        }

        ISeasonProgress get_season_progress() {
            return GSProxy.gameState.GetSeasonProgress();
        }

        ICareerProgress get_career_progress() {
            return GSProxy.gameState.GetCareerProgress();
        }

        /// <summary>
        /// SetParent keeps the world position by default, so the local position and scale are reset
        /// afterwards to place the button exactly at the attach point at unit scale.
        /// </summary>
        void instantiate_vertical_button() {
            MachVerticalMenuButtonVisualElement element = Instantiate(m_vertical_button_prefab);
            element.transform.SetParent(m_vertical_menu_attach_point);
            element.transform.localPosition = Vector3.zero;
            element.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Instantiates one button object for each entry as a side effect, then returns a data
        /// element whose payload is the string that GetSelectedPayload later returns.
        /// </summary>
        MachBasicMenuDataElement make_data_element(string label,
                                                 string payload) {
            instantiate_vertical_button();
            var data = new MachBasicMenuDataElement(label);
            data.SetPayload(payload);
            return data;
        }

        void create_vertical_menu(List<ButtonInfo> list_of_buttons)
        {

            // Entries keep the order of list_of_buttons, so the first ButtonInfo becomes the top
            // of the menu.
            var data_list = new List<MachBasicMenuDataElement>();
            for (int i = 0; i < list_of_buttons.Count; i++)
            {
                data_list.Add(make_data_element(list_of_buttons[i].label, list_of_buttons[i].payload));
            }

            // The first entry's id is the initial selection, so the list must hold at least one
            // button. The handler always appends the exit entry, which keeps the list from being
            // empty.
            var id = data_list[0].GetId();
            m_vertical_menu.Initialize(data_list, id, m_anim_system);
        }

        /// <summary>
        /// Builds a list element for a season card that carries its EventId as the payload.
        /// </summary>
        MachBasicListDataElement make_season_card_data(string label,
                                                                   string finish,
                                                                   string track_name,
                                                                   string date,
                                                                   Sprite logo,
                                                                   bool isChase,
                                                                   EventId event_id) {
            var element = new MachBasicListDataElement(label,
                                                       finish, 
                                                       track_name,
                                                       date,
                                                       logo, 
                                                       isChase);

            element.SetPayload<EventId>(event_id);
            return element;
        }

        /// <summary>
        /// Reads fans, money, momentum and the current season count from career progress and pushes
        /// all of them to the status display in one call.
        /// </summary>
        void fill_in_place_display() {
            ICareerProgress cp = get_career_progress();
            ICareerPlayerState player_state = cp.GetCareerPlayerState();

            long fans = player_state.GetFans();
            long money = player_state.GetMoney();
            int season_count = get_career_progress().GetCurrentSeasonCount();

            m_career_status_display.SetData(season_count, money, fans, player_state.HasMomentum());
        }

        bool any_playoff_is_active() {
            return get_career_progress().ArePlayoffsActiveForAnySeason();
        }

        /// <summary>
        /// Configures card i from slot i: each slot first sets the league logo, then a display
        /// state chosen from teamState. Joined teams also get stars, logos and a roster. Example: a
        /// TDT_CONTRACTS_AVAILABLE slot whose league has two available teams shows the CONTRACT
        /// state with "2 TEAMS AVAILABLE".
        /// </summary>
        void fill_in_team_displays() {
            IList<TeamSlot> team_slots = get_career_progress().GetTeamSlots();

            for (int i = 0; i < team_slots.Count; i++) {
                m_team_displays[i].SetLeagueLogo(team_slots[i].leagueLogo);
                switch (team_slots[i].teamState) {
                    case TeamDisplayType.TDT_JOINED_TEAM:
                        m_team_displays[i].SetState(TeamDisplayCard.DisplayState.TEAM);

                        var team_display = team_slots[i].teamDisplayInfo;
                        m_team_displays[i].SetStars(team_display.ranking);

                        m_team_displays[i].SetModelLogo(team_display.manufacturerLogo);

                        m_team_displays[i].SetTeamLogo(team_display.teamLogo);


                        // Headshots are gathered only for slot 0, and the career persona itself is
                        // skipped. Other joined slots pass an empty list, which hides all of their
                        // headshot objects.
                        var headshots = new List<Sprite>();
                        var members = team_display.members;
                        if (i == 0) { //only in GUP
                            for (int k = 0; k < members.Count; k++) {
                                if (members[k].id != PersonaId.CAREER_PERSONA_ID) {
                                    headshots.Add(PersonaAssetWarehouse.GetHeadshot(members[k]));
                                }
                            }
                        }

                        m_team_displays[i].SetRoster(headshots);
                        break;
                    case TeamDisplayType.TDT_WAITING_FOR_OFFER:
                        m_team_displays[i].SetState(TeamDisplayCard.DisplayState.WATING_FOR_OFFER);
                        break;
                    case TeamDisplayType.TDT_HOT_SEATS_AVAILABLE:
                        m_team_displays[i].SetState(TeamDisplayCard.DisplayState.HOTSEAT_AVAILABLE);
                        break;
                    case TeamDisplayType.TDT_UNAVAILABLE:
                        m_team_displays[i].SetState(TeamDisplayCard.DisplayState.UNAVAILABLE);
                        break;
                    case TeamDisplayType.TDT_UNASSIGNED:
                        m_team_displays[i].SetState(TeamDisplayCard.DisplayState.UNASSIGNED);
                        break;
                    case TeamDisplayType.TDT_CONTRACTS_AVAILABLE:
                        m_team_displays[i].SetState(TeamDisplayCard.DisplayState.CONTRACT);
                        // The count comes from the teams currently available in this slot's
                        // league.
                        m_team_displays[i].SetContractCount(get_career_progress().GetAvailableTeams(team_slots[i].league).Count);
                        break;
                }
            }
        }


    }
}
