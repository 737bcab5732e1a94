/*
 * Declares the network game model. It sets up and disposes, tests authentication, browses and
 * joins lobbies, caches race info, disconnects with a reason, holds a pending error, and reaches
 * stats, leaderboards and custom car appearances. Most network work returns an IEnumerator, some
 * of it typed with the value it produces.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using WebAPI.Responses;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// The reason passed to Disconnect and GracefullyDisconnect; UserRequest is 0.
    /// </summary>
    public enum DisconnectReason
    {
        UserRequest,
        HorrificSynchronization,
        GameIsSuspended,
        PlayerInactivity,
        PlayerDrivingBackwards,
        ReceivedError
    }

    public interface INetGameModel 
    {
        void Init();
        void Dispose();

        IEnumerator TestAuthentication();

        /// <summary>
        /// assumes connected.
        /// </summary>
        /// <returns>null if you're not connected</returns>
        INetGameBrowser Browser();

        /// <summary>
        /// assumes connected...
        /// </summary>
        /// <returns>null if you're not connected</returns>
        INetGameConnection Connection();
        /// <summary>
        /// Typed as IEnumerator&lt;INetLobby&gt;, so the lobby info comes through the enumerator
        /// rather than as a direct return value.
        /// </summary>
        IEnumerator<INetLobby> GetAnyLobbyInfo(NG.NetGameId id);
        IEnumerator JoinLobby(NG.NetGameId id, bool enable_chat);
        IEnumerator CreateAndJoinLobby(NGMSessionCreateParams p);

        /// <summary>
        /// CacheRaceInfo reports a bool, GetCachedGameInfo reads the cached lobby, and
        /// ClearRaceInfoCache drops it.
        /// </summary>
        bool CacheRaceInfo();
        void ClearRaceInfoCache();

        INetLobby GetCachedGameInfo();
        List<CarEntry> GetCarList();
        IPersonaList GetPersonaList();

        /// <summary>
        /// Disconnect returns at once, while GracefullyDisconnect returns an IEnumerator to step
        /// through.
        /// </summary>
        void Disconnect(DisconnectReason r);
        IEnumerator GracefullyDisconnect(DisconnectReason r);

        // error handling
        bool HasError();
        INetError PeekError();
        void ConsumeError();
        void NotifyErrorDialogHasBeenShown();

        IEnumerator ConsumeInvitation(string invitation_id);

        IEnumerator<StatsResponse> GetStats();
        /// <summary>
        /// Pages a leaderboard by start index and count.
        /// </summary>
        IEnumerator<LeaderboardQueryResponse> LeaderboardQuery(
            string lb_name,
            LeaderboardHelper.Kind kind,
            int start_at, int count);

        /// <summary>
        /// Takes one race's track, league, simulation mode, best lap time and win flag.
        /// </summary>
        void SubmitLeaderboardData(
            TrackId track_id, LeagueType league,
            LeaderboardHelper.SimulationMode sim_mode,
            float best_laptime, bool is_win);

        /// <summary>
        /// Loads custom appearances per league as an IEnumerator, looks them up by id, and unloads
        /// them.
        /// </summary>
        IEnumerator LoadCustomCarAppearances(LeagueType league);
        ICarAppearance GetCarAppearance(CarAppearanceId id);
        void UnloadCustomCarAppearances();
    }
} // End namespace DORNEMEX.GameState
