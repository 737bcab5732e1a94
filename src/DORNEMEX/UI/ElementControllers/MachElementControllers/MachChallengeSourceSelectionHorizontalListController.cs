/*
 * Horizontal list pairing basic list data with Mach_ChallengePackStatusButton elements, with no
 * added behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachChallengeSourceSelectionHorizontalListController : MachHorizontalListController<MachBasicListDataElement, Mach_ChallengePackStatusButton>
    {
    }
}
