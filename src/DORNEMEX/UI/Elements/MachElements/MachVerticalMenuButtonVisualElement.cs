/*
 * Displays one vertical menu button whose label, glow and animator reflect the bound data. Callers
 * go through the IMachListable interface. SetData stores the data and picks the regular, selected
 * or disabled look, and OnSelected and OnDeselected switch between looks. The query methods pass
 * straight through to the data, so SetData must run before any of them. Update copies the data's
 * label every frame.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MachVerticalMenuButtonVisualElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField]
        private Text m_label_text;

        [SerializeField]
        private GameObject m_glow;

        private IMachMenuButtonDisplayable m_data;
        private bool m_is_selected = false;

        [SerializeField]
        private Animator m_button_animator;

        /// <summary>
        /// Animator state names are hashed once so Play can take ints; the animator needs states
        /// named Idle and Pulse.
        /// </summary>
        private int normal_anim = Animator.StringToHash("Idle"), highlight_anim = Animator.StringToHash("Pulse");

        private void set_state_to_regular()
        {
            m_glow.SetActive(false);
            m_label_text.font = MachStyleSupplier.verticalMenuFont;
            m_label_text.color = MachStyleSupplier.verticalMenuTextColor;
            m_label_text.transform.localScale = MachStyleSupplier.verticalMenuTextScale;
            m_button_animator.Play(normal_anim);
            m_is_selected = false;
        }

        private void set_state_to_selected()
        {
            m_glow.SetActive(true);
            m_label_text.font = MachStyleSupplier.verticalMenuSelectedFont;
            m_label_text.color = MachStyleSupplier.verticalMenuSelectedTextColor;
            m_label_text.transform.localScale = MachStyleSupplier.verticalMenuSelectedTextScale;
            m_button_animator.Play(highlight_anim);
            m_is_selected = true;
        }

        /// <summary>
        /// Unlike regular, this leaves m_is_selected as it was, so a selected button whose data
        /// becomes enabled again comes back selected on the next SetData.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_glow.SetActive(false);
            m_label_text.font = MachStyleSupplier.verticalMenuDisabledFont;
            m_label_text.color = MachStyleSupplier.verticalMenuDisabledTextColor;
            m_label_text.transform.localScale = MachStyleSupplier.verticalMenuDisabledTextScale;
            m_button_animator.Play(normal_anim);
        }

#region monobehaviour funcitons
        private void OnAwake()
        {
            set_state_to_regular();
        }

        private void Update()
        {

            if (m_data != null)
            {
                m_label_text.text = m_data.GetLabel();
            }
            else
            {
                // Null data shows a blank label instead of keeping the last text.
                m_label_text.text = string.Empty;
            }
        }


#endregion


#region IMachListable functions

        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            // Selection is remembered in m_is_selected and not in the data, so refreshing the data
            // does not lose the highlight.
            if (m_data.IsEnabled())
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
            // Visibility is set after styling, so a hidden button still has its look updated.
            gameObject.SetActive(m_data.IsVisible());
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
        }

        /// <summary>
        /// Disabled data overrides deselection with the disabled look. If the button was selected,
        /// m_is_selected stays true in that case, because set_state_to_disabled does not clear it.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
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
#endregion
    }
}
