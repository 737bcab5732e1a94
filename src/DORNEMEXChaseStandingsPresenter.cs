/*
 * Shows the chase standings table and animates the player's row from off screen into its place in
 * it. OnEnable builds rows from SeasonStandingsHelper.MakeChaseStandings and places the
 * elimination line and header logo. notify_chase_standings_update rebuilds them and adds a
 * floating player row. That row's callbacks start the points count-up and the slide into the
 * table, each run as a coroutine on m_coroutines, while UpdateStandingsPositions renumbers the
 * rows it passes. At the end the table row takes the player's data and the floating row is
 * destroyed; PleaseSkipAnimation shortens what remains through m_quick_finish.
 */
using DORNEMEX;
using Overlay;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXChaseStandingsPresenter : MonoBehaviour, ISeasonStandingsVisualElement
{
    [SerializeField]
    private GameObject m_view_object;

    private DORNEMEXChaseStandingsView m_view;
    private DORNEMEXStandingsHelper m_standings_helper = null;
    private List<DriverStandingsRow> m_chase_standings_rows;
    private GameObject m_player_standings_row;
    private Stack<IEnumerator> m_coroutines;

    /// <summary>
    /// Every row is DATA_ROW_HEIGHT tall, and row y positions count up from the bottom of the table
    /// in these units; see get_selected_row_end_vector.
    /// </summary>
    private const float DATA_ROW_HEIGHT = 50.0f;
    private const float PLAYER_STARTING_Y = -25.0f;
    private const float DATA_HEADER_ROW_HEIGHT = 50.0f;
    private const float WINDOW_PADDING = 7.0f;
    private const float TITLE_ROW_HEIGHT_AND_PADDING = 82.0f;
    private const float FIXED_SLIDE_TIME = 0.25f;
    /// <summary>
    /// Where the floating player row is placed before SlidePlayerOntoScreen moves it; its y of
    /// PLAYER_STARTING_Y is not above zero, so UpdateStandingsPositions ignores the row until it
    /// rises past that line.
    /// </summary>
    private Vector2 m_player_row_start_position = new Vector2(1920, PLAYER_STARTING_Y);
    private const float VARIED_SLIDE_TIME = 0.75f;
    private QuicklyFinishAnimation m_quick_finish = new QuicklyFinishAnimation();
    /// <summary>
    /// Last position number announced by UpdateStandingsPositions, so the position sound plays once
    /// per new position; -1 before any update.
    /// </summary>
    private int m_last_update_position = -1;
    private const bool IS_CHASE = true;
    private SeasonStandingsHelper.DriverStandingsInfo[] m_standings;
    private SeasonStandingsHelper.DriverStandingsInfo m_player_recent_season_standing;
    /// <summary>
    /// Read through IsPlayerSortedIntoStandings. Activate clears it, and OnEnable or the end of
    /// sort_player_into_standings sets it again, so a plain enable reports the player as sorted.
    /// </summary>
    private bool m_is_player_sorted_into_standings = false;

    private void OnEnable () {
        m_quick_finish.shouldQuicklyFinishAnimation = false;
        m_last_update_position = -1;
        m_view = GetComponent<DORNEMEXChaseStandingsView>();
        m_standings_helper = GetComponent<DORNEMEXStandingsHelper>();

        // clear the standings
        if (m_chase_standings_rows != null) {
            clear_standings();
        }

        m_chase_standings_rows = new List<DriverStandingsRow>();
        m_coroutines = new Stack<IEnumerator>();
        m_standings = SeasonStandingsHelper.MakeChaseStandings();

        // CREATE THE ROWS
        m_chase_standings_rows = m_standings_helper.GetStandingsRows(m_standings, m_view.GetDataRect(), IS_CHASE);

        // CREATE THE ELIMINATION LINE
        int drivers_in_chase = m_standings.Length;
        // With four drivers or fewer the line is hidden; otherwise it is raised DATA_ROW_HEIGHT
        // per eliminated driver from the bottom, e.g. 3 to eliminate puts it at y 150, above the
        // last three rows.
        if (drivers_in_chase <= 4) {
            m_view.GetElminiationLine().SetActive(false);
        }
        else {
            m_view.GetElminiationLine().SetActive(true);

            var pos = m_view.GetElminiationLine().GetComponent<RectTransform>().anchoredPosition;
            m_view.GetElminiationLine().GetComponent<RectTransform>().anchoredPosition = new Vector2(pos.x, DATA_ROW_HEIGHT * SeasonStandingsHelper.GetNumDriversToEliminate());
        }

        //set the header logo
        Overlay.ISeasonStandingState SeasonState = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        m_view.SetHeaderLogo(SeasonState.GetChaseGraphic(SeasonState.GetPreviousEventIdx()));
        m_is_player_sorted_into_standings = true;
    }

    /// <summary>
    /// Rebuilds the rows the same way OnEnable does, then adds a separate player row outside the
    /// layout, blanks its points and places it at the start position before sliding it on screen.
    /// </summary>
    private IEnumerator notify_chase_standings_update (SeasonStandingsHelper.DriverStandingsInfo player_standings_info) {
        m_player_recent_season_standing = player_standings_info;

        // clear the standings built in OnEnable
        if (m_chase_standings_rows != null) {
            clear_standings();
        }

        // CREATE THE ROWS
        m_chase_standings_rows = m_standings_helper.GetStandingsRows(m_standings, m_view.GetDataRect(), IS_CHASE);

        // CREATE THE ELIMINATION LINE
        int drivers_in_chase = m_standings.Length;
        if (drivers_in_chase <= 4) {
            m_view.GetElminiationLine().SetActive(false);
        }
        else {
            m_view.GetElminiationLine().SetActive(true);

            var pos = m_view.GetElminiationLine().GetComponent<RectTransform>().anchoredPosition;
            m_view.GetElminiationLine().GetComponent<RectTransform>().anchoredPosition = new Vector2(pos.x, DATA_ROW_HEIGHT * SeasonStandingsHelper.GetNumDriversToEliminate());
        }

        player_standings_info.position = 0;
        m_player_standings_row = m_standings_helper.CreateDriverRow(player_standings_info, "PlayerRow", m_view.GetRoot(), IS_CHASE, true);
        // Ignoring the layout lets anchoredPosition move the player row freely instead of the
        // layout group placing it under the root.
        m_player_standings_row.GetComponent<LayoutElement>().ignoreLayout = true;
        DriverStandingsRow player_dsr = m_player_standings_row.GetComponent<DriverStandingsRow>();

        // zero player points will not allow for the animation path of points. Will just replace the points and count up
        if (player_standings_info.championshipPoints == 0) {
            player_dsr.m_selected_championship_points.text = "0";
            player_dsr.m_championship_points.text = "0";
        }

        if (player_standings_info.playoffPoints == 0) {
            player_dsr.m_selected_playoff_points.text = "0";
            player_dsr.m_playoff_points.text = "0";
        }

        // need to clear the plus minus points
        player_dsr.m_plus_minus_points.text = string.Empty;
        player_dsr.m_selected_plus_minus_points.text = string.Empty;

        // set the selected row's position
        m_player_standings_row.GetComponent<RectTransform>().anchoredPosition = m_player_row_start_position;

        // set the header logo
        Overlay.ISeasonStandingState SeasonState = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        m_view.SetHeaderLogo(SeasonState.GetChaseGraphic(SeasonState.GetPreviousEventIdx()));

        // The row invokes these callbacks to start the points count-up and the slide into the
        // table; the presenter does not start either itself.
        player_dsr.m_StartCountSeasonStandingsPointsHandler = NotifyStartCountPoints;
        player_dsr.m_StartSlideSelectedIntoStandingsHandler = NotifyStartSlideSelectedIntoStandings;

        yield return wait_then_slide_player_onto_screen();
    }

    /// <summary>
    /// Destroys every row object and replaces the list; Unity destroys them at the end of the
    /// frame, so the old rows stay visible until then.
    /// </summary>
    private void clear_standings() {
        for (int i = 0; i < m_chase_standings_rows.Count; i++) {
            Destroy(m_chase_standings_rows[i].gameObject);
        }

        // clear the standings list
        m_chase_standings_rows = new List<DriverStandingsRow> { };
    }

    private IEnumerator wait_then_slide_player_onto_screen () {
        // The short wait and the present sound are skipped once a skip is requested, but the slide
        // itself still starts.
        if (!m_quick_finish.shouldQuicklyFinishAnimation) {
            yield return new WaitForSeconds(0.01f);
            OverlayHelper.PlaySound(UISound.Present);
        }
        m_standings_helper.SlidePlayerOntoScreen(m_player_standings_row);
    }

    private bool in_elimination_danger (int idx) {
        // Returns whether the given idx is below the eliminated drivers. This indicates whether or not they are in danger
        return idx > SeasonStandingsHelper.GetChaseCutoffIdx();
    }

    private IEnumerator sort_player_into_standings () {
        // The slide runs to completion before the row handoff below; the two pops pair with this
        // slide entry and the sort entry pushed by NotifyStartSlideSelectedIntoStandings.
        m_coroutines.Push(slide_player_into_standings());
        yield return StartCoroutine(m_coroutines.Peek());
        m_coroutines.Pop();
        m_coroutines.Pop();

        int player_idx = SeasonStandingsHelper.GetPlayerPos();
        // update the selected row to remove the animated points and update the non-animated points
        m_player_standings_row.GetComponent<DriverStandingsRow>().UpdateRow(m_standings[player_idx], in_elimination_danger(player_idx));
        // Both the floating row and the table row get the final data, then the table row is
        // selected and the floating row destroyed, so the player's entry stays on screen across
        // the swap.
        m_chase_standings_rows[player_idx].UpdateRow(m_standings[player_idx], in_elimination_danger(player_idx));

        // set the current row to visible.
        m_chase_standings_rows[player_idx].SetSelected(true);

        Destroy(m_player_standings_row);
        m_player_standings_row = null;

        if (!m_quick_finish.shouldQuicklyFinishAnimation) {
            yield return new WaitForSeconds(1);
        }
        m_is_player_sorted_into_standings = true;
    }

    private void NotifyStartCountPoints () {
        // Started without waiting; the helper gets the same stack and skip object as the other
        // coroutines.
        m_coroutines.Push(m_standings_helper.CountUpPlayerPoints(m_player_standings_row, m_standings, m_coroutines, m_player_recent_season_standing, m_quick_finish));
        StartCoroutine(m_coroutines.Peek());
    }

    private void NotifyStartSlideSelectedIntoStandings () {
        m_coroutines.Push(sort_player_into_standings());
        StartCoroutine(m_coroutines.Peek());
    }

    private IEnumerator slide_player_into_standings () {
        //GENERATE THE ANIMATION
        int player_idx = SeasonStandingsHelper.GetPlayerPos();
        RectTransform player_row_xform = m_player_standings_row.GetComponent<RectTransform>();
        // Only the player row is animated; the other rows are refreshed in place through the
        // UpdateStandingsPositions callback as it passes them.
        DORNEMEXStandingsHelper.StandingsAnimationNode[] standings_animations = new DORNEMEXStandingsHelper.StandingsAnimationNode[1];
        standings_animations[0].Xform = player_row_xform;
        standings_animations[0].StartVector = standings_animations[0].Xform.anchoredPosition;
        standings_animations[0].EndVector = get_selected_row_end_vector(player_row_xform, player_idx);

        //PLAY THE ANIMATION
        m_coroutines.Push(m_standings_helper.RunStandingsAnimationSequence(standings_animations, get_slide_into_standings_time(), m_coroutines, UpdateStandingsPositions, m_quick_finish));
        yield return StartCoroutine(m_coroutines.Peek());
        m_coroutines.Pop();
    }

    private float get_slide_into_standings_time () {
        // time it takes player moves further down the standings
        var standings_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        int player_position = SeasonStandingsHelper.GetPlayerPos();
        int current_bracket_total_drivers = standings_state.SeasonGetCurrentBracketTotalDrivers();
        // The slide gets shorter the lower the player lands: index 0 takes 1.0 s, and with 16
        // drivers in the bracket index 8 gives 0.25 + 0.75 - 0.375 = 0.625 s.
        return (FIXED_SLIDE_TIME + VARIED_SLIDE_TIME - (VARIED_SLIDE_TIME * player_position / current_bracket_total_drivers));
    }

    private Vector2 get_selected_row_end_vector (RectTransform selected_row_xform, int idx) {
        // Converts the index to a height above the table's bottom: with 16 chase rows, index 0
        // ends at y 750 and index 15 at y 0.
        int position = idx + 1;
        float xform_mod;
        // get the position in the standings
        xform_mod = (m_standings.Length - position) * DATA_ROW_HEIGHT;

        return new Vector2(0, xform_mod);
    }

    //This is the action that gets called as the selected row moves up the standings
    private void UpdateStandingsPositions (RectTransform xform) {
        // only do this stuff when it first hits the standings rows
        if (xform.anchoredPosition.y > 0) {

            // hide the row under it (you will end up with two drivers with the same points).
            int new_row_pos = 0;
            // Together with the next line this gives new_row_pos = m_standings.Length - round(y /
            // DATA_ROW_HEIGHT); with 16 rows and y 140, round(2.8) = 3 gives position 13, so table
            // row index 12 is blanked and rows 13 to 15 are refreshed.
            int driver_under = m_chase_standings_rows.Count - Mathf.RoundToInt(xform.anchoredPosition.y / DATA_ROW_HEIGHT);
            new_row_pos = m_standings.Length - (m_chase_standings_rows.Count - driver_under);
            m_player_standings_row.GetComponent<DriverStandingsRow>().m_selected_position.text = new_row_pos.ToString();
            m_player_standings_row.GetComponent<DriverStandingsRow>().m_position.text = new_row_pos.ToString();
            int idx = new_row_pos - 1;

            // While y is under half a row, the position equals the table length and nothing is
            // blanked or refreshed.
            if (new_row_pos < m_standings.Length) {
                // hide that zero point driver from the standings
                m_chase_standings_rows[idx].UpdateRow(new SeasonStandingsHelper.DriverStandingsInfo(), in_elimination_danger(idx));

                // make sure we aren't in eliminiation danger zone for each standings row. Update the rows position as well
                for (int row = new_row_pos; row < m_chase_standings_rows.Count; row++) {
                    m_chase_standings_rows[row].UpdateRow(m_standings[row], in_elimination_danger(row));
                }
            }

            if (!m_quick_finish.shouldQuicklyFinishAnimation && new_row_pos != m_last_update_position) {
                OverlayHelper.PlaySound(UISound.PositionIncrease);
            }
            m_last_update_position = new_row_pos;
        }

    }

    void ISeasonStandingsVisualElement.PleaseSkipAnimation () {
        // Only the first request counts, and only while a floating player row exists; it sets the
        // m_quick_finish flag checked by wait_then_slide_player_onto_screen,
        // sort_player_into_standings and UpdateStandingsPositions, and passes the row to the
        // helper.
        if (!m_quick_finish.shouldQuicklyFinishAnimation) {
            // Only quick finish if player is in standings
            if (m_player_standings_row != null) {
                m_quick_finish.shouldQuicklyFinishAnimation = true;
                m_standings_helper.SetQuickFinish(m_player_standings_row, true);
            }
        }
    }

    bool ISeasonStandingsVisualElement.IsPlayerSortedIntoStandings () {
        return m_is_player_sorted_into_standings;
    }

    public void Activate () {
        // Marks the player's sort animation as pending; IsPlayerSortedIntoStandings reports false
        // until sort_player_into_standings finishes or the object is enabled again.
        m_is_player_sorted_into_standings = false;
    }
}
