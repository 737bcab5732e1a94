/*
 * Runs the welcome screen: a coroutine checks the accept button each frame and, once it is
 * pressed, stores an accept result and ends, while the exit result is built separately.
 */
using System.Collections;

namespace DORNEMEX.UI.Screens.Intro_MachWelcome
{
	public class Intro_MachWelcomeHandler : MachUI.AMachScreenHandler<Intro_MachWelcomeReturn>
	{
		public Intro_MachWelcomeHandler() : base(typeof(Intro_MachWelcome).ToString(), HandlerAction.HA_PRESENT)
		{
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;

			while (!should_exit)
			{
				if(m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Intro_MachWelcomeReturn(HandlerAction.HA_ACCEPT));
					should_exit = true;
				}
				else
				{
					// Yields for one frame so the button is checked again next frame.
					yield return null;
				}
			}
		}

		public override Intro_MachWelcomeReturn GetExitValue()
		{
			return new Intro_MachWelcomeReturn(HandlerAction.HA_EXIT);
		}
	}
}
