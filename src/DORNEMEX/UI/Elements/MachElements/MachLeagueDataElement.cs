/*
 * Stores one league entry: a title, a logo sprite, four tier counts kept as display strings, and a
 * contract flag. Counts can arrive as ints, which are converted with ToString, or as strings,
 * which are stored as given. If counts are omitted, each one becomes "0". Only the two overloads
 * with an is_contract parameter can set the flag; all the other overloads set it to false.
 * Overloads that take enabled, selectable and visible flags pass them to the base constructor.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachLeagueDataElement : AMachListDataElement
  {
    protected string m_label;
    string m_label_green;
    string m_label_silver;
    string m_label_gold;
    string m_label_black;

    /// <summary>
    /// GetId reads this sprite's name, so the logo must not be null.
    /// </summary>
    Sprite m_logo;

    bool m_is_contract;

    public MachLeagueDataElement(string label, Sprite logo)
    {
      m_label = label;
      m_logo = logo;

      m_label_black = "0";
      m_label_gold = "0";
      m_label_green = "0";
      m_label_silver = "0";

      m_is_contract = false;
    }

    public MachLeagueDataElement(string label, Sprite logo, bool is_contract)
    {
      m_label = label;
      m_logo = logo;

      m_is_contract = is_contract;

      m_label_black = "0";
      m_label_gold = "0";
      m_label_green = "0";
      m_label_silver = "0";
    }

    /// <summary>
    /// Int counts become strings here; for example, a green_count of 12 is stored as "12".
    /// </summary>
    public MachLeagueDataElement(string label, Sprite logo, int green_count, int silver_count, int gold_count, int black_count)
    {
      m_label = label;
      m_logo = logo;

      m_label_black = black_count.ToString();
      m_label_gold = gold_count.ToString();
      m_label_green = green_count.ToString();
      m_label_silver = silver_count.ToString();

      m_is_contract = false;
    }

    /// <summary>
    /// String counts are stored unchanged, so they may be null or contain any text.
    /// </summary>
    public MachLeagueDataElement(string label, Sprite logo, string green_count, string silver_count, string gold_count, string black_count)
    {
      m_label = label;
      m_logo = logo;
        
      m_label_black = black_count;
      m_label_gold = gold_count;
      m_label_green = green_count;
      m_label_silver = silver_count;

      m_is_contract = false;
    }

    public MachLeagueDataElement(string label, Sprite logo, bool is_enabled, bool is_selectable, bool is_visible) 
                                 : base(is_enabled, is_selectable, is_visible)
    {
      m_label = label;
      m_logo = logo;

      m_label_black = "0";
      m_label_gold = "0";
      m_label_green = "0";
      m_label_silver = "0";

      m_is_contract = false;
    }

    public MachLeagueDataElement(string label, Sprite logo, bool is_contract, bool is_enabled, bool is_selectable, bool is_visible) 
                                 : base(is_enabled, is_selectable, is_visible)
    {
      m_label = label;
      m_logo = logo;

      m_is_contract = is_contract;

      m_label_black = "0";
      m_label_gold = "0";
      m_label_green = "0";
      m_label_silver = "0";
    }
    public MachLeagueDataElement(string label, Sprite logo, int green_count, int silver_count, int gold_count, int black_count, 
                                 bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      m_label = label;
      m_logo = logo;

      m_label_black = black_count.ToString();
      m_label_gold = gold_count.ToString();
      m_label_green = green_count.ToString();
      m_label_silver = silver_count.ToString();

      m_is_contract = false;
    }

    public MachLeagueDataElement(string label, Sprite logo, string green_count, string silver_count, string gold_count, string black_count, 
                                 bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      m_label = label;
      m_logo = logo;
        
      m_label_black = black_count;
      m_label_gold = gold_count;
      m_label_green = green_count;
      m_label_silver = silver_count;

      m_is_contract = false;
    }




    /// <summary>
    /// The title followed directly by the logo's name; for example, "Pro" and "badge" give
    /// "Probadge". A null logo throws here.
    /// </summary>
    public override string GetId()
    {
      return m_label + m_logo.name;
    }

    /// <summary>
    /// Label slots 1 to 4 hold green, silver, gold and black, the same order as the count
    /// parameters.
    /// </summary>
    public override string GetLabel()
    {
      return m_label_green;
    }

    public override string GetLabel2()
    {
      return m_label_silver;
    }

    public override string GetLabel3()
    {
      return m_label_gold;
    }

    public override string GetLabel4()
    {
      return m_label_black;
    }

    public override string GetTitle()
    {
      return m_label;
    }

    public override Sprite GetImage()
    {
      return m_logo;
    }
    
    /// <summary>
    /// True only when one of the is_contract overloads was given true.
    /// </summary>
    public override bool GetBool()
    {
       return m_is_contract;
    }
  }
}
