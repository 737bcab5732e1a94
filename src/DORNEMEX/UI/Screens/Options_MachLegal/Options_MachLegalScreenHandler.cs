/*
 * Pairs the legal screen with a handler that scrolls it while player 0 holds the scroll buttons,
 * and closes it on accept or cancel. Options_MachLegalReturn adds nothing to HandlerReturn beyond
 * the exit action.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Input;

namespace DORNEMEX.UI.Screens.Options_MachLegal
{
  public class Options_MachLegalReturn : HandlerReturn
  {
    public Options_MachLegalReturn(HandlerAction action_to_exit) : base(action_to_exit){}
  }

  public class Options_MachLegalHandler : AMachScreenHandler<Options_MachLegalReturn>
  {
    public Options_MachLegalHandler() : base(typeof(Options_MachLegal).ToString(), HandlerAction.HA_PRESENT){}

    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      // Scroll input comes from the first player's controls through InputSys, not from
      // m_input_state.
      IPlayerControls pc = InputSys.Global().GetPlayerControls(0);
      while(!should_exit)
      {
        if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_DOWN))
        {
          yield return m_screen.DoAction("ScrollLegalDown");
        }
        else if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_UP))
        {
          yield return m_screen.DoAction("ScrollLegalUp");
        }

        // This check is separate from the scroll if/else chain. A scroll and an accept or cancel
        // in the same pass are therefore both handled before the loop ends.
        if (m_input_state.ACCEPT_BTN)
        {
          ClearInput();
          SetReturnValue(new Options_MachLegalReturn(HandlerAction.HA_ACCEPT));
          should_exit = true;
        }
        else if (m_input_state.CANCEL_BTN)
        {
          ClearInput();
          SetReturnValue(new Options_MachLegalReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }

        yield return null;
      }
    }

    public override Options_MachLegalReturn GetExitValue()
    {
      return new Options_MachLegalReturn(HandlerAction.HA_EXIT);
    }
  }
}
