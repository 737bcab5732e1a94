/*
 * Horizontal list pairing basic list data with legal display elements, with no added behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachLegalHorizontalListController : MachHorizontalListController<MachBasicListDataElement, MachLegalListDisplayElement>
    {
    }
}
