/*
 * Shows a colour swatch row that displays the data's colour at full opacity and shows an A-button
 * prompt while selected. SetData applies visibility and colour at once. Update re-reads the colour
 * every frame so later changes in the data appear, and with no data the swatch is white. Stepping,
 * arrow and enable calls do nothing here.
 */
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace DORNEMEX.UI.Elements
{
    public class MachVerticalList_ColorPicker : AMachVListSwitchable
    {
        //ref
        [SerializeField]
        private Image color_swatch;

        [SerializeField]
        private GameObject A_ButtonPrompt;

        protected bool m_is_selected = false;

        override public IEnumerator Increment( bool is_at_edge )
        {
            yield break;
        }

        override public IEnumerator Decrement( bool is_at_edge )
        {
            yield break;
        }

        override public void InitVisuals( bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system )
        {
            return;
        }

        override public void SetArrowStatus( bool is_at_low_edge, bool is_at_high_edge )
        {
            return;
        }

        override public void SetEnabled( bool enable )
        {
            return;
        }

        public override void SetData( IMachMenuButtonDisplayable data )
        {
            this.m_data = data;
            gameObject.SetActive( m_data.IsVisible() );

            Color new_color = m_data.GetColor();
            // The data's alpha is discarded so the swatch is always opaque.
            new_color.a = 1f;
            color_swatch.color = new_color;
        }

        public override void OnSelected()
        {
            // The prompt object is optional; without it, selection has no visible effect.
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive( true );
            }
        }

        public override void OnDeselected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive( false );
            }
        }

        private void Update()
        {
            if (m_data != null)
            {
                Color new_color = m_data.GetColor();
                new_color.a = 1f;
                color_swatch.color = new_color;
            }
            else
            {
                color_swatch.color = Color.white;
            }
        }
    }
}
