/*
 * Runs the save-version-mismatch prompts as coroutines. do_screen shows a critical message and
 * waits until player 0 presses one of two buttons. DoSaveMismatchUI chains a first prompt and a
 * confirmation prompt, and yields the chosen SaveMismatchUIReturnType as its final value.
 */
using System.Collections;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Input;

namespace DORNEMEX.Utility.MemCard
{
	public static class MemCardUIUtil
	{
		public enum SaveMismatchUIReturnType
		{
			CONTINUE_AND_ERASE_SAVE,                                // means to jump back to UserBoot but after having erased gameplay progress
			BACK                                                    // means to just jump back to BootSplash (network session ended)
		}

		private static IEnumerator do_screen(UserControllerPromptType msg_type, GameDigitalControlType accept_btn, GameDigitalControlType back_btn)
		{
			IInputSystem input_sys = InputSys.Global();
			IPlayerControls pc = input_sys.GetPlayerControls(0);

			bool ret = false;

			while (true)
			{
				// Shows the message on the first pass and again whenever it is no longer active.
				// Button hits are cleared so that a press made before the message appeared doesn't
				// count.
				if (!PlatformCriticalMessage.IsActive())
				{
					PlatformCriticalMessage.Enable(msg_type);
					pc.ClearButtonHits();
				}

				if (pc.ButtonHit(accept_btn))
				{
					ret = true;
					break;
				}

				if (pc.ButtonHit(back_btn))
				{
					ret = false;
					break;
				}
				yield return null;
			}

			pc.ClearButtonHits();
			PlatformCriticalMessage.Disable();
			// The last yielded value is the screen's result: true for the accept button, false for
			// the back button.
			yield return ret;
		}

		public static IEnumerator DoSaveMismatchUI()
		{
			while(true)
			{
				var crt = DORNEMEXCoroutine<bool>.Start("DoSaveMismatchUI", do_screen(UserControllerPromptType.SAVE_VERSION_MISMATCH, GameDigitalControlType.UI_ACCEPT, GameDigitalControlType.UI_CANCEL));
				yield return crt.theCoroutine;
				if (crt.returnValue == true)
				{
					// Confirming requires a different button, UI_ALT_1. Cancelling at this step
					// loops back to the first screen instead of returning BACK.
					var crt2 = DORNEMEXCoroutine<bool>.Start("DoSaveMismatchUIConfirm", do_screen(UserControllerPromptType.SAVE_VERSION_MISMATCH_CONFIRM, GameDigitalControlType.UI_ALT_1, GameDigitalControlType.UI_CANCEL));
					yield return crt2.theCoroutine;
					if (crt2.returnValue == true)
					{
						yield return SaveMismatchUIReturnType.CONTINUE_AND_ERASE_SAVE;
						break;
					}
				}
				else
				{
					yield return SaveMismatchUIReturnType.BACK;
					break;
				}
			}
		}
	}
}
