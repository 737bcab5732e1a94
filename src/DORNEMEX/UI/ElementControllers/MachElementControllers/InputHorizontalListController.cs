/*
 * Pairs input list data with input display elements through the unchanged generic horizontal list.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class InputHorizontalListController : MachHorizontalListController<InputListDataElement, InputListDisplayElement>
    {
    }
}
