/*
 * Vertical list that needs only data from its caller. Initialize gets the display elements from
 * the base class's get_display_elements and passes them, the starting id and the animation system
 * to the shared list setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachBasicVerticalListController : MachVerticalListController<MachVListSubDataElement, AMachVerticalListBase>
    {
        public void Initialize(List<MachVListSubDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_system)
        {
            init_list_controller(data_list, get_display_elements(), starting_id, anim_system);
        }
    }
}
