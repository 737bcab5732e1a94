/*
 * Horizontal list pairing basic list data with Mach_MyDriver_MakeSelectButton elements, with no
 * added behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachMakeSelectionHorizontalListController : MachHorizontalListController<MachBasicListDataElement, Mach_MyDriver_MakeSelectButton>
    {
    }
}
