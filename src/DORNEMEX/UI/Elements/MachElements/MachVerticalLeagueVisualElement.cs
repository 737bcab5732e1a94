/*
 * Draws one league entry in a vertical menu: a title repeated over every main label, four
 * sub-labels, a logo, and either a league panel or a contract panel. Three private styling methods
 * set fonts, colours, background sprites, text scale and a logo darkener for the regular, selected
 * or disabled look, taking every value from MachStyleSupplier. SetData and the selection callbacks
 * only choose among those looks. Update copies the data's text and images into the widgets each
 * frame, so content follows SetData within one frame. The interface query methods forward to
 * m_data and need SetData to have run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalLeagueVisualElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        //ref
        [SerializeField]
        private Text[] m_label_main;
        [SerializeField]
        private Text m_label_sub1;
        [SerializeField]
        private Text m_label_sub2;
        [SerializeField]
        private Text m_label_sub3;
        [SerializeField]
        private Text m_label_sub4;
        [SerializeField]
        private Image m_logo_image;
        [SerializeField]
        private Image m_contract_image;
        [SerializeField]
        private Image m_main_bg_image;
        [SerializeField]
        private Image m_logo_bg_image;

        [SerializeField]
        private GameObject m_league_display;
        [SerializeField]
        private GameObject m_contract_display;
        [SerializeField]
        private GameObject m_logo_darkener;
        [SerializeField]
        private GameObject m_button_highlight;

        /// <summary>
        /// Given through SetData; while it is null, Update keeps the labels and logo empty.
        /// </summary>
        private IMachMenuButtonDisplayable m_data;
        /// <summary>
        /// Only the regular and selected looks change this flag; the disabled look leaves it alone.
        /// If a selected row is disabled and later re-enabled, SetData brings the selected look
        /// back.
        /// </summary>
        private bool m_is_selected = false;

        private void set_state_to_regular()
        {
            m_main_bg_image.sprite = MachStyleSupplier.verticalLeagueMainBg;
            m_logo_bg_image.sprite = MachStyleSupplier.verticalLeagueImageBg;
            foreach (var label in m_label_main)
            {
                label.font = MachStyleSupplier.verticalLeagueFont;
                label.color = MachStyleSupplier.verticalLeagueTextColor;
            }
            // Only the first main label is scaled, so m_label_main must hold at least one label;
            // the other main labels keep their own scale.
            m_label_main[0].transform.localScale = MachStyleSupplier.verticalLeagueTextScale;
            m_contract_image.color = MachStyleSupplier.verticalLeagueTextColor;
            m_contract_display.transform.localScale = MachStyleSupplier.verticalLeagueTextScale;
            m_label_sub1.font = MachStyleSupplier.verticalLeagueSubFont;
            m_label_sub1.color = MachStyleSupplier.verticalLeagueSubTextColor;
            m_label_sub2.font = MachStyleSupplier.verticalLeagueSubFont;
            m_label_sub2.color = MachStyleSupplier.verticalLeagueSubTextColor;
            m_label_sub3.font = MachStyleSupplier.verticalLeagueSubFont;
            m_label_sub3.color = MachStyleSupplier.verticalLeagueSubTextColor;
            m_label_sub4.font = MachStyleSupplier.verticalLeagueSubFont;
            m_label_sub4.color = MachStyleSupplier.verticalLeagueSubTextColor;
            // The darkener is active in the regular and disabled looks and is turned off only when
            // selected, so the logo shows undimmed on the highlighted row.
            m_logo_darkener.SetActive(true);
            m_is_selected = false;
        }

        private void set_state_to_selected()
        {
            m_main_bg_image.sprite = MachStyleSupplier.verticalLeagueSelectedMainBg;
            m_logo_bg_image.sprite = MachStyleSupplier.verticalLeagueSelectedImageBg;
            foreach (var label in m_label_main)
            {
                label.font = MachStyleSupplier.verticalLeagueSelectedFont;
                label.color = MachStyleSupplier.verticalLeagueSelectedTextColor;
            }
            m_label_main[0].transform.localScale = MachStyleSupplier.verticalLeagueSelectedTextScale;
            m_contract_image.color = MachStyleSupplier.verticalLeagueSelectedTextColor;
            m_contract_display.transform.localScale = MachStyleSupplier.verticalLeagueSelectedTextScale;
            m_label_sub1.font = MachStyleSupplier.verticalLeagueSelectedSubFont;
            m_label_sub1.color = MachStyleSupplier.verticalLeagueSelectedSubTextColor;
            m_label_sub2.font = MachStyleSupplier.verticalLeagueSelectedSubFont;
            m_label_sub2.color = MachStyleSupplier.verticalLeagueSelectedSubTextColor;
            m_label_sub3.font = MachStyleSupplier.verticalLeagueSelectedSubFont;
            m_label_sub3.color = MachStyleSupplier.verticalLeagueSelectedSubTextColor;
            m_label_sub4.font = MachStyleSupplier.verticalLeagueSelectedSubFont;
            m_label_sub4.color = MachStyleSupplier.verticalLeagueSelectedSubTextColor;
            m_logo_darkener.SetActive(false);
            m_is_selected = true;
        }

        private void set_state_to_disabled()
        {
            // The main background here comes from the general vertical-menu disabled sprite, not a
            // league-specific one.
            m_main_bg_image.sprite = MachStyleSupplier.verticalMenuDisabledButtonBg;
            m_logo_bg_image.sprite = MachStyleSupplier.verticalLeagueDisabledImageBg;
            foreach (var label in m_label_main)
            {
                label.font = MachStyleSupplier.verticalLeagueDisabledFont;
                label.color = MachStyleSupplier.verticalLeagueDisabledTextColor;
            }
            m_label_main[0].transform.localScale = MachStyleSupplier.verticalLeagueDisabledTextScale;
            m_contract_image.color = MachStyleSupplier.verticalLeagueDisabledTextColor;
            m_contract_display.transform.localScale = MachStyleSupplier.verticalLeagueDisabledTextScale;
            m_label_sub1.font = MachStyleSupplier.verticalLeagueDisabledSubFont;
            m_label_sub1.color = MachStyleSupplier.verticalLeagueDisabledSubTextColor;
            m_label_sub2.font = MachStyleSupplier.verticalLeagueDisabledSubFont;
            m_label_sub2.color = MachStyleSupplier.verticalLeagueDisabledSubTextColor;
            m_label_sub3.font = MachStyleSupplier.verticalLeagueDisabledSubFont;
            m_label_sub3.color = MachStyleSupplier.verticalLeagueDisabledSubTextColor;
            m_label_sub4.font = MachStyleSupplier.verticalLeagueDisabledSubFont;
            m_label_sub4.color = MachStyleSupplier.verticalLeagueDisabledSubTextColor;
            m_logo_darkener.SetActive(true);
        }

        /// <summary>
        /// Fills the widgets from m_data when is_data_valid is true and blanks the text and logo
        /// otherwise.
        /// </summary>
        private void set_visuals_from_data(bool is_data_valid)
        {
            if(is_data_valid)
            {
				foreach (var label in m_label_main)
				{
					// Every main label shows the same title.
					label.text = m_data.GetTitle();
				}
				m_label_sub1.text = m_data.GetLabel();
				m_label_sub2.text = m_data.GetLabel2();
				m_label_sub3.text = m_data.GetLabel3();
				m_label_sub4.text = m_data.GetLabel4();
				m_logo_image.sprite = m_data.GetImage();
				// The data's bool picks which panel shows: true shows the contract panel and hides
				// the league panel, and false does the reverse.
				m_contract_display.SetActive(m_data.GetBool());
				m_league_display.SetActive(!m_data.GetBool());
            }
            else //turn it off
            {
                // The blank state leaves the contract and league panels in whatever state the last
                // valid data put them.
                foreach (var label in m_label_main)
                {
                    label.text = String.Empty;
                }
                m_label_sub1.text = String.Empty;
                m_label_sub2.text = String.Empty;
                m_label_sub3.text = String.Empty;
                m_label_sub4.text = String.Empty;
                m_logo_image.sprite = null;
            }
        }

        private void OnAwake()
        {
            set_state_to_regular();
        }

        // Update is called once per frame
        void Update()
        {
            // Runs every frame, so edits to the data's text, image or bool reach the widgets
            // without another SetData.
            set_visuals_from_data(m_data != null);
        }

        // Interface Function Implementations
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            // An enabled row keeps its earlier selection; a disabled row always gets the disabled
            // look.
            if(m_data.IsEnabled())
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
            // Visibility is applied after styling, so a hidden row already carries the right look
            // when it is shown again.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {

        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            // Restores the regular or disabled look from the data's current enabled flag; the
            // disabled path leaves m_is_selected unchanged.
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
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
    }
}
