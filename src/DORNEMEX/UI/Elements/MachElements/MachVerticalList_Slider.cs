/*
 * Shows a horizontal slider whose handle position tracks a float value from the bound data.
 * SetData chooses between a highlighted image pair and an unhighlighted pair, based on the data's
 * enabled flag and the stored selection, and then sets visibility. Update moves both handle images
 * every frame from that value. Stepping, arrows and SetEnabled do nothing, so the value is changed
 * elsewhere and the slider only reflects it.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    public class MachVerticalList_Slider : AMachVListSwitchable
    {
        [SerializeField]
        private RectTransform travelPath;

        [SerializeField]
        private Image handleImage;

        [SerializeField]
        private Image barImage;

        [SerializeField]
        private Image handleUnhighlightImage;

        [SerializeField]
        private Image barUnhighlightImage;

        private bool m_is_selected = false;
        protected DORNEMEXAnimationSystem m_anim_sys;

        /// <summary>
        /// The highlighted and unhighlighted images are alternatives: each state shows one
        /// handle/bar pair and hides the other.
        /// </summary>
        private void set_state_to_selected()
        {
            handleImage.gameObject.SetActive(true);
            barImage.gameObject.SetActive(true);
            handleUnhighlightImage.gameObject.SetActive(false);
            barUnhighlightImage.gameObject.SetActive(false);
            m_is_selected = true;
        }

        /// <summary>
        /// Looks the same as the regular state but keeps m_is_selected, so re-enabled data restores
        /// the selected look on the next SetData.
        /// </summary>
        private void set_state_to_disabled()
        {
            handleImage.gameObject.SetActive(false);
            barImage.gameObject.SetActive(false);

            handleUnhighlightImage.gameObject.SetActive(true);
            barUnhighlightImage.gameObject.SetActive(true);
        }

        private void set_state_to_regular()
        {
            handleImage.gameObject.SetActive(false);
            barImage.gameObject.SetActive(false);
            handleUnhighlightImage.gameObject.SetActive(true);
            barUnhighlightImage.gameObject.SetActive(true);
            m_is_selected = false;
        }

        public override IEnumerator Increment(bool is_at_edge)
        {
            yield break;
        }

        public override IEnumerator Decrement(bool is_at_edge)
        {
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            m_anim_sys = anim_system;
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        //NOTE: This determines whether this entire switch can be chosen in the first place, NOT whether the slider setting is enabled or disabled
        public override void SetEnabled(bool enable)
        {
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled()) //This controls whether or not the final switch setting (output setting) is enabled or disabled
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
            // Visibility is applied after the styling, so the image states are set even on an
            // entry that ends up hidden.
            gameObject.SetActive(m_data.IsVisible());
        }

        private void set_slider_pos()
        {
            // The position is the travel path's width scaled by the value, measured from the
            // handle's anchor. With a width of 200 and a value of 0.25 the handle sits at x = 50.
            // Values outside 0 to 1 are not clamped and place the handle beyond the path.
            float new_pos = travelPath.sizeDelta.x * m_data.GetFloatValue();
            // Writes only when x changes. The unhighlighted handle gets the same x so switching
            // states never shows a jump, and each handle keeps its own y.
            if (new_pos != (handleImage.rectTransform.anchoredPosition.x))
            {
                handleImage.rectTransform.anchoredPosition = new Vector2(new_pos, handleImage.rectTransform.anchoredPosition.y);
                handleUnhighlightImage.rectTransform.anchoredPosition = new Vector2(new_pos, handleUnhighlightImage.rectTransform.anchoredPosition.y);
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
                set_state_to_disabled();
            }
        }

        void Update()
        {
            if (m_data != null)
            {
                set_slider_pos();
            }
        }
    }
}
