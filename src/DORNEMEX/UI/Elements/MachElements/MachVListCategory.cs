/*
 * A non-interactive category header in a vertical list. It reuses the id and title fields of
 * MachVListSubDataElement but never sets a list of choices. Every override that the base would
 * answer by indexing that list returns a fixed result instead.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachVListCategory : MachVListSubDataElement
  {
    /// <summary>
    /// By default the header is enabled and visible but cannot be selected.
    /// </summary>
    public MachVListCategory(string id, string title)
    {
      init(id, title, true, false, true);
    }

    public MachVListCategory(string id, string title, bool is_enabled, bool is_selectable, bool is_visible)
    {
      init(id, title, is_enabled, is_selectable, is_visible);
    }

    void init(string id, string title, bool is_enabled, bool is_selectable, bool is_visible)
    {
      m_id = id; 
      m_title = title;
      m_is_enabled = is_enabled; 
      m_is_selectable = is_selectable;
      m_is_visible = is_visible; 
    }

    /// <summary>
    /// There are no choices, so stepping never changes anything, and both edge checks below always
    /// return true.
    /// </summary>
    public override bool Decrement()
    {
      return false;
    }

    public override bool Increment()
    {
      return false;
    }
    
    public override void SetSelectedById(string id)
    {

    }

    /// <summary>
    /// Ignored: the title can only be set at construction.
    /// </summary>
    public override void SetTitle(string title)
    {
      
    }

    public override bool IsAtHighEdge()
    {
      return true;
    }

    public override bool IsAtLowEdge()
    {
      return true;
    }

    public override void SaveSnapshot()
    {

    }

    /// <summary>
    /// Always false, because no selection exists to change.
    /// </summary>
    public override bool ChangedFromSnapshot()
    {
      return false;
    }

    public override string GetLabel()
    {
      return null; 
    }

    public override void SetPayload<TPayload>(TPayload payload)
    {

    }

    /// <summary>
    /// Reads m_payload from the base class rather than a choice. SetPayload here stores nothing.
    /// </summary>
    public override TPayload GetPayload<TPayload>()
    {
      TPayload ret_val = (TPayload)m_payload;
      return ret_val;
    }
  }
}
