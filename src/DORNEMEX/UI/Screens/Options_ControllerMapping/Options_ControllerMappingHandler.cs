/*
 * Runs the input loop for the controller-mapping screen and owns the actual binding changes for up
 * to two players. On init it rescans devices, loads each player's saved mappings and selects
 * player 0. Each frame it checks for one button press at a time. Accept opens a button or axis
 * capture popup for the selected row; alternate buttons switch player or clear that row's
 * bindings. Cancel asks for confirmation, then saves and re-resolves devices, or else reloads the
 * saved mappings. The screen is only told to redraw after each change, through its named messages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using Options_MapButton_Popup = DORNEMEX.UI.Screens.Popups.Options_MapButton_Popup;
using Options_MapAxis_Popup = DORNEMEX.UI.Screens.Popups.Options_MapAxis_Popup;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;

namespace DORNEMEX.UI.Screens.Options_ControllerMapping
{
    /// <summary>
    /// Result returned when the mapping screen closes; the cancel path returns it with HA_CONFIRM
    /// after saving or reverting.
    /// </summary>
    public class Options_ControllerMappingReturn : HandlerReturn
    {
        public enum STATE : int
        {
            NONE,
        };

        public STATE next_state;

        public Options_ControllerMappingReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }
    }

    public class Options_ControllerMappingHandler : AMachScreenHandler<Options_ControllerMappingReturn>
    {
        /// <summary>
        /// Index of the player being edited, cycled between 0 and MAX_PLAYER_COUNT - 1.
        /// </summary>
        int m_current_player;
        const int MAX_PLAYER_COUNT = 2;

        PCControllerManager m_pc_con_man;
        /// <summary>
        /// Virtual controller of the current player, refreshed by set_current_player; stays null
        /// when no PC controller manager is available.
        /// </summary>
        IVirtualPCController m_vcon;

        /// <summary>
        /// The screen is identified by the full type name of Options_ControllerMapping.
        /// </summary>
        public Options_ControllerMappingHandler()
            : base(typeof(Options_ControllerMapping).ToString(), HandlerAction.HA_PRESENT)
        {

        }

        protected override bool m_uses_screen_history_system
        {
            get { return false; }
        }

        protected override void mach_init()
        {
            base.mach_init();

            IPCPlatformFeatures features = PlatformProxy.platformFeatures as IPCPlatformFeatures;
            if (features != null)
            {
                m_pc_con_man = features.GetPCControllerManager();
                // The device rescan happens before mappings are loaded and before the first list
                // refresh.
                m_pc_con_man.RescanDirectInputDevices();
                for (int i = 0; i < MAX_PLAYER_COUNT; i++)
                {
                    IVirtualPCController vcon = m_pc_con_man.GetVirtualController(i);
                    if (vcon != null)
                    {
                        vcon.LoadMappings();
                    }
                }
            }

            // Runs even on non-PC platforms, so the screen always gets a title; the list then
            // shows rows with empty bindings.
            set_current_player(0);
        }

        void set_current_player(int player_idx)
        {
            m_current_player = player_idx;

            if (m_pc_con_man != null)
            {
                m_vcon = m_pc_con_man.GetVirtualController(m_current_player);
            }

            m_screen.DoImmediateAction("SetPlayer", m_current_player);
        }

        /// <summary>
        /// Clears every binding for whichever half of the control type is set. A header row has
        /// neither half set, so nothing is cleared, but the row is still refreshed.
        /// </summary>
        void clear_control(ControlType c)
        {
            if (m_vcon != null)
            {
                if (c.dig >= 0)
                {
                    m_vcon.ClearDigitalMappingsForControl(c.dig);
                }
                else if (c.ana >= 0)
                {
                    m_vcon.ClearAnalogMappingsForControl(c.ana);
                }
            }
            m_screen.DoImmediateAction("UpdateMappingElement", c);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Each pass handles at most one input, checked in priority order: accept, cancel, up,
        /// down, player switch, clear.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                // Records whether this pass already waited on a popup or menu action, so the loop
                // does not also wait an extra frame.
                bool did_yield = false;
                const KeyCode DUMP_CONFIG = KeyCode.F3;
                // Debug-only shortcut: in non-release builds F3 saves player 0's current mappings
                // through SaveStandardProductMappings.
                if (!Policy.IsReleaseBuild() && InputSys.Global().Debug_GetKeyHit(DUMP_CONFIG))
                {
                    IVirtualPCController vcon = m_pc_con_man.GetVirtualController(0);
                    vcon.SaveStandardProductMappings();
                }

                if (m_input_state.ACCEPT_BTN)
                {
                    ControlType control = m_screen.GetValue<ControlType>("GetSelectedPayload");

                    // The row's type decides the popup: a digital control opens the button capture
                    // popup, an analog one opens the axis popup, and a header opens neither.
                    if (control.dig >= 0)
                    {
                        Options_MapButton_Popup.Options_MapButton_PopupHandler button_popup = new Options_MapButton_Popup.Options_MapButton_PopupHandler(HandlerAction.HA_ACCEPT, control.dig, m_current_player);
                        yield return update_yield(MachUIWindowManager.DoScreen(button_popup), ref did_yield);
                    }
                    else if (control.ana >= 0)
                    {
                        Options_MapAxis_Popup.Options_MapAxis_PopupHandler axis_popup = new Options_MapAxis_Popup.Options_MapAxis_PopupHandler(HandlerAction.HA_ACCEPT, control.ana, m_current_player);
                        yield return update_yield(MachUIWindowManager.DoScreen(axis_popup), ref did_yield);
                    }

                    // Runs after the popup closes, so the row shows whatever binding was captured.
                    m_screen.DoImmediateAction("UpdateMappingElement", control);
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK);
                    yield return update_yield(MachUIWindowManager.DoScreen(popupHandler), ref did_yield);

					// Accepting the popup commits the edits for every present player's controller;
					// declining reloads the saved mappings, discarding edits made on this screen.
					if (popupHandler.GetReturnValue().accept)
					{
						for (int i = 0; m_pc_con_man != null && i < MAX_PLAYER_COUNT; i++)
						{
							IVirtualPCController vcon = m_pc_con_man.GetVirtualController(i);
							if (vcon == null) continue;
							vcon.SaveMappings();
							vcon.ResolveActiveDevices();
						}
					}
					else
					{
						for (int i = 0; m_pc_con_man != null && i < MAX_PLAYER_COUNT; i++)
						{
							IVirtualPCController vcon = m_pc_con_man.GetVirtualController(i);
							if (vcon == null) continue;
							vcon.LoadMappings();
						}
					}

                    // The screen exits with HA_CONFIRM whichever choice was made in the popup.
                    SetReturnValue(new Options_ControllerMappingReturn(HandlerAction.HA_CONFIRM));
                    should_exit = true;
                }
                else if (m_input_state.UP)
                {
                    yield return update_yield(m_screen.DoAction("SelectUp"), ref did_yield);
                }
                else if (m_input_state.DOWN)
                {
                    yield return update_yield(m_screen.DoAction("SelectDown"), ref did_yield);
                }
                else if (m_input_state.ALT2_BTN) // Change player
                {
                    // Wraps around: from player 1, (1 + 1) % 2 returns to player 0.
                    set_current_player((m_current_player + 1) % MAX_PLAYER_COUNT);
                    play_sound(HandlerAction.HA_OPTION);
                }
                else if (m_input_state.ALT1_BTN) // Clear single selected control
                {
                    ControlType control = m_screen.GetValue<ControlType>("GetSelectedPayload");
                    clear_control(control);
                    play_sound(HandlerAction.HA_OPTION);
                }

                // Waits one frame when nothing else waited, so the loop polls input once per frame
                // instead of spinning.
                if (!did_yield)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Gives HA_EXIT as the exit value, unlike the HA_CONFIRM return set on the cancel path.
        /// </summary>
        public override Options_ControllerMappingReturn GetExitValue()
        {
            return new Options_ControllerMappingReturn(HandlerAction.HA_EXIT);
        }
    }
}
