/*
 * Handler for the rolling season screen. It presents the screen, waits for the accept input and
 * then returns an accept result, while GetExitValue supplies an exit result.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate {
public class SplitScreen_RollingSeasonUpdateReturn : HandlerReturn {
    public SplitScreen_RollingSeasonUpdateReturn(HandlerAction action_to_exit)
        : base(action_to_exit) { }        
}

public class SplitScreen_RollingSeasonUpdateHandler :
    DORNEMEX.UI.MachUI.AMachScreenHandler<SplitScreen_RollingSeasonUpdateReturn>
{
    public SplitScreen_RollingSeasonUpdateHandler()
        : base( typeof(SplitScreen_RollingSeasonUpdate).ToString(),
                HandlerAction.HA_PRESENT ) { }

    protected override IEnumerator mach_transition_on() {
        yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update() {
        bool should_exit = false;
        while(!should_exit) {
            // Input is polled once per frame; after accept the loop still yields one frame before
            // ending.
            if(m_input_state.ACCEPT_BTN) {
                SetReturnValue(new SplitScreen_RollingSeasonUpdateReturn(HandlerAction.HA_ACCEPT));
                should_exit = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Returns a fresh HA_EXIT result on each call, separate from the accept value set in
    /// mach_update.
    /// </summary>
    public override SplitScreen_RollingSeasonUpdateReturn GetExitValue() {
        return new SplitScreen_RollingSeasonUpdateReturn(HandlerAction.HA_EXIT);
    }
}
} // end namespace DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate
