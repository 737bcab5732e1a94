/*
 * Fills one row of a multiplayer player list from a UserData record and reports its selection
 * state to the list. SetUserData first resets every field through ClearUserData. It then writes
 * the name, avatar, sort value, car number image, time and license sprite, marks the row
 * selectable and sets the element value to the name. The selection calls only flip a flag. Update
 * compares that flag with the last applied value and toggles the highlight objects only on a
 * change.
 */
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_Multiplayer_UserBar : AButtonElement, IListElement
    {
        [SerializeField]
        DORNEMEXVerifiedAccountText[] m_name;

        [SerializeField]
        Image m_avatar;

        [SerializeField]
        Image m_license_display;

        [SerializeField]
        Text[] m_sort_val;

        [SerializeField]
        Image m_driver_number;

        [SerializeField]
        Text[] m_time_display;

        [SerializeField]
        GameObject highlight_items;

        /// <summary>
        /// Holds the selection state last applied to the highlight objects, so Update can tell when
        /// isSelected has changed.
        /// </summary>
        bool wasSelected = false;
        bool isSelected = false;

        /// <summary>
        /// True only between SetUserData and the next ClearUserData, and returned through
        /// IsSelectable, so a placeholder row reports itself as not selectable.
        /// </summary>
        bool selectable = false;

        public class UserData
        {
            public string name;
            public Sprite avatar;
            public string sort_val;
            public PersonaId personaId;
            public string time;
            public int licenseLevel;
            public bool isVerifiedPlayer;
        }

        /// <summary>
        /// Every Text in m_name gets the same string and verified flag.
        /// </summary>
        void set_name(string s, bool is_verified_player)
        {
            foreach (DORNEMEXVerifiedAccountText name in m_name)
                name.SetText(s, is_verified_player, true);
        }

        /// <summary>
        /// A null sprite leaves the avatar object inactive, as ClearUserData left it, because it is
        /// only activated here when a sprite exists.
        /// </summary>
        void set_avatar(Sprite s)
        {
            if (s != null)
            {
                m_avatar.gameObject.SetActive(true);
                m_avatar.sprite = s;
            }
        }

        void set_sort_val(string s)
        {
            foreach (Text sortval in m_sort_val)
                sortval.text = s;
        }

        /// <summary>
        /// A null id leaves the number image inactive; otherwise its sprite is looked up by persona
        /// id in PersonaAssetWarehouse.
        /// </summary>
        void set_driver_number(PersonaId id)
        {
            if (id != null)
            {
                m_driver_number.gameObject.SetActive(true);
                m_driver_number.sprite = PersonaAssetWarehouse.GetCarNumberImageByPersonaId(id);
            }
        }

        void set_time_display(string s)
        {
            foreach (Text time in m_time_display)
                time.text = s;
        }

        /// <summary>
        /// The sprite comes from GSProxy.license by level; ClearUserData passes level 0.
        /// </summary>
        void set_license_display(int i)
        {
            m_license_display.sprite = DORNEMEX.GameState.GSProxy.license.GetSprite(i);
        }

        public void ShowLicense(bool value)
        {
            m_license_display.enabled = value;
        }

        #region MenuButton methods
        public void SetButtonId(string id)
        {
            SetElementValue(id);
        }
        #endregion MenuButton methods

        #region MenuData methods

        public void SetUserData(UserData d)
        {
            // Clearing first matters because the avatar and driver number setters skip null input
            // and would otherwise keep the previous user's images visible.
            ClearUserData();

            set_name(d.name, d.isVerifiedPlayer);
            set_avatar(d.avatar);
            set_sort_val(d.sort_val);
            set_driver_number(d.personaId);
            set_time_display(d.time);
            set_license_display(d.licenseLevel);

            selectable = true;
            // The element value is the display name string, not the persona id.
            SetElementValue(d.name);
        }

        public void ClearUserData()
        {
            // "- - -" is the placeholder shown in every text field of an empty row.
            set_name("- - -", false);
            m_avatar.gameObject.SetActive(false);
            set_sort_val("- - -");
            m_driver_number.gameObject.SetActive(false);
            set_time_display("- - -");
            set_license_display(0);

            selectable = false;
        }
        #endregion MenuData methods

        #region MUI_ListElement methods
        public void SetSelected()
        {
            isSelected = true;
        }

        public void OnSelect()
        {
            isSelected = true;
        }

        public void SetUnselected()
        {
            isSelected = false;
        }

        public void OnDeselect()
        {
            isSelected = false;
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        bool IListElement.IsSelectable()
        {
            return selectable;
        }

        #endregion

        void set_highlight(bool show_highlight)
        {
            highlight_items.SetActive(show_highlight);
        }

        void Update()
        {
            // Runs the highlight change once per transition rather than every frame.
            if (wasSelected != isSelected)
            {
                set_highlight(isSelected);
                wasSelected = isSelected;
            }
        }
    }
}
