/*
 * Runs the My Driver screen's input loop and reports the choice. Transition on first sends
 * StartOffscreen, so the panel and menu are off screen before the base transition. Each pass
 * handles at most one button and clears input before acting. Accept parses the selected payload
 * into the enum and exits with HA_ACCEPT, cancel exits with HA_BACK, and up and down move the
 * selection. With no input, the loop waits one frame.
 */
using System;
using System.Collections;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Common_MachMyDriver
{
	public class Common_MachMyDriverHandler :  DORNEMEX.UI.MachUI.AMachScreenHandler< Common_MachMyDriverReturn >
	{
		// ------------------------------------------------------------------------------------------
		public Common_MachMyDriverHandler( ) : base( ((System.Type)typeof( Common_MachMyDriver )).ToString(), HandlerAction.HA_PRESENT ){}

		// ------------------------------------------------------------------------------------------
		protected override IEnumerator mach_transition_on()
		{
			yield return m_screen.DoAction( "StartOffscreen" );
			yield return base.mach_transition_on();
		}
					
		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while ( !should_exit )
			{
				
                if ( this.m_input_state.ACCEPT_BTN )
				{
					ClearInput();
					
                    string payload = (string)m_screen.GetValue<string>( "GetSelectedPayload" );
					Common_MachMyDriverReturn return_value = new Common_MachMyDriverReturn( HandlerAction.HA_ACCEPT );

					EnumString<Common_MachMyDriverReturn.ReturnValue> selection = new EnumString<Common_MachMyDriverReturn.ReturnValue >( payload );
					return_value.selection = selection.enumVal;

					SetReturnValue( return_value );
					should_exit = true;
				}
				else if ( this.m_input_state.CANCEL_BTN )
				{
					ClearInput();
					
					Common_MachMyDriverReturn return_value = new Common_MachMyDriverReturn( HandlerAction.HA_BACK );
					SetReturnValue( return_value );
					should_exit = true;
				}
				else if ( this.m_input_state.UP )
				{
					ClearInput();
					yield return m_screen.DoAction( "SelectUp" );
				}
				else if ( this.m_input_state.DOWN )
				{
					ClearInput();
					yield return m_screen.DoAction( "SelectDown" );
				}
				else
				{
					yield return null;
				}
			}
		}

		// ------------------------------------------------------------------------------------------
		public override Common_MachMyDriverReturn GetExitValue()
		{
			return new Common_MachMyDriverReturn( HandlerAction.HA_EXIT );
		}
	}
}
