/*
 * Result type and handler for a screen that reacts only to cancel, which ends it with HA_BACK; on
 * every other frame it just yields.
 */
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Game;



namespace DORNEMEX.UI.Screens.Challenge_MachZero
{
    public class Challenge_MachZeroReturn : HandlerReturn
    {
        public enum STATE
        {
            /// <summary>
            /// NONE is the only state.
            /// </summary>
            NONE
        };

        public STATE next_state;

        public string rewardVideoName;

        public Challenge_MachZeroReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Challenge_MachZeroHandler : AMachScreenHandler<Challenge_MachZeroReturn>
    {
        public Challenge_MachZeroHandler(RaceResultsHandler race_return, int fromMenu) : base(typeof(Challenge_MachZero).ToString(), HandlerAction.HA_PRESENT)
        {

        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Challenge_MachZeroReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else
                {
                    yield return null; // Added to cycle the while loop
                }
            }
        }



        /// <summary>
        /// The exit value carries HA_EXIT, with next_state and rewardVideoName left at their
        /// defaults.
        /// </summary>
        public override Challenge_MachZeroReturn GetExitValue()
        {
            return new Challenge_MachZeroReturn(HandlerAction.HA_EXIT);
        }
    }
}
