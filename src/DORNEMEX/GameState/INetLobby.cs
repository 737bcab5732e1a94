/*
 * Declares a read-only view of one online lobby. It covers the lobby's id and host, league and
 * event, race length, wear, flag and stage settings, session state and type, player counts,
 * privacy and physics options, platform session ids, and chat and AI switches. Every member is a
 * getter, so no caller can change a lobby through it.
 */
namespace DORNEMEX.GameState
{
    public interface INetLobby
    {
        NG.NetGameId id { get; }
        string debug_name { get; }
        string masterName { get; }
        bool masterIsVerified { get; }
        LeagueType league { get; }
        string drivingBackwardsRule { get; }
        TrackSettingsConfig.RaceLengthType raceLength { get; }
        TrackSettingsConfig.WearFactorType wearFactor { get; }
        TrackSettingsConfig.FlagSettingsType flagSetting { get; }
        int numLaps { get; }
        PhysType.StageConfiguration stageCfg { get; }
        EventId eventId { get; }
        EventSetId eventSetId { get; }
        string lobbyTimeoutString { get; }

        string friendlyStatus { get; }
        NG.NetGameSessionState status { get; }
        NG.NetGameSessionType sessionType { get; }

        int curPlayers { get; }
        int maxPlayers { get; }

        bool sessionIsPrivate { get; }
        bool forceSimPhysics { get; }
        bool allowCustomSetups { get; }

        string platformSessionId { get; }
        string platformCorrelationId { get; }

        bool enableChat { get; }
        bool enableAI { get; }
    } // End INetLobby
} // End namespace DORNEMEX.GameState
