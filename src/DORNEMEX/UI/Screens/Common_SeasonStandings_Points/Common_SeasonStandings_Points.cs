/*
 * Renders the full points standings. Handlers call the actions registered in mach_init by name,
 * sending the player id, logo and prompt visibility, and finally a view model to SetDisplay.
 * SetDisplay turns every points-sorted row into a list entry and hands the entries, with a pool of
 * row objects, to the list controller with the player's row selected. The pool is created once, on
 * the first SetDisplay, sized to the controller's visible list size, and reused for later leagues.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Points
{
	public class Common_SeasonStandings_Points : AMachScreen
	{
		[SerializeField]
		private Image m_league_logo;
		[SerializeField]
		private MachResultsVerticalMenuController m_list_controller;
		[SerializeField]
		private MachVerticalResultsVisualElement m_button_prefab;
		[SerializeField]
		private Transform m_button_attach_point;

		[SerializeField]
		private MUI_ButtonPrompt m_chase_standings_button;
		[SerializeField]
		private MUI_ButtonPrompt m_league_button;


		private ParticipantId m_our_participant_id;
		/// <summary>
		/// Empty until the first SetDisplay; after that its size stays fixed.
		/// </summary>
		private List<MachVerticalResultsVisualElement> m_list_of_visuals = new List<MachVerticalResultsVisualElement>();

		private MachVerticalResultsVisualElement instantiate_vertical_button()
		{
			// New rows are parented to the attach point with position reset to zero and scale
			// reset to one, so they sit at the layout's origin.
			var prefab = Object.Instantiate<MachVerticalResultsVisualElement>(m_button_prefab);
			prefab.transform.SetParent(m_button_attach_point);
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;
			return prefab;
		}

		private MachResultsDataElement create_data_element(SPParticipantStandingsDisplayRow result_info)
		{
			// pointsPos is zero-based, so the leader shows as 1.
			var position = result_info.pointsPos + 1;

			// A dash marks drivers not eligible for playoff points; an eligible driver on 0 points
			// shows 0.
			var no_points = result_info.playoffPoints == 0 && !result_info.playoffPointEligible;
			var playoff_points = no_points ? "--" : result_info.playoffPoints.ToString();
			
			return new MachResultsDataElement(result_info.driverName, position.ToString(),
			  result_info.championshipPoints.ToString(), result_info.winTotal.ToString(), playoff_points, 
			  result_info.driverNumberImg, result_info.participantId == m_our_participant_id);
		}

		private void create_visual_elements()
		{
			for (var i = 0; i < m_list_controller.GetVisibleListSize(); i++)
			{
				m_list_of_visuals.Add(instantiate_vertical_button());
			}
		}

		private void initialize_controller(ISeasonProgressViewModel sp_view_model)
		{
			var participant_data_list = new List<MachResultsDataElement>();
			var standings = sp_view_model.GetPointsSortedStandings();

			// Guarded so that switching leagues reuses the same row objects instead of
			// instantiating another set.
			if (m_list_of_visuals.Count < 1)
			{
				create_visual_elements();
			}

			// Falls back to the first row when the player's id matches no standings entry.
			var player_idx = 0;
			// Unlike the chase screen, every standings row is listed, not just one bracket's
			// drivers.
			for (var i = 0; i < standings.Length; i++)
			{
				participant_data_list.Add(create_data_element(standings[i]));
				if (standings[i].participantId == m_our_participant_id)
				{
					player_idx = i;
				}
			}

			var item_to_select = participant_data_list[player_idx];
			string select_id = item_to_select.GetId();
			m_list_controller.Initialize(participant_data_list, m_list_of_visuals, select_id, m_anim_system);
		}

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ShowChaseButton", show_chase_button);
			// HideLeagueButton takes no argument; once the league prompt is hidden, nothing here
			// shows it again.
			m_msg_handler_registry.RegisterImmediateAction("HideLeagueButton", hide_league_button);
			m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetLeagueLogo", set_league_logo);
			m_msg_handler_registry.RegisterImmediateAction<ParticipantId>("SetPlayerParticipant", set_player_participant_id);
			m_msg_handler_registry.RegisterImmediateAction<ISeasonProgressViewModel>("SetDisplay", initialize_controller);
		}

		private void set_league_logo(Sprite logo)
		{
			m_league_logo.sprite = logo;
		}

		private IEnumerator select_up()
		{
			yield return m_list_controller.ShiftWindowUp();
			yield break;
		}

		private IEnumerator select_down()
		{
			yield return m_list_controller.ShiftWindowDown();
			yield break;
		}

		private void show_chase_button(bool show)
		{
			m_chase_standings_button.SetHidden(!show);
		}

		private void hide_league_button()
		{
			m_league_button.SetHidden(true);
		}

		private void set_player_participant_id(ParticipantId player)
		{
			m_our_participant_id = player;
		}

		/// <summary>
		/// Transitions only the list controller, without calling the base transition.
		/// </summary>
		protected override IEnumerator mach_transition_on()
		{
			yield return m_list_controller.TransitionOn();
			yield break;
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_list_controller.TransitionOff();
			yield break;
		}
	}
}
