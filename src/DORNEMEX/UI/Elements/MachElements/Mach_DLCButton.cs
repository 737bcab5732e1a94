/*
 * Draws one store entry tile with an image, a title, a purchased marker, a background sprite and
 * two overlays. SetData fills the content from an IMachMenuButtonDisplayable. The state methods
 * set the title colour, the background sprite and which overlay shows: the highlight box when
 * selected, the darkening layer otherwise. m_is_selected persists across SetData, so a focused
 * tile stays highlighted when its data changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_DLCButton : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image m_store_image;
        [SerializeField]
        private Text m_store_title;
        [SerializeField]
        private GameObject m_highlight_box;
        [SerializeField]
        private GameObject m_darkner;
        [SerializeField]
        private Image m_background_image;
        /// <summary>
        /// Shown when the data's GetBool is true and always hidden for disabled entries.
        /// </summary>
        [SerializeField]
        private GameObject m_purchased;

        private bool m_is_selected;
        private IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular()
        {
            m_store_title.color = MachStyleSupplier.verticalDLCMenuUnselectedTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalDLCMenuButtonBg;
            m_highlight_box.SetActive(false);
            m_darkner.SetActive(true);
        }
        private void set_state_to_disabled()
        {
            m_store_title.color = MachStyleSupplier.verticalDLCMenuDisabledTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalDLCMenuDisabledButtonBg;
            m_highlight_box.SetActive(false);
            m_darkner.SetActive(true);
        }
        private void set_state_to_selected()
        {
            m_store_title.color = MachStyleSupplier.verticalDLCMenuSelectedTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalDLCMenuSelectedButtonBg;

            m_highlight_box.SetActive(true);
            m_darkner.SetActive(false);

            m_is_selected = true;
        }
        /// <summary>
        /// Needs m_data from SetData; disabled data gets the disabled style instead of the regular
        /// one.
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
        /// A disabled entry blanks its content: the store image becomes the menu's plain button
        /// background, the title is emptied and the purchased marker is hidden. The disabled style
        /// is then applied whatever m_is_selected says. Visibility is applied last, so a hidden
        /// tile still has its styling ready. data must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                m_store_image.sprite = m_data.GetImage();
                m_store_title.text = m_data.GetTitle();
                m_purchased.SetActive(m_data.GetBool());
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_regular();
            }
            else
            {
                m_store_image.sprite = MachStyleSupplier.verticalDLCMenuButtonBg;
                m_store_title.text = string.Empty;
                m_purchased.SetActive(false);
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());
        }
        /// <summary>
        /// Does nothing; the animation system passed in is dropped.
        /// </summary>
        public void InitVisuals(DORNEMEXAnimationSystem anim_sys)
        {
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
    }
}
