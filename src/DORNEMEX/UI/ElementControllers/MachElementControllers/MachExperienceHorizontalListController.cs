/*
 * Horizontal list pairing experience data with experience display elements, with no added
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachExperienceHorizontalListController : MachHorizontalListController<MachExperienceListDataElement, MachExperienceListDisplayElement>
    {
    }
}
