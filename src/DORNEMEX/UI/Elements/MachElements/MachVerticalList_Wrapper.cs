/*
 * Wraps a labelled row of a vertical list around an optional inner switchable control, such as a
 * switch or slider, assigned in the inspector. The wrapper styles its own label and background and
 * forwards data, selection, stepping, arrows and enabling to the inner control when one is set.
 * SetData hands the data to the inner control first and then reapplies the wrapper's state. That
 * state in turn calls the inner control's OnSelected or OnDeselected, so the inner control ends in
 * a state consistent with the row.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;

    using System.Collections;

    public class MachVerticalList_Wrapper : AMachVerticalListBase
    {
        [SerializeField]
        private AMachVListSwitchable m_switch;

        [SerializeField]
        private Text label_text;
        [SerializeField]
        private Image label_bg;

        [SerializeField]
        private GameObject attach_point;

        /// <summary>
        /// Kept across SetData calls, so refreshed data keeps the row highlighted if it was
        /// highlighted.
        /// </summary>
        private bool m_is_selected = false;

        private void set_state_to_selected()
        {
            if (label_text != null)
            {
                label_text.fontSize = MachStyleSupplier.verticalListWrapperSelectedTextSize;
                label_text.color = MachStyleSupplier.verticalListWrapperSelectedTextColor;
            }
            if (label_bg != null)
            {
                label_bg.sprite = MachStyleSupplier.verticalListWrapperSelectedBg;
            }
            if (m_switch != null)
            {
                m_switch.OnSelected();
            }
            m_is_selected = true;
        }

        /// <summary>
        /// Changes only the text; the background, the inner control and m_is_selected are left as
        /// they were, which is why OnDeselected resets to regular first.
        /// </summary>
        private void set_state_to_disabled()
        {
            if (label_text != null)
            {
                label_text.fontSize = MachStyleSupplier.verticalListWrapperDisabledTextSize;
                label_text.color = MachStyleSupplier.verticalListWrapperDisabledTextColor;
            }
        }

        private void set_state_to_regular()
        {
            if (label_text != null)
            {
                label_text.fontSize = MachStyleSupplier.verticalListWrapperUnselectedTextSize;
                label_text.color = MachStyleSupplier.verticalListWrapperUnselectedTextColor;
            }
            if (label_bg != null)
            {
                label_bg.sprite = MachStyleSupplier.verticalListWrapperUnselectedBg;
            }
            if (m_switch != null)
            {
                m_switch.OnDeselected();
            }
            m_is_selected = false;
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());
            if (label_text != null)
            {
                label_text.text = m_data.GetTitle();
            }
            if (m_switch != null)
            {
                // The inner control receives the same data object, so both read one source. For
                // the switch and slider shown here, their own SetData applies the disabled look,
                // and the disabled branch below does not call into the inner control.
                m_switch.SetData(data);
            }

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
        }

        public override void OnSelected()
        {
            set_state_to_selected();
        }

        public override void OnDeselected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                // A disabled row is first reset to regular, so the background goes back to
                // unselected and the inner control is deselected; its text is then overwritten
                // with the disabled style.
                set_state_to_regular();
                set_state_to_disabled();
            }
        }


        public override void OnInteracted()
        {
            if (m_switch != null)
            {
                m_switch.OnInteracted();
            }
        }

        public override IEnumerator Increment(bool is_at_edge)
        {
            if (m_switch != null)
            {
                // Yielding the inner coroutine makes Unity run it to completion before this one
                // resumes; with no inner control the step finishes at once.
                yield return m_switch.Increment(is_at_edge);
            }
            else
            {
                yield break;
            }
        }

        public override IEnumerator Decrement(bool is_at_edge)
        {
            if (m_switch != null)
            {
                yield return m_switch.Decrement(is_at_edge);
            }
            else
            {
                yield break;
            }
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            if (label_text != null)
            {
                label_text.font = MachStyleSupplier.verticalListWrapperFont;
            }
            if (m_switch != null)
            {
                m_switch.InitVisuals(is_at_low_edge, is_at_high_edge, anim_system);
            }
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
            if (m_switch != null)
            {
                m_switch.SetArrowStatus(is_at_low_edge, is_at_high_edge);
            }
        }

        //NOTE: This determines whether this entire switch can be chosen in the first place, NOT whether the slider setting is enabled or disabled
        //Kind of a redundant call for this class, since OnSelected already sets itself to the selected state and OnDeselected sets itself to the regular state.
        //Hence, we're implementing a version of OnSelected/OnDeselected that comes from a MonoBehaviour
        public override void SetEnabled(bool enable)
        {
            if (enable)
            {
                // Enabling highlights the row, which already calls the inner control's OnSelected,
                // and then also passes the flag to the inner control's SetEnabled.
                set_state_to_selected();
                if (m_switch != null)
                {
                    m_switch.SetEnabled(enable);
                }
            }
            else
            {
                set_state_to_regular();
                if (m_switch != null)
                {
                    m_switch.SetEnabled(enable);
                }
            }
        }

		public override void SetTitle(string title)
		{
			// Overwrites the title set by SetData; the next SetData call puts the data's title
			// back.
			label_text.text = title;
		}

        public override GameObject GetAttachPoint()
        {
            // Returns the inspector-assigned object that other content can be attached under.
            return attach_point;
        }
    }
}
