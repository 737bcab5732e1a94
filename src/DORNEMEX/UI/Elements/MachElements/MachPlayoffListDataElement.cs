/*
 * Wraps one playoff bracket entry. It stores the bracket index, a points flag and the season
 * progress objects, and hands them to the list through the generic getters.
 */
using System;
using UnityEngine;

using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachPlayoffListDataElement : AMachListDataElement
  {
    int m_bracket_index;

    bool m_hide_points;

    ISeasonProgress m_season_progress;
    ISeasonProgressViewModel m_season_progress_view_model;

    /// <summary>
    /// The second argument is stored unchanged as m_hide_points and returned by GetBool; the value
    /// is not inverted between parameter and field.
    /// </summary>
    public MachPlayoffListDataElement(int index, bool show_points, ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_view_model)
    {
      init(index, show_points, season_progress, season_progress_view_model);
    }

    void init(int bracket_index, bool hide_points, ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_view_model)
    {
      m_bracket_index = bracket_index;
      m_hide_points = hide_points;

      m_season_progress = season_progress;
      m_season_progress_view_model = season_progress_view_model;
    }

    /// <summary>
    /// Format is season id, bracket index and flag joined by dots. For example, season 3, bracket 2
    /// and true give "3.2.True". The season progress must not be null.
    /// </summary>
    public override string GetId()
    {
      return String.Format("{0}.{1}.{2}", m_season_progress.GetSeasonInfo().id.ToString(), m_bracket_index.ToString(), m_hide_points.ToString());
    }

    public override bool GetBool()
    {
      return m_hide_points;
    }

    public override int GetInt()
    {
      return m_bracket_index;
    }

    public override ISeasonProgress GetSeasonProgress()
    {
      return m_season_progress;
    }

    public override ISeasonProgressViewModel GetSeasonProgressViewModel()
    {
      return m_season_progress_view_model;
    }
  }
}
