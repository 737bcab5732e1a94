/*
 * A list element that reports its selectable and selected state and a string selection ID.
 */
namespace DORNEMEX.UI.Elements
{
    public interface IListElement : IElement
    {
        bool IsSelected();
        bool IsSelectable();
        string GetSelectionID();
        void OnDeselect();
        void OnSelect();
    }
}
