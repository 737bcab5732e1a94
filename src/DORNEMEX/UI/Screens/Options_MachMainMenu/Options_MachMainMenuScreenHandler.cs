/*
 * Defines the main menu's result type and the handler that drives the menu. The handler polls
 * m_input_state in a loop. Up and down move the highlight through screen actions, and cancel
 * finishes with HA_BACK. Accept fetches the selected payload string and parses it into
 * Options_MachMainMenuReturn.ReturnValue.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.Input;

namespace DORNEMEX.UI.Screens.Options_MachMainMenu
{
  // Note - return values are specific to this screen so use the indvidual screens
  // HandlerAction only for specific cases
  public class Options_MachMainMenuReturn : HandlerReturn
  {
    /// <summary>
    /// NONE is 0, so a result whose selection is never set, such as the HA_BACK or HA_EXIT results,
    /// reads NONE.
    /// </summary>
    public enum ReturnValue
    {
      NONE = 0,
      RACE_SETTINGS,
      CONTROLLER,
      SOUND,
      BIRTH_DATE,
      MUSIC_CREDITS,
      LEGAL,
      VISUALS,
    }

    public ReturnValue selection;
    public Options_MachMainMenuReturn(HandlerAction action_to_exit) : base(action_to_exit) {}

  }

  public class Options_MachMainMenuHandler : AMachScreenHandler<Options_MachMainMenuReturn>
  {
    public Options_MachMainMenuHandler() : base(typeof(Options_MachMainMenu).ToString(), HandlerAction.HA_PRESENT) {}

    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      // Only the idle branch yields null. After a move, the loop polls again as soon as the screen
      // action finishes, and accept or cancel leave the loop without yielding.
      while(!should_exit)
      {
        if(m_input_state.ACCEPT_BTN)
        {
          ClearInput();
          string payload = m_screen.GetValue<string>("GetSelectedPayload");
          Options_MachMainMenuReturn ret = new Options_MachMainMenuReturn(HandlerAction.HA_ACCEPT);
          // Example: the payload "SOUND" parses to ReturnValue.SOUND. The screen builds its
          // payloads with ToString on these same members.
          EnumString<Options_MachMainMenuReturn.ReturnValue> enum_selection = new EnumString<Options_MachMainMenuReturn.ReturnValue>(payload);
          ret.selection = enum_selection.enumVal;
          SetReturnValue(ret);
          should_exit = true;
        }
        else if(m_input_state.CANCEL_BTN)
        {
          ClearInput();
          SetReturnValue(new Options_MachMainMenuReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }
        else if(m_input_state.UP)
        {
          ClearInput();
          yield return m_screen.DoAction("SelectUp");
        }
        else if(m_input_state.DOWN)
        {
          ClearInput();
          yield return m_screen.DoAction("SelectDown");
        }
        else
        {
          yield return null;
        }
      }
    }

    public override Options_MachMainMenuReturn GetExitValue()
    {
      return new Options_MachMainMenuReturn(HandlerAction.HA_EXIT);
    }
  }
}
