/*
 * Horizontal list pairing playoff data with playoff standings display elements, with no added
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachPlayoffHorizontalListController : MachHorizontalListController<MachPlayoffListDataElement, MachPlayoffStandingsDisplayElement>
    {
    }
}
