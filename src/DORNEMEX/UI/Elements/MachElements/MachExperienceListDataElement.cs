/*
 * Row data with a title, a body text and a sprite, returned as title, subheading and image. The
 * title also serves as the id, so rows sharing a title share an id. The state flags start on,
 * because the only constructor uses the base default.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachExperienceListDataElement : AMachListDataElement
    {
        private string m_title;
        private string m_body_text;
        private Sprite m_image;

        public MachExperienceListDataElement(string title, string body, Sprite image)
        {
            init(title, body, image);
        }

        private void init(string title, string body_text, Sprite image)
        {
            m_title = title;
            m_body_text = body_text;
            m_image = image;
        }

        public override string GetId()
        {
            return m_title;
        }

        public override string GetTitle()
        {
            return m_title;
        }

        public override string GetSubHeading()
        {
            return m_body_text;
        }

        public override Sprite GetImage()
        {
            return m_image;
        }
    }
}
