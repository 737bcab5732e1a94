/*
 * A single call to update for the current selection.
 */
namespace DORNEMEX.UI
{
    public interface ISelectableElementController
    {
        void UpdateForCurrentSelection();
    }
}
