/*
 * Provides a popup that maps one player's digital control to a button press on PC. The screen
 * class registers text and button setters as named immediate actions and plays its transition
 * animations. The handler sets an HA_ACCEPT result and shows a prompt naming the control, with
 * only the cancel button. It then waits on the virtual controller's AddDigitalMapping. Without PC
 * platform features or a virtual controller for the player, it ends at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using DORNEMEX.UI.MachUI;


namespace DORNEMEX.UI.Screens.Popups.Options_MapButton_Popup
{
	/////////////////
	// UI FUNCTION //
	/////////////////

	public class Options_MapButton_Popup : AMachScreen
	{
		[SerializeField] Text m_header_text;
		[SerializeField] Text m_body_text;
		[SerializeField] Text m_button_text;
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

		private void set_button_text(string message)
		{
			m_button_text.text = message;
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

			// These names must match the DoImmediateAction strings the handler uses, or its calls
			// reach no setter.
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetBodyText", set_body_text);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetButtonText", set_button_text);

			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayAcceptButton", display_accept_button);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayCancelButton", display_cancel_button);
		}

		
		protected override IEnumerator mach_transition_on()
		{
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

	public class Options_MapButton_PopupReturn : HandlerReturn
	{
		public bool accept;

		public Options_MapButton_PopupReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{ }
	}

	///////////////////
	// UI CONTROLLER //
	///////////////////

	public class Options_MapButton_PopupHandler : AMachScreenHandler<Options_MapButton_PopupReturn>
	{
		/// <summary>
		/// The digital control to bind, fixed at construction.
		/// </summary>
		private readonly DORNEMEX.Input.ControllerDigitalControlType m_control;
		private readonly int m_player_idx;

		public Options_MapButton_PopupHandler(HandlerAction action_to_enter, DORNEMEX.Input.ControllerDigitalControlType c, int player_idx)
			: base(typeof(Options_MapButton_Popup).ToString(), action_to_enter)
		{
			m_control = c;
			m_player_idx = player_idx;
		}

		protected override void mach_init()
		{
			// There is no centering step here, so the prompt goes straight to the press-to-map
			// text, with only the cancel button shown.
			Options_MapButton_PopupReturn o = new Options_MapButton_PopupReturn(HandlerAction.HA_ACCEPT);
			SetReturnValue(o);
			base.mach_init();
			string body_text = string.Format("Press the button you want to use for {0}.\n\nPress Escape to cancel.", InputSys.Global().GetDigitalControlName(m_control));
			m_screen.DoImmediateAction<string>("SetBodyText", body_text);
			m_screen.DoImmediateAction<bool>("DisplayAcceptButton", false);
			m_screen.DoImmediateAction<bool>("DisplayCancelButton", true);
		}


		protected override IEnumerator mach_update()
		{
			// Non-PC platforms end the update immediately, and the mapping request is made only
			// when a virtual controller exists for this player.
			DORNEMEX.Platform.PC.IPCPlatformFeatures ipc = PlatformProxy.platformFeatures as DORNEMEX.Platform.PC.IPCPlatformFeatures;

			if (ipc == null)
				yield break;


			DORNEMEX.Platform.PC.IVirtualPCController vcon = ipc.GetPCControllerManager().GetVirtualController(m_player_idx);

			if (vcon == null)
				yield break;

			// The update lasts as long as the mapping coroutine.
			yield return vcon.AddDigitalMapping(m_control);

		}
		/// <summary>
		/// The exit result carries HA_EXIT rather than the HA_ACCEPT result set in mach_init.
		/// </summary>
		public override Options_MapButton_PopupReturn GetExitValue()
		{
			return new Options_MapButton_PopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
