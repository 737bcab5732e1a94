/*
 * Result of a league screen: the exit action plus the chosen payload, which GetLeague turns back
 * into a LeagueType.
 */
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    // Leagues shown in the Nav Manager.
    public class Common_MachLeagueSelectionReturn: HandlerReturn
    {
        //What the Nav Manager should do.
        public Common_MachLeagueSelectionReturnValue selection;

        public Common_MachLeagueSelectionReturn( HandlerAction action_to_exit) :
        base(action_to_exit)
        {
        }

        /// <summary>
        /// NONE, or any value not listed, falls through to CUP, so callers get a concrete league.
        /// </summary>
        public LeagueType GetLeague()
        {
            switch (selection)
            {
                case Common_MachLeagueSelectionReturnValue.CUP: return LeagueType.CUP;
                case Common_MachLeagueSelectionReturnValue.XFINITY: return LeagueType.XFINITY;
                case Common_MachLeagueSelectionReturnValue.TRUCK: return LeagueType.TRUCK;
            }
            return LeagueType.CUP;
        }
    }
}
