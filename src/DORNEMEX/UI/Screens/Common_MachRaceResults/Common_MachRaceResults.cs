/*
 * Shows one event's race results as a vertical list whose visible window can move up and down. The
 * handler sends "SetEventIndex" with a RaceResultsParams, which builds one data row per driver
 * result and instantiates one visual button per visible list slot. It then initializes the list
 * controller with the player's row selected. "SetEventDisplay" sets the event logo sprite, and
 * "SelectUp" and "SelectDown" are coroutine actions that shift the controller's window. The
 * message names registered in mach_init are the only link to the handler, so they must match the
 * strings the handler sends.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using System;

namespace DORNEMEX.UI.Screens.Common_MachRaceResults
{
    public class Common_MachRaceResults : AMachScreen
    {
        [SerializeField]
        private Image m_event_logo;
        [SerializeField]
        private MachResultsVerticalMenuController m_list_controller;
        [SerializeField]
        private MachVerticalResultsVisualElement m_button_prefab;
        [SerializeField]
        private Transform m_button_attach_point;
        /// <summary>
        /// Set by initialize_controller before any rows are built, because create_data_element
        /// compares each row's participant against it to mark the player's row.
        /// </summary>
        private ParticipantId m_player_participant_id;

        private MachVerticalResultsVisualElement instantiate_vertical_button()
        {
            // Each button is parented under the attach point and reset to zero local position and
            // unit scale, so its placement comes from the parent rather than from the prefab's own
            // transform.
            MachVerticalResultsVisualElement l_element = Instantiate(m_button_prefab) as MachVerticalResultsVisualElement;
            l_element.transform.SetParent(m_button_attach_point);
            l_element.transform.localPosition = Vector3.zero;
            l_element.transform.localScale = Vector3.one;
            return l_element;
        }
        private MachResultsDataElement create_data_element(SPParticipantResultDisplayRow result_info)
        {
            // finishPos is zero-based, and adding one gives the shown place; for example,
            // finishPos 0 is shown as "1".
            int l_format_pos = result_info.finishPos + 1;
            string l_finish_pos = l_format_pos.ToString();
            String l_points = result_info.pointsThisEvent.ToString();
            return new MachResultsDataElement(
                result_info.driverName, l_finish_pos, l_points, result_info.driverNumberImg, result_info.participantId == m_player_participant_id);
        }

        private void initialize_controller(RaceResultsParams display_params)
        {
            List<MachResultsDataElement> l_driver_data_elements_list = new List<MachResultsDataElement>();

            m_player_participant_id = display_params.playerDriver;
            SPParticipantResultDisplayRow[] driver_results = display_params.driverResults;

            List<MachVerticalResultsVisualElement> l_element_displays = new List<MachVerticalResultsVisualElement>();

            // The number of displays follows the controller's visible list size, not the number of
            // drivers.
            for (int i = 0; i < m_list_controller.GetVisibleListSize(); i++)
            {
                l_element_displays.Add(
                    instantiate_vertical_button());
            }

            int l_selected_index = 0;

            // The loop does not stop at the first match, so if several rows carry the player's id
            // the last one is selected; with no match the first row stays selected.
            for (int i = 0; i < driver_results.Length; i++)
            {
                l_driver_data_elements_list.Add(create_data_element(driver_results[i]));
                if (driver_results[i].participantId == m_player_participant_id)
                {
                    l_selected_index = i;
                    
                }
            }

            // This indexes the list directly, so driverResults needs at least one entry.
            IMachMenuButtonDisplayable l_selected_element = l_driver_data_elements_list[l_selected_index];
            string l_selected_id = l_selected_element.GetId();

            m_list_controller.Initialize(l_driver_data_elements_list, l_element_displays, l_selected_id, m_anim_system);
        }

        private void set_event_logo(Sprite event_logo)
        {
            m_event_logo.sprite = event_logo;
        }

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<RaceResultsParams>("SetEventIndex", initialize_controller);
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetEventDisplay", set_event_logo);
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
        }

        private IEnumerator select_up()
        {
            yield return m_list_controller.ShiftWindowUp();
        }

        private IEnumerator select_down()
        {
            yield return m_list_controller.ShiftWindowDown();
        }

    }

    public struct RaceResultsParams
    {
        public ParticipantId playerDriver;
        public SPParticipantResultDisplayRow[] driverResults;

        public RaceResultsParams(
            ParticipantId player_driver,
            SPParticipantResultDisplayRow[] driver_results
            )
        {
            playerDriver = player_driver;
            driverResults = driver_results;
        }
    }
}
