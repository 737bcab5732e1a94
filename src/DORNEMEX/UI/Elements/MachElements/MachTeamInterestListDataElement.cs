/*
 * Describes one team's interest: the team id, the finishing place it requires, and whether it is
 * interested.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachTeamInterestListDataElement : AMachListDataElement
  {
    TeamId m_team_display_id;
    /// <summary>
    /// Stored as given. GetInt adds one when reading it, so a stored 0 is reported as 1.
    /// </summary>
    int m_required_finish; 
    bool m_is_interested;

    public MachTeamInterestListDataElement(TeamId team_display_id, int required_place, bool is_interested)
    {
      init(team_display_id, required_place, is_interested);
    }

    public MachTeamInterestListDataElement(TeamId team_display_id, int required_place, bool is_interested, 
                                           bool is_enabled, bool is_selectable, bool is_visible) 
                                           : base(is_enabled, is_selectable, is_visible)
    {
      init(team_display_id, required_place, is_interested);
    }

    void init(TeamId team_id, int place, bool is_interested)
    {
      m_team_display_id = team_id;
      m_required_finish = place; 
      m_is_interested = is_interested;
    }




    /// <summary>
    /// The text form of the team id, so two rows for the same team share an id.
    /// </summary>
    public override string GetId()
    {
      return m_team_display_id.ToString();
    }

    public override TeamId GetTeamId()
    {
      return m_team_display_id;
    }

    public override int GetInt()
    {
      return m_required_finish + 1;
    }
    
    public override bool GetBool()
    {
      return m_is_interested;
    }
  }
}
