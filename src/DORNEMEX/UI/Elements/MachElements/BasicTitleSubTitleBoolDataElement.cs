/*
 * Row data holding a title, a body text and a flag that GetBool returns; the title doubles as the
 * id. The two-string constructor builds a button row: body set, flag true and all state flags on.
 * The title-only constructor builds a plain row: empty body, flag false and, unless told
 * otherwise, not selectable. ControllerMappingButton shows its button layout when the flag is true
 * and a category heading when it is false.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class BasicTitleSubTitleBoolDataElement : AMachListDataElement
    {
        private string m_title;
        private string m_body_text;
        private bool m_is_button;

        public BasicTitleSubTitleBoolDataElement(string title, string body)
        {
            init(title, body, true);
        }

        public BasicTitleSubTitleBoolDataElement(string title,
                                                 bool is_enabled = true,
                                                 bool is_selectable = false,
                                                 bool is_visible = true)
            : base(is_enabled, is_selectable, is_visible)
        {
            init(title, string.Empty, false);
        }

        private void init(string title, string body_text, bool is_button)
        {
            m_title = title;
            m_body_text = body_text;
            m_is_button = is_button;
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

        public override bool GetBool()
        {
            return m_is_button;
        }
    }
}
