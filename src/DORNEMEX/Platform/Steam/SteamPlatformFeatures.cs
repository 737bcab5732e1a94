/*
 * Assembles the Steam build's platform services: PC implementations for controllers, movies,
 * command line, replay camera and temporary storage, a Null network connection manager, the Steam
 * DLC loader and an overlay-driven platform state. Construction also creates a system GameObject
 * carrying the SteamManager component. Each getter returns the same instance for the object's
 * lifetime.
 */
using DORNEMEX.Platform.Null;
using DORNEMEX.Platform.PC;
using Steamworks;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.Platform.Steam
{
    public class SteamPlatformFeatures : IPlatformFeatures, IPCPlatformFeatures
    {
        readonly SteamPlatformState m_state;
        readonly PCControllerManager m_controller_man;
        readonly PlatformType m_plat_type = new PlatformType(PlatformType.Platform.STEAM);
        readonly IPlatMoviePlayer m_movie_player = new PCMoviePlayer();
        readonly IPlatformCommandLineParams m_command_line_params = new PCPlatformCommandLineParams();
        readonly IPlatformDLCLoader m_dlc = new SteamPlatformDLCLoader();
        readonly IPlatformNetworkConnectionManager m_net_conn_man = new NullNetworkConnectionManager();
        readonly IPlatformReplayCameraEffects m_replay_cam_fx = new PCReplayCameraEffects();
        readonly IPlatformTemporaryStorage m_tmp_storage = new PCPlatformTemporaryStorage();

        /// <summary>
        /// SteamPlatformState must be built after the SteamManager component is added, since its
        /// constructor registers the overlay callback only when SteamManager.Initialized is true.
        /// </summary>
        public SteamPlatformFeatures()
        {
            m_controller_man = new PCControllerManager();

            GameObject go = Globals.AppManager.CreateSysGameObject("SteamManager");
            go.AddComponent<SteamManager>();

            m_state = new SteamPlatformState();
        }

        PCControllerManager IPCPlatformFeatures.GetPCControllerManager()
        {
            return m_controller_man;
        }

        PlatformType IPlatformFeatures.GetPlatformType()
        {
            return m_plat_type;
        }

        /// <summary>
        /// Starts the controller manager and ends on the enumerator's first step.
        /// </summary>
        IEnumerator IPlatformFeatures.PlatformInit()
        {
            m_controller_man.Begin();

            yield break;
        }

        IPlatMoviePlayer IPlatformFeatures.GetMoviePlayer()
        {
            return m_movie_player;
        }

        public IPlatformState GetPlatformState()
        {
            return m_state;
        }

        public IPlatformNetworkConnectionManager GetNetworkConnectionManager()
        {
            return m_net_conn_man;
        }

        public IPlatformDLCLoader GetDLCLoader()
        {
            return m_dlc;
        }

        IPlatformCommandLineParams IPlatformFeatures.GetCommandLineParams()
        {
            return m_command_line_params;
        }

        IPlatformReplayCameraEffects IPlatformFeatures.GetReplayCameraEffects()
        {
            return m_replay_cam_fx;
        }

        IPlatformTemporaryStorage IPlatformFeatures.GetTemporaryStorage()
        {
            return m_tmp_storage;
        }
    }
}
