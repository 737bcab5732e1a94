/*
 * Renders the chase standings. Handlers send the player id, league logo and a SeasonDisplayInfo
 * through the immediate actions registered in mach_init, and SetDisplay rebuilds the list and both
 * side panels from that data. The list holds the drivers counted for one chase bracket, drawn with
 * a pool of row objects that grows or shrinks to at most ten, and it opens with the player's row
 * selected. The side panels show how many points or wins drivers need, and they keep the player
 * visible in the last slot when the player falls outside the shown rows.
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

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Chase
{
	public class Common_SeasonStandings_Chase : AMachScreen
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
		private GameObject[] m_side_displays;
		[SerializeField]
		private MachVerticalResultsVisualElement_Short[] m_needs_wins;
		[SerializeField]
		private MachVerticalResultsVisualElement_Short[] m_needs_points;
		[SerializeField]
		private MUI_ButtonPrompt m_league_toggle_button;
		[SerializeField]
		private Animator m_anim;

		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";

		/// <summary>
		/// Set by the SetPlayer action; it must be set before SetDisplay, since row highlighting
		/// and the initial selection compare against it.
		/// </summary>
		private ParticipantId m_our_participant_id;
		/// <summary>
		/// Pool of list row objects that is kept between SetDisplay calls and resized to the
		/// visible size rather than rebuilt.
		/// </summary>
		private List<MachVerticalResultsVisualElement> m_list_of_visuals = new List<MachVerticalResultsVisualElement>();
		/// <summary>
		/// Upper bound on the list rows created, whatever the number of chase drivers.
		/// </summary>
		private const int MAX_VIEWABLE_SIZE = 10;

		private MachVerticalResultsVisualElement instantiate_vertical_button()
		{
			var prefab = Object.Instantiate<MachVerticalResultsVisualElement>(m_button_prefab);
			prefab.transform.SetParent(m_button_attach_point);
			prefab.transform.localPosition = Vector3.zero;
			prefab.transform.localScale = Vector3.one;

			return prefab;
		}

		private MachResultsDataElement create_data_element(SPParticipantStandingsDisplayRow result_info)
		{
			// bracketPos is zero-based, so 0 shows as position 1.
			var position = result_info.bracketPos + 1;

			// A dash marks drivers not eligible for playoff points; an eligible driver with 0
			// points still shows 0.
			var no_points = result_info.playoffPoints == 0 && !result_info.playoffPointEligible;
			var playoff_points = no_points ? "--" : result_info.playoffPoints.ToString();
			
			return new MachResultsDataElement(result_info.driverName, position.ToString(),
			  result_info.championshipPoints.ToString(), result_info.winTotal.ToString(),
			  playoff_points, result_info.driverNumberImg, result_info.participantId == m_our_participant_id);
		}

		private void initialize_controller(ISeasonProgressViewModel sp_vm, ISeasonInfo season_info, int current_event)
		{
			var participant_data_list = new List<MachResultsDataElement>();
			var standings = sp_vm.GetChaseSortedStandings();

			// Takes the bracket after the current event's bracket and steps back to the last
			// bracket when that runs past the list. For example, with three brackets and a current
			// bracket index of 2, bracket_num goes to 3 and then back to 2.
			var bracket_num = season_info.seasonEventList[current_event].seasonBracketIdx + 1;
			while (bracket_num >= season_info.seasonBracketList.Count)
			{
				bracket_num--;
			}
			var list_max = season_info.seasonBracketList[bracket_num].numChaseDrivers;
			// Stays 0 when the player is not among the listed drivers, so the first row is
			// selected instead.
			var player_idx = 0;
			for (var i = 0; i < list_max; i++)
			{
				participant_data_list.Add(create_data_element(standings[i]));
				if (standings[i].participantId == m_our_participant_id)
				{
					player_idx = i;
				}
			}

			// For example, 16 chase drivers give ten rows and 8 drivers give eight.
			var visible_list_size = DORNEMEXMath.iMin(MAX_VIEWABLE_SIZE, participant_data_list.Count);
			m_list_controller.SetVisibleListSize(visible_list_size);
			if (m_list_of_visuals.Count < visible_list_size)
			{
				for (var i = m_list_of_visuals.Count; i < visible_list_size; i++)
				{
					m_list_of_visuals.Add(instantiate_vertical_button());
				}
			}
			else if (m_list_of_visuals.Count > visible_list_size)
			{
				// Surplus rows are destroyed from the end and then dropped from the pool, so the
				// list matches the objects that still exist.
				for (var i = (m_list_of_visuals.Count - 1); i >= visible_list_size; i--)
				{
					Destroy(m_list_of_visuals[i].gameObject);
				}
				m_list_of_visuals.RemoveRange(visible_list_size, (m_list_of_visuals.Count - visible_list_size));
			}

			var item_to_select = participant_data_list[player_idx];
			string select_id = item_to_select.GetId();
			m_list_controller.Initialize(participant_data_list, m_list_of_visuals, select_id, m_anim_system);
		}

		private void fill_in_displays(SPParticipantCriteriaNeededDisplayRow[] standings_display_info, 
															bool is_points)
		{
			// Fills no more slots than there are rows, so when rows are fewer than slots the
			// last-slot check below is never reached and every row, the player's included, is
			// already shown.
			var count = DORNEMEXMath.iMin(standings_display_info.Length, is_points ? m_needs_points.Length : m_needs_wins.Length);
			var in_list = false;
			for (var i = 0; i < count; i++)
			{
				var is_player = standings_display_info[i].participantId == m_our_participant_id;
				IMachMenuButtonDisplayable data = new MachResultsDataElement(standings_display_info[i].driverName, is_points ? 
				  standings_display_info[i].pointsNeeded.ToString() : standings_display_info[i].winsNeeded.ToString(),
				  standings_display_info[i].driverNumberImg, is_player);
				if (is_points)
				{
					m_needs_points[i].SetData(data);
				}
				else
				{
					m_needs_wins[i].SetData(data);
				}
				in_list = in_list || is_player;

				// When the player has not appeared by the final slot, the scan from the current
				// row onward replaces that slot with the player's own row. For example, with five
				// slots and the player at index 7, slot 4 first shows row 4 and is then
				// overwritten with row 7.
				if (!in_list)
				{
					if ((is_points && i == m_needs_points.Length - 1) || (!is_points && i == m_needs_wins.Length - 1))
					{
						for (var j = i; j < standings_display_info.Length; j++)
						{
							if (standings_display_info[j].participantId == m_our_participant_id)
							{
								data = new MachResultsDataElement(standings_display_info[j].driverName, is_points ? 
								  standings_display_info[j].pointsNeeded.ToString() : standings_display_info[j].winsNeeded.ToString(),
								  standings_display_info[j].driverNumberImg, true);
								if (is_points)
								{
									m_needs_points[i].SetData(data);
								}
								else
								{
									m_needs_wins[i].SetData(data);
								}
								in_list = true;
								break;
							}
						}
					}
				}
			}
		}

		private void initialize_all_needs_displays(ISeasonProgressViewModel sp_vm)
		{
			fill_in_displays(sp_vm.GetCurrentNeedPointsList(), true);
			fill_in_displays(sp_vm.GetCurrentNeedWinsList(), false);
		}

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetLeagueLogo", set_league_logo);
			m_msg_handler_registry.RegisterImmediateAction<ParticipantId>("SetPlayer", set_player_participant_id);
			m_msg_handler_registry.RegisterImmediateAction<SeasonDisplayInfo>("SetDisplay", set_displays);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ShowLeagueButton", show_toggle_league_button);

			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);

			foreach (var side in m_side_displays)
			{
				side.SetActive(false);
			}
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

		private void set_league_logo(Sprite logo)
		{
			m_league_logo.sprite = logo;
		}

		private void show_toggle_league_button(bool show)
		{
			m_league_toggle_button.SetHidden(!show);
		}

		private void set_player_participant_id(ParticipantId player)
		{
			m_our_participant_id = player;
		}

		private void set_displays(SeasonDisplayInfo display_info)
		{
			initialize_controller(display_info.viewModel, display_info.seasonInfo, display_info.currentEventIndex);
			initialize_all_needs_displays(display_info.viewModel);
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
			// These are shown only after the base transition has finished; then the decoration
			// animation plays while the list transitions on.
			foreach (var side in m_side_displays)
			{
				side.SetActive(true);
			}
			var transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
			m_anim_system.PlayDecoration(transition_on);
			yield return m_list_controller.TransitionOn();
			yield break;
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
			var transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
			m_anim_system.PlayDecoration(transition_off);
			yield return m_list_controller.TransitionOff();
			yield break;
		}
	}
}
