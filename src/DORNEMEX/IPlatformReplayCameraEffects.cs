/*
 * Starts up and shuts down the platform's replay camera effects.
 */
namespace DORNEMEX
{
    public interface IPlatformReplayCameraEffects
    {
        void Startup();
        void Shutdown();
    }
}
