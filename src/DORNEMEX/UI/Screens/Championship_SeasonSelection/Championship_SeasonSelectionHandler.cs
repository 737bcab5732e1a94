/*
 * Drives the season-selection screen. On transition on it sends SetSeasonCards with the starting
 * season, then polls input once per frame. Left and right are forwarded to the screen. Cancel,
 * accept or ALT1 ends the loop with a Championship_SeasonSelectionReturn. Accept and ALT1 read the
 * chosen SeasonId back from the screen; cancel carries no season.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Championship_SeasonSelection
{
    public class Championship_SeasonSelectionReturn : HandlerReturn
	{
		public enum ReturnValue
		{
			BACK,
			SEASON_SELECTED,
			VIEW_TRACKS
		}
		
		public ReturnValue selection = ReturnValue.BACK;
		/// <summary>
		/// Set only for SEASON_SELECTED and VIEW_TRACKS. For BACK it keeps its default value.
		/// </summary>
		public SeasonId season_selection; 

		public Championship_SeasonSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}


	public class Championship_SeasonSelectionHandler : AMachScreenHandler<Championship_SeasonSelectionReturn>
    {
		SeasonId m_starting_season;

		/// <summary>
		/// The screen is found by the full type name of Championship_SeasonSelection.
		/// </summary>
		public Championship_SeasonSelectionHandler(SeasonId starting_season) : base(typeof(Championship_SeasonSelection).ToString(), HandlerAction.HA_PRESENT)
		{
			m_starting_season = starting_season;
		}


		protected override bool m_uses_screen_history_system { get { return false; } }

		protected override IEnumerator mach_transition_on()
		{
			// The cards must exist before the base transition plays the list's transition-on.
			yield return m_screen.DoAction("SetSeasonCards", m_starting_season);
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool m_should_exit = false;

			// The checks follow a fixed priority: left, right, cancel, accept, then ALT1. At most
			// one branch runs per frame.
			while (!m_should_exit)
			{
				if (m_input_state.LEFT)
				{
					yield return m_screen.DoAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					yield return m_screen.DoAction("SelectRight");
				}
				else if (m_input_state.CANCEL_BTN)
				{
					Championship_SeasonSelectionReturn backRet = new Championship_SeasonSelectionReturn(HandlerAction.HA_BACK);
					backRet.selection = Championship_SeasonSelectionReturn.ReturnValue.BACK;
					SetReturnValue(backRet);
					m_should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN)
				{
					Championship_SeasonSelectionReturn exitRet = new Championship_SeasonSelectionReturn(HandlerAction.HA_ACCEPT);
					exitRet.selection = Championship_SeasonSelectionReturn.ReturnValue.SEASON_SELECTED;
					// The screen answers through get_selected_payload, which reads the payload of
					// the list's current card.
					exitRet.season_selection = (SeasonId)m_screen.GetValue<SeasonId>("GetSelectedPayload");
					SetReturnValue(exitRet);
					m_should_exit = true;
				}
				else if(m_input_state.ALT1_BTN)
				{
					Championship_SeasonSelectionReturn exitRet = new Championship_SeasonSelectionReturn(HandlerAction.HA_OPTION);
					exitRet.selection = Championship_SeasonSelectionReturn.ReturnValue.VIEW_TRACKS;
					exitRet.season_selection = (SeasonId)m_screen.GetValue<SeasonId>("GetSelectedPayload");
					SetReturnValue(exitRet);
					m_should_exit = true;
				}

				// Waits one frame after every pass, including after a list move, before input is
				// read again.
				yield return null;
			}
		}
		
		public override Championship_SeasonSelectionReturn GetExitValue()
		{
			// Returned with HA_EXIT. Its selection keeps the default BACK and no season is set.
			return new Championship_SeasonSelectionReturn(HandlerAction.HA_EXIT);
		}
    }
}
