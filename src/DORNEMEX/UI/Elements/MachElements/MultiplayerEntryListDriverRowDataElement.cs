/*
 * One row of a multiplayer entry list, which can be a human driver, an AI driver or an empty slot.
 * Constructors and UpdateData overloads each set a matching combination of fields. Unknown numbers
 * are -1, a missing name, lap time or sprite is null, and is_ai marks AI rows. Human rows are
 * enabled and selectable, AI rows are enabled but not selectable, and empty rows are disabled. The
 * chat flag is changed only by SetChat, and the id only by SetPosition and UpdateData(string).
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
  public class MultiplayerEntryListDriverRowDataElement : AMachListDataElement
  {
    string m_id;
    int m_position;
    int m_season_points;

    Sprite m_car_num;

    string m_user_name;
    bool m_user_is_verified;
    bool m_is_ai;

    string m_lap_time;
    int m_start_position;
    bool m_is_chatting;
    /// <summary>
    /// Only the first constructor and the UpdateData overloads set this. The other constructors
    /// leave it at the field default of 0, not -1.
    /// </summary>
    int m_multiplayer_idx;

    public MultiplayerEntryListDriverRowDataElement(int position, int season_points, Sprite car_num,
                                                    string user_name, bool is_verified, string lap_time, 
                                                    int start_position, int mp_idx, string id)
    {
      m_position = position;
      m_season_points = season_points;

      m_car_num = car_num;
      
      m_user_name = user_name;
      m_user_is_verified = is_verified; 
      m_is_ai = false;

      m_lap_time = lap_time;
      m_start_position = start_position;
      m_is_chatting = false;
      m_multiplayer_idx = mp_idx;
      m_id = id;
    }

    /// <summary>
    /// Like the first overload, but with no multiplayer index; the base constructor gets the state
    /// flags.
    /// </summary>
    public MultiplayerEntryListDriverRowDataElement(int position, int season_points, Sprite car_num,
                                                    string user_name, bool is_verified, string lap_time, 
                                                    int start_position, string id, bool is_enabled, 
                                                    bool is_selectable, bool is_visible) : base(is_enabled, is_selectable, is_visible)
    {
      m_position = position;
      m_season_points = season_points;

      m_car_num = car_num;
      
      m_user_name = user_name;
      m_user_is_verified = is_verified; 
      m_is_ai = false;

      m_lap_time = lap_time;
      m_start_position = start_position;
      m_is_chatting = false;
      m_id = id;
    }

    /// <summary>
    /// AI row: season points and start position are -1, there is no lap time, and the row is
    /// enabled but cannot be selected.
    /// </summary>
    public MultiplayerEntryListDriverRowDataElement(int position, Sprite car_num,
                                                    string user_name, string id)
    {
      m_position = position;
      m_season_points = -1;

      m_car_num = car_num;
      
      m_user_name = user_name;
      m_user_is_verified = false; 
      m_is_ai = true;

      m_lap_time = null;
      m_start_position = -1;
      m_is_chatting = false;
      m_id = id;

      m_is_enabled = true;
      m_is_selectable = false;
      m_is_visible = true;
    }

    /// <summary>
    /// Empty slot with a given id. It is marked as AI here, unlike UpdateData(string), which clears
    /// that flag.
    /// </summary>
    public MultiplayerEntryListDriverRowDataElement(string id, bool is_enabled = false, 
                                                    bool is_selectable = false, bool is_visible = true) : base(is_enabled, is_selectable, is_visible)
    {
      m_position = -1;
      m_season_points = -1;

      m_car_num = null;
      
      m_user_name = null;
      m_user_is_verified = false; 
      m_is_ai = true;

      m_lap_time = null;
      m_start_position = -1;
      m_is_chatting = false;
      m_id = id;
    }

    /// <summary>
    /// Empty slot whose id is always "EmptyEntry".
    /// </summary>
    public MultiplayerEntryListDriverRowDataElement(bool is_enabled = false, 
                                                    bool is_selectable = false, bool is_visible = true) : base(is_enabled, is_selectable, is_visible)
    {
      m_position = -1;
      m_season_points = -1;

      m_car_num = null;
      
      m_user_name = null;
      m_user_is_verified = false; 
      m_is_ai = true;

      m_lap_time = null;
      m_start_position = -1;
      m_is_chatting = false;
      m_id = "EmptyEntry";
    }




    /// <summary>
    /// Changes only the position and the id; all other data stays.
    /// </summary>
    public void SetPosition(int position, string id)
    {
      m_position = position;
      m_id = id;
    }

    /// <summary>
    /// No other method changes this flag, so a chat state survives UpdateData.
    /// </summary>
    public void SetChat(bool is_chatting)
    {
      m_is_chatting = is_chatting;
    }

    /// <summary>
    /// Fills a human row and enables it for selection. The id and the chat flag are left unchanged.
    /// </summary>
    public void UpdateData(int position, int season_points,
                           Sprite car_num, string user_name, bool is_verified, string lap_time, 
                           int start_position, int mp_idx)
    {
      m_position = position;
      m_season_points = season_points;

      m_car_num = car_num;
      
      m_user_name = user_name;
      m_user_is_verified = is_verified; 
      m_is_ai = false;

      m_lap_time = lap_time;
      m_start_position = start_position;
      m_multiplayer_idx = mp_idx;

      m_is_enabled = true;
      m_is_selectable = true;
    }

    /// <summary>
    /// Turns the row into a disabled empty slot with a new id; every number becomes -1 and is_ai
    /// becomes false.
    /// </summary>
    public void UpdateData(string id)
    {
      m_position = -1;
      m_season_points = -1;

      m_car_num = null;
      
      m_user_name = null;
      m_user_is_verified = false; 
      m_is_ai = false;

      m_lap_time = null;
      m_start_position = -1;
      m_multiplayer_idx = -1;

      m_id = id;

      m_is_enabled = false;
      m_is_selectable = false;
    }

    /// <summary>
    /// Fills an AI row: only the position, sprite and name are kept, and the row is enabled but
    /// cannot be selected.
    /// </summary>
    public void UpdateData(int position, Sprite car_num, string user_name)
    {
      m_position = position;
      m_season_points = -1;

      m_car_num = car_num;
      
      m_user_name = user_name;
      m_user_is_verified = false; 
      m_is_ai = true;

      m_lap_time = null;
      m_start_position = -1;
      m_multiplayer_idx = -1;

      m_is_enabled = true;
      m_is_selectable = false;
    }



    public override string GetId()
    {
      return m_id;
    }

    public override Sprite GetImage()
    {
      return m_car_num;
    }

    public override string GetTitle()
    {
      return m_user_name;
    }

    public override string GetSubHeading()
    {
      return m_lap_time;
    }

    /// <summary>
    /// -1 for empty rows.
    /// </summary>
    public override int GetInt()
    {
      return m_position;
    }

    public override int GetInt2()
    {
      return m_season_points;
    }

    public override int GetInt3()
    {
      return m_start_position;
    }

    public override int GetInt4()
    {
      return m_multiplayer_idx;
    }

    /// <summary>
    /// The three bool slots are verified, AI and chatting, in that order.
    /// </summary>
    public override bool GetBool()
    {
      return m_user_is_verified;
    }

    public override bool GetBool2()
    {
      return m_is_ai;
    }

    public override bool GetBool3()
    {
      return m_is_chatting;
    }
  }
}
