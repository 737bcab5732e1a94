/*
 * Horizontal list pairing championship data with championship display elements, with no added
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachChampionshipHorizontalListController : MachHorizontalListController<MachChampionshipListDataElement, MachChampionshipListDisplayElement>
    {
    }
}
