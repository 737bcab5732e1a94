/*
 * An IElement with select and deselect callbacks added.
 */
namespace DORNEMEX.UI.Elements
{
    public interface IVerticalListToggle : IElement
    {
        void OnSelect();
        void OnDeselect();
    }
}
