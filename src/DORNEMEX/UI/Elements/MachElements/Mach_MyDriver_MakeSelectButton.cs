/*
 * Shows one selectable logo button, filled from an IMachMenuButtonDisplayable's image. Focus is
 * shown by switching m_button_animator between its normal and highlighted states, and disabled
 * entries play the normal state as well. m_is_selected survives SetData, so a focused button stays
 * highlighted when new data arrives. OnDeselected checks the data's enabled flag before clearing
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_MyDriver_MakeSelectButton : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image logoImage;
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
        /// Reads m_data, so it needs an earlier SetData.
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
        /// For disabled data the logo stays as the previous data set it; only the animator state
        /// changes. data must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                logoImage.sprite = m_data.GetImage();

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
        /// This query and the two after it forward to the current data and need an earlier SetData.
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
