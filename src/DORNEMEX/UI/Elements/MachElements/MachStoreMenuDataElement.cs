/*
 * A store menu entry carrying an id, a title, a picture and a purchased flag.
 */
using UnityEngine;

using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachStoreMenuDataElement : AMachListDataElement
  {
    string m_id;
    protected string m_title; 
    protected bool m_purchased;

    Sprite m_store_pic;

    /// <summary>
    /// Title-only entry: the id and the picture stay null and purchased stays false.
    /// </summary>
    public MachStoreMenuDataElement(string title)
    {
      m_title = title;
    }

    public MachStoreMenuDataElement(string id, string title, Sprite store_pic, bool purchased, 
                                      bool is_enabled, bool is_selectable, bool is_visible) 
                                      : base(is_enabled, is_selectable, is_visible)
    {
      m_id = id;  
      m_title = title; 
      m_store_pic = store_pic; 
      m_purchased = purchased;
    }

    public override string GetId()
    {
      return m_id;
    }
    
    public override string GetTitle()
    {
      return m_title;
    }

    /// <summary>
    /// The purchased flag.
    /// </summary>
    public override bool GetBool()
    {
      return m_purchased;
    }

    public override Sprite GetImage()
    {
      return m_store_pic;
    }
  }
}
