using System.Collections;

namespace DORNEMEX.Platform.Null
{
    /// <summary>
    /// The platform used when no console or Steam build is defined: a PC whose services are the
    /// Null ones (no movies, no DLC, no network hooks, no replay camera effects).
    /// </summary>
    public class NullPlatformFeatures : IPlatformFeatures
    {
        readonly PlatformType m_plat_type = new PlatformType(PlatformType.Platform.WINDOWS);
        readonly IPlatMoviePlayer m_movie_player = new NullMoviePlayer();
        readonly IPlatformState m_state = new NullPlatformState();
        readonly IPlatformNetworkConnectionManager m_net_conn_man = new NullNetworkConnectionManager();
        readonly IPlatformDLCLoader m_dlc = new NullPlatformDLCLoader();
        readonly IPlatformCommandLineParams m_command_line_params = new NullPlatformCommandLineParams();
        readonly IPlatformReplayCameraEffects m_replay_cam_fx = new NullReplayCameraEffects();
        readonly IPlatformTemporaryStorage m_tmp_storage = new UnityPlatformTemporaryStorage();

        PlatformType IPlatformFeatures.GetPlatformType() { return m_plat_type; }
        IEnumerator IPlatformFeatures.PlatformInit() { yield break; }
        IPlatMoviePlayer IPlatformFeatures.GetMoviePlayer() { return m_movie_player; }
        IPlatformState IPlatformFeatures.GetPlatformState() { return m_state; }
        IPlatformNetworkConnectionManager IPlatformFeatures.GetNetworkConnectionManager() { return m_net_conn_man; }
        IPlatformDLCLoader IPlatformFeatures.GetDLCLoader() { return m_dlc; }
        IPlatformCommandLineParams IPlatformFeatures.GetCommandLineParams() { return m_command_line_params; }
        IPlatformReplayCameraEffects IPlatformFeatures.GetReplayCameraEffects() { return m_replay_cam_fx; }
        IPlatformTemporaryStorage IPlatformFeatures.GetTemporaryStorage() { return m_tmp_storage; }
    }
}
