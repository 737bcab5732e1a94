/*
 * Holds the texts and progress counts for one incentive row and hands them to the list through the
 * base element's generic getters. Every constructor passes its values to init, which copies them
 * as given. Overloads that take only a race goal leave the three goal texts null, set every count
 * to 0 and set the normal flag to false. The longer overloads that have no is_normal parameter set
 * the flag to true. Only one overload fills the top title; the others leave it null.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MachIncentiveListDataElement : AMachListDataElement
  {
    string m_top_title;
    string m_title;
    string m_race_goal;
    string m_goal_1;
    string m_goal_2;
    string m_goal_3;
    string m_payout;

    int m_race_tasks;
    int m_race_completed;

    int m_goal_1_tasks;
    int m_goal_1_completed;

    int m_goal_2_tasks;
    int m_goal_2_completed;

    int m_goal_3_tasks;
    int m_goal_3_completed;

    bool m_is_normal;

    /// <summary>
    /// Full row with an explicit normal flag; the top title is null because this overload has no
    /// parameter for it.
    /// </summary>
    public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, string goal_1_text, string goal_2_text, string goal_3_text, 
                                        int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed,
                                        int goal_2_tasks, int goal_2_completed, int goal_3_tasks, int goal_3_completed, bool is_normal)
    {
      init(title, null, payout_text, race_goal_text, goal_1_text, goal_2_text, goal_3_text, 
           race_tasks, race_completed, goal_1_tasks, goal_1_completed, goal_2_tasks, 
           goal_2_completed, goal_3_tasks, goal_3_completed, is_normal);
    }

    /// <summary>
    /// Same as the overload above, but also passes the enabled, selectable and visible flags to the
    /// base constructor.
    /// </summary>
    public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, string goal_1_text, string goal_2_text, string goal_3_text,
                                        int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed, 
                                        int goal_2_tasks, int goal_2_completed, int goal_3_tasks, int goal_3_completed, bool is_normal,
                                        bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      init(title, null, payout_text, race_goal_text, goal_1_text, goal_2_text, goal_3_text, 
           race_tasks, race_completed, goal_1_tasks, goal_1_completed, goal_2_tasks, 
           goal_2_completed, goal_3_tasks, goal_3_completed, is_normal);
    }

    /// <summary>
    /// The normal flag is fixed to true here.
    /// </summary>
    public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, string goal_1_text, string goal_2_text, string goal_3_text,
                                        int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed, 
                                        int goal_2_tasks, int goal_2_completed, int goal_3_tasks, int goal_3_completed)
    {
      init(title, null, payout_text, race_goal_text, goal_1_text, goal_2_text, goal_3_text, 
           race_tasks, race_completed, goal_1_tasks, goal_1_completed, goal_2_tasks, 
           goal_2_completed, goal_3_tasks, goal_3_completed, true);
    }

    /// <summary>
    /// Only this overload stores a top title. Note the order: title comes first and top_title
    /// second, so swapping them swaps the heading and the label 5 text.
    /// </summary>
    public MachIncentiveListDataElement(string title, string top_title, string payout_text, string race_goal_text, 
                                        string goal_1_text, string goal_2_text, string goal_3_text,
                                        int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed, 
                                        int goal_2_tasks, int goal_2_completed, int goal_3_tasks, int goal_3_completed)
    {
      init(title, top_title, payout_text, race_goal_text, goal_1_text, goal_2_text, goal_3_text, 
           race_tasks, race_completed, goal_1_tasks, goal_1_completed, goal_2_tasks, 
           goal_2_completed, goal_3_tasks, goal_3_completed, true);
    }

    /// <summary>
    /// Race-goal-only row: the goal texts are null, all eight counts are 0 and the normal flag is
    /// false.
    /// </summary>
    public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text)
    {
      init(title, null, payout_text, race_goal_text, null, null, null, 0, 0, 0, 0, 0, 0, 0, 0, false);
    }

    public MachIncentiveListDataElement(string title, string payout_text, string race_goal_text, 
                                        bool is_enabled, bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      init(title, null, payout_text, race_goal_text, null, null, null, 0, 0, 0, 0, 0, 0, 0, 0, false);
    }

    /// <summary>
    /// Copies every value unchanged. Completed counts are not checked against task counts, so a
    /// count such as 5 of 3 is stored as it is.
    /// </summary>
    void init(string title, string top_title, string payout_text, string race_goal_text, 
              string goal_1_text, string goal_2_text, string goal_3_text,
              int race_tasks, int race_completed, int goal_1_tasks, int goal_1_completed, 
              int goal_2_tasks, int goal_2_completed, int goal_3_tasks, int goal_3_completed, bool is_normal)
    {
      m_title = title;
      m_top_title = top_title;

      m_payout = payout_text;
      m_race_goal = race_goal_text;
      
      m_goal_1 = goal_1_text;
      m_goal_2 = goal_2_text;
      m_goal_3 = goal_3_text; 
  
      m_race_tasks = race_tasks;
      m_race_completed = race_completed;

      m_goal_1_tasks = goal_1_tasks;
      m_goal_1_completed = goal_1_completed;

      m_goal_2_tasks = goal_2_tasks;
      m_goal_2_completed = goal_2_completed;

      m_goal_3_tasks = goal_3_tasks;
      m_goal_3_completed = goal_3_completed;

      m_is_normal = is_normal;
    }




    /// <summary>
    /// Joins title, payout and goal texts with no separator, and a null part adds nothing. For
    /// example, title "Win", payout "$5", goal 1 "Lap" and null goals 2 and 3 give "Win$5Lap".
    /// </summary>
    public override string GetId()
    {
      string id = m_title + m_payout + m_goal_1;
      if (m_goal_2 != null)
      {
        id += m_goal_2;
      }

      if (m_goal_3 != null)
      {
        id += m_goal_3;
      }

      return id;
    }

    public override string GetTitle()
    {
      return m_title;
    }

    public override string GetSubHeading()
    {
      return m_payout;
    }

    /// <summary>
    /// The race goal fills label slot 1, and goals 1 to 3 fill label slots 2 to 4 in that order.
    /// </summary>
    public override string GetLabel()
    {
      return m_race_goal;
    }

    public override string GetLabel2()
    {
      return m_goal_1;
    }

    public override string GetLabel3()
    {
      return m_goal_2; 
    }

    public override string GetLabel4()
    {
      return m_goal_3;
    }

    /// <summary>
    /// Null unless the row was built with the top-title overload.
    /// </summary>
    public override string GetLabel5()
    {
        return m_top_title;
    }
    

    /// <summary>
    /// The int slots come in pairs of task count then completed count: the race in slots 1 and 2,
    /// then goals 1, 2 and 3 in slots 3 to 8.
    /// </summary>
    public override int GetInt()
    {
      return m_race_tasks;
    }

    public override int GetInt2()
    {
      return m_race_completed;
    }

    public override int GetInt3()
    {
      return m_goal_1_tasks;
    }

    public override int GetInt4()
    {
        return m_goal_1_completed;
    }

    public override int GetInt5()
    {
        return m_goal_2_tasks;
    }

    public override int GetInt6()
    {
        return m_goal_2_completed;
    }

    public override int GetInt7()
    {
        return m_goal_3_tasks;
    }

    public override int GetInt8()
    {
        return m_goal_3_completed;
    }

    public override bool GetBool()
    {
        return m_is_normal;
    }
  }
}
