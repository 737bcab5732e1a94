/*
 * Wraps one server user record and derives its display values once, at construction. A remote user
 * on the plain custom persona is moved to the multiplayer custom persona, while a local user keeps
 * it. The master flag comes from matching the record's userId against the id passed in. The
 * participant id is taken from mpIdx. ConvertToList builds one wrapper per record, and Sort orders
 * a list by the record's sortVal.
 */
using DORNEMEX.NG;
using System.Collections.Generic;

namespace DORNEMEX.GameState {

public class NetUser : INetUser {
  public NetUser(NetGameUserInfo info, string masterUserId) {
    m_data = info;

    // Reflect AllPro bestowings.
    if (    (m_data.base_persona_id == PersonaId.CUSTOM_PLAYER_ID)
        && !m_data.isLocalUser) {
      // Must be one of the network personas, since we're not the user.
      m_data.base_persona_id = PersonaId.MULTIPLAYER_CUSTOM_PLAYER_ID;
    }

    // sortVal is read here as a best lap time in seconds.
    m_best_lap_time_string = format_best_lap_time(info.sortVal);
    m_is_master_user = (info.userId == masterUserId);
    m_participant_id = new ParticipantId(m_data.mpIdx);
  }

  public bool valid {
      get { return m_data.valid; }
  }

  public bool isLocalUser {
    get { return m_data.isLocalUser; }
  }

  public bool isMasterUser {
    get { return m_is_master_user; }
  }

  public string name {
    get { return m_data.name; }
  }

  public string bestLapTimeString {
    get { return m_best_lap_time_string; }
  }

  public PersonaId basePersonaId {
    get { return m_data.base_persona_id; }
  }

  public ParticipantId participantId {
    get { return m_participant_id; }
  }

  public CarAppearanceId appearanceId {
    get { return m_data.appearance_id; }
  }

  public string platformUserId {
    get { return m_data.platformUserId; }
  }

  public bool isVerifiedUser {
    get { return m_data.isVerified; }
  }

  public int mpIdx {
    get { return m_data.mpIdx; }
  }

  public string userId {
    get { return m_data.userId; }
  }

  public string jingleId {
    get { return m_data.jingle; }
  }

  public int rollingPoints {
    get { return m_data.rollingPoints; }
  }

  static string format_best_lap_time(float best_lap_time) {
    // Only times strictly between 0.1 and 3600 count: 0 or 4000 gives an empty string, while 75.3
    // is formatted.
    bool lap_valid = best_lap_time < 3600f && best_lap_time > 0.1f;
    return lap_valid ? VSUtil.FormatLapTime(best_lap_time, string.Empty) : string.Empty;
  }

  public static List<NetUser> ConvertToList(IList<NetGameUserInfo> info, string master_uid) {
    List<NetUser> l = new List<NetUser>(info.Count);

    for (int i = 0; i < info.Count; ++i) {
      l.Add(new NetUser(info[i], master_uid));
    }
    return l;
  }

  /// <summary>
  /// Orders from smallest to largest, and returns 0 when neither value is greater than the other.
  /// </summary>
  private static int compare_floats_ascending(float a, float b) {
    if (b > a) {
      return -1;
    }
    else if (a > b) {
      return 1;
    }
    return 0;
  }

  public static List<NetUser> Sort(List<NetUser> l) {
    // Sorts in place and returns the same list. List.Sort is not stable, so users with equal
    // sortVal may come back in any order.
    l.Sort((a, b) => { return compare_floats_ascending(a.m_data.sortVal, b.m_data.sortVal); });
    return l;
  }

  private NetGameUserInfo m_data;
  private string m_best_lap_time_string;
  private bool m_is_master_user;
  private ParticipantId m_participant_id;
}

} // namespace DORNEMEX.GameState
