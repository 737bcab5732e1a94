/*
 * Shows a decal preview image for one vertical-list entry, filling the Image from the bound data's
 * sprite and substituting the no_decal sprite whenever that sprite is null. SetData binds the
 * data, sets visibility and draws the preview straight away. Update then re-reads the sprite every
 * frame, so changes in the data show up without another SetData. The overrides for stepping,
 * arrows and enabling do nothing, and selection only toggles the optional button prompt.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    public class MachVerticalList_DecalChooser : AMachVListSwitchable
    {
        [SerializeField]
        private Image decal_snapshot;

        [SerializeField]
        private GameObject A_ButtonPrompt;

        [SerializeField]
        private Sprite no_decal;

        protected bool m_is_selected = false;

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
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        public override void SetEnabled(bool enable)
        {
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            decal_snapshot.sprite = m_data.GetImage();
            if (decal_snapshot.sprite == null)
            {
                decal_snapshot.sprite = no_decal;
            }
        }

        public override void OnSelected()
        {
            // The prompt is optional, so a missing reference leaves selection with no visible
            // effect.
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(true);
            }
        }

        public override void OnDeselected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(false);
            }
        }

        void Update()
        {
            if (m_data != null)
            {
                decal_snapshot.sprite = m_data.GetImage();
                if (decal_snapshot.sprite == null)
                {
                    decal_snapshot.sprite = no_decal;
                }
            }
            else
            {
                // With no data bound, the preview is cleared to no sprite at all rather than to
                // no_decal.
                decal_snapshot.sprite = null;
            }
        }
    }
}
