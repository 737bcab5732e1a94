/*
 * Runs the team interest screen outside the screen history system. It builds the cards before the
 * base transition plays, then forwards left, right and cancel input until cancel sets a back
 * result.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_TeamInterest
{	
	public class Career_TeamInterestHandler : AMachScreenHandler<Career_TeamInterestReturn>
	{
		#region AMachScreenHandler<Career_TeamInterestReturn> Overrides
		protected override bool m_uses_screen_history_system
		{
			get 
			{
				return false; 
			}
		}

		protected override IEnumerator mach_transition_on()
		{
			// The cards must exist before the list's transition animates them, so building them is
			// awaited first.
			yield return m_screen.DoAction("SetTeamCards");
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool m_should_exit = false;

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
					// The loop still yields one more frame before it sees the exit flag.
					SetReturnValue(new Career_TeamInterestReturn(HandlerAction.HA_BACK));
					m_should_exit = true;
				}

				yield return null;
			}
		}

		public override Career_TeamInterestReturn GetExitValue()
		{
			return new Career_TeamInterestReturn(HandlerAction.HA_EXIT);
		}
		#endregion

		public Career_TeamInterestHandler()
			: base(typeof(Career_TeamInterest).ToString(), HandlerAction.HA_PRESENT)
		{
		}
	}
}
