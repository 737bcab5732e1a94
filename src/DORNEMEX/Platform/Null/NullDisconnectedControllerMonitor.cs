/*
 * Controller monitor that ignores the player count and always returns -1, meaning no player is
 * missing a controller.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullDisconnectedControllerMonitor : IDisconnectedControllerMonitor
    {
        void IDisconnectedControllerMonitor.SetNumberPlayers(int num) { }
        int IDisconnectedControllerMonitor.GetDisconnectedControllerPlayerIdx() { return -1; }
    }
}
