/*
 * Horizontal list pairing color swatch data with Mach_ColorPickerSwatch elements, with no added
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachPaintKitColorPickerHorizontalListController : MachHorizontalListController<MachColorSwatchListDataElement, Mach_ColorPickerSwatch>
    {
    }
}
