/*
 * Replay camera effects whose startup and shutdown do nothing.
 */
namespace DORNEMEX
{
    public class NullReplayCameraEffects : IPlatformReplayCameraEffects
    {
        void IPlatformReplayCameraEffects.Startup() { }
        void IPlatformReplayCameraEffects.Shutdown() { }
    }
}
