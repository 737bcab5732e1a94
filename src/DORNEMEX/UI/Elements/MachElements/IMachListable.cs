/*
 * A generic list item bound to a value of type T, with selection, interaction, and enabled and
 * visible queries.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public interface IMachListable<T>
    {
        void SetData( T data );
        void OnSelected();
        void OnDeselected();
        void OnInteracted();
        bool IsSelectable();
        bool IsEnabled();
		bool IsVisible();

    }
}
