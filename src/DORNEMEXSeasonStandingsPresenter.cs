using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Overlay;
using DORNEMEX;
using DORNEMEX.GameState;


/// <summary>
/// Presents the season standings list and slides a temporary player row from the top of the list
/// down to the player's index, recounting positions as it moves.
/// </summary>
public class DORNEMEXSeasonStandingsPresenter : MonoBehaviour, ISeasonStandingsVisualElement
{
    #region Constants
    /// <summary>
    /// Starting anchored position of the temporary player row; an x of 1920 places it off to the
    /// side before the helper slides it on screen.
    /// </summary>
    private Vector2 m_player_row_start_position = new Vector2(1920, -25);

    private const int DEFAULT_ROWS_ABOVE = 4;
    private const int DEFAULT_ROWS_BELOW = 5;
    /// <summary>
    /// Must equal DEFAULT_ROWS_ABOVE + DEFAULT_ROWS_BELOW + 1 (4 + 5 + 1 = 10), the selected row
    /// plus the rows shown above and below it.
    /// </summary>
    private const int TOTAL_ROWS_DISPLAYED = 10;
    private const float DATA_ROW_HEIGHT = 50.0f;
    private const float BOTTOM_PADDING = 25.0f;

    // the max time of animation per region in which the player slides
    [SerializeField]
    private float m_max_pos_slide_intro_time;
    [SerializeField]
    private float m_max_pos_slide_mid_time;
    [SerializeField]
    private float m_max_pos_slide_exit_time;
    // y pos offset to start player row animation (must be negative)
    private const float PLAYER_STARTING_Y = -25.0f;
    // controls whether non-selected rows are playing a "chase" animation during player notate
    private const bool IS_CHASE = false;
    #endregion

    #region Standings State
    private int m_player_pos = -1;
    private GameObject m_player_standings_row;
    private DriverStandingsRow m_player_dsr;
    private float m_d_total;
    private float m_d;
    private float m_pos_slide_time;
    private float m_pos_slide_total_time;
    private float m_pos_slide_start_time;
    private int m_last_update_position;
    #endregion

    #region Standings Objects & Data
    private Stack<IEnumerator> m_coroutines;
    private SeasonStandingsHelper.DriverStandingsInfo[] m_standings;
    private SeasonStandingsHelper.DriverStandingsInfo m_player_recent_season_standing;

    private bool m_is_player_sorted_into_standings;
    #endregion

    #region Mechanisms
    // By default the player object will slide into the selected season standings row
    private QuicklyFinishAnimation m_quick_finish = new QuicklyFinishAnimation();
    [SerializeField]
    private GameObject m_view_object;
    private DORNEMEXSeasonStandingsView m_view;
    private DORNEMEXStandingsHelper m_standings_helper;
    private List<DriverStandingsRow> m_season_standings_rows; 
    #endregion


    #region Unity Interface
    private void OnEnable()
    {
        // Starts with quick-finish off, so delays and per-step sounds play unless a skip is
        // requested.
        m_quick_finish.shouldQuicklyFinishAnimation = false;

        // must do this here or in Awake to avoid null ref
        m_view = GetComponent<DORNEMEXSeasonStandingsView>();
        m_standings_helper = GetComponent<DORNEMEXStandingsHelper>();


        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        Overlay.ISeasonStandingState season_standing_state = gm.GetSeasonStandingState();
        m_view.GetSeasonLogo().sprite = season_standing_state.GetSeasonInfo().seasonLogo;

        // On a second enable, rows from the previous showing are destroyed before the list is
        // rebuilt.
        if (m_season_standings_rows != null)
        {
            clear_standings();
        }

        m_season_standings_rows = new List<DriverStandingsRow>();

        // must do this here or in Awake to avoid null ref
        m_coroutines = new Stack<IEnumerator>(); 

        m_standings = SeasonStandingsHelper.MakeSeasonStandings();
        m_player_pos = SeasonStandingsHelper.GetPlayerPos();

        m_is_player_sorted_into_standings = true;

        m_season_standings_rows = m_standings_helper.GetStandingsRows(m_standings, m_view.GetDataRect(), false);
       
        RectTransform list_display_xform = m_view.GetDataRect().GetComponent<RectTransform>();
        // The data rect is resized to hold every driver, for example 40 drivers at 50 units each
        // gives a height of 2000.
        Vector2 new_size = new Vector2(list_display_xform.sizeDelta.x, m_standings.Length * DATA_ROW_HEIGHT);

        list_display_xform.sizeDelta = new_size;
        // Scrolls the list to where it will end once the player's slide finishes.
        Vector2 au = get_standings_data_end_vector(list_display_xform);
        list_display_xform.anchoredPosition = au;        
    }
    #endregion

    #region Overridable Public Interface

    // this is the one used for standings points
    private IEnumerator notify_season_standings_update()
    {
        // clear the standings built in OnEnable
        if (m_season_standings_rows != null)
        {
            clear_standings();
        }

        m_season_standings_rows = m_standings_helper.GetStandingsRows(m_standings, m_view.GetDataRect(), false);

        RectTransform list_display_xform = m_view.GetDataRect().GetComponent<RectTransform>();
        // Same resize as in OnEnable, repeated because the rows were just rebuilt.
        Vector2 au = new Vector2(list_display_xform.sizeDelta.x, m_standings.Length * DATA_ROW_HEIGHT);
        list_display_xform.sizeDelta = au;


        // Scrolls the list so its bottom fills the window, for example a 2000 high list in a 500
        // high window gets y 1500, which is the starting point of the slide.
        Vector2 anch = new Vector2(list_display_xform.anchoredPosition.x, list_display_xform.rect.height - season_standings_window_height());
        list_display_xform.anchoredPosition = anch;

        // make a row to represent the player, but put them on top of the list - they will slide in "week to week" from 0 to their actual position
        SeasonStandingsHelper.DriverStandingsInfo player_standings_info = m_player_recent_season_standing;
        // Position 0 puts the player row at the top of the list, the place the slide starts from.
        player_standings_info.position = 0;

        m_player_standings_row = m_standings_helper.CreateDriverRow(player_standings_info, "PlayerRow", m_view.GetRoot(), false, true);
        m_player_dsr = m_player_standings_row.GetComponent<DriverStandingsRow>();

        // fix the player for next season
        if (player_standings_info.championshipPoints == 0)
        {
            m_player_dsr.m_selected_championship_points.text = "0";
            m_player_dsr.m_championship_points.text = "0";
        }
        if (player_standings_info.playoffPoints == 0)
        {
            m_player_dsr.m_selected_playoff_points.text = "0";
            m_player_dsr.m_playoff_points.text = "0";
        }

        m_player_standings_row.GetComponent<RectTransform>().anchoredPosition = m_player_row_start_position;
        // The row calls back into this class to start the points count-up and, after that, the
        // slide into place.
        m_player_dsr.m_StartCountSeasonStandingsPointsHandler = notify_start_count_points;
        m_player_dsr.m_StartSlideSelectedIntoStandingsHandler = notify_start_slide_selected_into_standings;

        yield return wait_then_slide_player_onto_screen();
  
    }    

    private void clear_standings()
    {
        for (int i = 0; i < m_season_standings_rows.Count; i++)
        {
            Destroy(m_season_standings_rows[i].gameObject);
        }
        m_season_standings_rows = new List<DriverStandingsRow>();


        RectTransform aa = m_view.GetDataRect().transform.parent.gameObject.GetComponent<RectTransform>();
        RectTransform li = m_view.GetDataRect().GetComponent<RectTransform>();
        li.sizeDelta = new Vector2(aa.rect.width, aa.rect.height);
    }

    private IEnumerator wait_then_slide_player_onto_screen()
    {
        // without this, the player's row starts appearing just before the standings start sliding in
        if (!m_quick_finish.shouldQuicklyFinishAnimation)
        {
            yield return new WaitForSeconds(0.01f);
            OverlayHelper.PlaySound(UISound.Present);
        }

        // slide animation lives in the standings helper
        m_standings_helper.SlidePlayerOntoScreen(m_player_standings_row);
    }

    private IEnumerator sort_player_into_standings()
    {
        // The slide coroutine is pushed and run; the second Pop also removes the
        // sort_player_into_standings entry pushed by notify_start_slide_selected_into_standings.
        m_coroutines.Push(slide_player_into_standings());
        yield return StartCoroutine(m_coroutines.Peek());
        m_coroutines.Pop();
        m_coroutines.Pop();

        // update the rows 
        int player_idx = m_player_pos;
        m_player_standings_row.GetComponent<DriverStandingsRow>().UpdateRow(m_standings[player_idx], IS_CHASE);
        // The real row and the temporary row both receive the final data so the swap can't be seen
        // when the temporary row is destroyed.
        m_season_standings_rows[player_idx].UpdateRow(m_standings[player_idx], IS_CHASE);

        // highlight the actual player row
        // notify the driver standings view
        m_season_standings_rows[player_idx].SetSelected(true);

        // wait momentarily before removing the player object
        if (!m_quick_finish.shouldQuicklyFinishAnimation)
        {
            yield return new WaitForSeconds(0.01f);
        }
        Destroy(m_player_standings_row);
        m_player_standings_row = null;

        // Holds the finished standings on screen for one second before reporting that sorting is
        // done.
        yield return new WaitForSeconds(1.0f);
        m_is_player_sorted_into_standings = true;
    }

    private void notify_start_count_points()
    {
        // The helper gets the same stack so its nested coroutines are tracked together with these
        // ones.
        m_coroutines.Push(m_standings_helper.CountUpPlayerPoints(m_player_standings_row, m_standings, m_coroutines, m_player_recent_season_standing, m_quick_finish));
        StartCoroutine(m_coroutines.Peek());
    }

    private void notify_start_slide_selected_into_standings()
    {
        // tell the standings helper to get the player into proper position
        m_coroutines.Push(sort_player_into_standings());
        StartCoroutine(m_coroutines.Peek());
    }

    // slide the selected player row into the standings - account for their actual position
    // note that player_pos is based on the selected row! player_pos is not the new points position
    private IEnumerator slide_player_into_standings()
    {
        // position offset from the initial player row placement on screen 
        int player_idx = m_player_pos;
        int player_standing = m_player_pos + 1;
        
        // The region decides how many animation nodes are needed: the player row only at the
        // bottom, the list as well in the middle, and a land, scroll and exit sequence at the top.
        int season_region = get_season_standings_region(player_idx);


        RectTransform player_row_xform = m_player_standings_row.GetComponent<RectTransform>();
        RectTransform standings_data_xform = m_view.GetDataRect().GetComponent<RectTransform>(); ;


        DORNEMEXStandingsHelper.StandingsAnimationNode[] standings_animations;
        float pos_slide_total_time;

        // player row only
        if (season_region < 0)
        {
            standings_animations = new DORNEMEXStandingsHelper.StandingsAnimationNode[1];

            pos_slide_total_time = m_max_pos_slide_intro_time;
            standings_animations[0].Xform = player_row_xform;
            standings_animations[0].StartVector = standings_animations[0].Xform.anchoredPosition;
            standings_animations[0].EndVector = get_selected_row_end_vector(player_row_xform, player_idx);
        }
            // player row and standings list
        else if (season_region == 0)
        {
            standings_animations = new DORNEMEXStandingsHelper.StandingsAnimationNode[2];

            // we are placing the player ahead of at least 4 rows, but possibly a lot more - typically, we will not see rows above them in the standings display 
            // and so to ensure the animation movement is reletively linear and that the user sees at least some movement of player rows
            float num_annimation_steps = ((m_standings.Length - 4) - 5);              // num rows offscreen and moving + num rows out of view
            // For 40 drivers and standing 10 this is 31 - 6 = 25 rows left, so move_percent is
            // about 0.81 of the mid-section time.
            float step_diff = num_annimation_steps - (player_standing - 4); // num rows remainiing to move

            float move_percent = step_diff / num_annimation_steps;  // percent of total animation to play; since the camera moves similarly to the rows we can control how much of the camera movement the player sees
            pos_slide_total_time = m_max_pos_slide_intro_time + (m_max_pos_slide_mid_time * move_percent); // how much of the camera animation we wish the player to see

            standings_animations[0].Xform = player_row_xform;
            standings_animations[0].StartVector = standings_animations[0].Xform.anchoredPosition;
            standings_animations[0].EndVector = get_selected_row_end_vector(player_row_xform, player_idx);

            standings_animations[1].Xform = standings_data_xform;
            standings_animations[1].StartVector = standings_animations[1].Xform.anchoredPosition;
            standings_animations[1].EndVector = get_standings_data_end_vector(standings_data_xform);

        }
            // do an intro and an exit
        else
        {
            standings_animations = new DORNEMEXStandingsHelper.StandingsAnimationNode[3];

            // The player row first lands in display slot 4, then the list scrolls, then the row
            // finishes at its own index.
            Vector2 landing_vector = get_selected_row_end_vector(player_row_xform, 4);

            // do a complete camera movement to place player "in frame" if player is low in points
            pos_slide_total_time = m_max_pos_slide_intro_time + m_max_pos_slide_mid_time + m_max_pos_slide_exit_time; // how much of the entire camera animation we wish the player to see

            standings_animations[0].Xform = player_row_xform;
            standings_animations[0].StartVector = standings_animations[0].Xform.anchoredPosition;
            standings_animations[0].EndVector = landing_vector;

            standings_animations[1].Xform = standings_data_xform;
            standings_animations[1].StartVector = standings_animations[1].Xform.anchoredPosition;
            standings_animations[1].EndVector = get_standings_data_end_vector(standings_data_xform);

            standings_animations[2].Xform = player_row_xform;
            standings_animations[2].StartVector = landing_vector;
            standings_animations[2].EndVector = get_selected_row_end_vector(player_row_xform, player_idx);

        }

        m_coroutines.Push(m_standings_helper.RunStandingsAnimationSequence(
            standings_animations,
            pos_slide_total_time,
            m_coroutines,
            UpdateStandingsPositions,
            m_quick_finish));

        yield return StartCoroutine(m_coroutines.Peek());
        m_coroutines.Pop();
    }

    /// <summary>
    /// Final anchored y of the list for the player's region; in the top region y stays 0, meaning
    /// the list is scrolled fully to its top.
    /// </summary>
    private Vector2 get_standings_data_end_vector(RectTransform standings_data_xform)
    {
        int player_idx = m_player_pos;
        float end_y = 0;

        int season_region = get_season_standings_region(player_idx);
        
        if (season_region == -1)
        {
            // below 5 (offset by 1) - no adjustment needed
            end_y = standings_data_xform.rect.height - season_standings_window_height();
        }
        else if (season_region == 0)
        {
            // between 5 and (size - 5)
            end_y = (player_idx - DEFAULT_ROWS_ABOVE) * DATA_ROW_HEIGHT;
        }

        // Top - leave as is, no adjustment needed

        return new Vector2(standings_data_xform.anchoredPosition.x, end_y);   
    }

    private Vector2 get_selected_row_end_vector(RectTransform selected_row_xform, int idx)
    {
        int player_standing = idx + 1;

        float end_y = 0;
        int season_region = get_season_standings_region(idx);
        if (season_region == 1)
        {
            // need to move it up by the number of rows - part above the "viewable window", part below the "viewable window" + BOTTOM_PADDING
            end_y = ((DEFAULT_ROWS_ABOVE - idx) + DEFAULT_ROWS_BELOW) * DATA_ROW_HEIGHT + BOTTOM_PADDING;
        }
        else if (season_region == -1)
        {
            // players within 5 of the last place 
            end_y = (m_standings.Length - player_standing) * DATA_ROW_HEIGHT + BOTTOM_PADDING;
        }
        else
        {
            // players above spot 5 -- make this "player standing" always attach to a fixed position and act as though last position is pinned
            end_y = 275.0f;
        }
        return new Vector2(0, end_y);
    }

    /// <summary>
    /// Called every animation frame for each moving transform; it works out which standing the
    /// player row is passing and shifts the list rows to match.
    /// </summary>
    private void UpdateStandingsPositions(RectTransform xform)
    {
        // While the player row is still at or below the bottom padding it has not entered the
        // list, so nothing is updated.
        if (xform.name != "PlayerRow" || (xform.name == "PlayerRow" && xform.anchoredPosition.y > BOTTOM_PADDING))
        {
            int idx = 0;

            if (xform.name == "PlayerRow")
            {
                // For y = 375 this gives 10 - round(350 / 50) = 3.
                int rows_beyond_viewable = TOTAL_ROWS_DISPLAYED - Mathf.RoundToInt((xform.anchoredPosition.y - BOTTOM_PADDING) / DATA_ROW_HEIGHT);

                // correct for the player anchor placement - for players with 4 (or more) rows above, the selected row will remain in the 4th position and is
                // how many are BELOW the viewable window; this offsets the count by the 4 rows
                // this also works for "last player"
                if (xform.anchoredPosition.y > 275.0f)
                {
                    // as opposed to laps - we need to know "how many rows up from 0"
                    idx = rows_beyond_viewable;
                }
                else
                {
                    // How many are above the viewable window - the player can be 5 away from the last spot, which means
                    // they will be 10 positions away from the total array length
                    idx = m_standings.Length - (TOTAL_ROWS_DISPLAYED - rows_beyond_viewable);
                }
                
            }
            else if (xform.name == "StandingsDataRect")
            {
                // "how many total list entries stand BETWEEN 0 and the selected row
                idx = DEFAULT_ROWS_BELOW + Mathf.RoundToInt(xform.anchoredPosition.y / DATA_ROW_HEIGHT);
            }

            // always show the "real" player position on the player row; when not moving it will show their actual position
            m_player_dsr.m_selected_position.text = idx.ToString();
            m_player_dsr.m_position.text = idx.ToString();

            // only swap out the rows as they are NOT index 1!
            int r_idx = idx - 1; // to account for row displayed is +1 position

            // need to exclude the first row, which is 0, which means it has no position value!
            if (idx > 0 && idx < m_standings.Length)
            {
                // The row the player is passing is blanked so the player row appears to take its
                // place.
                m_season_standings_rows[r_idx].UpdateRow(new SeasonStandingsHelper.DriverStandingsInfo(), IS_CHASE);

                for (int i = idx; i < m_season_standings_rows.Count; i++)
                {
                    // i is the actual index of the row, but the standings row displayes + 1
                    m_season_standings_rows[i].UpdateRow(m_standings[i], IS_CHASE);
                }
            }

            // this is a routine we trigger each frame via animations, so this silly little hack prevents the click sound from playing each frame
            if (!m_quick_finish.shouldQuicklyFinishAnimation && idx != m_last_update_position)
            {
                UISoundPlayer.PlayPositionIncrease();
            }
            m_last_update_position = idx;
        }
    }

    private float season_standings_window_height()
    {
        RectTransform scroll_view_height = m_view.GetDataRect().transform.parent.gameObject.GetComponent<RectTransform>();
        return scroll_view_height.rect.height;
    }

    // -1 is the last 5 standings
    // 0 is standings in between
    // 1 is the top 4 standings
    private int get_season_standings_region(int player_idx)
    {
        int season_region = 0;

        // position idx starts AT 0; list displays backwards and includes a "fade out" of number rows
        if (player_idx < DEFAULT_ROWS_ABOVE)
        {
            season_region = 1;
        }
        else if (player_idx >= m_standings.Length - DEFAULT_ROWS_BELOW)
        {
            season_region = -1;
        }       
        return season_region;
    }
    #endregion

    #region ISeasonStandingsVisualElement implementation
    /// <summary>
    /// Has an effect only while the temporary player row exists and the animation is not already in
    /// quick-finish mode.
    /// </summary>
    void ISeasonStandingsVisualElement.PleaseSkipAnimation()
    {
        if (!m_quick_finish.shouldQuicklyFinishAnimation && m_player_standings_row != null)
        {
            m_quick_finish.shouldQuicklyFinishAnimation = true;
            m_standings_helper.SetQuickFinish(m_player_standings_row, true);
        }
    }

    bool ISeasonStandingsVisualElement.IsPlayerSortedIntoStandings()
    {
        return m_is_player_sorted_into_standings;
    }
    #endregion

    /// <summary>
    /// Clears the sorted flag so IsPlayerSortedIntoStandings reports false until the slide
    /// completes.
    /// </summary>
    public void Activate()
    {
        m_is_player_sorted_into_standings = false;
    }
}
