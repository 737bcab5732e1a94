/*
 * Builds the horizontal list of championship season slots and answers the handler's requests about
 * it. Each index in the game data provider's default slot list becomes a card. Its text comes from
 * peeking at that slot's saved championship stats, and the slot index itself is the card payload.
 * The handler drives the list through SelectLeft, SelectRight, ResetButton, ShowDeleteButton and
 * GetSelectedPayload, which mach_init registers after building the list.
 */
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Championship_MachChampionshipSelection
{
    public class Championship_MachChampionshipSelection : AMachScreen
    {


        /// <summary>
        /// Season ids tested by is_a_desired_season; set in the inspector.
        /// </summary>
        [SerializeField]
        SeasonInfo[] m_desired_seasons;

        [SerializeField]
        private MachChampionshipHorizontalListController m_list_controller;

        [SerializeField]
        private MUI_ButtonPrompt m_delete_button;

        IEnumerator select_left()
        {
            yield return m_list_controller.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_list_controller.SelectRight();
        }



        /// <summary>
        /// Rebuilds the slot's card from current game state and swaps it in by id, so the card
        /// reflects a save that was just deleted.
        /// </summary>
        IEnumerator reset_button(int season_slot_idx)
        {
            var data = make_season_data_element(season_slot_idx);
            m_list_controller.UpdateDataElement(data.GetId(), data);

            yield break;
        }

        int get_selected_payload() // all screens require a selection, so this cannot fail (return an optional<T>)
        {
            return m_list_controller.GetSelectedPayload<int>();
        }

        /// <summary>
        /// The prompt is hidden when is_visible is false.
        /// </summary>
        IEnumerator show_delete_button(bool is_visible)
        {
            m_delete_button.SetHidden(!is_visible);
            yield break;
        }


        /// <summary>
        /// Overload used for slots with saved data: it takes place and race text but no overall
        /// string.
        /// </summary>
        MachChampionshipListDataElement make_data_element(string title, string place, string race, Sprite logo, int payload)
        {
            MachChampionshipListDataElement data = new MachChampionshipListDataElement(title, place, race, logo, payload);

            data.SetPayload<int>(payload);

            return data;
        }

        /// <summary>
        /// Overload taking an overall string; it is used for empty slots with "---".
        /// </summary>
        MachChampionshipListDataElement make_data_element(string title, string place, string race, Sprite logo, string overall, int payload)
        {
            MachChampionshipListDataElement retVal = new MachChampionshipListDataElement(title, place, race, logo, overall, payload);

            retVal.SetPayload<int>(payload);

            return retVal;
        }


        /// <summary>
        /// The season name and logo come from the peeked stats even when the slot has no save; only
        /// the place and race texts are left empty then.
        /// </summary>
        MachChampionshipListDataElement make_season_data_element(int season_slot_idx) // this pulls from gamestate
        {
            var championship = GSProxy.gameState.GetChampionship();
            var peek_stats = championship.PeekAtChampionshipStats(season_slot_idx);
            var season_info = peek_stats.seasonInfo;

            if (!championship.SaveContainsDataForChampionship(season_slot_idx))
            {
                return make_data_element(season_info.seasonName, string.Empty, string.Empty, season_info.seasonLogo, "---", season_slot_idx);

            }

            return make_data_element(season_info.seasonName, make_place_string(peek_stats), make_race_count_string(peek_stats), season_info.seasonLogo, season_slot_idx);

        }

        /// <summary>
        /// Linear scan by id; returns false when m_desired_seasons is empty.
        /// </summary>
        bool is_a_desired_season(ISeasonInfo si)
        {
            bool retVal = false;
            for(int s = 0; s < m_desired_seasons.Length; ++s)
            {
                if(si.id == m_desired_seasons[s].id)
                {
                    retVal = true;
                    break;
                }
            }

            return (retVal);
        }


        /// <summary>
        /// currentPlace is zero-based and is passed as currentPlace + 1, so place 0 becomes the
        /// ordinal for 1. Before the first event (currentEvent 0) the text is "---".
        /// </summary>
        string make_place_string(ChampionshipPeekStats championship_peek_stats)
        {
            if (championship_peek_stats.currentEvent > 0)
                return (StringUtil.MakeOrdinalString(championship_peek_stats.currentPlace + 1) + " Place");

            return ("---");
        }

        string make_race_count_string(ChampionshipPeekStats championship_peek_stats)
        {
            // Example: currentEvent 3 and eventCount 10 give "3 of 10 Races".
            return ((championship_peek_stats.currentEvent).ToString() + " of " + championship_peek_stats.eventCount.ToString() + " Races");
        }


        List<MachChampionshipListDataElement> create_data_list()
        {
            var retVal = new List<MachChampionshipListDataElement>();

            // Creates one card per entry in the default slot list, using the loop index as the
            // slot index.
            for (int q = 0; q < GSProxy.gameState.GetGameDataProvider().championshipDefaultSeasonSlotList.Count; ++q)
            {
                retVal.Add(make_season_data_element(q));
            }

            return retVal;
        }

        void initialize_list_controller()
        {
            var data_list = create_data_list();
            // Selection starts on slot 0, which needs at least one slot in the default list.
            var first_id = data_list[0].GetId();
            m_list_controller.Initialize(data_list, first_id, m_anim_system);
        }


        protected override void mach_init()
        {
            initialize_list_controller();



            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction<int>("ResetButton", reset_button);
            m_msg_handler_registry.RegisterAction<bool>("ShowDeleteButton", show_delete_button);
            m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);
        }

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
