/*
 * Handler for the music credits screen. It waits, one frame per pass, for accept or cancel and
 * returns HA_ACCEPT or HA_BACK respectively. The return type carries only the exit action.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Options_MachMusicCredits
{
  public class Options_MachMusicCreditsReturn : HandlerReturn
  {
    public Options_MachMusicCreditsReturn(HandlerAction action_to_exit) : base(action_to_exit){}
  }

  public class Options_MachMusicCreditsHandler : AMachScreenHandler<Options_MachMusicCreditsReturn>
  {
    public Options_MachMusicCreditsHandler() : base(typeof(Options_MachMusicCredits).ToString(), HandlerAction.HA_PRESENT){}

    /// <summary>
    /// Every pass ends with a frame yield, including the pass that sets the result.
    /// </summary>
    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      while(!should_exit)
      {
        if (m_input_state.ACCEPT_BTN)
        {
          ClearInput();
          SetReturnValue(new Options_MachMusicCreditsReturn(HandlerAction.HA_ACCEPT));
          should_exit = true;
        }
        else if (m_input_state.CANCEL_BTN)
        {
          ClearInput();
          SetReturnValue(new Options_MachMusicCreditsReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }

        yield return null;
      }
    }

    /// <summary>
    /// Builds a result that carries HA_EXIT and nothing else.
    /// </summary>
    public override Options_MachMusicCreditsReturn GetExitValue()
    {
      return new Options_MachMusicCreditsReturn(HandlerAction.HA_EXIT);
    }
  }
}
