/*
 * Runs UI screens as a stack. DoScreen pushes a handler, checks out its screen from the library,
 * transitions it on and runs its Update coroutine, then pops it and queues it for transition off.
 * When transitions start, handlers move from m_ready_for_trans_off_handlers to
 * m_trans_off_handlers. The per-frame notify_update checks in any handler from that list once it
 * is ready for destruction. Each frame, only the top handler receives a snapshot of the focus
 * player's UI buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.MachUI
{
	public class MachUIWindowManager : Singleton<MachUIWindowManager> {
		/// <summary>
		/// Hooks notify_update into MessageRelay's per-frame event, so input routing and check-in
		/// begin as soon as the singleton is constructed.
		/// </summary>
		public MachUIWindowManager()
		{
			m_screen_library = new MachUIScreenLibrary();
			MessageRelay.Instance.e_OnUpdate += notify_update;
		}
		
		private void notify_update()
		{
			MachUIInputState ui_input_state = query_ui_input_state();
			if (m_screen_handler_stack.Count > 0)
			{
				IMachScreenHandler top_handler = m_screen_handler_stack.Peek();
				top_handler.NotifyInput(ui_input_state);
			}
			// Iterating backwards keeps the remaining indices valid while finished handlers are
			// removed.
			for (int i = m_trans_off_handlers.Count - 1; i >= 0; i--)
			{
				if (m_trans_off_handlers[i].IsReadyForDestruction())
				{
					IMachScreenHandler handler = m_trans_off_handlers[i];
					m_trans_off_handlers.RemoveAt(i);
					m_screen_library.CheckInScreen(handler);
				}
			}
		}
		
		public static void RegisterScreen(IMachScreen screen)
		{
			m_instance.m_screen_library.NotifyScreenLoaded(screen);
		}

		MachUIInputState query_ui_input_state()
		{
			MachUIInputState ret;
			ret = new MachUIInputState();

			IPlayerControls player_controls = InputSys.Global().GetPlayerControls(m_focus_player);
			ret.ACCEPT_BTN = player_controls.ButtonHit( GameDigitalControlType.UI_ACCEPT );
			ret.CANCEL_BTN = player_controls.ButtonHit( GameDigitalControlType.UI_CANCEL );
			ret.ALT1_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_ALT_1);
			ret.ALT2_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_ALT_2);
			ret.ANIMATION_SKIP_BTN = player_controls.ButtonHit( GameDigitalControlType.UI_SKIP_ANIMATION );
			ret.RIGHT_BUMPER = player_controls.ButtonHit( GameDigitalControlType.UI_NEXT_PAGE );
			ret.LEFT_BUMPER = player_controls.ButtonHit( GameDigitalControlType.UI_PREV_PAGE );
			ret.UP = player_controls.ButtonHit( GameDigitalControlType.UI_UP );
			ret.DOWN = player_controls.ButtonHit ( GameDigitalControlType.UI_DOWN );
			ret.RIGHT = player_controls.ButtonHit( GameDigitalControlType.UI_RIGHT );
			ret.LEFT = player_controls.ButtonHit( GameDigitalControlType.UI_LEFT );
			ret.START = player_controls.ButtonHit( GameDigitalControlType.UI_START );

			// When another player has focus, player 0's cancel also counts, so player 0 can always
			// back out.
			if (m_focus_player != 0)
			{
				IPlayerControls player_controls_1 = InputSys.Global().GetPlayerControls(0);
				if (player_controls_1.ButtonHit(GameDigitalControlType.UI_CANCEL))
				{
					ret.CANCEL_BTN = true;
				}
			}

			return ret;
		}

		Stack<IMachScreenHandler> m_screen_handler_stack = new Stack<IMachScreenHandler>();
		List<IMachScreenHandler> m_ready_for_trans_off_handlers = new List<IMachScreenHandler>();
		List<IMachScreenHandler> m_trans_off_handlers = new List<IMachScreenHandler>();

		/// <summary>
		/// Walks the ready list from its end, moving each handler to the transition-off list and
		/// starting its TransitionOff. Only handlers that ask to block make this coroutine wait
		/// before it starts the next one.
		/// </summary>
		static IEnumerator start_transition_offs()
		{
			for (int i = m_instance.m_ready_for_trans_off_handlers.Count - 1; i >= 0; i--)
			{
				IMachScreenHandler handler = m_instance.m_ready_for_trans_off_handlers[i];
				m_instance.m_trans_off_handlers.Add(handler);
				m_instance.m_ready_for_trans_off_handlers.Remove(handler);

				Coroutine crt_transition_off = DORNEMEXCoroutine.StartCoroutine(handler.TransitionOff());
				if (handler.ShouldBlockOnTransitionOff())
				{
					yield return crt_transition_off;
				}
			}

			yield break;
		}
		public static IEnumerator DoScreen(IMachScreenHandler screen_handler)
		{
			// The screen underneath is made non-interruptible while this one runs, and its earlier
			// flag is restored after the pop.
			bool top_screen_was_interruptible = false;
			if (Instance.m_screen_handler_stack.Count > 0)
			{
				top_screen_was_interruptible = Instance.m_screen_handler_stack.Peek().IsInterruptible();
				Instance.m_screen_handler_stack.Peek().SetInterruptible(false);
			}

			m_instance.m_screen_handler_stack.Push(screen_handler);

			DORNEMEXCoroutine<IMachScreen> crt_get_screen = m_instance.m_screen_library.CheckOutScreen(screen_handler.GetScreenName());
			yield return crt_get_screen.theCoroutine;
			IMachScreen screen = crt_get_screen.returnValue;

			screen_handler.Init(screen);
			// Starting transitions off at this point lets a previous screen that was held back by
			// TransOffWaitsForNextScreen leave once the new screen is initialized, before the new
			// one transitions on.
			yield return start_transition_offs();
			yield return screen_handler.TransitionOn();
			yield return screen_handler.Update();
			
			m_instance.m_screen_handler_stack.Pop();
			if (Instance.m_screen_handler_stack.Count > 0)
			{
				Instance.m_screen_handler_stack.Peek().SetInterruptible(top_screen_was_interruptible);
			}
			
			// A handler whose TransOffWaitsForNextScreen is true stays queued until the next
			// DoScreen or StartTransitionOffs begins transitions.
			m_instance.m_ready_for_trans_off_handlers.Add(screen_handler);
			if (!screen_handler.TransOffWaitsForNextScreen())
			{
				yield return start_transition_offs();
			}
			
		}

		public static void SetUIAttachPoint(IUIAttachPoint ui_attach_point)
		{
			m_instance.m_screen_library.SetUIAttachPoint(ui_attach_point);
		}

		public static void StartTransitionOffs()
		{
			DORNEMEXCoroutine.StartCoroutine(start_transition_offs());
		}

		MachUIScreenLibrary m_screen_library;
		int m_focus_player = 0;
		//methods kinda for debugging
		public static void SetFocusPlayer(int player_idx)
		{
			m_instance.m_focus_player = player_idx;
		}
	}
}
