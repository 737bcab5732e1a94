/*
 * Vertical menu of Mach_ArticleBox elements supplied by the caller. Initialize keeps the list,
 * prepares each element's visuals, then runs the shared list setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachNewsVerticalMenuController : MachVerticalMenuController<MachNewsMenuDataElement, Mach_ArticleBox>
    {
        List<Mach_ArticleBox> m_visual_controls;

        public void Initialize(List<MachNewsMenuDataElement> data_els, List<Mach_ArticleBox> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            // Keeps the caller's list itself, not a copy. Each element gets the animation system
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
