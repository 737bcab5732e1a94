/*
 * Horizontal list pairing basic list data with season schedule display elements, with no added
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachSeasonScheduleHorizontalListController : MachHorizontalListController<MachBasicListDataElement, MachSeasonScheduleListDisplayElement>
    {
    }
}
