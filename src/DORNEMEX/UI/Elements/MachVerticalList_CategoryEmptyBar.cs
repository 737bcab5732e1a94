/*
 * Shows an empty category bar row. SetData shows or hides it by the data's visibility, and
 * InitVisuals gives its background the unselected list-wrapper sprite from MachStyleSupplier. It
 * has no text and reacts to no selection, interaction, stepping, arrow or enable call.
 */
using System.Collections;
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MachVerticalList_CategoryEmptyBar : AMachVerticalListBase
    {
        //ref
        [SerializeField]
        private Image label_bg;

        public override void SetData( IMachMenuButtonDisplayable data )
        {
            m_data = data;
            gameObject.SetActive( m_data.IsVisible() );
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
            // There is no label to style, only this background, which must be assigned.
            label_bg.sprite = MachStyleSupplier.verticalListWrapperUnselectedBg;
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
            return null;
        }
    }
}
