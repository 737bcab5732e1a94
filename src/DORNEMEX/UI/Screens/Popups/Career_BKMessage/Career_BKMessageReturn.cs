/*
 * Carries the popup's exit action plus an accept flag back to the screen that opened it.
 */
using UnityEngine;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_BKMessage
{
    public class Career_BKMessageReturn : HandlerReturn
    {
        public bool  accept;
        public Career_BKMessageReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }
}
