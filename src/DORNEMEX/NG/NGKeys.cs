/*
 * Two fixed key arrays are handed out as the keys to request for game sessions and for users, and
 * ValidateItem checks one returned value against the check k_check holds for its key.
 */
using System;
using System.Collections.Generic;

namespace DORNEMEX.NG {
/// <summary>
/// The keys asked of the server for lobbies and users, and the check of each value. A value the
/// game cannot read makes its record invalid; the keys the server may leave empty pass as they are.
/// </summary>
internal static class NGKeys {
  static readonly string[] k_game = {
    "enable_ai", "enable_chat", "num_laps", "league", "flags", "stage_cfg", "s.driving_backwards_rule",
    "s.platform_session_id", "s.platform_correlation_id", "s.master_user_id", "s.master_name",
    "s.master_is_verified", "c.is_private", "c.force_sim_physics", "c.allow_custom_setups", "s.state",
    "s.friendly_state", "s.round_id", "s.state_timeout", "race_length", "wear_factor", "event_id",
    "event_set_id", "session_type"
  };
  static readonly string[] k_user = {
    "s.name", "s.platform_user_id", "s.sort_val", "s.is_verified", "user_driver", "appearance_id", "jingle",
    "rolling_points"
  };

  /// <summary>
  /// Case-sensitive: "True" or "1" fails.
  /// </summary>
  static bool is_bool(string s) { return s == "true" || s == "false"; }
  /// <summary>
  /// Only whole numbers pass; "12" passes, "12.5" fails.
  /// </summary>
  static bool is_int(string s) { int i; return int.TryParse(s, out i); }
  static bool is_enum<T>(string s) { T e; return NGUtil.TryParseEnum(s, out e); }
  /// <summary>
  /// The value must decode from base64 to text that is not empty.
  /// </summary>
  static bool is_id(string s) { string d; return NGUtil.TryDecodeBase64(s, out d) && d.Length > 0; }

  /// <summary>
  /// Keys with no entry here, such as "jingle" or "stage_cfg", are never checked.
  /// </summary>
  static readonly Dictionary<string, Func<string, bool>> k_check = new Dictionary<string, Func<string, bool>> {
    { "enable_ai", is_bool }, { "enable_chat", is_bool }, { "s.master_is_verified", is_bool },
    { "c.is_private", is_bool }, { "c.force_sim_physics", is_bool }, { "c.allow_custom_setups", is_bool },
    { "s.is_verified", is_bool }, { "num_laps", is_int }, { "s.state_timeout", is_int }, { "rolling_points", is_int },
    { "league", is_enum<LeagueType> }, { "flags", is_enum<TrackSettingsConfig.FlagSettingsType> },
    { "race_length", is_enum<TrackSettingsConfig.RaceLengthType> }, { "wear_factor", is_enum<TrackSettingsConfig.WearFactorType> },
    { "session_type", is_enum<NetGameSessionType> },
    { "s.state", s => NGUtil.StringToSessionState(s) != NetGameSessionState.INVALID },
    { "event_id", is_id }, { "event_set_id", is_id }, { "user_driver", is_id }, { "appearance_id", is_id },
    { "s.master_user_id", NGUtil.StringIsValid }, { "s.name", NGUtil.StringIsValid }
  };

  /// <summary>
  /// Returns the shared array itself, so a caller that changes it changes it for every later
  /// caller.
  /// </summary>
  public static string[] GetGameSessionBrowseKeys() { return k_game; }
  public static string[] GetUserSessionInfoKeys() { return k_user; }

  public static bool ValidateItem(string key, string val) {
    Func<string, bool> f;
    // Example: "enable_ai" with "yes" fails and with null fails, while "jingle" passes with any
    // value, null included.
    return !k_check.TryGetValue(key, out f) || (val != null && f(val));
  }
}
}
