/*
 * Tells the event screen which of the accept and cancel prompts to show.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_Event
{
    public class ShowButtonPromptsParams
    {
       public bool showCancel;
       public bool showAccept;

        /// <summary>
        /// The constructor takes accept first and cancel second, the opposite of the field order.
        /// </summary>
        public ShowButtonPromptsParams(bool accept, bool cancel)
        {
            showCancel = cancel;
            showAccept = accept;
        }

    }
}//DORNEMEX.UI.Screens.Career_Event namespace
