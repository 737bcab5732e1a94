/*
 * Two handlers for the playoff grid screen. Career_PlayoffGridHandler collects the leagues the
 * career player is in whose chase is active, starts on the one matching the current league, and
 * lets ALT1 cycle the grid between them. Common_PlayoffGridHandler shows the single season from
 * global game state with the league button hidden. Both loops return HA_BACK on cancel and forward
 * left/right as scroll actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_PlayoffGrid
{
  /*______________________________________________________________________*
   * sub classes
   *______________________________________________________________________*/
  public class Career_PlayoffGridReturn : HandlerReturn
  {
    public Career_PlayoffGridReturn( HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }
  }

  public class Career_PlayoffGridHandler : AMachScreenHandler<Career_PlayoffGridReturn>
  {
    #region MEMBERS
    /// <summary>
    /// Set in mach_init and used to fetch per-league season progress.
    /// </summary>
    ICareerProgress m_career_progress;

    /// <summary>
    /// Index into m_showable_leagues of the league currently shown. It stays 0 unless a showable
    /// league matches the current league.
    /// </summary>
    int m_current_idx;
    List<LeagueType> m_showable_leagues = new List<LeagueType>();
    #endregion

    #region INIT
    public Career_PlayoffGridHandler() : base(typeof(Common_PlayoffGrid).ToString(), HandlerAction.HA_PRESENT)
    {
    }

    protected override void mach_init()
    {
      base.mach_init();

      // Career progress must be read before initialize_showable_leagues, which queries it.
      m_career_progress = GSProxy.gameState.GetCareerProgress();

      initialize_showable_leagues();
    }

    protected override IEnumerator mach_transition_on()
    {
      var lt = m_showable_leagues[m_current_idx];

      m_screen.DoImmediateAction<GridParams>("InitializeCards", new GridParams(m_career_progress.GetSeasonProgressByLeague(lt), m_career_progress.GetSeasonProgressViewModelByLeague(lt)));
      // The league button is shown only when there is more than one league to cycle through.
      m_screen.DoImmediateAction<bool>("ShowLeagueButton", (m_showable_leagues.Count > 1));
      yield return base.mach_transition_on();
    }

    #endregion
    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      while( !should_exit )
      {
        if (m_input_state.CANCEL_BTN)
        {
          SetReturnValue( new Career_PlayoffGridReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }
        else if (m_input_state.LEFT)
        {
          yield return m_screen.DoAction("ScrollLeft");
        }
        else if (m_input_state.RIGHT)
        {
          yield return m_screen.DoAction("ScrollRight");
        }
        else if (m_input_state.ALT1_BTN)
        {
          // ALT1 advances the index and wraps it, for example 0 → 1 → 0 with two leagues, then
          // rebuilds the cards for the new league.
          m_current_idx++;
          if (m_current_idx >= m_showable_leagues.Count)
          {
            m_current_idx = 0;
          }
          var new_league = m_showable_leagues[m_current_idx];
          m_screen.DoImmediateAction<GridParams>("InitializeCards", new GridParams(m_career_progress.GetSeasonProgressByLeague(new_league), m_career_progress.GetSeasonProgressViewModelByLeague(new_league)));
        }
        // Yields a frame after every pass, including after an awaited scroll.
        yield return null;
      }

      yield break;
    }
    public override Career_PlayoffGridReturn GetExitValue()
    {
      return new Career_PlayoffGridReturn(HandlerAction.HA_EXIT);
    }

    void initialize_showable_leagues()
    {
      var careerPlayerState = m_career_progress.GetCareerPlayerState();

      // Checks LeagueType values 0, 1 and 2 in order. A league is showable when the player is in
      // it and its chase is active; m_current_idx points at the one matching LeagueManager's
      // current league.
      for (int i = 0; i < 3; ++i)
      {
        var leagueType = (LeagueType)i;
        if (careerPlayerState.PlayerIsInLeague(leagueType) && m_career_progress.GetSeasonProgressViewModelByLeague(leagueType).IsChaseActive())
        {
          m_showable_leagues.Add(leagueType);

          if (BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(leagueType))
          {
            m_current_idx = m_showable_leagues.Count - 1;
          }
        }
      }
    }
  }

  public class Common_PlayoffGridReturn : HandlerReturn
  {
    public Common_PlayoffGridReturn( HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }
  }

  public class Common_PlayoffGridHandler : AMachScreenHandler<Common_PlayoffGridReturn>
  {
    public Common_PlayoffGridHandler() : base(typeof(Common_PlayoffGrid).ToString(), HandlerAction.HA_PRESENT)
    {
    }

    protected override IEnumerator mach_transition_on()
    {
      // Uses the global season progress rather than a per-league one, so the league button stays
      // hidden.
      m_screen.DoImmediateAction<GridParams>("InitializeCards", new GridParams(GSProxy.gameState.GetSeasonProgress(), GSProxy.gameState.GetSeasonProgressViewModel()));
      m_screen.DoImmediateAction<bool>("ShowLeagueButton", false);
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      while( !should_exit )
      {
        if (m_input_state.CANCEL_BTN)
        {
          SetReturnValue( new Common_PlayoffGridReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }
        else if (m_input_state.LEFT)
        {
          yield return m_screen.DoAction("ScrollLeft");
        }
        else if (m_input_state.RIGHT)
        {
          yield return m_screen.DoAction("ScrollRight");
        }
        yield return null;
      }

      yield break;
    }
    public override Common_PlayoffGridReturn GetExitValue()
    {
      return new Common_PlayoffGridReturn(HandlerAction.HA_EXIT);
    }
  }
}
