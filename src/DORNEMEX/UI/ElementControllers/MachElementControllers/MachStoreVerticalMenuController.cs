/*
 * Vertical menu of Mach_DLCButton elements supplied by the caller. Initialize keeps the list,
 * prepares each button's visuals, then runs the shared list setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachStoreVerticalMenuController : MachVerticalMenuController<MachStoreMenuDataElement, Mach_DLCButton>
    {
        List<Mach_DLCButton> m_visual_controls;

        public void Initialize(List<MachStoreMenuDataElement> data_els, List<Mach_DLCButton> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            // Keeps the caller's list itself, not a copy. Each button gets the animation system
            // before any data is bound to it.
            m_visual_controls = display_btns;
            for(int i = 0; i < display_btns.Count; i++)
            {
                m_visual_controls[i].InitVisuals(anim_sys);
            }
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }
    }
}
