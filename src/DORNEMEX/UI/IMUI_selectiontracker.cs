namespace DORNEMEX.UI
{
    /// <summary>
    /// Receives selection changes from IMUI_Selectable items.
    /// </summary>
    public interface IMUI_SelectionTracker
    {
        void SetCurrentSelection(IMUI_Selectable  o);

        // This may be unnecessary, the current selection is always happy to be adjustable.
        void NotifyOfDeselection(IMUI_Selectable o);
    }
}
