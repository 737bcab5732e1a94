/*
 * Shows one challenge-pack entry with a logo, a title, a status line and a store line, all taken
 * from an IMachMenuButtonDisplayable. Focus is shown only by switching m_button_animator between
 * its normal and highlighted states, and disabled entries use the normal state too. m_is_selected
 * is kept across SetData calls, so a highlighted entry stays highlighted when its data is
 * replaced.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ChallengePackStatusButton : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image logoBackground;
        [SerializeField]
        private Image packLogo;
        [SerializeField]
        private Image titleBackground;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text statusText;
        [SerializeField]
        private Text storeText;

        [SerializeField]
        private Animator m_button_animator;

        private bool m_is_selected;
        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// Both state names are hashed once per instance for Animator.Play.
        /// </summary>
        int normal_anim = Animator.StringToHash("Button_Normal");
        int highlighted_anim = Animator.StringToHash("Button_Highlighted");

        private void set_state_to_regular()
        {
            m_button_animator.Play(normal_anim);
        }
        private void set_state_to_disabled()
        {
            m_button_animator.Play(normal_anim);
        }
        private void set_state_to_selected()
        {
            m_button_animator.Play(highlighted_anim);
            m_is_selected = true;
        }
        /// <summary>
        /// Reads m_data, so SetData must have run first.
        /// </summary>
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
        /// Disabled data changes only the animator state; the texts and logo keep the values from
        /// earlier data. packLogo's GameObject is switched on again on every enabled SetData. data
        /// must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                titleText.text = m_data.GetTitle();
                packLogo.sprite = m_data.GetImage();
                packLogo.gameObject.SetActive(true);
                statusText.text = m_data.GetSubHeading();

                storeText.text = m_data.GetLabel();
                
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_regular();
            }
            else
                set_state_to_disabled();

            gameObject.SetActive(m_data.IsVisible());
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
        /// <summary>
        /// This query and the two after it forward to the current data.
        /// </summary>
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
    }
}
