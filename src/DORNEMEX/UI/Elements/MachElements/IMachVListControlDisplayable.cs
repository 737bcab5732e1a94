/*
 * The visual side of a vertical-list control. Increment and Decrement return animation steps and
 * are told whether the edge is reached. Arrow status follows the low-edge and high-edge flags.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public interface IMachVListControlDisplayable
    {
        IEnumerator Increment( bool is_at_edge );
        IEnumerator Decrement( bool is_at_edge );
		void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);
        void SetArrowStatus( bool is_at_low_edge, bool is_at_high_edge );
        void SetEnabled( bool enable );
        void SetTitle( string title );
        GameObject GetAttachPoint();
    }
}
