/*
 * Scrolls a child object vertically and drives two arrow indicators through a shared animation
 * system. Start records the object's starting local y, which is the lower bound for scrolling.
 * ScrollDown raises y and ScrollUp lowers it back toward that bound, both at scroll_speed per
 * second, so they are called every frame while input is held. Initialize must run before either
 * scroll call, since both use the animation system. The increment arrow is turned off while the
 * object rests at the start position, and the decrement arrow plays a press animation on downward
 * scrolls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MachTextScroller : MonoBehaviour
    {
        // Editor Interface Vars
        [SerializeField]
        private GameObject scrolling_object;
        [SerializeField]
        private Animator m_decrement_arrow_anim;
        [SerializeField]
        private Animator m_increment_arrow_anim;
        [SerializeField]
        private float scroll_speed = 1f;

        // Private members
        private struct ArrowAnims
        {
            /// <summary>
            /// Four animator states for one arrow, all built from the same Animator and chosen by
            /// state name.
            /// </summary>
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

        private DORNEMEXAnimationSystem m_anim_sys;
        private float original_pos_y;
        /// <summary>
        /// Set by ScrollUp so Update can settle the increment arrow's state once its press animation
        /// has finished.
        /// </summary>
        private bool m_scrolled_up_last;

        private ArrowAnims decrement_arrow;
        private ArrowAnims increment_arrow;

        // Public Methods
        public void Initialize( DORNEMEXAnimationSystem anim_sys )
        {
            m_anim_sys = anim_sys;
            m_scrolled_up_last = false;
            // Either arrow Animator may be left unassigned in the editor; each arrow is set up and
            // started only when its Animator is present.
            if ( m_decrement_arrow_anim != null )
            {
                decrement_arrow = new ArrowAnims( m_decrement_arrow_anim );
            }
            if ( m_increment_arrow_anim != null )
            {
                increment_arrow = new ArrowAnims( m_increment_arrow_anim );
            }
            if ( m_decrement_arrow_anim != null )
            {
                m_anim_sys.PlayDecoration( decrement_arrow.normal_anim );
            }
            if ( m_increment_arrow_anim != null )
            {
                // The increment arrow begins off, matching the start position where ScrollUp does
                // nothing.
                m_anim_sys.PlayDecoration( increment_arrow.turn_off_anim );
            }
        }

        void Start()
        {
            original_pos_y = scrolling_object.transform.localPosition.y;
        }

        void Update()
        {
            // Waits for any press animation to finish before settling the arrow state; Update does
            // not check m_increment_arrow_anim, so the increment arrow is expected to be assigned.
            if ( m_scrolled_up_last && !m_anim_sys.IsDecorationPlaying( increment_arrow.pressed_anim ) && !m_anim_sys.IsDecorationPlaying( increment_arrow.pressed_and_turn_off_anim ) )
            {
                m_scrolled_up_last = false;
                // Settles to off if the last step reached the start position, otherwise to normal.
                m_anim_sys.PlayDecoration( Mathf.Approximately( original_pos_y, scrolling_object.transform.localPosition.y ) ? increment_arrow.turn_off_anim : increment_arrow.normal_anim );
            }
        }

        /// <summary>
        /// Moves by amount per second: with scroll_speed 1 and a 0.02 s frame, y rises by 0.02. y
        /// is clamped so it never drops below the start position; there is no upper clamp.
        /// </summary>
        private void scroll( float amount )
        {
            Vector3 updated_pos = scrolling_object.transform.localPosition;
            updated_pos.y += amount * Time.deltaTime;
            if ( updated_pos.y < original_pos_y )
            {
                updated_pos.y = original_pos_y;
            }
            scrolling_object.transform.localPosition = updated_pos;
        }

        public void ScrollDown()
        {
            scroll( scroll_speed );
            // A downward step leaves the start position, so this normally picks the normal look.
            // The arrow stays off only if the step moved nothing, such as with a zero speed or
            // frame time.
            if ( m_increment_arrow_anim != null )
            {
                m_anim_sys.PlayDecoration( Mathf.Approximately( original_pos_y, scrolling_object.transform.localPosition.y ) ? increment_arrow.turn_off_anim : increment_arrow.normal_anim );
            }

            // The press animation is not restarted while it is still playing, so holding the input
            // does not replay it every frame.
            if ( m_decrement_arrow_anim != null && !m_anim_sys.IsDecorationPlaying( decrement_arrow.pressed_anim ) )
            {
                m_anim_sys.PlayDecoration( decrement_arrow.pressed_anim );
            }
        }

        public void ScrollUp()
        {
            // Does nothing at or below the start position, so no arrow animation plays there.
            if ( scrolling_object.transform.localPosition.y > original_pos_y )
            {
                scroll( -scroll_speed );
                if ( m_increment_arrow_anim != null )
                {
                    m_scrolled_up_last = true;
                    if ( !m_anim_sys.IsDecorationPlaying( increment_arrow.pressed_anim ) && !m_anim_sys.IsDecorationPlaying( increment_arrow.pressed_and_turn_off_anim ) )
                    {
                        // On the step that reaches the start position, plays the press that ends
                        // with the arrow off. Update then settles the arrow once no press
                        // animation is playing.
                        m_anim_sys.PlayDecoration( Mathf.Approximately( original_pos_y, scrolling_object.transform.localPosition.y ) ? increment_arrow.pressed_and_turn_off_anim : increment_arrow.pressed_anim );
                    }
                }
            }
        }

        public void ResetPos()
        {
            Vector3 new_pos = scrolling_object.transform.localPosition;
            new_pos.y = original_pos_y;
            scrolling_object.transform.localPosition = new_pos;
            // ResetPos can run before Initialize, so arrow animations are skipped while no
            // animation system is set.
            if ( m_anim_sys != null )
            {
                if ( m_decrement_arrow_anim != null )
                {
                    m_anim_sys.PlayDecoration( decrement_arrow.normal_anim );
                }
                if ( m_increment_arrow_anim != null )
                {
                    m_anim_sys.PlayDecoration( increment_arrow.turn_off_anim );
                }
            }
        }
    }
}
