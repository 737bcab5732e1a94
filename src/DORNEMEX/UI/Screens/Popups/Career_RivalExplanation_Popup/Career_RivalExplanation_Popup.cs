/*
 * Runs a one-page rival explanation popup that closes when accept is pressed. The screen only
 * plays its animator clips on transition on and off. The handler exits with HA_ACCEPT on accept.
 * Before its base transition off, it sets m_should_block_on_transtion_off from the is_last_popup
 * flag given to its constructor.
 */
using UnityEngine;
using System.Collections;

using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_RivalExplanation_Popup {

	public class Career_RivalExplanation_Popup : AMachScreen {

		[SerializeField] 
		private Animator m_anim = null;

		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";
		
		private const bool IS_SKIPPABLE = false;
		private const bool IS_LOOPING = false;
		
		protected override void mach_init() {
			base.mach_init();
		}

		protected override IEnumerator mach_transition_on() {
			yield return base.mach_transition_on();

			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_SKIPPABLE);
			yield return m_anim_system.PlayTransition(transition_on, IS_LOOPING);
		}

		protected override IEnumerator mach_transition_off() {
			yield return base.mach_transition_off();

			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_SKIPPABLE);
			yield return m_anim_system.PlayTransition(transition_off, IS_LOOPING);
		}

	}


	public class Career_RivalExplanation_PopupReturn : HandlerReturn {

		public Career_RivalExplanation_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}
	public class Career_RivalExplanation_PopupHandler : AMachScreenHandler<Career_RivalExplanation_PopupReturn> {

		/// <summary>
		/// The constructor always overwrites this default with is_last_popup.
		/// </summary>
		private bool m_close_darkener = true;
		
		public Career_RivalExplanation_PopupHandler(HandlerAction action_to_enter, bool is_last_popup) : base (typeof(Career_RivalExplanation_Popup).ToString(), action_to_enter) {
			m_close_darkener = is_last_popup;
		}

		protected override IEnumerator mach_update() {
			bool should_exit = false;
			while(!should_exit) {

				// Accept is the only input this loop reacts to.
				if(m_input_state.ACCEPT_BTN) {
					SetReturnValue(new Career_RivalExplanation_PopupReturn(HandlerAction.HA_ACCEPT));
					should_exit = true;
				}

				yield return null;
			}
		}

		protected override IEnumerator mach_transition_off() {
			// Copies the constructor flag into the base's m_should_block_on_transtion_off before
			// the base transition off runs.
			m_should_block_on_transtion_off = m_close_darkener;
			yield return base.mach_transition_off();
		}

		public override Career_RivalExplanation_PopupReturn GetExitValue() {
			return new Career_RivalExplanation_PopupReturn(HandlerAction.HA_EXIT);
		}

	}
}
