/*
 * Horizontal list pairing decal data with Mach_DecalPicker elements, with no added behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachDecalPickerHorizontalListController : MachHorizontalListController<MachDecalListDataElement, Mach_DecalPicker>
    {
    }
}
