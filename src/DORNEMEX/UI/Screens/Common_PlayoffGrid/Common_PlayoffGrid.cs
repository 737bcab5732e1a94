/*
 * Screen that shows the playoff (chase) brackets as a horizontally scrolling card list.
 * InitializeCards builds one card per chase bracket plus one trailing card, hides scores for
 * brackets after the current one and picks the starting card. ShowLeagueButton toggles the league
 * prompt, and ScrollLeft/ScrollRight move the list. The animation mask is enabled only while
 * transitioning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Common_PlayoffGrid 
{
  /// <summary>
  /// Season progress and its view model for one league, sent with InitializeCards.
  /// </summary>
  public struct GridParams
  {
    public ISeasonProgress seasonProgress;
    public ISeasonProgressViewModel seasonProgressViewModel;

    public GridParams(ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_view_model)
    {
      seasonProgress = season_progress;
      seasonProgressViewModel = season_progress_view_model;
    }
  }
  
  /*---------------------------MONOBEHAVIOUR-----------------------------*/
  public class Common_PlayoffGrid : AMachScreen
  {
    #region UNITY_INSPECTOR
    [SerializeField] MachPlayoffHorizontalListController m_chase_list = null;
    [SerializeField] RectMask2D m_animation_mask = null;
    [SerializeField] MUI_ButtonPrompt m_league_button = null;
    #endregion

    /// <summary>
    /// The card's payload is its position in the card list, not the season bracket index.
    /// </summary>
    MachPlayoffListDataElement create_playoff_data_element(int playoff_bracket_idx, bool hide_scores, ISeasonProgress sp, ISeasonProgressViewModel spvm)
    {
      var chase_card = new MachPlayoffListDataElement(playoff_bracket_idx, hide_scores, sp, spvm);

      chase_card.SetPayload<int>(playoff_bracket_idx);

      return chase_card;
    }

    void initialize_cards(GridParams gridParams)
    {
      var chase_list = new List<MachPlayoffListDataElement>();

      // curBracketIdx is the bracket of the current valid event.
      ISeasonInfo info = gridParams.seasonProgress.GetSeasonInfo();
      var event_index = SeasonProgressUtil.GetValidCurrentEventIndex(gridParams.seasonProgress);
      var curBracketIdx = info.seasonEventList[event_index].seasonBracketIdx;

      int i = 0;
      var initial_data_element_idx = 0;
      // The loop runs one step past the end: bracket_idx == Count adds a trailing card after the
      // last chase bracket. For example, with 6 brackets where 3, 4 and 5 are chase and the
      // current bracket is 4, cards 0, 1 and 2 are brackets 3, 4 and 5, and card 3 is the extra
      // step. The start card is 1, and cards 2 and 3 hide their scores.
      for (int bracket_idx = 0; bracket_idx <= info.seasonBracketList.Count; bracket_idx++)
      {
        if (bracket_idx == info.seasonBracketList.Count || info.seasonBracketList[bracket_idx].isChase)
        {
          // If the current bracket is not a chase bracket, the start stays at card 0.
          if (bracket_idx == curBracketIdx)
          {
            initial_data_element_idx = i;
          }

          bool isInFuture = bracket_idx > curBracketIdx;
          chase_list.Add( create_playoff_data_element(i, isInFuture, gridParams.seasonProgress, gridParams.seasonProgressViewModel));

          ++i;
        }
      }
      // A finished season starts one card further on; in the example above with current bracket 5,
      // the start moves from card 2 to the trailing card 3.
      if(gridParams.seasonProgress.IsSeasonFinished())
      {
        initial_data_element_idx++;
      }

      var initial_data_element_id = chase_list[initial_data_element_idx].GetId();

      m_chase_list.Initialize(chase_list,
                              initial_data_element_id,
                              m_anim_system);
    }

    void show_league_button( bool show )
    {
      m_league_button.SetHidden(!show);
    }

    #region INIT
    protected override void mach_init()
    {
      m_msg_handler_registry.RegisterImmediateAction< GridParams >("InitializeCards", initialize_cards);
      m_msg_handler_registry.RegisterImmediateAction< bool >("ShowLeagueButton", show_league_button);

      m_msg_handler_registry.RegisterAction("ScrollLeft", scroll_left );
      m_msg_handler_registry.RegisterAction("ScrollRight", scroll_right );
    }

    protected override IEnumerator mach_transition_on()
    {
      yield return m_chase_list.TransitionOn();
      // The mask clips only during the slide in and out: it is disabled once the list is on and
      // re-enabled before transitioning off.
      m_animation_mask.enabled = false;
    }

    protected override IEnumerator mach_transition_off()
    {
      m_animation_mask.enabled = true;
      yield return m_chase_list.TransitionOff();
    }
    #endregion

    #region COROUTINES
    private IEnumerator scroll_left()
    {
      yield return m_chase_list.SelectLeft();
    }

    private IEnumerator scroll_right()
    {
      yield return m_chase_list.SelectRight();
    }
    #endregion
  }
}
