/*
 * Season-selection screen. It fills a horizontal championship list with one card per season and
 * exposes list movement and the selected SeasonId as named messages registered in mach_init. The
 * list is initialized only when SetSeasonCards runs init_seasons, so that message has to arrive
 * before SelectLeft, SelectRight or GetSelectedPayload act on it. The transitions only forward to
 * the list's own on and off transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Championship_SeasonSelection
{
	public class Championship_SeasonSelection : AMachScreen
	{
		[SerializeField]
		MachChampionshipHorizontalListController m_season_list = null;

		IEnumerator select_left()
		{
			yield return m_season_list.SelectLeft();
		}

		IEnumerator select_right()
		{
			yield return m_season_list.SelectRight();
		}

		MachChampionshipListDataElement make_data_element(string title, string place, string race, Sprite logo, string overall, SeasonId payload)
		{
			// The element id is payload.ToString(). The id and the payload therefore name the same
			// season, and init_seasons uses this to match the starting season to its card.
			MachChampionshipListDataElement dataElement = new MachChampionshipListDataElement(title, place,
																							   race, logo,
																							   overall,
																							   payload.ToString());
			dataElement.SetPayload(payload);
			return dataElement;
		}

		MachChampionshipListDataElement make_season_data_element(ISeasonInfo si)
		{
			// Season cards leave place and race empty and show "---" as the overall value.
			return make_data_element(si.seasonName, string.Empty, string.Empty, si.seasonLogo, "---", si.id);
		}

		IEnumerator init_seasons(SeasonId starting_season)
		{
			List<MachChampionshipListDataElement> md = new List<MachChampionshipListDataElement>();

			ISeasonList season_list = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
			SeasonInfo si;
			foreach(var t in season_list)
			{
				// A cast to the concrete SeasonInfo. It throws if the list yields any other
				// ISeasonInfo implementation.
				si = (SeasonInfo)t;
				md.Add( make_season_data_element(si) );
			}

			// The starting card is built only to get its id. It is not added to md, so it selects
			// an existing card only if that season is also in the list.
			ISeasonInfo starting_season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(starting_season);

			IMachMenuButtonDisplayable starting_element = make_season_data_element(starting_season_info);
			
			string current_id = starting_element.GetId();

			m_season_list.Initialize(md, current_id, m_anim_system);
			// All the work happens before the first yield, so the action finishes in the frame it
			// is started.
			yield break;
		}

		SeasonId get_selected_payload()
		{
			return m_season_list.GetSelectedPayload<SeasonId>();
		}
		
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterAction<SeasonId>("SetSeasonCards", init_seasons);

			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterRequest<SeasonId>("GetSelectedPayload", get_selected_payload);
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return m_season_list.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_season_list.TransitionOff();
		}
	}
}
