/*
 * Draws one news-article tile in a menu list: an image, a title, a background sprite and two
 * overlay objects, a highlight box and a darkening layer. The list pushes data through SetData and
 * focus changes through OnSelected and OnDeselected. Each state method sets the title colour and
 * background sprite and shows exactly one of the two overlays. m_is_selected survives a new
 * SetData, so a tile that is focused while its data is swapped stays highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ArticleBox : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Image m_news_image;
        [SerializeField]
        private Text m_news_title;
        [SerializeField]
        private GameObject m_highlight_box;
        [SerializeField]
        private GameObject m_darkner;
        [SerializeField]
        private Image m_background_image;

        /// <summary>
        /// Kept across SetData calls; set by set_state_to_selected and cleared by
        /// set_state_to_deselected.
        /// </summary>
        private bool m_is_selected;
        private IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular()
        {
            m_news_title.color = MachStyleSupplier.verticalNewsMenuUnselectedTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalNewsMenuButtonBg;

            m_highlight_box.SetActive(false);
            m_darkner.SetActive(true);
        }
        private void set_state_to_disabled()
        {
            m_news_title.color = MachStyleSupplier.verticalNewsMenuDisabledTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalNewsMenuDisabledButtonBg;

            m_highlight_box.SetActive(false);
            m_darkner.SetActive(true);
        }
        private void set_state_to_selected()
        {
            m_news_title.color = MachStyleSupplier.verticalNewsMenuSelectedTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalNewsMenuSelectedButtonBg;

            m_highlight_box.SetActive(true);
            m_darkner.SetActive(false);

            m_is_selected = true;
        }
        /// <summary>
        /// Chooses the disabled or the regular style from the current data, so SetData must have
        /// run first.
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
        #region IMachListable< IMachMenuButtonDisplayable > Members

        /// <summary>
        /// A disabled entry hides its content: the news image gets the menu's button background
        /// sprite and the title is blanked. An enabled entry is restyled from m_is_selected, so
        /// focus is kept through a data change. data must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if (m_data.IsEnabled())
            {
                m_news_image.sprite = m_data.GetImage();
                m_news_title.text = m_data.GetTitle();
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_regular();
            }
            else
            {
                m_news_image.sprite = MachStyleSupplier.verticalNewsMenuButtonBg;
                m_news_title.text = string.Empty;
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());
        }
        /// <summary>
        /// Does nothing; the animation system passed in is not stored.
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
        /// <summary>
        /// This query and the two after it forward to the data and throw if SetData has not run
        /// yet.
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
