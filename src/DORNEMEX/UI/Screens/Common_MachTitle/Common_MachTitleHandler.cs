/*
 * Runs the title screen: on transition-on it starts music, clears two error states and allows
 * entry, then mach_update polls input every frame until a player accepts or, on PC, cancels. While
 * it polls, it tracks whether any primary device is registered and sends that to the screen
 * through the "SetAllowEntry" message whenever it changes. An accept from a primary device ties
 * that device to player 0's controls before returning HA_ACCEPT. A PC cancel returns HA_BACK with
 * please_quit set.
 */
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTitle;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using InputPlayerControls = DORNEMEX.Input.IPlayerControls;

namespace DORNEMEX.UI.Screens.Common_MachTitle {
	public class Common_MachTitleHandler : AMachScreenHandler<Common_MachTitleReturn> {

        /// <summary>
        /// Last controller state sent to the screen. mach_transition_on sets it to true, so the
        /// first poll sends a message only if no primary device is registered.
        /// </summary>
        private bool has_valid_controller = false;

        public Common_MachTitleHandler()
			: base(typeof(Common_MachTitle).ToString(), HandlerAction.HA_PRESENT) {

		}

        /// <summary>
        /// Always true, so every change in controller presence is passed on to the screen.
        /// </summary>
        private bool can_show_no_valid_controllers_msg()
        {
            return true;
        }

		protected override IEnumerator mach_update()
        {
            ApplicationState.EnterScreen(ApplicationState.ScreenState.TITLE);

            bool should_exit = false;
            while (!should_exit)
            {

                // Recomputed every frame, and only a change from the previous frame sends a
                // message.
                bool now_has_a_controller = (InputSys.Global().GetNumberPrimaryDevicesRegistered() > 0);
                if (now_has_a_controller != has_valid_controller)
                {
                    has_valid_controller = now_has_a_controller;
                    if (can_show_no_valid_controllers_msg())
                    {
                        m_screen.DoImmediateAction("SetAllowEntry", has_valid_controller);
                    }
                }

                // Each of these is the device pressing SOUTH or EAST, or null when none is; the
                // two UI hits read player 0's mapped controls instead.
                var accept_device = InputSys.Global().FindDevicePressingButton(Input.ControllerDigitalControlType.SOUTH);
                var cancel_device = InputSys.Global().FindDevicePressingButton(Input.ControllerDigitalControlType.EAST);
                var ui_accept_hit = InputSys.Global().GetPlayerControls(0).ButtonHit(Input.GameDigitalControlType.UI_ACCEPT);
                var ui_cancel_hit = InputSys.Global().GetPlayerControls(0).ButtonHit(Input.GameDigitalControlType.UI_CANCEL);

                bool is_pc = PlatformProxy.platformFeatures.GetPlatformType().isPC;
                // On PC any device or a mapped UI accept is enough. The break leaves the loop at
                // once, so the device association, ClearInput and please_quit assignment below do
                // not run.
                if (is_pc)
                {
                    if (accept_device != null || ui_accept_hit)
                    {
                        SetReturnValue(new Common_MachTitleReturn(HandlerAction.HA_ACCEPT));
                        should_exit = true;
                        break;
                    }
                }
                // Outside the PC shortcut, only a primary device can accept, and it becomes player
                // 0's device if it is not already.
                if (accept_device != null && accept_device.IsPrimaryDevice())
                {
                    InputPlayerControls controls = InputSys.Global().GetPlayerControls(0);
                    if (!controls.HasAssociatedDevice(accept_device))
                    {
                        controls.AssociateDevice(accept_device);
                    }

                    ClearInput();
                    should_exit = true;
                    m_trans_off_waits_for_next_screen = false;
                    Common_MachTitleReturn ret = new Common_MachTitleReturn(HandlerAction.HA_ACCEPT);
                    ret.please_quit = false;
                    SetReturnValue(ret);
                }
                else if (is_pc)
                {
                    if (cancel_device != null || ui_cancel_hit)
                    {
                        ClearInput();
                        Common_MachTitleReturn ret = new Common_MachTitleReturn(HandlerAction.HA_BACK);
                        ret.please_quit = true;
                        SetReturnValue(ret);
                        should_exit = true;
                    }
                }


                // Waits one frame per poll; skipping the yield on exit lets the coroutine end in
                // the same frame.
                if (!should_exit)
                {
                    yield return null;
                }
            }

		}

		/// <summary>
		/// Returns a new HA_EXIT result on each call.
		/// </summary>
		public override Common_MachTitleReturn GetExitValue()
        {
			return new Common_MachTitleReturn(HandlerAction.HA_EXIT);
		}

		protected override IEnumerator mach_transition_on()
        {
            MusicPlayer.StartMusic(6.0f);

            // Only these two error states are cleared; any other stays set.
            if (ApplicationState.GetErrorState() == ApplicationState.ErrorState.NO_USER || ApplicationState.GetErrorState() == ApplicationState.ErrorState.SAVE_VERSION_MISMATCH)
            {
				ApplicationState.ClearErrorState();
			}

			m_screen.DoImmediateAction("SetAllowEntry", true);
			has_valid_controller = true;

            yield return base.mach_transition_on();
		}
	}
}
