/*
 * A vertical-list control that steps through a list of id, label and payload choices by a selected
 * index. init stores the list and its count, then selects the entry whose id matches. Increment
 * and Decrement move the index within 0 to count minus 1 and report whether it moved. SaveSnapshot
 * records either the current color or the current index, depending on the selected payload's type,
 * and ChangedFromSnapshot compares against that record. The getters all read the currently
 * selected node.
 */
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.Elements.MachElements
{
  /// <summary>
  /// One choice. Its payload is read as an IMGIColor by GetColor, as a PaintKitSpriteChooserData by
  /// GetImage, or as any type by GetPayload.
  /// </summary>
  public struct MachVListBasicControlNode
  {
    public string id;
    public string label;
    public System.Object payload;

    public MachVListBasicControlNode(string _id, string _label, System.Object _payload)
    {
      id = _id; 
      label = _label;
      payload = _payload;
    }
  }

  public class MachVListSubDataElement : AMachListDataElement, IMachVListControllable
  {
    protected string m_id;
    protected string m_title;
    /// <summary>
    /// Stays 0 when no id matches during init.
    /// </summary>
    int m_selected_idx;
    /// <summary>
    /// The number of choices that can be stepped through. It starts as the list count, but
    /// SetNumberOfChoices can change it.
    /// </summary>
    int m_max_count;
    Color m_snapshot_color;
    int m_snapshot_selected_idx;
    List<MachVListBasicControlNode> m_values;

    public MachVListSubDataElement()
    {

    }

    public MachVListSubDataElement(string id, string title, List<MachVListBasicControlNode> values, string selected_id) 
    {
      init(id, title, values, true, true, true, selected_id);
    }

    public MachVListSubDataElement(string id, string title, List<MachVListBasicControlNode> values, bool is_enabled, bool is_selectable,
                                   bool is_visible, string selected_id)
    {
      init(id, title, values, is_enabled, is_selectable, is_visible, selected_id);
    }



    /// <summary>
    /// Linear search that stops at the first match. If nothing matches, the index keeps its
    /// previous value.
    /// </summary>
    void set_selected_by_id(string id)
    {
      for (int i = 0; i < m_max_count; i++)
      {
        if (m_values[i].id == id)
        {
          m_selected_idx = i;
          break;
        }
      }
    }

    void init(string id, string title, List<MachVListBasicControlNode> values, bool is_enabled, bool is_selectable,
              bool is_visible, string selected_id)
    {
      m_id = id;
      m_title = title;

      m_values = values;

      m_is_enabled = is_enabled;
      m_is_selectable = is_selectable;
      m_is_visible = is_visible;

      // The list must be non-null here; its count becomes the stepping range.
      m_max_count = m_values.Count;

      set_selected_by_id(selected_id);
    }




    /// <summary>
    /// Returns false when the index is already 0.
    /// </summary>
    public virtual bool Decrement()
    {
      bool changed = false;
      if (m_selected_idx > 0)
      {
        m_selected_idx--;

        changed = true;
      }

      return changed;
    }

    /// <summary>
    /// For example, with 3 choices and index 2, the index stays put and false is returned.
    /// </summary>
    public virtual bool Increment()
    {
      bool changed = false;
      if (m_selected_idx < m_max_count - 1)
      {
        m_selected_idx++;
        
        changed = true;
      }

      return changed;
    }

    public virtual void SetTitle(string title)
    {
      m_title = title; 
    }

    public virtual void SetSelectedById(string id)
    {
      set_selected_by_id(id);
    }



    public virtual bool IsAtHighEdge()
    {
      return m_selected_idx == m_max_count - 1;
    }

    public virtual bool IsAtLowEdge()
    {
      return m_selected_idx == 0;
    }



    /// <summary>
    /// Pulls the index down into the new range; for example, index 4 with max_choices 3 becomes 2.
    /// </summary>
    public virtual void SetNumberOfChoices(int max_choices)
    {
      m_max_count = max_choices;

      if (m_selected_idx > m_max_count - 1)
      {
        m_selected_idx = m_max_count - 1;
      }
    }

    public virtual int GetCurrentNumberOfChoices()
    {
      return m_max_count;
    }



    /// <summary>
    /// For a color payload the color value itself is saved; for anything else the index is saved.
    /// ChangedFromSnapshot uses the same test, so the payload kind should not change between the
    /// two calls.
    /// </summary>
    public virtual void SaveSnapshot()
    {
      if (m_values[m_selected_idx].payload != null && m_values[m_selected_idx].payload is IMGIColor)
      {
        m_snapshot_color = GetColor();
      }
      else
      {
        m_snapshot_selected_idx = m_selected_idx; 
      }
    }

    public virtual bool ChangedFromSnapshot()
    {
      if (m_values[m_selected_idx].payload is IMGIColor)
      {
        return m_snapshot_color != GetColor();
      }
      else
      {
        return m_snapshot_selected_idx != m_selected_idx; 
      }
    }




    public override string GetId()
    {
      return m_id;
    }

    public override string GetTitle()
    {
      return m_title;
    }

    public override string GetLabel()
    {
      return m_values[m_selected_idx].label; 
    }

    /// <summary>
    /// Position as a fraction from 0 to 1; for example, index 1 of 3 choices gives 0.5. With one
    /// choice this is 0 divided by 0, which gives NaN.
    /// </summary>
    public override float GetFloatValue()
    {
      return (float)m_selected_idx / (float)(m_max_count - 1); 
    }

    /// <summary>
    /// The selected payload must be an IMGIColor; otherwise the as-cast gives null and the call
    /// throws.
    /// </summary>
    public override Color GetColor()
    {
      return (m_values[m_selected_idx].payload as IMGIColor).GetColor();
    }

    /// <summary>
    /// The selected payload must be a PaintKitSpriteChooserData, for the same reason.
    /// </summary>
    public override Sprite GetImage()
    {
      return (m_values[m_selected_idx].payload as PaintKitSpriteChooserData).GetImage();
    }

    /// <summary>
    /// Ignored: payloads come only from the choice list.
    /// </summary>
    public override void SetPayload<TPayload>(TPayload payload)
    {

    }

    public override TPayload GetPayload<TPayload>()
    {
      TPayload ret_val = (TPayload)m_values[m_selected_idx].payload;
      return ret_val;
    }
  }
}
