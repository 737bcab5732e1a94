/*
 * A vertical menu element that reports selectability and a selection ID and takes select
 * callbacks.
 */
namespace DORNEMEX.UI.Elements
{
    public interface MUI_IVerticalMenuElement : IElement
    {
        bool IsSelectable();
        string GetSelectionID();
        void OnDeselect();
        void OnSelect();
    }
}
