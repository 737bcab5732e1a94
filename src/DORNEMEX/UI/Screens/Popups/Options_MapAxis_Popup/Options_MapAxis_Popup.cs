/*
 * Provides a popup that walks one player through mapping an analog control on PC.
 * Options_MapAxis_Popup registers its text and button setters as named immediate actions and plays
 * the on and off animations. Options_MapAxis_PopupHandler drives it. It first shows a centering
 * prompt with the accept button and waits for that player's UI_ACCEPT. It then swaps to the
 * axis-specific instructions with the cancel button and waits on the virtual controller's
 * AddAnalogMapping. Without PC platform features or a virtual controller for the player, the
 * update ends early.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.UI.MachUI;


namespace DORNEMEX.UI.Screens.Popups.Options_MapAxis_Popup
{
	/////////////////
	// UI FUNCTION //
	/////////////////

	public class Options_MapAxis_Popup : AMachScreen
	{
		[SerializeField] Text m_header_text;
		[SerializeField] Text m_body_text;
		[SerializeField] Text m_axis_text;
		[SerializeField] GameObject m_accept_button;
		[SerializeField] GameObject m_cancel_button;

		[SerializeField] Animator m_anim;

		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";
		
		private const bool IS_SKIPPABLE = false;
		private const bool IS_LOOPING = false;

		private void set_title(string title)
		{
			m_header_text.text = title;
		}

		private void set_body_text(string message)
		{
			m_body_text.text = message;
		}

		private void set_axis_text(string message)
		{
			m_axis_text.text = message;
		}

		private void display_accept_button(bool show)
		{
			m_accept_button.SetActive(show);
		}

		private void display_cancel_button(bool show)
		{
			m_cancel_button.SetActive(show);
		}

		protected override void mach_init()
		{
			base.mach_init();

			// These names are the strings the handler passes to DoImmediateAction, so renaming one
			// breaks the matching call.
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetBodyText", set_body_text);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetAxisText", set_axis_text);

			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayAcceptButton", display_accept_button);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayCancelButton", display_cancel_button);
		}

		
		protected override IEnumerator mach_transition_on()
		{
			// The base transition runs to completion before the transition animation starts.
			yield return base.mach_transition_on();

			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_SKIPPABLE);

			yield return m_anim_system.PlayTransition(transition_on, false);
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();

			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_SKIPPABLE);

			yield return m_anim_system.PlayTransition(transition_off, false);
		}
	}

	////////////
	// HANDLE //
	////////////

	public class Options_MapAxis_PopupReturn : HandlerReturn
	{
		public bool accept;

		public Options_MapAxis_PopupReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{ }
	}

	/////////////////
	// UI CONTROLS //
	/////////////////

	public class Options_MapAxis_PopupHandler : AMachScreenHandler<Options_MapAxis_PopupReturn>
	{
		/// <summary>
		/// The analog control being mapped, fixed at construction; it chooses both prompt texts and
		/// the mapping request.
		/// </summary>
		private readonly DORNEMEX.Input.ControllerAnalogControlType m_control;
		private readonly int m_player_idx;
		private readonly string m_body_text;

		public Options_MapAxis_PopupHandler(HandlerAction action_to_enter, DORNEMEX.Input.ControllerAnalogControlType c, int player_idx)
			: base(typeof(Options_MapAxis_Popup).ToString(), action_to_enter)
		{
			m_control = c;
			m_player_idx = player_idx;
			// The instruction text is built once here but shown only after the centering step.
			m_body_text = get_instruction_text(c);
		}

		private static string get_std_bidir_instr(string action)
		{
			return string.Format("{0} all the way left, and then all the way right. Then return to center.\n\nPress Escape to cancel.", action);
		}

		private static string get_std_updown_bidir_instr(string action)
		{
			return string.Format("{0} all the way down, and then all the way up. Then return to center.\n\nPress Escape to cancel.", action);
		}

		private static string get_std_unidir_instr(string pedal)
		{
			return string.Format("Depress the {0} completely, then release.\n\nPress Escape to cancel.", pedal);
		}

		/// <summary>
		/// Left-right controls get a two-way sweep prompt; for example, STEERING gives "Steer all
		/// the way left, and then all the way right...". UI_UPDOWN and UI_SCROLL get a down-then-up
		/// sweep, and the triggers and clutch get a press-and-release prompt. Any other control
		/// gets a generic line without the cancel hint.
		/// </summary>
		private static string get_instruction_text(DORNEMEX.Input.ControllerAnalogControlType c)
		{
			switch (c)
			{
				case DORNEMEX.Input.ControllerAnalogControlType.STEERING:
					return get_std_bidir_instr("Steer");
				case DORNEMEX.Input.ControllerAnalogControlType.LOOK:
					return get_std_bidir_instr("Look");
				case DORNEMEX.Input.ControllerAnalogControlType.REPLAY_SHUTTLE:
					return get_std_bidir_instr("Shuttle");
				case DORNEMEX.Input.ControllerAnalogControlType.UI_LEFTRIGHT:
					return get_std_bidir_instr("Move");
				case DORNEMEX.Input.ControllerAnalogControlType.UI_UPDOWN:
					return get_std_updown_bidir_instr("Move");
				case DORNEMEX.Input.ControllerAnalogControlType.UI_SCROLL:
					return get_std_updown_bidir_instr("Scroll");
				case DORNEMEX.Input.ControllerAnalogControlType.R_TRIGGER:
					return get_std_unidir_instr("Throttle");
				case DORNEMEX.Input.ControllerAnalogControlType.L_TRIGGER:
					return get_std_unidir_instr("Brake");
				case DORNEMEX.Input.ControllerAnalogControlType.CLUTCH_PEDAL:
					return get_std_unidir_instr("Clutch");
				default:
					return "Move the control.";
			}
		}

		/// <summary>
		/// The centering prompt shown before mapping asks two-way controls to be centered and
		/// pedals or triggers to start released.
		/// </summary>
		private static string get_center_text(DORNEMEX.Input.ControllerAnalogControlType c)
		{
			switch (c)
			{
				case DORNEMEX.Input.ControllerAnalogControlType.UI_LEFTRIGHT:
				case DORNEMEX.Input.ControllerAnalogControlType.UI_UPDOWN:
				case DORNEMEX.Input.ControllerAnalogControlType.UI_SCROLL:
				case DORNEMEX.Input.ControllerAnalogControlType.STEERING:
				case DORNEMEX.Input.ControllerAnalogControlType.LOOK:
				case DORNEMEX.Input.ControllerAnalogControlType.REPLAY_SHUTTLE:
					return "Center your control.\n\nPress Accept to continue.";
				case DORNEMEX.Input.ControllerAnalogControlType.L_TRIGGER:
				case DORNEMEX.Input.ControllerAnalogControlType.R_TRIGGER:
				case DORNEMEX.Input.ControllerAnalogControlType.CLUTCH_PEDAL:
					return "Start without pressing the control.\n\nPress Accept to continue.";
				default:
					return "Start at rest.";
			}
		}

		private static bool is_unidir_control(DORNEMEX.Input.ControllerAnalogControlType c)
		{
			switch (c)
			{
				case DORNEMEX.Input.ControllerAnalogControlType.R_TRIGGER:
				case DORNEMEX.Input.ControllerAnalogControlType.L_TRIGGER:
				case DORNEMEX.Input.ControllerAnalogControlType.CLUTCH_PEDAL:
					return true;
				default:
					return false;
			}
		}

		protected override void mach_init()
		{
			// The HA_ACCEPT result is set before the screen runs, so it is the outcome when the
			// update finishes unless something replaces it.
			Options_MapAxis_PopupReturn o = new Options_MapAxis_PopupReturn(HandlerAction.HA_ACCEPT);
			SetReturnValue(o);
			base.mach_init();

			// First step: show the centering prompt with only the accept button.
			m_screen.DoImmediateAction<string>("SetBodyText", get_center_text(m_control));
			m_screen.DoImmediateAction<bool>("DisplayAcceptButton", true);
			m_screen.DoImmediateAction<bool>("DisplayCancelButton", false);
		}

		protected override IEnumerator mach_update()
		{
			// Anything other than PC platform features ends the update immediately, before the
			// centering wait.
			DORNEMEX.Platform.PC.IPCPlatformFeatures ipc = PlatformProxy.platformFeatures as DORNEMEX.Platform.PC.IPCPlatformFeatures;

			if (ipc == null)
				yield break;


			//center the control
			while (!InputSys.Global().GetPlayerControls(m_player_idx).ButtonHit(DORNEMEX.Input.GameDigitalControlType.UI_ACCEPT))
			{
				// Polls once per frame until this player's controls report a UI_ACCEPT hit.
				yield return null;
			}

				//update the text
			m_screen.DoImmediateAction<string>("SetBodyText", m_body_text);
			m_screen.DoImmediateAction<bool>("DisplayAcceptButton", false);
			m_screen.DoImmediateAction<bool>("DisplayCancelButton", true);
				
			// A missing virtual controller for this player ends the update after the text swap,
			// without mapping.
			DORNEMEX.Platform.PC.IVirtualPCController vcon = ipc.GetPCControllerManager().GetVirtualController(m_player_idx);
			if (vcon == null)
				yield break;

			// The update lasts as long as the mapping coroutine.
			yield return vcon.AddAnalogMapping(m_control);
		}
		/// <summary>
		/// The exit result carries HA_EXIT, unlike the HA_ACCEPT result set in mach_init.
		/// </summary>
		public override Options_MapAxis_PopupReturn GetExitValue()
		{
			return new Options_MapAxis_PopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
