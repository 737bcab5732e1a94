using UnityEngine;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ContractSelection
{
    public class Career_ContractSelectionReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            NONE,   //Skip the screen, don't even return anything
            BACK,   //Backed out verbally instead of joining a seat
            FORWARD, //Joined a seat
        }

        /// <summary>
        /// Defaults read as a skipped screen, NONE with no team, until the handler fills these in.
        /// </summary>
        public ReturnValue selection = ReturnValue.NONE;
        public TeamDisplay selectedTeam = null;
        public TeamJoinParams selectedTeamJoinParams;
        public CarAppearanceId selectedCarAppearance;

        public Career_ContractSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit){}
    }
}//end of namespace
