/*
 * Plain data classes passed to and returned from network game calls. They include parameter
 * objects for creating a session, setting game info and configuring a user, and records describing
 * sessions and users. NGUtil's converters fill NetGameSessionInfo and NetGameUserInfo from the
 * server's key and field arrays, and the browse and user-list results wrap lists of those records.
 * The classes hold only public fields and have no behaviour.
 */
using System.Collections.Generic;
using WebAPI;
using WebAPI.Responses;

namespace DORNEMEX.NG {
// API parameters classes.

public class NetGameEmptyResult {
}

public class NetGameCreateGameSessionParams {
  public NetGameSessionType lobbyType;
  public int maxPlayers;
  public EventSetId eventSetId;
  public bool isPrivate;
  public bool forceSimPhysics;
  public bool allowCustomSetups;
  public LeagueType league;
  public bool enableChat;
  public bool enableAI;
  public bool randomizeUserList;
}

public class NetGameSetGameInfoParams {
  public EventId eventId;
  public TrackSettingsConfig.RaceLengthType raceLength;
  public TrackSettingsConfig.WearFactorType wearFactor;
  public TrackSettingsConfig.FlagSettingsType flagSetting;
  public int numLaps;
  public string trackName;
  public PhysType.StageConfiguration stageCfg;
}

// default ctor to make the compiler happy ...
public class NetGameCreateGameSessionResult {
  public NetGameId id;
}

// Network Info: Game session info.

public class NetGameSessionInfo {
  public NetGameId id;
  /// <summary>
  /// False when the key/field check failed. The remaining fields may still be partly filled,
  /// because parsing continues after a failed check.
  /// </summary>
  public bool valid;
  public LeagueType league;
  public PhysType.StageConfiguration stageCfg;
  public string platformSessionId;
  public string platformCorrelationId;
  public TrackSettingsConfig.RaceLengthType raceLength;
  public TrackSettingsConfig.WearFactorType wearFactor;
  public TrackSettingsConfig.FlagSettingsType flagSetting;
  public int numLaps;
  /// <summary>
  /// Filled from the server record's user count and capacity, not from keyed fields.
  /// </summary>
  public int curPlayers;
  public int maxPlayers;
  public string friendlyState;
  public NetGameSessionState state;
  /// <summary>
  /// COUNTING for a non-negative timeout. A negative server value is stored here as its enum cast
  /// and is also kept in timeoutValue.
  /// </summary>
  public NetGameTimeoutState timeoutState;
  public int timeoutValue;
  public string roundId;
  public NetGameSessionType sessionType;
  public EventId eventId;
  public EventSetId eventSetId;
  public string masterUserId;
  public string masterName;
  public bool masterIsVerified;
  public bool sessionIsPrivate;
  public bool forceSimPhysics;
  public bool allowCustomSetups;
  public bool enableChat;
  public bool enableAI;
  public string drivingBackwardsRule;
}

// default ctor implicitly defined ...
public class NetGameBrowseResult {
  public IList<NetGameSessionInfo> games;
}

// Network Info: User session info.

public class NetGameUserConfigParams {
  public PersonaId base_persona_id;
  public CarAppearanceId appearance_id;
  public string base64_encoded_custom_paintjob;
  public string jingle;
  public int rollingPoints;
}

// default ctor implicitly defined ...
public class NetGameUserInfo {
  /// <summary>
  /// False when the user's fields failed validation. Parsing still fills whatever pairs were
  /// present.
  /// </summary>
  public bool valid;
  public bool isLocalUser;
  public string userId;
  public string platformUserId;
  public string name;
  /// <summary>
  /// Holds a fixed fallback value when the server text is not a valid invariant-culture float.
  /// </summary>
  public float sortVal;
  public bool isVerified;
  public PersonaId base_persona_id;
  public CarAppearanceId appearance_id;
  public string jingle;
  public int rollingPoints;
  /// <summary>
  /// Taken from the user record's idx, not from the keyed fields.
  /// </summary>
  public int mpIdx;
}

// default ctor implicitly defined ...
public class NetGameUserInfoList {
  public IList<NetGameUserInfo> users;
}

}  // namespace DORNEMEX.NG
