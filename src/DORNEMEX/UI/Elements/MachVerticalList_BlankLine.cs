/*
 * Fills a row of a vertical list with an inert spacer. It only stores the data it is given, never
 * changes its own visibility, ignores selection, interaction, arrow and enable calls, completes
 * its increment and decrement coroutines immediately, and reports no attach point.
 */
using System.Collections;
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MachVerticalList_BlankLine : AMachVerticalListBase
    {
        public override void SetData( IMachMenuButtonDisplayable data )
        {
            m_data = data;
        }

        public override void OnSelected()
        {
            return;
        }

        public override void OnDeselected()
        {
            return;
        }

        public override void OnInteracted()
        {
            return;
        }

        public override IEnumerator Increment( bool is_at_edge )
        {
            yield break;
        }

        public override IEnumerator Decrement( bool is_at_edge )
        {
            yield break;
        }

        public override void InitVisuals( bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system )
        {
            return;
        }

        public override void SetArrowStatus( bool is_at_low_edge, bool is_at_high_edge )
        {
            return;
        }

        public override void SetEnabled( bool enable )
        {
            return;
        }

        public override GameObject GetAttachPoint()
        {
            // Returns null, so callers must handle a row with no attach point.
            return null;
        }
    }
}
