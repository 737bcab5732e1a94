/*
 * Converts the web API's session and user responses into the game's typed networking records, and
 * provides the string helpers used along the way. JSON goes through SerializeObject and
 * DeserializeObject, and ids are sent as Base64 of UTF-8 JSON through SerializeId and
 * DeserializeId. Each response holds parallel arrays in which keys[i] names fields[i]. The
 * converters first check every pair with NGKeys.ValidateItem, then walk both arrays and parse each
 * string according to its key. Most string parsers here return defaults such as false, 0 or
 * default(T) instead of throwing.
 */
using System;

using UnityEngine;
using Newtonsoft.Json;

using WebAPI;
using WebAPI.Responses;

namespace DORNEMEX.NG {
public static class NGUtil {
  //
  // This is the main JSON seralization/deserialization function.
  // All serialization must go through this path, so make sure to keep your designated
  // serialization settings.
  //
  public static string SerializeObject<T>(T obj) {
    // No JsonSerializerSettings argument is passed, so Json.NET's default settings apply to every
    // call routed through here.
    return JsonConvert.SerializeObject(obj);
  }

  public static T DeserializeObject<T>(String str) {
    return JsonConvert.DeserializeObject<T>(str);
  }

  /// <summary>
  /// Null input returns null. Text becomes UTF-8 bytes before Base64 encoding, so "hi" yields
  /// "aGk=". TryDecodeBase64 must use UTF-8 to reverse it.
  /// </summary>
  public static string EncodeBase64(string text) {
    if ( text == null ) {
      return null;
    }
    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
    return System.Convert.ToBase64String(bytes);
  }

  /// <summary>
  /// Returns false with a null output for null input, or when FromBase64String throws on malformed
  /// text. That exception is caught and logged here and is not passed to the caller.
  /// </summary>
  public static bool TryDecodeBase64( string encoded_text, out string decoded_text ) {
    if ( encoded_text == null ) {
      decoded_text = null;
      return false;
    }
    try {
      byte[] bytes = System.Convert.FromBase64String(encoded_text);
      decoded_text = System.Text.Encoding.UTF8.GetString(bytes);
      return true;
    } catch (Exception e) {
      Debug.Log.LogErrorFormat("NetBridge.try_decode_base64: caught exception: {0}", e);
      decoded_text = null;
      return false;
    }
  }

  /// <summary>
  /// The id becomes a JSON string and then Base64. DeserializeId undoes the two steps in reverse
  /// order.
  /// </summary>
  public static string SerializeId<T>( T id ) {
    string serialized = SerializeObject(id);
    return EncodeBase64(serialized);
  }
  public static T DeserializeId<T>( string text ) {
    string encoded;
    // Only a Base64 failure is turned into default(T), which is null for reference types. The JSON
    // step is not wrapped in a try block.
    if (TryDecodeBase64(text, out encoded)) {
      return DeserializeObject<T>(encoded);
    } else {
      return default(T);
    }
  }

  // Try Converting helpers.
  public static bool StringIsValid(string s) {
    // Returns false for both null and "".
    return s != null && s != System.String.Empty;
  }

  public static bool TryParseEnum<T>(string s, out T e) {
    try {
      // ignoreCase is true, so "lobby" matches a member named LOBBY. Null or unknown names throw,
      // and the catch turns that into default(T) and false.
      e = (T)System.Enum.Parse(typeof(T), s, true);
    } catch (Exception) {
      e = default(T);
      return false;
    }
    return true;
  }

  public static string EnumToString<T>(System.Enum e) {
    // Enum.GetName returns null when e has no named member in T.
    return System.Enum.GetName(typeof(T), e);
  }

  public static T StringToEnum<T>(string s) {
    T dummy;
    bool result = TryParseEnum(s, out dummy);
    if (!result) {
      dummy = default(T);
    }
    return dummy;
  }

  public static string BoolToString(bool b) {
    // Produces exactly the two strings that StringToBool recognises, so a value survives a round
    // trip.
    return b ? "true" : "false";
  }

  public static bool StringToBool(string s) {
    // The comparison is case-sensitive, so "True", "1" or null all fall through to false.
    if ( s == "true") {
      return true;
    }
    if ( s == "false") {
      return false;
    }
    // Default to false instead of the more interesting default of NULL, because *most* of our fields
    // are started with no value, and we always want to return an 'alright' initial state until something
    // explicitly changes it (otherwise failure becomes the starting state, which is just plain wrong).
    return false;
  }


  /// <summary>
  /// Only three states have names here. Every other value, including any not listed, maps to null.
  /// </summary>
  public static string UserStateToString(NetGameUserState s) {
    switch (s) {
    case NetGameUserState.LOBBY:
      return "lobby";
    case NetGameUserState.LOADED_AND_SYNCED:
      return "loaded_and_synced";
    case NetGameUserState.FINISHED:
      return "finished";
    default:
      return null;
    }
  }

  /// <summary>
  /// The server's name for the loading state, "load_and_sync", differs from the user-state name
  /// "loaded_and_synced". Null or unknown text maps to INVALID.
  /// </summary>
  public static NetGameSessionState StringToSessionState(string s) {
    switch (s) {
    case "lobby":
      return NetGameSessionState.LOBBY;
    case "load_and_sync":
      return NetGameSessionState.LOAD_AND_SYNC;
    case "racing":
      return NetGameSessionState.RACING;
    case "postrace":
      return NetGameSessionState.POSTRACE;
    default:
      return NetGameSessionState.INVALID;
    }
  }

  //
  // Happens constantly due to non-defaults being initted to null or '' for lack of better option.
  //
  private static bool should_report_empty_strings_as_invalid() {
    // Because this returns false, FieldsAreValid logs failing fields only when they are null or
    // non-empty, and an invalid "" stays silent.
    return false;
  }
  /// <summary>
  /// A length mismatch is logged and returns false before any pair is checked. Otherwise every pair
  /// is validated with no early exit, so each bad field is logged before the combined result
  /// returns. A null array throws at Length.
  /// </summary>
  public static bool FieldsAreValid(string[] fields, string[] keys) {
    bool success = true;
    if (fields.Length != keys.Length) {
      Debug.Log.LogReportFormat("NetBridge: Fields are invalid (requested {0} keys, got {1} fields)", keys.Length, fields.Length);
      return false;
    }
    for (int i = 0; i < keys.Length; ++i) {
      if (!NGKeys.ValidateItem(keys[i], fields[i])) {
        // Keep us more informed on why this field was invalid
        if (fields[i] == null) {
          Debug.Log.LogReportFormat("NetBridge: Field is invalid (key {0}, field is null)", keys[i]);
        } else if (should_report_empty_strings_as_invalid() || fields[i] != System.String.Empty) {
          Debug.Log.LogReportFormat("NetBridge: Field is invalid (key {0}, field {1})", keys[i], fields[i]);
        }
        success = false;
      }
    }
    return success; 
  }

  public static bool GameSessionInfoIsValid(WebAPI.Responses.GameSessionInfo gs, string[] keys) {
    bool success = FieldsAreValid(gs.fields, keys);
    return success;
  }

  public static bool UserSessionInfoIsValid(WebAPI.Responses.UserSessionInfo us, string[] keys) {
    bool success = FieldsAreValid(us.fields, keys);
    return success;
  }

  // and ... JSON to our types!  Go!
  static void parse_int32(out int i, string s ) {
    // Null, non-numeric or out-of-range text all leave i at 0.
    if (!int.TryParse(s, out i)) {
      i = 0;
    }
  }

  /// <summary>
  /// Text such as "30" gives COUNTING with time 30. A negative number such as "-1" is cast directly
  /// to the NetGameTimeoutState with that value, and time stays -1. Unparseable text leaves INVALID
  /// and 0.
  /// </summary>
  static void parse_timeout(out int time, out NetGameTimeoutState state, string val) {
    state = NetGameTimeoutState.INVALID;
    time = 0;
    if (int.TryParse(val, out time)) {
      if (time >= 0) {
        state = NetGameTimeoutState.COUNTING;
      } else {
        state = (NetGameTimeoutState)time;
      }
    }
  }

  // convert the json struct to our useful NetGameSessionInfo record
  public static NetGameSessionInfo GameSessionInfo2NetGameSessionInfo(WebAPI.Responses.GameSessionInfo gs, string[] keys ) {
    var info = new NetGameSessionInfo();
    // A validation failure does not stop parsing. Only positions present in both fields and keys
    // are read by the loop below.
    info.valid = GameSessionInfoIsValid(gs, keys);
    info.id = new NetGameId(gs.id);
    // Player counts come from the srv record and not from the key/field arrays.
    info.curPlayers = gs.srv.users;
    info.maxPlayers = gs.srv.cap;
    for (int i = 0; i < keys.Length && i < gs.fields.Length; ++i) {
      string ival = gs.fields[i];

      // Unrecognised keys are skipped. If a key repeats, the later field overwrites the earlier
      // one.
      switch (keys[i]) {
        case "enable_ai": {
          info.enableAI = StringToBool(ival);
          break;
        }
        case "enable_chat": {
          info.enableChat = StringToBool(ival);
          break;
        }
        case "num_laps": parse_int32(out info.numLaps, ival); break;
        case "league": info.league = StringToEnum<LeagueType>(ival); break;
        case "flags": info.flagSetting = StringToEnum<TrackSettingsConfig.FlagSettingsType>(ival); break;
        case "stage_cfg": 
          // A null or empty value gives an empty configuration instead of null. Malformed JSON
          // throws out of this method.
          if ( ival!=null && ival!=String.Empty ) {
            info.stageCfg = DeserializeObject<PhysType.StageConfiguration>(ival);
          } else {
            info.stageCfg = PhysType.StageConfiguration.CreateEmpty();
          }
          break;
        case "s.driving_backwards_rule": info.drivingBackwardsRule = ival; break;
        case "s.platform_session_id": info.platformSessionId = ival; break;
        case "s.platform_correlation_id": info.platformCorrelationId = ival; break;
        case "s.master_user_id": info.masterUserId = ival; break;
        case "s.master_name": info.masterName = ival; break;
        case "s.master_is_verified": {
          info.masterIsVerified = StringToBool(ival);
          break;
        }
        case "c.is_private": {
          info.sessionIsPrivate = StringToBool(ival);
          break;
        }
        case "c.force_sim_physics": {
          info.forceSimPhysics = StringToBool(ival);
          break;
        }
        case "c.allow_custom_setups": {
          info.allowCustomSetups = StringToBool(ival);
          break;
        }
        // state info
        case "s.state": info.state = StringToSessionState(ival); break;
        case "s.friendly_state": info.friendlyState = ival; break;
        case "s.round_id": info.roundId = ival; break;
        case "s.state_timeout": parse_timeout(out info.timeoutValue, out info.timeoutState, ival); break;
        // miscellaneous things we support changing
        case "race_length": info.raceLength = StringToEnum<TrackSettingsConfig.RaceLengthType>(ival); break;
        case "wear_factor": info.wearFactor = StringToEnum<TrackSettingsConfig.WearFactorType>(ival); break;
        // Both event ids are expected in SerializeId's Base64-of-JSON form. Bad Base64 leaves the
        // field as default.
        case "event_id": info.eventId = DeserializeId<EventId>(ival); break;
        case "event_set_id": info.eventSetId = DeserializeId<EventSetId>(ival); break;
        case "session_type": info.sessionType = StringToEnum<NetGameSessionType>(ival); break;
        default: break;
      }
    }
    return info;
  }

  public static NetGameUserInfo UserSessionInfo2NetGameUserInfo(WebAPI.Responses.UserSessionInfo us, string my_user_id, string[] keys) {
    var info = new NetGameUserInfo();
    info.valid = UserSessionInfoIsValid(us, keys);
    // Ordinal string equality against the caller's own user id. If both are null, isLocalUser is
    // true.
    info.isLocalUser = us.user.user == my_user_id;
    info.userId = us.user.user;
    info.mpIdx = us.user.idx;
    for (int i = 0; i < keys.Length && i < us.fields.Length; ++i) {
      string ival = us.fields[i];
      switch (keys[i]) {
        case "s.name": info.name = ival; break;
        case "s.platform_user_id": info.platformUserId = ival; break;
        case "s.sort_val": {
          // The invariant culture makes "1.5" parse the same whatever the device locale. On
          // failure the next lines store a fixed fallback value.
          bool success = float.TryParse(ival, 
            System.Globalization.NumberStyles.Float, 
            System.Globalization.CultureInfo.InvariantCulture,
            out info.sortVal);
          if (!success) {
            info.sortVal = 9999999.0f;
          }
          break;
        }
        case "s.is_verified": {
          info.isVerified = StringToBool(ival);
          break;
        }
        // User settings
        case "user_driver": {
          // Persona and appearance ids use the same Base64-of-JSON encoding as SerializeId.
          info.base_persona_id = DeserializeId<PersonaId>(ival);
          break;
        }
        case "appearance_id": {
          info.appearance_id = DeserializeId<CarAppearanceId>(ival);
          break;
        }
        case "jingle": {
          info.jingle = ival;
          break;
        }
        case "rolling_points": {
          // Non-numeric points become 0.
          parse_int32(out info.rollingPoints, ival);
          break;
        }
        default: break;
      }
    }
    return info;
  }

  //
  // Base URL for API calls.
  //
  public static string GetBaseURL() {
    // When InputSys reports LeftShift through Debug_GetKeyDown, the alternate PlayerPrefs key is
    // read. Both keys fall back to the same default URL when unset.
    if (InputSys.Global().Debug_GetKeyDown(KeyCode.LeftShift)) {
      return PlayerPrefs.GetString("NetBaseURLAlt", "http://127.0.0.1:8000/");
    }
    return PlayerPrefs.GetString("NetBaseURL", "http://127.0.0.1:8000/");
  }
}

} // namespace DORNEMEX.NG
