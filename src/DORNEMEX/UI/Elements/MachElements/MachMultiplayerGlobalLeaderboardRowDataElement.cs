/*
 * A global leaderboard row that can start as an empty placeholder and be filled in later. The id
 * is set only at construction. The UpdateData overloads fill the row and make it enabled and
 * selectable. SetAsBlank clears the row and disables it again.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachMultiplayerGlobalLeaderboardRowDataElement : AMachListDataElement
  {
    string m_id;
    int m_position;

    string m_user_name;
    bool m_user_is_verified;

    string m_lap_time;

    public MachMultiplayerGlobalLeaderboardRowDataElement(int position, string user_name, bool is_verified, string lap_time, string id)
    {
      m_position = position;

      m_user_name = user_name;
      m_user_is_verified = is_verified;

      m_lap_time = lap_time;
      m_id = id;
    }

    public MachMultiplayerGlobalLeaderboardRowDataElement(int position, string user_name, bool is_verified, string lap_time, string id, 
    bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      m_position = position;

      m_user_name = user_name;
      m_user_is_verified = is_verified;

      m_lap_time = lap_time;
      m_id = id;
    }

    /// <summary>
    /// Placeholder row: it has no name or lap time, is disabled and cannot be selected, but stays
    /// visible so the slot still shows.
    /// </summary>
    public MachMultiplayerGlobalLeaderboardRowDataElement(int position, string id)
    {
      m_position = position;

      m_user_name = null;
      m_user_is_verified = false;

      m_lap_time = null;
      m_id = id;

      m_is_enabled = false;
      m_is_selectable = false;
      m_is_visible = true;
    }

    public void UpdateData(int position, string user_name, bool is_verified, string lap_time)
    {
      m_position = position;

      m_user_name = user_name;
      m_user_is_verified = is_verified;

      m_lap_time = lap_time;

      m_is_enabled = true;
      m_is_selectable = true;
    }

    /// <summary>
    /// Shows "--" for both the name and the lap time, yet still enables the row and makes it
    /// selectable.
    /// </summary>
    public void UpdateData(int position)
    {
      m_position = position;

      m_user_name = "--";
      m_user_is_verified = false;

      m_lap_time = "--";

      m_is_enabled = true;
      m_is_selectable = true;
    }

    /// <summary>
    /// A position of -1 marks the row as blank. The id and the visibility flag are left as they
    /// are.
    /// </summary>
    public void SetAsBlank()
    {
      m_position = -1;

      m_user_name = null;
      m_user_is_verified = false;

      m_lap_time = null;

      m_is_enabled = false;
      m_is_selectable = false;
    }

    public void SetSelectable(bool is_selectable)
    {
      m_is_selectable = is_selectable;
    }




    /// <summary>
    /// Fixed at construction; no update method changes it.
    /// </summary>
    public override string GetId()
    {
      return m_id;
    }

    public override string GetTitle()
    {
      return m_user_name;
    }

    public override string GetSubHeading()
    {
      return m_lap_time;
    }

    public override int GetInt()
    {
      return m_position;
    }

    public override bool GetBool()
    {
      return m_user_is_verified;
    }
  }
}
