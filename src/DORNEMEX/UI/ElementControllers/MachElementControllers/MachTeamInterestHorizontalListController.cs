/*
 * Horizontal list pairing team interest data with team interest display elements, with no added
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachTeamInterestHorizontalListController : MachHorizontalListController<MachTeamInterestListDataElement, MachTeamInterestListDisplayElement>
    {
    }
}
