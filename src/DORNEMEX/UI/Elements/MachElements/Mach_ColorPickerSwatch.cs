/*
 * Shows one colour choice in a picker list: a tinted swatch image plus an arrow that marks the
 * focused swatch. The list calls SetData to tint the swatch and restore the arrow from
 * m_is_selected, then OnSelected and OnDeselected to toggle the arrow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class Mach_ColorPickerSwatch : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        private IMachMenuButtonDisplayable m_data;
        private bool m_is_selected;

        [SerializeField]
        private GameObject arrow_for_selection;
        [SerializeField]
        private Image color_swatch;

        /// <summary>
        /// Does nothing, so a disabled swatch keeps its arrow as it was.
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
        /// The colour is applied before the enabled check, so disabled entries still show their
        /// colour. data must not be null.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            color_swatch.color = m_data.GetColor();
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
        /// Empty; the animation system is not kept.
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
