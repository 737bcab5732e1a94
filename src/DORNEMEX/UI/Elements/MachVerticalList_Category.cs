/*
 * Shows a category heading row in a vertical list. SetData shows or hides the row by the data's
 * visibility and writes its title, and InitVisuals applies the category font, text size and
 * background from MachStyleSupplier. Selection, interaction, stepping, arrow and enable calls have
 * no effect, and there is no attach point.
 */
using System.Collections;
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MachVerticalList_Category : AMachVerticalListBase
    {
        //ref
        [SerializeField]
        private Text label_text;

        [SerializeField]
        private Image label_bg;

        public override void SetData( IMachMenuButtonDisplayable data )
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());
            // The label is optional; without it the row still shows and hides but carries no text.
            if (label_text != null)
            {
                label_text.text = m_data.GetTitle();
            }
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
            if (label_text != null)
            {
                label_text.font = MachStyleSupplier.verticalListCategoryButtonFont;
                label_text.fontSize = MachStyleSupplier.verticalListCategoryTextSize;
            }
            // label_bg has no null check, so the background Image must be assigned.
            label_bg.sprite = MachStyleSupplier.verticalListCategoryButtonBg;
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
