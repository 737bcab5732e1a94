/*
 * Renders a non-interactive category heading in a vertical list. SetData sets visibility and the
 * title, and InitVisuals applies the unselected wrapper styling from MachStyleSupplier. Selection,
 * interaction, stepping, arrows and enabling are all empty, so the heading never changes
 * appearance after setup.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;

    using System.Collections;

    public class MachVerticalList_PaintKitCategory : AMachVerticalListBase
    {
        [SerializeField]
        private Text label_text;
        [SerializeField]
        private Image label_bg;

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());
            // label_text is optional here, but InitVisuals uses label_bg without a check, so it
            // must be assigned.
            if (label_text != null)
            {
                label_text.text = m_data.GetTitle();
            }
        }

        public override void OnSelected()
        {
        }
        public override void OnDeselected()
        {
        }

        public override void OnInteracted()
        {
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
            if (label_text != null)
            {
                label_text.fontSize = MachStyleSupplier.verticalListWrapperUnselectedTextSize;
                label_text.color = MachStyleSupplier.verticalListWrapperUnselectedTextColor;
            }
            label_bg.sprite = MachStyleSupplier.verticalListWrapperUnselectedBg;
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        public override void SetEnabled(bool enable)
        {
        }

        public override GameObject GetAttachPoint()
        {
            // Returns null, so this heading offers no point for other content to attach to.
            return null;
        }
    }
}
