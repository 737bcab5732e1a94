/*
 * Pairs incentive list data with incentive contract buttons and adds nothing to the generic
 * horizontal list behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class IncentiveContractSelectionHorizontalListController : MachHorizontalListController<MachIncentiveListDataElement, IncentiveContractButton>
    {
    }
}
