/*
 * Shows one decal choice in a picker list: a swatch sprite plus an arrow that marks the focused
 * entry. Data with no image falls back to the serialized no_decal sprite. The arrow follows
 * m_is_selected across SetData and the list's select and deselect calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_DecalPicker : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        private IMachMenuButtonDisplayable m_data;
        private bool m_is_selected;

        [SerializeField]
        private GameObject arrow_for_selection;
        [SerializeField]
        private Image decal_swatch;
        /// <summary>
        /// Fallback sprite used whenever the data's GetImage returns null.
        /// </summary>
        [SerializeField]
        private Sprite no_decal;

        /// <summary>
        /// Empty, so a disabled entry keeps whatever arrow state it had.
        /// </summary>
        private void set_state_to_disabled()
        {
        }

        private void set_state_to_selected()
        {
            arrow_for_selection.SetActive(true);
            m_is_selected = true;
        }

        private void set_state_to_deselected()
        {
            arrow_for_selection.SetActive(false);
            m_is_selected = false;
        }
        #region IMachListable<IMachMenuButtonDisplayable> Members

        /// <summary>
        /// The sprite, with its fallback, is set before the enabled check, so disabled entries
        /// still show their decal. data must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            decal_swatch.sprite = m_data.GetImage();
            if (decal_swatch.sprite == null)
            {
                decal_swatch.sprite = no_decal;
            }

            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                    set_state_to_selected();
                else
                    set_state_to_deselected();
            }
            else
                set_state_to_disabled();

            gameObject.SetActive(m_data.IsVisible());
        }
        /// <summary>
        /// Does nothing with the animation system.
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
