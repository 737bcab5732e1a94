/*
 * Runs a two-page explanation popup that the player steps through with the accept button. The
 * screen class holds the page objects and switches between them when it gets a SetDisplay message,
 * and it plays its own animator clips on transition on and off. The handler keeps a page counter
 * starting at zero and sends it to the screen before the first transition. Each accept moves the
 * counter forward and swaps the page between a base transition off and on. The accept that moves
 * past the last page returns HA_ACCEPT.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveExplanation_Popup {

	public class Career_IncentiveExplanation_Popup : AMachScreen {
		/// <summary>
		/// Pages are indexed by the handler's counter, and set_display leaves at most one of them
		/// active.
		/// </summary>
		[SerializeField]
		private GameObject[] m_displays;

		[SerializeField] 
		private Animator m_anim = null;
		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";

		private const bool IS_SKIPPABLE = false;
		private const bool IS_LOOPING = false;

		private const float SPACE_AROUND_MESSAGE = 26;

		protected override void mach_init() {
			base.mach_init();

			m_msg_handler_registry.RegisterImmediateAction<int>("SetDisplay", set_display);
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

		/// <summary>
		/// Turns on only the entry whose index equals screen_index and turns off the rest, so an
		/// index outside the array hides every page; with two pages, index 1 turns page 0 off and
		/// page 1 on.
		/// </summary>
		private void set_display(int screen_index) {
			for(int i = 0; i < m_displays.Length; i++) {
				m_displays[i].SetActive(i == screen_index);
			}
		}
	}


	public class Career_IncentiveExplanation_PopupReturn : HandlerReturn {
		public bool accept;

		public Career_IncentiveExplanation_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}
	public class Career_IncentiveExplanation_PopupHandler : AMachScreenHandler<Career_IncentiveExplanation_PopupReturn> {

		/// <summary>
		/// Starts at zero, so the first transition on shows page 0, and it is only ever increased.
		/// </summary>
		private int m_screen_count;
		private const int MAX_SCREEN_COUNT = 2;

		public Career_IncentiveExplanation_PopupHandler(HandlerAction action_to_enter) : base (typeof(Career_IncentiveExplanation_Popup).ToString(), action_to_enter) {}

		protected override IEnumerator mach_transition_on() {
			// The page index is sent before the base transition, so the right page is already
			// chosen when the popup comes in.
			m_screen.DoImmediateAction<int>("SetDisplay", m_screen_count);
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update() {
			bool should_exit = false;
			while(!should_exit) {
				if(m_input_state.ACCEPT_BTN) {
					// The counter goes up before the bound check: with MAX_SCREEN_COUNT 2, the
					// first accept makes it 1 and swaps to page 1, and the second makes it 2 and
					// exits with HA_ACCEPT.
					m_screen_count++;

					if(m_screen_count < MAX_SCREEN_COUNT) {
						play_sound(HandlerAction.HA_ACCEPT);

                        UISoundPlayer.Play(UISound.PopupUnpresent);
                        // The page is swapped between the base transition off and on, so the
                        // change happens while the popup is out.
                        yield return base.mach_transition_off();

                        m_screen.DoImmediateAction<int>("SetDisplay", m_screen_count);

                        UISoundPlayer.Play(UISound.PopupPresent);
                        yield return base.mach_transition_on();

						// Input is cleared after the swap so the next page waits for a new press.
						ClearInput();
					}
					else {
						SetReturnValue(new Career_IncentiveExplanation_PopupReturn(HandlerAction.HA_ACCEPT));
						should_exit = true;
					}
				}

				yield return null;
			}
			yield break;
		}

		protected override IEnumerator mach_transition_off() {
			// Clears the base flag m_should_block_on_transtion_off before the base transition off
			// runs.
			m_should_block_on_transtion_off = false;
			yield return base.mach_transition_off();
		}

		public override Career_IncentiveExplanation_PopupReturn GetExitValue() {
			return new Career_IncentiveExplanation_PopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
