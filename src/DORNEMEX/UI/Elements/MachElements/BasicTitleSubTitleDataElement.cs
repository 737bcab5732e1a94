/*
 * Row data with a title and a body text, returned as title and subheading. Every row is built
 * enabled, selectable and visible, and the title also serves as the id, so two rows with the same
 * title share an id.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicTitleSubTitleDataElement : AMachListDataElement
    {
        private string m_title;
        private string m_body_text;

        public BasicTitleSubTitleDataElement(string title, string body)
        {
            init(title, body);
        }

        private void init(string title, string body_text)
        {
            m_title = title;
            m_body_text = body_text;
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
    }
}
