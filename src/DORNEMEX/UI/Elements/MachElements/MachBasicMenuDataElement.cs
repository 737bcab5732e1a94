/*
 * Row data built from a single label that serves as both id and label. The flags stay all on
 * unless the four-argument constructor sets them, and m_label is protected so subclasses can reach
 * it.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachBasicMenuDataElement : AMachListDataElement
    {
        protected string m_label;

        public MachBasicMenuDataElement(string label)
        {
            m_label = label;
        }

        public MachBasicMenuDataElement(string label, bool is_enabled, bool is_selectable, bool is_visible)
            : base(is_enabled, is_selectable, is_visible)
        {
            m_label = label;
        }

        public override string GetId()
        {
            return m_label;
        }

        public override string GetLabel()
        {
            return m_label;
        }
    }
}
