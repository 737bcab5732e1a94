/*
 * Fills and styles one row of a driver entry list from an IMachMenuButtonDisplayable, whose
 * generic getters carry the row's values: GetInt is the zero-based position, GetInt2 is the value
 * shown in m_rolling_season_total, GetInt3 is the start position, and GetBool, GetBool2 and
 * GetBool3 are the verified, AI and chat flags. The list calls SetData to load a row and
 * OnSelected or OnDeselected to move the highlight. SetData reads m_is_selected, so a row keeps
 * its selected look when its data is replaced. The regular and selected state methods each rewrite
 * fonts, colors and the highlight box on every text field, so a new text field has to be added to
 * both.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MultiplayerEntryListDriverRow : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField] private Text m_position;
        [SerializeField] private Text m_rolling_season_total;

        [SerializeField] private Image m_car_num;
        [SerializeField] private DORNEMEXVerifiedAccountText m_user_name;
        [SerializeField] private GameObject m_ai_icon;
        [SerializeField] private GameObject m_chat_icon;

        /// <summary>
        /// Shown for human drivers and hidden for AI entries, which show m_not_applicable_display
        /// instead.
        /// </summary>
        [SerializeField] private GameObject[] m_lap_and_start_display_items;
        [SerializeField] private GameObject m_not_applicable_display;

        [SerializeField] private Text m_lap_time;
        [SerializeField] private Text m_start_position;

        //this is the highlight box when the driver is selected
        [SerializeField] private GameObject m_highlight_box;

        /// <summary>
        /// Cached from GetBool in SetData so the state methods can pass it to SetFont; it must be
        /// set before those methods run, or the name is restyled with the previous entry's flag.
        /// </summary>
        private bool m_user_is_verified = false;

        /// <summary>
        /// Survives SetData calls and is changed only by the selected and deselected state methods.
        /// </summary>
        private bool m_is_selected = false;
        private IMachMenuButtonDisplayable m_data;
	
        #region States
        /// <summary>
        /// Applies the normal font and color to all five text fields and hides the highlight;
        /// m_is_selected is left unchanged.
        /// </summary>
        void set_state_to_regular()
        {
            m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_rolling_season_total.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_start_position.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_user_name.SetFont(MachStyleSupplier.multiplayerEntryListDriverFontNormal, m_user_is_verified, true); 

            m_position.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_rolling_season_total.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_start_position.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_highlight_box.SetActive(false);
        }

        /// <summary>
        /// Disabled rows currently look the same as regular ones.
        /// </summary>
        void set_state_to_disabled()
        {
            set_state_to_regular();
        }

        void set_state_to_selected()
        {
            m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_rolling_season_total.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_start_position.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_user_name.SetFont(MachStyleSupplier.multiplayerEntryListDriverFontSelected, m_user_is_verified, true); 
            m_position.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_rolling_season_total.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_start_position.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_highlight_box.SetActive(true);
            m_is_selected = true;
        }

        /// <summary>
        /// Reads m_data, so SetData must have run before a deselect arrives.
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

        /// <summary>
        /// Converts a zero-based index to a one-based ordinal, so 0 is passed as 1 and 4 as 5; any
        /// negative value yields an empty string.
        /// </summary>
        private string entry_list_ordinal(int num)
        {
            if (num < 0)
            {
                return string.Empty;
            }
            return StringUtil.MakeOrdinalString(num + 1);
        }

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            
            // Shows or hides every child by the enabled flag first. For enabled rows the branch
            // below then overrides the AI icon, chat icon, car number, lap and start items and
            // not-applicable marker from the entry's own flags.
            m_ai_icon.SetActive(m_data.IsEnabled());
            m_chat_icon.SetActive(m_data.IsEnabled());
            m_position.gameObject.SetActive(m_data.IsEnabled());
            m_rolling_season_total.gameObject.SetActive(m_data.IsEnabled());
            m_car_num.gameObject.SetActive(m_data.IsEnabled());
            m_lap_time.gameObject.SetActive(m_data.IsEnabled());
            m_start_position.gameObject.SetActive(m_data.IsEnabled());

            m_not_applicable_display.SetActive(m_data.IsEnabled());
            foreach (var item in m_lap_and_start_display_items)
            {
                item.SetActive(m_data.IsEnabled());
            }

            m_user_name.gameObject.SetActive(m_data.IsEnabled());

            if ( m_data.IsEnabled() )
            {
                m_position.text = entry_list_ordinal(m_data.GetInt());

                // A negative value is shown as "--"; for example -1 shows "--" and 0 shows "0".
                if (m_data.GetInt2() >= 0) 
                {
                    m_rolling_season_total.text = m_data.GetInt2().ToString();
                    
                }
                else
                {
                    m_rolling_season_total.text = "--";
                }
                
                // A null image hides the car number instead of showing an empty sprite.
                m_car_num.gameObject.SetActive(m_data.GetImage() != null);   
                m_car_num.sprite = m_data.GetImage();
                // Stored before SetText and before the state methods below, which reuse it in
                // SetFont.
                m_user_is_verified = m_data.GetBool();
                m_user_name.SetText(m_data.GetTitle(), m_user_is_verified, true);

                // For an AI entry (GetBool2 true) the icon and not-applicable marker show and the
                // lap and start items hide; for a human driver the reverse happens.
                m_ai_icon.SetActive(m_data.GetBool2());
              
                foreach (var item in m_lap_and_start_display_items)
                {
                    item.SetActive(!(m_data.GetBool2()));
                }

                m_not_applicable_display.SetActive(m_data.GetBool2());

                m_lap_time.text = m_data.GetSubHeading();
                m_start_position.text = entry_list_ordinal(m_data.GetInt3());

                m_chat_icon.SetActive(m_data.GetBool3());

                // Reapplies the current selection styling so fonts and colors match the new data.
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
            
            // Visibility is applied last and does not depend on the enabled flag, so a disabled
            // row can still be visible.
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
        /// These delegate to the stored data, so calling any of them before SetData would
        /// dereference a null m_data.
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
