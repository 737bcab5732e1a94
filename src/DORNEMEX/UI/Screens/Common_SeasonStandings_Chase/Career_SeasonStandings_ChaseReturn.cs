/*
 * Return value of the career chase standings screen: a HandlerAction plus the next state (BACK or
 * POINTS) and the selected league.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Chase
{
  public class Career_SeasonStandings_ChaseReturn : HandlerReturn
  {
    public enum STATE
    {
      BACK,
      POINTS,
    }
    public STATE next_state;
    public LeagueType league_selected;

    public Career_SeasonStandings_ChaseReturn(HandlerAction action_to_exit) : base(action_to_exit)
    {
    }
  }

}
