/*
 * Fills and styles one row of a multiplayer lobby list from an IMachMenuButtonDisplayable's
 * generic getters. SetData first shows or hides every child by the entry's enabled flag. For
 * enabled entries it then writes the texts, tags, icons and host name and reapplies the regular or
 * selected style according to m_is_selected. The list drives selection through OnSelected and
 * OnDeselected, which switch fonts, colors, tag backgrounds, font sizes and the highlight box.
 * Both style methods also refit the category text to its rect, so they must run after the category
 * text is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class MultiplayerLobbyListRow : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        /// <summary>
        /// The advanced and custom tags must each carry an Image on themselves and a Text on
        /// themselves or a child, because both style methods look these up with GetComponent and
        /// GetComponentInChildren on every call.
        /// </summary>
        [SerializeField] private GameObject m_advanced_tag;
        [SerializeField] private GameObject m_custom_tag;
        /// <summary>
        /// Only toggled on and off; neither style method recolors it.
        /// </summary>
        [SerializeField] private GameObject m_locked_tag;
        [SerializeField] private Image m_league_logo;               
        [SerializeField] private Text m_lobby_type;
        /// <summary>
        /// An Image, yet it takes the same colors as the labels so the chat icon follows the row's
        /// state.
        /// </summary>
        [SerializeField] private Image m_chat_image;
        [SerializeField] private Text m_status;
       
        [SerializeField] private Text m_category;
        [SerializeField] private Text m_current_track;
        [SerializeField] private Text m_length_wear;
        [SerializeField] private GameObject m_stage_image;
        [SerializeField] private GameObject m_flag_image;
        [SerializeField] private Text m_player_count;
        [SerializeField] private GameObject m_ai_image;
        [SerializeField] private DORNEMEXVerifiedAccountText m_host;
        [SerializeField] private GameObject m_highlight_box;

        /// <summary>
        /// Cached from GetBool in SetData before the style methods run, so SetFont and SetText
        /// receive the current host's flag.
        /// </summary>
        private bool m_host_is_verified = false;
        /// <summary>
        /// Kept across SetData calls, so replacing a selected row's data keeps it highlighted.
        /// </summary>
        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data;
	
        #region States
        /// <summary>
        /// Puts every label, the chat icon, the tags and the host name in their normal fonts and
        /// colors, resets font sizes and hides the highlight box; m_is_selected is left unchanged.
        /// </summary>
        void set_state_to_regular()
        {
            m_lobby_type.font = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
            m_status.font = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
            m_category.font = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
            m_current_track.font = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
            m_length_wear.font = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
            m_player_count.font = MachStyleSupplier.multiplayerLobbyButtonFontNormal;
            m_host.SetFont(MachStyleSupplier.multiplayerLobbyButtonFontNormal, m_host_is_verified, true); 
            m_lobby_type.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_chat_image.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_status.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_category.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_current_track.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_length_wear.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_player_count.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;
            m_host.color = MachStyleSupplier.multiplayerLobbyButtonTextColorNormal;

            // Looked up on each call rather than cached; a tag without an Image would throw here.
            Image image = m_advanced_tag.GetComponent<Image>();
            image.color = MachStyleSupplier.multiplayerLobbyButtonTagBackgroundNormal;
            image = m_custom_tag.GetComponent<Image>();
            image.color = MachStyleSupplier.multiplayerLobbyButtonTagBackgroundNormal;

            Text text = m_advanced_tag.GetComponentInChildren<Text>();
            text.color = MachStyleSupplier.multiplayerLobbyButtonTagFontColorNormal;
            text = m_custom_tag.GetComponentInChildren<Text>();
            text.color = MachStyleSupplier.multiplayerLobbyButtonTagFontColorNormal;

            // Font sizes are reset on every state change, which undoes any earlier resize of these
            // labels.
            m_lobby_type.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;
            m_status.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;

            // The category label is the only one sized to fit. StringUtil.CalculateDesiredFontSize
            // receives the base size, the width the current text wants in the current font, and
            // the rect's actual width. Because preferredWidth depends on both font and text, the
            // font is assigned above first, and SetData sets the text before calling this method.
            var catWidth = m_category.rectTransform.rect.width;
            m_category.fontSize = DORNEMEX.Utility.StringUtil.CalculateDesiredFontSize(MachStyleSupplier.multiplayerLobbyButtonFontSize, m_category.preferredWidth, catWidth);

            m_current_track.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;
            m_length_wear.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;
            m_player_count.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;

            m_highlight_box.SetActive(false);
        }

        /// <summary>
        /// Disabled rows are styled the same as regular ones.
        /// </summary>
        void set_state_to_disabled()
        {
            set_state_to_regular();
        }

        /// <summary>
        /// Mirrors set_state_to_regular with the selected font, colors and tag colors, then shows
        /// the highlight box and marks the row selected; the two methods must be kept in step field
        /// by field.
        /// </summary>
        void set_state_to_selected()
        {
            m_lobby_type.font = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
            m_status.font = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
            m_category.font = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
            m_current_track.font = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
            m_length_wear.font = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
            m_player_count.font = MachStyleSupplier.multiplayerLobbyButtonFontSelected;
            m_host.SetFont(MachStyleSupplier.multiplayerLobbyButtonFontSelected, m_host_is_verified, true); 

            m_lobby_type.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_chat_image.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_status.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_category.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_current_track.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_length_wear.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_player_count.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;
            m_host.color = MachStyleSupplier.multiplayerLobbyButtonTextColorSelected;

            Image image = m_advanced_tag.GetComponent<Image>();
            image.color = MachStyleSupplier.multiplayerLobbyButtonTagBackgroundSelected;
            image = m_custom_tag.GetComponent<Image>();
            image.color = MachStyleSupplier.multiplayerLobbyButtonTagBackgroundSelected;

            Text text = m_advanced_tag.GetComponentInChildren<Text>();
            text.color = MachStyleSupplier.multiplayerLobbyButtonTagFontColorSelected;
            text = m_custom_tag.GetComponentInChildren<Text>();
            text.color = MachStyleSupplier.multiplayerLobbyButtonTagFontColorSelected;

            m_lobby_type.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;
            m_status.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;

            // Recomputed here as well, since the selected font can give the category text a
            // different preferred width.
            var catWidth = m_category.rectTransform.rect.width;
            m_category.fontSize = DORNEMEX.Utility.StringUtil.CalculateDesiredFontSize(MachStyleSupplier.multiplayerLobbyButtonFontSize, m_category.preferredWidth, catWidth);

            m_current_track.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;
            m_length_wear.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;
            m_player_count.fontSize = MachStyleSupplier.multiplayerLobbyButtonFontSize;

            m_highlight_box.SetActive(true);
            m_is_selected = true;
        }

        /// <summary>
        /// Reads m_data, so SetData must have run before the list deselects this row.
        /// </summary>
        void set_state_to_deselected()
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
        #endregion

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            // Blanket toggle by the enabled flag. A disabled entry hides all content, while an
            // enabled one has most of these set again in the branch below.
            m_advanced_tag.SetActive(m_data.IsEnabled());
            m_custom_tag.SetActive(m_data.IsEnabled());
            m_locked_tag.SetActive(m_data.IsEnabled());
            m_league_logo.gameObject.SetActive(m_data.IsEnabled());
            m_lobby_type.gameObject.SetActive(m_data.IsEnabled());
            m_chat_image.gameObject.SetActive(m_data.IsEnabled());
            m_status.gameObject.SetActive(m_data.IsEnabled());
            m_category.gameObject.SetActive(m_data.IsEnabled());
            m_current_track.gameObject.SetActive(m_data.IsEnabled());
            m_length_wear.gameObject.SetActive(m_data.IsEnabled());
            m_player_count.gameObject.SetActive(m_data.IsEnabled());
            m_ai_image.SetActive(m_data.IsEnabled());
            m_host.gameObject.SetActive(m_data.IsEnabled());
            m_flag_image.SetActive(m_data.IsEnabled());
            m_stage_image.SetActive(m_data.IsEnabled());

            if ( m_data.IsEnabled() )
            {
                // The advanced tag shows when GetBool4 is true. The custom tag needs both GetBool4
                // and GetBool5, so it never shows without the advanced tag.
                m_advanced_tag.SetActive(m_data.GetBool4());
                
                m_custom_tag.SetActive(m_data.GetBool4() && m_data.GetBool5());
                m_locked_tag.SetActive(m_data.GetBool8());
                m_league_logo.sprite = m_data.GetImage();
                m_lobby_type.text = m_data.GetTitle();
                m_chat_image.gameObject.SetActive(m_data.GetBool2());
                m_status.text = m_data.GetSubHeading();
                m_category.text = m_data.GetLabel();
                m_current_track.text = m_data.GetLabel2();
                // GetInt2 is shown one higher with an "x" suffix; for example, label text L with
                // GetInt2 of 1 gives "L (2x)".
                m_length_wear.text = m_data.GetLabel3() + " (" + (m_data.GetInt2() + 1).ToString() + "x)";
                // Formats as current over maximum; for example, GetInt3 of 7 and GetInt4 of 16
                // give "7 / 16".
                m_player_count.text = m_data.GetInt3().ToString() + " / " + m_data.GetInt4().ToString();
                m_ai_image.SetActive(m_data.GetBool3());

                // Must be stored before SetText and the style calls below, which both read it.
                m_host_is_verified = m_data.GetBool();
                m_host.SetText(m_data.GetLabel4(), m_host_is_verified, true);

                m_flag_image.SetActive(m_data.GetBool6());
                m_stage_image.SetActive(m_data.GetBool7());

                // Restyles after all texts are in place, so the category fit uses the new text.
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
            
            // Visibility comes from a separate flag and is applied last, independent of the
            // enabled state.
            this.gameObject.SetActive(m_data.IsVisible());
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
            set_state_to_deselected();
        }

        /// <summary>
        /// These delegate to the stored data and need SetData to have been called first.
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
    }
}
