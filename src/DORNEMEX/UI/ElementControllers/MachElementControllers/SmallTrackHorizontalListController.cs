/*
 * Horizontal list of small track images. Its enable toggle only stores the flag and shows or hides
 * whichever arrows exist.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class SmallTrackHorizontalListController : MachHorizontalListController<MachBasicImageListDataElement, SmallTrackListDisplayElement>
    {
        /// <summary>
        /// Does not call `base.set_enabled`, so the base class's enable handling is skipped for
        /// this list.
        /// </summary>
        protected override void set_enabled(bool enabled)
        {
            m_is_enabled = enabled;
            if (m_decrement_arrow_anim != null)
            {
                m_decrement_arrow_anim.gameObject.SetActive(enabled);
            }
            if (m_increment_arrow_anim != null)
            {
                m_increment_arrow_anim.gameObject.SetActive(enabled);
            }
        }
    }
}
