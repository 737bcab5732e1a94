/*
 * Handler return value that carries a connected flag alongside the exit action.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
  //========================= return value
  public class Multiplayer_ConnectionReturn : HandlerReturn
  {
    public Multiplayer_ConnectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
    {
    }

    public bool connected;
  }
}
