namespace DORNEMEX.GameState
{
    /// <summary>
    /// A session member; check valid before using the other fields.
    /// </summary>
    public interface INetUser
    {
        bool valid { get; }
        bool isLocalUser { get; }
        bool isMasterUser { get; }
        bool isVerifiedUser { get; }

        /// <summary>
        /// Persona the user is based on, separate from their participant id.
        /// </summary>
        PersonaId basePersonaId { get; }
        ParticipantId participantId { get; }
        string name { get; }

        string bestLapTimeString { get; }
        string platformUserId { get; }
        /// <summary>
        /// Same index that GetMPIdxForCar returns for this user's car.
        /// </summary>
        int mpIdx { get; }

        // In multiplayer playlists, things are not per-member, but per-lobby.
        // So here's an identifier for telling members what the lobby's jingle is.
        string jingleId { get; }

        /// <summary>
        /// For online events, per user, this is the number of points in the
        /// rolling playlist.  This is also a way to get the display name.
        /// </summary>
        int rollingPoints { get; }
    } // End INetUser
} // End namespace DORNEMEX.GameState
