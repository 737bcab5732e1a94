/*
 * Title bar for leaderboard screens, shown in one of two modes, with left and right paging arrows.
 * The four-parameter SetData switches to accumulation mode, showing the title and time frame and
 * hiding the lap-time displays. The six-parameter overload switches to lap-time mode, showing the
 * track logo, the track name and a subtitle built from the stability setting and the time frame.
 * Arrow animations play through the animation system handed to InitializeVisual, which must be
 * called before DisplayArrows or the Play methods, because those use m_anim_sys and the ArrowAnims
 * built there. Neither overload uses the page number or the page count.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.Elements
{
    public class TitleBar_Leaderboard : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_lap_time_displays = null;

        [SerializeField]
        private GameObject m_accumulation_display = null;

        [SerializeField]
        private Text m_accumulation_title;

        [SerializeField]
        private Text m_accumulation_subtitle;

        [SerializeField]
        private Image m_logo = null;

        [SerializeField]
        private Text m_track_title = null;

        [SerializeField]
        private Text m_sub_category_title = null;

        protected DORNEMEXAnimationSystem m_anim_sys;

        [SerializeField]
        private GameObject m_left_button;

        [SerializeField]
        private GameObject m_right_button;

        private Animator m_decrement_arrow_anim;
        private Animator m_increment_arrow_anim;

        /// <summary>
        /// Holds the named animator states for one arrow, all bound to that arrow's Animator.
        /// </summary>
        private struct ArrowAnims
        {
            public DORNEMEXAnimator normal_anim;
            public DORNEMEXAnimator pressed_anim;
            public DORNEMEXAnimator pressed_and_turn_off_anim;
            public DORNEMEXAnimator turn_off_anim;

            public ArrowAnims(Animator init_animator)
            {
                normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal", false);
                pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed", false);
                pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff", false);
                turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff", false);
            }
        }

        private ArrowAnims m_decrement_arrow;
        private ArrowAnims m_increment_arrow;

        public void SetData(string accumulationTitle, string timeFrame, int pageNumber, int totalPages)
        {
            // set accumulation
            foreach (var display in m_lap_time_displays)
            {
                display.SetActive(false);
            }
            m_accumulation_display.SetActive(true);
            m_accumulation_title.text = accumulationTitle;
            m_accumulation_subtitle.text = timeFrame;
        }


        public void SetData(Sprite logo, string trackName, string timeFrame, int pageNumber, int totalPages, bool isSimPhysics)
        {
            // set laptimes

            foreach (var display in m_lap_time_displays)
            {
                display.SetActive(true);
            }

            m_accumulation_display.SetActive(false);
            m_logo.sprite = logo;
            m_track_title.text = trackName;
            string subTitle = "Stability Help ";
            // For example, isSimPhysics true with "Weekly" gives "Stability Help Off - Weekly".
            subTitle += isSimPhysics ? "Off " : "On ";
            subTitle += "- " + timeFrame;
            m_sub_category_title.text = subTitle;

        }

        /// <summary>
        /// Showing plays the normal state on both arrows; hiding plays the turn-off state on both.
        /// </summary>
        public void DisplayArrows(bool show)
        {
            if (show)
            {
                m_anim_sys.PlayDecoration(m_decrement_arrow.normal_anim);
                m_anim_sys.PlayDecoration(m_increment_arrow.normal_anim);
            }
            else
            {
                m_anim_sys.PlayDecoration(m_decrement_arrow.turn_off_anim);
                m_anim_sys.PlayDecoration(m_increment_arrow.turn_off_anim);
            }
        }

        /// <summary>
        /// The left button's Animator drives the decrement arrow and the right button's drives the
        /// increment arrow.
        /// </summary>
        public void InitializeVisual(DORNEMEXAnimationSystem anim_system)
        {
            m_anim_sys = anim_system;

            m_decrement_arrow_anim = m_left_button.GetComponent<Animator>();
            m_increment_arrow_anim = m_right_button.GetComponent<Animator>();

            m_decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
            m_increment_arrow = new ArrowAnims(m_increment_arrow_anim);
        }

        /// <summary>
        /// Plays the press animation on the left (decrement) arrow; PlayRightArrow does the same
        /// for the increment arrow.
        /// </summary>
        public void PlayLeftArrow()
        {
            m_anim_sys.PlayDecoration(m_decrement_arrow.pressed_anim);
        }

        public void PlayRightArrow()
        {
            m_anim_sys.PlayDecoration(m_increment_arrow.pressed_anim);
        }

    }
}
