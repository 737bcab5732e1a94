/*
 * The logic side of a choice list: bool-returning steps, edge checks, a choice count, and
 * SaveSnapshot paired with ChangedFromSnapshot to detect edits.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    public interface IMachVListControllable  
    {
        bool Increment();
        bool Decrement();
        bool IsAtHighEdge();
        bool IsAtLowEdge();
        void SetSelectedById( string id );
        void SetNumberOfChoices( int max_choices );
        void SetTitle( string title );
        int GetCurrentNumberOfChoices();
        void SaveSnapshot();
        bool ChangedFromSnapshot();
    }
}
