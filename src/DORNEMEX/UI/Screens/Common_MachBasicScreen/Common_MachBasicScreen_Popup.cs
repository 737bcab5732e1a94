/*
 * Reuses Common_MachBasicScreen to ask whether the default driver should drive a championship
 * season. The season name and driver name fill the title and body. Continue returns HA_ACCEPT with
 * accept true, and Change Driver returns HA_BACK with accept false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;

using DORNEMEX.GameState;
using static DORNEMEX.GameState.TrackSettings;

namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
  //========================= return value
  public class Championship_MachSeasonDriverReturn : HandlerReturn
  {
    public Championship_MachSeasonDriverReturn(HandlerAction action_to_exit) : base(action_to_exit)
    {
    }

    public bool accept;
  }

  public class Championship_MachSeasonDriverHandler : AMachScreenHandler<Championship_MachSeasonDriverReturn>
  {
    private SeasonId m_season_id;
    private bool m_should_exit;

    public Championship_MachSeasonDriverHandler(SeasonId season_id) : base(typeof(Common_MachBasicScreen).ToString(), HandlerAction.HA_PRESENT)
    {
      m_season_id = season_id;
    }

    protected override IEnumerator mach_transition_on()
    {
      //init
      ISeasonList sl = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
      // The season is looked up in the championship list of the game data provider, using the id
      // given to the constructor.
      ISeasonInfo season_info = sl.GetById(m_season_id);

      // The season name is upper-cased, so a season named "spring" gives the title "SPRING SEASON
      // DRIVER".
      string title = season_info.seasonName.ToUpper() + " SEASON DRIVER";
      IPersona base_persona = Common_MachBasicUtil.GetDefaultDriver();
      string body = "Would you like " + base_persona.driverName + " to be your\ndriver for this season?";

      m_screen.DoImmediateAction("SetTitle", title);
      m_screen.DoImmediateAction("SetBody", body);
      // The cancel button doubles as the way to pick a different driver.
      m_screen.DoImmediateAction("SetCancel", new ButtonParams("Change Driver"));
      m_screen.DoImmediateAction("SetAccept", new ButtonParams("Continue"));

      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update()
    {
      while (m_should_exit == false)
      {
        if (m_input_state.ACCEPT_BTN == true)
        {
          ClearInput();
          Championship_MachSeasonDriverReturn return_value = new Championship_MachSeasonDriverReturn(HandlerAction.HA_ACCEPT);
          return_value.accept = true;
          SetReturnValue(return_value);
          m_should_exit = true;
        }
        else if (m_input_state.CANCEL_BTN == true)
        {
          ClearInput();
          Championship_MachSeasonDriverReturn return_value = new Championship_MachSeasonDriverReturn(HandlerAction.HA_BACK);
          return_value.accept = false;
          SetReturnValue(return_value);
          m_should_exit = true;
        }
        else
        {
          yield return null;
        }
      }
    }

    /// <summary>
    /// The forced-exit value, with accept left false.
    /// </summary>
    public override Championship_MachSeasonDriverReturn GetExitValue()
    {
      return new Championship_MachSeasonDriverReturn(HandlerAction.HA_EXIT);
    }
  }
}
