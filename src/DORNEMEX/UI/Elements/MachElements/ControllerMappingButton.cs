/*
 * Draws one row of a controller mapping list, either as a category heading or as a title with
 * device mappings. It styles the row as selected, regular or disabled, using colors and sprites
 * from MachStyleSupplier. The list drives it only through the explicit IMachListable methods:
 * SetData binds and restyles the row, then OnSelected and OnDeselected switch styles.
 * m_is_selected survives SetData, so handing new data to a highlighted row keeps it highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class ControllerMappingButton : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField] private GameObject m_category_display;
        [SerializeField] private Text m_category_title;
        
        [SerializeField] private GameObject m_button_display;
        [SerializeField] private Text m_title;
        [SerializeField] private Text m_device_mappings;
        
        [SerializeField] private GameObject m_highlight_box;
        [SerializeField] private GameObject m_darkner;
        [SerializeField] private Image m_background_image;

        private bool m_is_selected;
        /// <summary>
        /// Null until SetData runs. Deselection and the three queries dereference it, so SetData
        /// must come first.
        /// </summary>
        private IMachMenuButtonDisplayable m_data;

        /// <summary>
        /// Regular and disabled differ only in text color and background sprite. Neither touches
        /// m_is_selected, so only the selected and deselected paths update it.
        /// </summary>
        private void set_state_to_regular()
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingUnselectedTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalControllerMappingButtonBg;
            m_highlight_box.SetActive(false);
            m_darkner.SetActive(true);
        }

        private void set_state_to_disabled()
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingDisabledTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingDisabledTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalControllerMappingDisabledButtonBg;
            m_highlight_box.SetActive(false);
            m_darkner.SetActive(true);
        }

        private void set_state_to_selected()
        {
            m_title.color = MachStyleSupplier.verticalControllerMappingSelectedTextColor;
            m_device_mappings.color = MachStyleSupplier.verticalControllerMappingSelectedTextColor;
            m_background_image.sprite = MachStyleSupplier.verticalControllerMappingSelectedButtonBg;
            m_highlight_box.SetActive(true);
            m_darkner.SetActive(false);
            m_is_selected = true;
        }

        /// <summary>
        /// When a disabled row loses focus it falls back to the disabled look rather than the
        /// regular one.
        /// </summary>
        private void set_state_to_deselected()
        {
            if(!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }else
            {
                set_state_to_regular();
            }
            m_is_selected = false;
        }
        
        #region ListClasses
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            if(m_data.IsEnabled())
            {
                // GetBool picks the layout: true shows the button part and false shows the
                // category heading. Both title texts get the same title, so either layout reads
                // correctly.
                m_category_display.SetActive(!m_data.GetBool());
                m_button_display.SetActive(m_data.GetBool());// isn't category

                m_category_title.text = m_data.GetTitle();
                
                m_title.text = m_data.GetTitle();
                m_device_mappings.text = m_data.GetSubHeading();
                if(m_is_selected)
                {
                    set_state_to_selected();
                }else
                {
                    set_state_to_regular();
                }
            }else
            {
                // A disabled row blanks its button texts. It leaves the category heading, and
                // which part is active, as they were.
                m_title.text = string.Empty;
                m_device_mappings.text = string.Empty;
                set_state_to_disabled();
            }
            
            // Visibility is applied last, after styling, so a hidden row still holds its data and
            // style when it is shown again.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            // Styles the row as selected whether or not its data is enabled.
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // do nothing.
        }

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
