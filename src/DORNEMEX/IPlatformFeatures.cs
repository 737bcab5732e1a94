/*
 * Declares the per-platform entry point: the platform type, a startup IEnumerator, and getters for
 * the movie player, state, network connection, DLC loader, command line, replay camera effects and
 * temporary storage.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformFeatures
    {
        PlatformType GetPlatformType();
        IEnumerator PlatformInit();
        IPlatMoviePlayer GetMoviePlayer();
        IPlatformState GetPlatformState();
        IPlatformNetworkConnectionManager GetNetworkConnectionManager();
        IPlatformDLCLoader GetDLCLoader();
        IPlatformCommandLineParams GetCommandLineParams();
        IPlatformReplayCameraEffects GetReplayCameraEffects();
        IPlatformTemporaryStorage GetTemporaryStorage();
    }

}
