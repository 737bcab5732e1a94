/*
 * A switchable vertical-list item. Increment and Decrement are animated and are told whether an
 * edge is reached. Visuals start from edge flags and a DORNEMEXAnimationSystem, and data comes
 * from IMachMenuButtonDisplayable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public interface IMachVListSwitchable
    {
        IEnumerator Increment( bool is_at_edge );
        IEnumerator Decrement( bool is_at_edge );
		void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system );
        void SetData( IMachMenuButtonDisplayable data );
        void OnSelected();
        void OnDeselected();
        void OnInteracted();
    }
}
