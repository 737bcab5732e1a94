/*
 * Shows a colour swatch row with left and right arrows that step through values. InitVisuals must
 * run first: it stores the animation system and edge flags, finds the ArrowLeft and ArrowRight
 * children and their Animators, and hides both arrows. Increment and Decrement record which edge a
 * step reached and play the matching arrow press. SetArrowStatus and the selected look show the
 * arrows, with an edge's arrow turned off. The swatch is drawn at half alpha while disabled and
 * full alpha otherwise, and selection is kept across SetData calls.
 */
using DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace DORNEMEX.UI.Elements
{
    public class MachVerticalList_ColorSwatch : AMachVListSwitchable
    {
        /// <summary>
        /// Four animator states for one arrow, all on the same Animator and chosen by state name.
        /// </summary>
        private struct ArrowAnims
        {
            public DORNEMEXAnimator normal_anim;
            public DORNEMEXAnimator pressed_anim;
            public DORNEMEXAnimator pressed_and_turn_off_anim;
            public DORNEMEXAnimator turn_off_anim;

            public ArrowAnims( Animator init_animator )
            {
                normal_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachNormal", false );
                pressed_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachPressed", false );
                pressed_and_turn_off_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachPressAndTurnOff", false );
                turn_off_anim = new DORNEMEXAnimator( init_animator, "HorizArrowMachTurnOff", false );
            }
        }

        //ref
        [SerializeField]
        private Image color_swatch;
        protected DORNEMEXAnimationSystem m_anim_sys;
        /// <summary>
        /// The edge flags decide which arrow is drawn off when the arrows are shown; InitVisuals,
        /// SetArrowStatus, Increment and Decrement set them.
        /// </summary>
        private bool m_is_at_low_edge;
        private bool m_is_at_high_edge;
        private GameObject left_button;
        private GameObject right_button;
        private Animator m_decrement_arrow_anim;
        private Animator m_increment_arrow_anim;

        protected bool m_is_selected = false;

        private ArrowAnims decrement_arrow;
        private ArrowAnims increment_arrow;

        override public IEnumerator Increment( bool is_at_edge )
        {
            // A step up leaves the low edge. Because this is an iterator, the body runs only when
            // the caller enumerates it, for example through StartCoroutine, and it finishes in the
            // first step.
            m_is_at_high_edge = is_at_edge;
            m_is_at_low_edge = false;
            // Reaching the high edge plays the press that ends with the right arrow off. The left
            // arrow returns to normal because a lower value is now possible.
            m_anim_sys.PlayDecoration( is_at_edge ? increment_arrow.pressed_and_turn_off_anim : increment_arrow.pressed_anim );
            m_anim_sys.PlayDecoration( decrement_arrow.normal_anim );
            yield break;
        }

        override public IEnumerator Decrement( bool is_at_edge )
        {
            m_is_at_high_edge = false;
            m_is_at_low_edge = is_at_edge;
            // Mirrors Increment: reaching the low edge turns the left arrow off after its press,
            // and the right arrow returns to normal.
            m_anim_sys.PlayDecoration( is_at_edge ? decrement_arrow.pressed_and_turn_off_anim : decrement_arrow.pressed_anim );
            m_anim_sys.PlayDecoration( increment_arrow.normal_anim );
            yield break;
        }

        override public void InitVisuals( bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system )
        {
            m_anim_sys = anim_system;
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            // transform.Find looks these names up under this object, so the prefab needs children
            // named exactly ArrowLeft and ArrowRight, each with an Animator.
            left_button = transform.Find( "ArrowLeft" ).gameObject;
            right_button = transform.Find( "ArrowRight" ).gameObject;
            m_decrement_arrow_anim = left_button.GetComponent<Animator>();
            m_increment_arrow_anim = right_button.GetComponent<Animator>();
            decrement_arrow = new ArrowAnims( m_decrement_arrow_anim );
            increment_arrow = new ArrowAnims( m_increment_arrow_anim );
            // The arrows start hidden and appear only once the row is selected.
            hide_arrows();
        }

        override public void SetArrowStatus( bool is_at_low_edge, bool is_at_high_edge )
        {
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            // The edge flags are always stored, but the arrows are redrawn only on a selected row.
            // An unselected row uses the new flags the next time it is selected.
            if (m_is_selected)
            {
                show_arrows();
            }
        }

        override public void SetEnabled( bool enable )
        {
            // true gives the selected look with the arrows shown; false gives the regular look
            // with the arrows hidden.
            if (enable)
            {
                set_state_to_selected();
            }
            else
            {
                set_state_to_regular();
            }
        }

        private void show_arrows()
        {
            // Arrow animations are skipped while this object is inactive. For a row at its low
            // edge only, the left arrow plays its off animation and the right arrow plays normal.
            if (gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration( m_is_at_low_edge ? decrement_arrow.turn_off_anim : decrement_arrow.normal_anim );
                m_anim_sys.PlayDecoration( m_is_at_high_edge ? increment_arrow.turn_off_anim : increment_arrow.normal_anim );
            }
        }

        private void hide_arrows()
        {
            if (gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration( decrement_arrow.turn_off_anim );
                m_anim_sys.PlayDecoration( increment_arrow.turn_off_anim );
            }
        }

        private void set_state_to_selected()
        {
            Color new_color = color_swatch.color;
            new_color.a = 1f;
            color_swatch.color = new_color;
            m_is_selected = true;
            show_arrows();
        }

        private void set_state_to_disabled()
        {
            Color new_color = color_swatch.color;
            // Half alpha marks the disabled look. m_is_selected is left as it is, so SetData can
            // restore the selection after the row is re-enabled.
            new_color.a = 0.5f;
            color_swatch.color = new_color;
            hide_arrows();
        }

        private void set_state_to_regular()
        {
            Color new_color = color_swatch.color;
            new_color.a = 1f;
            color_swatch.color = new_color;
            m_is_selected = false;
            hide_arrows();
        }

        public override void SetData( IMachMenuButtonDisplayable data )
        {
            this.m_data = data;
            gameObject.SetActive( m_data.IsVisible() );

            Color new_color = m_data.GetColor();
            new_color.a = 1f;
            // Alpha is reset to 1 here and lowered again by set_state_to_disabled when the data is
            // disabled.
            color_swatch.color = new_color;

            if ( m_data.IsEnabled() )
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }
        }

        public override void OnSelected()
        {
            set_state_to_selected();
        }

        public override void OnDeselected()
        {
            // Falls back to the regular or disabled look from the data's current enabled flag.
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        /// <summary>
        /// Re-reads the colour every frame so changes in the data appear without a new SetData.
        /// Alpha is kept at 0.5 while the data is disabled and at 1 otherwise.
        /// </summary>
        private void Update()
        {
            if (m_data != null)
            {
                Color new_color = m_data.GetColor();
                new_color.a = m_data.IsEnabled() ? 1f : 0.5f;
                color_swatch.color = new_color;
            }
            else
            {
                color_swatch.color = Color.white;
            }
        }
    }
}
