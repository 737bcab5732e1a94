/*
 * Shows the driver relationship tiles and a league switch prompt, driven entirely by named
 * messages from the paired handler. mach_init binds each message name to a method. The immediate
 * ones set the title, rebuild the tiles from a rival list, and change the text of the switch
 * prompt or hide it. SelectLeft and SelectRight are coroutines that wait for the tile controller
 * to shift its window. Transitions on and off are delegated to the same tile controller.
 */
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Relationships
{
	public class Career_Relationships : AMachScreen
	{	
		[UnityEngine.SerializeField]
		RelationshipViewerHorizontalListController m_tile_controller;

		[UnityEngine.SerializeField]
		MUI_ButtonPrompt m_league_switch_button;

		protected override void mach_init()
		{
			// Default title, which the handler's SetTitle message replaces with the
			// league-specific version.
			m_tile_controller.SetTitle("DRIVER RELATIONSHIPS");
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);

			m_msg_handler_registry.RegisterImmediateAction<List<RivalDisplay>>("CreateDisplay", create_relation_tiles);
			m_msg_handler_registry.RegisterImmediateAction<string>("AdjustLeagueButtonText", change_switch_button_text);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayLeagueButton", display_league_button);

			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
		}

		RelationshipTileDataElement make_relation_data(RivalDisplay display)
		{
			return new RelationshipTileDataElement(
				display.driverName,
				display.headShot,
				display.carNumberImg,
				display.angerScore
			);
		}

		/// <summary>
		/// Rebuilds the whole tile set each time the handler sends CreateDisplay, including after a
		/// league switch. The first element's id becomes the starting selection, so the list must
		/// contain at least one rival.
		/// </summary>
		void create_relation_tiles(List<RivalDisplay> display_list)
		{
			List<RelationshipTileDataElement> data = new List<RelationshipTileDataElement>();
			foreach (RivalDisplay display in display_list) {
				data.Add(make_relation_data(display));
			}
		
			//Follows the first DriverId (starting point)
			string driver_id = data[0].GetId();
			m_tile_controller.Initialize(data, driver_id, m_anim_system);
		}

		void set_title(string title_text)
		{
			m_tile_controller.SetTitle(title_text);
		}

		void change_switch_button_text(string new_text)
		{
			m_league_switch_button.SetButtonPromptText(new_text);
		}

		void display_league_button(bool show)
		{
			m_league_switch_button.SetHidden(!show);
		}

		System.Collections.IEnumerator select_left()
		{
			yield return m_tile_controller.ShiftWindowLeft();
		}

		System.Collections.IEnumerator select_right()
		{
			yield return m_tile_controller.ShiftWindowRight();
		}

		protected override System.Collections.IEnumerator mach_transition_on()
		{
			yield return m_tile_controller.TransitionOn();
		}

		protected override System.Collections.IEnumerator mach_transition_off()
		{
			yield return m_tile_controller.TransitionOff();
		}
	}
}
