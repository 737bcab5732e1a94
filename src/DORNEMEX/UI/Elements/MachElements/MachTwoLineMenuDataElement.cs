/*
 * A basic menu entry with a second text line, kept in label slot 2.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachTwoLineMenuDataElement : MachBasicMenuDataElement
  {
    string m_label2;

    public MachTwoLineMenuDataElement(string label, string label2) : base(label)
    {
      m_label2 = label2;
    }

    public MachTwoLineMenuDataElement(string label, string label2, 
                                    bool is_enabled, bool is_selectable, bool is_visible) 
                                    : base(label, is_enabled, is_selectable, is_visible)
    {
      m_label2 = label2;
    }

    /// <summary>
    /// The base label and the second line joined by a dot; for example, "Audio" and "On" give
    /// "Audio.On".
    /// </summary>
    public override string GetId()
    {
      return string.Format("{0}.{1}", m_label, m_label2);
    }

    public override string GetLabel2()
    {
      return m_label2;
    } 
  }
}
