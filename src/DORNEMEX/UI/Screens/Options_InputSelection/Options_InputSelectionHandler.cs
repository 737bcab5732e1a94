/*
 * Runs the input-selection screen as a coroutine loop that polls m_input_state on each pass. Left
 * and right presses are passed to the screen as the SelectLeft and SelectRight actions. On accept,
 * the handler reads the highlighted index from the screen and builds an
 * Options_InputSelectionReturn from it. Index 1 first runs the wheel setup popup through
 * MachUIWindowManager and finishes only if that popup is accepted. Cancel finishes with HA_BACK
 * and the EXIT selection.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.Intro_WheelSetup;

namespace DORNEMEX.UI.Screens.Options_InputSelection
{
  public class Options_InputSelectionHandler : AMachScreenHandler<Options_InputSelectionReturn>
  {
    public Options_InputSelectionHandler() : base(typeof(Options_InputSelection).ToString(), HandlerAction.HA_PRESENT) { }

    /// <summary>
    /// The loop ends only in a branch that has called SetReturnValue. Every pass ends with one
    /// yield of null, so a frame passes before the inputs are polled again.
    /// </summary>
    protected override IEnumerator mach_update()
    {
      bool m_should_exit = false;

      while(!m_should_exit)
      {
        if (m_input_state.LEFT)
        {
            yield return m_screen.DoAction("SelectLeft");
        }
        else if (m_input_state.RIGHT)
        {
            yield return m_screen.DoAction("SelectRight");
        }
        else if (m_input_state.ACCEPT_BTN)
        {
            Options_InputSelectionReturn ret_val = new Options_InputSelectionReturn(HandlerAction.HA_ACCEPT);
            // Index mapping: 0 is CONTROLLER, 1 runs the wheel setup, 2 is CONFIG and 3 is OTHER.
            // Any other index leaves m_should_exit false, so the screen stays open.
            int selection = m_screen.GetValue<int>("GetSelection");

            if (selection == 0)
            {
                ret_val.selection = Options_InputSelectionReturn.ReturnValue.CONTROLLER;
                m_should_exit = true;
            }
            else if (selection == 1)
            {
                // If the wheel setup popup is declined, m_should_exit stays false and this screen
                // keeps running. If it is accepted, the result is rebuilt with HA_CONFIRM instead
                // of HA_ACCEPT.
                var wheel_setup_handler = new Intro_WheelSetupHandler(HandlerAction.HA_ACCEPT);
                yield return MachUIWindowManager.DoScreen(wheel_setup_handler);
                if (wheel_setup_handler.GetReturnValue().accept)
                {
                    ret_val = new Options_InputSelectionReturn(HandlerAction.HA_CONFIRM);
                    ret_val.selection = Options_InputSelectionReturn.ReturnValue.WHEEL;
                    m_should_exit = true;
                }
            }
            else if (selection == 2)
            {
                ret_val.selection = Options_InputSelectionReturn.ReturnValue.CONFIG;
                m_should_exit = true;
            }
            else if (selection == 3)
            {
                ret_val.selection = Options_InputSelectionReturn.ReturnValue.OTHER;
                m_should_exit = true;

            }
            // No result is stored for an index that keeps the screen open.
            if (m_should_exit)
            {
                SetReturnValue(ret_val);
            }
        }
        else if (m_input_state.CANCEL_BTN)
        {
            Options_InputSelectionReturn ret_val = new Options_InputSelectionReturn(HandlerAction.HA_BACK);
            ret_val.selection = Options_InputSelectionReturn.ReturnValue.EXIT;
            SetReturnValue(ret_val);
            m_should_exit=true;
        }
        yield return null;
      }
    }

    /// <summary>
    /// Builds a result that carries HA_EXIT; its selection field is not set here.
    /// </summary>
    public override Options_InputSelectionReturn GetExitValue()
    {
        return new Options_InputSelectionReturn(HandlerAction.HA_EXIT);
    }
  }
}
