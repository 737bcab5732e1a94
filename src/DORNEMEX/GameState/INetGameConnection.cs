using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// A live session; it exists only while connected.
    /// </summary>
    public interface INetGameConnection
    {
        IList<INetUser> GetUsers();
        INetLobby GetInfo();
        IEnumerator ProduceFriendInviteDialog();
        /// <summary>
        /// Sends invitations to the given platform user ids.
        /// </summary>
        IEnumerator InviteABunchOfPeople(string[] platformUserIds);

        /// <summary>
        /// MPIdx is the index in race results for a given user.
        /// CarIdx is the arbitrary identifier we use throughout sim and ui.
        /// All persistence projects need to be gracefully stored per user such that they
        /// happen on the correct mupliplayer index.
        /// </summary>
        /// <param name="car_idx"></param>
        /// <returns>the mp_idx in race results and optionally that should be used for accessing human persistance info</returns>
        int GetMPIdxForCar(int car_idx);
        /// <summary>
        /// A two-way latency figure.
        /// </summary>
        int GetLat2Way();
        void ConfigureSession(NGMSessionConfigureParams eid);
        void KickUser(INetUser u);

        void SubmitLapTime(float laptime);
        /// <summary>
        /// Coroutine; wait for it before relying on the new points.
        /// </summary>
        IEnumerator SetRollingPoints(int points);

        /// <summary>
        /// Race lifecycle notifications, in order: lobby, loading, start, SYF, finish, return to
        /// lobby.
        /// </summary>
        void NotifyEnteredLobby();

        bool IsTimeToGoToTrack();
        /// <summary>
        /// Reports that loading is done, along with the ghost car time.
        /// </summary>
        void NotifyLoadingIsComplete(float ghostcar_time);

        /// <summary>
        /// Counts down in milliseconds; poll it together with the Notify calls.
        /// </summary>
        uint GetMillisecondsUntilRaceStart();
        void NotifyRaceStart();
        void NotifySYFStart();
        uint GetMillisecondsUntilSYF();
        void NotifySYFComplete();

        void NotifyLocalUsersStartedRace();
        void NotifyLocalUsersFinishedRace();
        bool IsTimeToReturnToLobbyAfterRace();

        void NotifyReturningToLobby();

        /// <summary>
        /// Returns the AI persona at index i.
        /// </summary>
        IPersona GetAIPersona(int i);
    } // End INetGameConnection
} // End namespace DORNEMEX.GameState
