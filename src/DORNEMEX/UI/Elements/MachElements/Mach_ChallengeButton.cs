/*
 * Shows one challenge entry: a count label, a headshot, a track logo, an optional challenge logo,
 * a narration marker and a checkbox, all driven by an IMachMenuButtonDisplayable. Highlighting
 * works by playing states on m_button_animator, and completion by playing states on
 * m_checkbox_animator. SetData compares the data's sub-heading and its second and third labels
 * against fixed marker strings to switch the optional pieces on or off. InitVisuals must run
 * before PlayCheckMark, because the coroutine plays through the animation system that InitVisuals
 * stores.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ChallengeButton : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image m_driver_headshot;
        [SerializeField]
        private Image m_track_logo;
        [SerializeField]
        private Text m_challenge_count;
        [SerializeField]
        private Image m_challenge_logo;
        [SerializeField]
        private GameObject m_narraration_logo;
        [SerializeField]
        private Animator m_checkbox_animator;
        [SerializeField]
        private Animator m_button_animator;

        /// <summary>
        /// Kept across SetData calls, so a focused button stays highlighted after its data changes.
        /// </summary>
        private bool m_is_selected;
        /// <summary>
        /// Set only by InitVisuals and used by PlayCheckMark.
        /// </summary>
        private DORNEMEXAnimationSystem m_anim_sys;
        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// State names are hashed once per instance, so Play does not hash a string on each call.
        /// </summary>
        int normal_anim = Animator.StringToHash("Button_Normal");
        int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        private void set_state_to_regular()
        {
            m_button_animator.Play(normal_anim);
        }
        /// <summary>
        /// Plays the same state as the regular button, so disabled entries are not drawn
        /// differently here.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_button_animator.Play(normal_anim);
        }
        private void set_state_to_selected()
        {
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }
        private void set_state_to_deselected()
        {
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }
            m_is_selected = false;
        }
        #region IMachListable<IMachMenuButtonDisplayable> Members
        
        /// <summary>
        /// For disabled data only the button state changes; the labels, images and checkbox keep
        /// whatever the previous data set. The challenge logo shows only when the sub-heading
        /// equals one exact marker string. The checkbox jumps straight to its completed or
        /// not-completed state without animating. The narration marker shows only when label3 is
        /// "NARRARATION". All comparisons are exact and case-sensitive, so any other value takes
        /// the negative branch. data must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                m_challenge_count.text = m_data.GetLabel();
                m_driver_headshot.sprite = m_data.GetImage2();
                m_track_logo.sprite = m_data.GetImage();
                m_challenge_logo.gameObject.SetActive(m_data.GetSubHeading() == "TOYOTA_SHOWN");

                if (m_data.GetLabel2() == "COMPLETED")
                {
                    DoCheckboxCompleteAnim();
                }
                else
                {
                    DoCheckboxNotCompletedAnim();
                }

                if (m_data.GetLabel3() == "NARRARATION")
                {
                    m_narraration_logo.SetActive(true);
                }
                else
                {
                    m_narraration_logo.SetActive(false);
                }
                
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_regular();
            }
            else
                set_state_to_disabled();

            gameObject.SetActive(m_data.IsVisible());
        }
        public void InitVisuals(DORNEMEXAnimationSystem anim_sys)
        {
            m_anim_sys = anim_sys;
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }
        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted() { }
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }
        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
        #endregion

        /// <summary>
        /// Plays the checkbox's DisplayComplete state once as a transition and waits for it to
        /// finish; m_anim_sys must have been set by InitVisuals, or this fails on null.
        /// </summary>
        public IEnumerator PlayCheckMark()
        {
            var transition_on = new DORNEMEXAnimator(m_checkbox_animator, 
                "DisplayComplete", false);

            yield return m_anim_sys.PlayTransition(transition_on, false);
        }

        /// <summary>
        /// Jumps straight to the final checkbox state with no transition, which SetData uses for
        /// entries already completed.
        /// </summary>
        public void DoCheckboxCompleteAnim()
        {
            m_checkbox_animator.Play("Completed");
        }

        public void DoCheckboxNotCompletedAnim()
        {
            m_checkbox_animator.Play("NotCompleted");
        }
    }
}
