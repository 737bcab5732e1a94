/*
 * A news menu entry that carries an id, a title and a picture for the list to read.
 */
using UnityEngine;

using DORNEMEX.UI.Screens.Common_PaintKit;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachNewsMenuDataElement : AMachListDataElement
  {
    string m_id;
    protected string m_title; 

    Sprite m_news_pic;

    /// <summary>
    /// Title-only entry: the id and the picture stay null, so GetId returns null.
    /// </summary>
    public MachNewsMenuDataElement(string title)
    {
      m_title = title;
    }

    public MachNewsMenuDataElement(string id, string title, Sprite news_pic, 
                                      bool is_enabled, bool is_selectable, bool is_visible) 
                                      : base(is_enabled, is_selectable, is_visible)
    {
      m_id = id;  
      m_title = title; 

      m_news_pic = news_pic; 
    }

    public override string GetId()
    {
      return m_id;
    }
    
    public override string GetTitle()
    {
      return m_title;
    }

    public override Sprite GetImage()
    {
      return m_news_pic;
    }
  }
}
