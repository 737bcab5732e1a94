/*
 * Vertical menu of results elements created by the caller. Initialize passes the data, the
 * elements, the starting id and the animation system straight to the shared list setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachResultsVerticalMenuController : MachVerticalMenuController<MachResultsDataElement, MachVerticalResultsVisualElement>
    {
        public void Initialize(List<MachResultsDataElement> data_els, List<MachVerticalResultsVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }
    }
}
