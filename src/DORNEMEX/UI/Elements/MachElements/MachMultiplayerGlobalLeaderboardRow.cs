/*
 * Renders one row of a leaderboard list: ordinal position, user name with a verified flag, lap
 * time and a highlight box. The list hands each recycled row its data through SetData, which fills
 * the texts when the data is enabled and then picks the selected or regular style from
 * m_is_selected. OnSelected and OnDeselected set and clear that flag and restyle the row. The
 * disabled style is the same as the regular one, and visibility is applied by switching the whole
 * GameObject on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachMultiplayerGlobalLeaderboardRow : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField] private Text m_position = null;
        [SerializeField] private DORNEMEXVerifiedAccountText m_user_name = null;
        [SerializeField] private Text m_lap_time = null;
        [SerializeField] private GameObject m_highlight_box = null;

        /// <summary>
        /// Copied from the data's bool in SetData and passed back to SetFont on every restyle, so
        /// the verified look survives font changes.
        /// </summary>
        private bool m_user_is_verified = false;
        /// <summary>
        /// Set only by selecting and cleared only by deselecting, not by the regular style, so a
        /// recycled row that gets new data in SetData keeps its selected look.
        /// </summary>
        private bool m_is_selected = false;

        /// <summary>
        /// Restores normal fonts and colors and hides the highlight box; it leaves m_is_selected as
        /// it is.
        /// </summary>
        private void set_state_to_regular()
        {
            m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontNormal;
            m_user_name.SetFont(MachStyleSupplier.multiplayerEntryListDriverFontNormal, m_user_is_verified, true);

            m_position.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;
            m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverTextColorNormal;

            m_highlight_box.SetActive(false);
        }

        /// <summary>
        /// Disabled rows share the regular look.
        /// </summary>
        private void set_state_to_disabled()
        {
            set_state_to_regular();
        }

        private void set_state_to_selected()
        {
            m_position.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_lap_time.font = MachStyleSupplier.multiplayerEntryListDriverFontSelected;
            m_user_name.SetFont(MachStyleSupplier.multiplayerEntryListDriverFontSelected, m_user_is_verified, true);

            m_position.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_lap_time.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;
            m_user_name.color = MachStyleSupplier.multiplayerEntryListDriverColorSelected;

            m_highlight_box.SetActive(true);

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

        /// <summary>
        /// Turns a zero-based index into a rank before formatting: 0 is passed as 1 and 4 as 5. Any
        /// negative index gives empty text.
        /// </summary>
        private string entry_list_ordinal(int num)
        {
            if (num < 0)
                return string.Empty;

            return DORNEMEX.Utility.StringUtil.MakeOrdinalString(num + 1);
        }

        IMachMenuButtonDisplayable m_data = null;

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            // A disabled row hides all three texts but keeps whatever text they held before.
            m_position.gameObject.SetActive(m_data.IsEnabled());
            m_lap_time.gameObject.SetActive(m_data.IsEnabled());
            m_user_name.gameObject.SetActive(m_data.IsEnabled());

            if (m_data.IsEnabled())
            {
                m_position.text = entry_list_ordinal(m_data.GetInt());

                // Read before SetText and before the styling calls, since both use the verified
                // flag.
                m_user_is_verified = m_data.GetBool();
                m_user_name.SetText(m_data.GetTitle(), m_user_is_verified, true);

                m_lap_time.text = m_data.GetSubHeading();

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

            // Visibility is applied last, after the content and style are set.
            this.gameObject.SetActive(m_data.IsVisible());
        }

        public void OnSelected()
        {
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // Do nothing, this is a nonfunctional respresentation of a list item
        }

        public void OnDeselected()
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
    }
} // namespace DORNEMEX.UI.Elements.MachElements
