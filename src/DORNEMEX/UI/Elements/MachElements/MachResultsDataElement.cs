/*
 * Holds one results row: a driver name, up to four text columns, a number logo and a player flag.
 * Constructors pick one of two init overloads. The five-argument init clears labels 2 and 3, while
 * the seven-argument init fills them. The text columns map to slots in this way: requirements or
 * position go to the sub-heading, points or championship points go to label 1, and playoff points
 * and wins go to labels 2 and 3.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachResultsDataElement : AMachListDataElement
  {
    string m_title;
    string m_sub_heading;
    string m_label;
    string m_label2;
    string m_label3;
    Sprite m_image;
    bool m_bool;

    /// <summary>
    /// Requirements row: the requirements text is the sub-heading and label 1 is null.
    /// </summary>
    public MachResultsDataElement(string driver, string requirements, Sprite number_logo, bool is_player)
    {
      init(driver, requirements, null, number_logo, is_player);
    }

    public MachResultsDataElement(string driver, string requirements, Sprite number_logo, bool is_player,
      bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      init(driver, requirements, null, number_logo, is_player);
    }

    public MachResultsDataElement(string driver, string position, string points, Sprite number_logo, bool is_player, 
    bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      init(driver, position, points, number_logo, is_player);
    }

    public MachResultsDataElement(string driver, string position, string points, Sprite number_logo, bool is_player)
    {
      init(driver, position, points, number_logo, is_player);
    }

    /// <summary>
    /// Full standings row: championship points go to label 1, playoff points to label 2 and wins to
    /// label 3.
    /// </summary>
    public MachResultsDataElement(string driver, string position, string championship_points, string playoff_points, string wins, Sprite number_logo, bool is_player)
    {
      init(driver, position, championship_points, playoff_points, wins, number_logo, is_player);
    }

    public MachResultsDataElement(string driver, string position, string championship_points, string playoff_points, string wins,
      Sprite number_logo, bool is_player, bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      init(driver, position, championship_points, playoff_points, wins, number_logo, is_player);
    }

    /// <summary>
    /// Sets labels 2 and 3 to null so that rows with fewer columns leave those slots empty.
    /// </summary>
    void init(string title, string sub_heading, string label, Sprite image, bool bool_value)
    {
      m_title = title;
      m_sub_heading = sub_heading;
      m_label = label;
      m_label2 = null;
      m_label3 = null;
      m_image = image;
      m_bool = bool_value;
    }

    void init(string title, string sub_heading, string label, string label2, string label3, Sprite image, bool bool_value)
    {
      m_title = title;
      m_sub_heading = sub_heading;
      m_label = label;
      m_label2 = label2;
      m_label3 = label3;
      m_image = image;
      m_bool = bool_value;
    }




    /// <summary>
    /// Joins title, sub-heading, label 1 and label 2 with dots; label 3 is not part of the id. Null
    /// parts print as empty, so "Ann", "1st", "40" and null give "Ann.1st.40.".
    /// </summary>
    public override string GetId()
    {
      return string.Format("{0}.{1}.{2}.{3}", m_title, m_sub_heading, m_label, m_label2);
    }

    public override string GetTitle()
    {
      return m_title;
    }

    public override string GetSubHeading()
    {
      return m_sub_heading;
    }

    public override string GetLabel()
    {
      return m_label;
    }

    public override string GetLabel2()
    {
      return m_label2;
    }

    public override string GetLabel3()
    {
      return m_label3;
    }

    public override Sprite GetImage()
    {
      return m_image;
    }

    /// <summary>
    /// The is_player value given to the constructor.
    /// </summary>
    public override bool GetBool()
    {
      return m_bool;
    }
  }
}
