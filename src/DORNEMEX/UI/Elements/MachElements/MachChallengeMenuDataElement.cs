/*
 * Row data for a menu entry carrying an id, a label, two sprites and three flags. The flags turn
 * into fixed marker strings: completion fills Label2, narration fills Label3 and sponsorship fills
 * the subheading, and each is empty when its flag is false. SetCompletion can change completion
 * after construction, so later reads of Label2 reflect the new value.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachChallengeMenuDataElement : AMachListDataElement
    {
        private string m_id;
        protected string m_label;
        private Sprite m_track_logo;
        private Sprite m_head_shot;
        private bool m_is_sponsored;
        private bool m_is_completed;
        private bool m_has_narraration;

        /// <summary>
        /// The label-only constructor leaves the id and both sprites null and all three content
        /// flags false, so GetId returns null for such rows.
        /// </summary>
        public MachChallengeMenuDataElement(string label)
        {
            m_label = label;
        }

        /// <summary>
        /// The state flags default to on, so callers pass them only to turn one of them off.
        /// </summary>
        public MachChallengeMenuDataElement(string id, string label, Sprite track_logo, Sprite head_shot,
                                            bool is_sponsored, bool is_completed, bool has_narraration,
                                            bool is_enabled = true, bool is_selectable = true, bool is_visible = true)
                                            : base(is_enabled, is_selectable, is_visible)
        {
            m_id = id;
            m_label = label;
            m_track_logo = track_logo;
            m_head_shot = head_shot;
            m_is_sponsored = is_sponsored;
            m_is_completed = is_completed;
            m_has_narraration = has_narraration;
        }

        public override string GetId()
        {
            return m_id;
        }

        public override string GetLabel()
        {
            return m_label;
        }

        public override string GetLabel2()
        {
            return m_is_completed ? "COMPLETED" : string.Empty;
        }

        public override string GetLabel3()
        {
            return m_has_narraration ? "NARRARATION" : string.Empty;
        }

        public void SetCompletion(bool is_completed)
        {
            m_is_completed = is_completed;
        }

        public override string GetSubHeading()
        {
            return m_is_sponsored ? "TOYOTA_SHOWN" : string.Empty;
        }

        public override Sprite GetImage()
        {
            return m_track_logo;
        }

        public override Sprite GetImage2()
        {
            return m_head_shot;
        }
    }
}
