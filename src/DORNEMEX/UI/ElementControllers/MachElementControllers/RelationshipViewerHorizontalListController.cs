/*
 * Binds the generic horizontal list controller to relationship tile data and visuals, adding no
 * behaviour.
 */
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class RelationshipViewerHorizontalListController : MachHorizontalListController<RelationshipTileDataElement, RelationshipTile>
    {
    }
}
