
/*
 * Platform state that never asks the game to pause.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullPlatformState : IPlatformState
    {
        public bool ShouldPause() { return false; }
    }
}
