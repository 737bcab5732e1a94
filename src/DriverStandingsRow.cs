/*
 * Fills one row of a season standings table that holds two copies of its labels: a plain set and a
 * highlighted "selected" set. UpdateRow writes the same driver data into both copies, so changing
 * the selection later only flips which copy is active. Chase mode changes which columns show, with
 * a +/- points column in place of wins, and drives the elimination highlight and advanced tab. The
 * name font size read in Awake is the base for every later rescale. Two optional callbacks let
 * other code react when point counting or the selected row's slide-in starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DriverStandingsRow : MonoBehaviour
{
    public Text m_position;
    public Text m_number;
    public Image m_num_texture;
    public Text m_driver;
    public Text m_wins;
    public Text m_plus_minus_points;
    public Text m_championship_points;
    public Text m_playoff_points;

    /// <summary>
    /// Selected-state copies of the labels above; set_selected keeps exactly one of the two sets
    /// visible at a time.
    /// </summary>
    public GameObject m_selected_rect;
    public Text m_selected_position;
    public Text m_selected_number;
    public Image m_selected_num_texture;
    public Text m_selected_driver;
    public Text m_selected_wins;
    public Text m_selected_plus_minus_points;
    public Text m_selected_championship_points;
    public Text m_selected_playoff_points;

    public GameObject m_elimination_highlight;
    public GameObject m_advanced_tab;

    public delegate void f_StartCountSeasonStandingPointsHandler();
    public delegate void f_StartSlideSelectedIntoStandingsHandler();

    public f_StartCountSeasonStandingPointsHandler m_StartCountSeasonStandingsPointsHandler;
    public f_StartSlideSelectedIntoStandingsHandler m_StartSlideSelectedIntoStandingsHandler;

    /// <summary>
    /// Both flags feed set_selected, so changing either one means running it again, as
    /// SetIsChaseMode does.
    /// </summary>
    private bool m_selected;
    private bool m_is_chase_mode;

    /// <summary>
    /// Name font size as authored, read in Awake before any rescale, so each update sizes from the
    /// original value rather than from the last result.
    /// </summary>
    private int m_initial_name_font_size;

    public void UpdateRow(SeasonStandingsHelper.DriverStandingsInfo driver_standings_info, bool elim_highlight)
    {
        // Zero counts as non-negative, so 0 shows as "+0"; negative values get their minus sign
        // from ToString, e.g. -12 shows "-12".
        string plus_sign = ((driver_standings_info.plusMinusPoints >= 0) ? "+" : string.Empty);

        // A position, win count or points value of 0 is treated as no data and shown as an empty
        // string.
        m_position.text = ((driver_standings_info.position != 0) ? driver_standings_info.position.ToString() : string.Empty);
        // With no number sprite the image is made transparent through its alpha, so no empty image
        // shows.
        if(driver_standings_info.numTexture == null)
        {
            m_num_texture.color = new Color(255, 255, 255, 0);
        }
        else
        {
            m_num_texture.color = new Color(255, 255, 255, 1);
        }
        m_num_texture.sprite = driver_standings_info.numTexture;       
        m_driver.text = driver_standings_info.driver;
        // A null or empty name keeps the base size; otherwise the size is computed to fit the name
        // into the label's width.
        m_driver.fontSize = String.IsNullOrEmpty(driver_standings_info.driver) ? m_initial_name_font_size : PlayerNameScaler.CalcStringFontSize(m_initial_name_font_size, driver_standings_info.driver, m_driver.rectTransform.rect.width);
        m_wins.text = ((driver_standings_info.wins != 0) ? driver_standings_info.wins.ToString() : string.Empty);
        // The +/- column is blank only when the driver is null; an empty-string name still shows
        // the signed value.
        m_plus_minus_points.text = ((driver_standings_info.driver != null) ? (plus_sign + driver_standings_info.plusMinusPoints.ToString()) : string.Empty);
        m_championship_points.text = ((driver_standings_info.championshipPoints == 0) ? string.Empty : driver_standings_info.championshipPoints.ToString());
        m_playoff_points.text = ((driver_standings_info.playoffPoints == 0) ? string.Empty : driver_standings_info.playoffPoints.ToString());

        // The same values go into the selected copy, so toggling selection needs no new data.
        m_selected_position.text = ((driver_standings_info.position != 0) ? driver_standings_info.position.ToString() : string.Empty);
        if(driver_standings_info.numTexture == null)
        {
            m_selected_num_texture.color = new Color(255, 255, 255, 0);
        }
        else
        {
            m_selected_num_texture.color = new Color(255, 255, 255, 1);
        }
        m_selected_num_texture.sprite = driver_standings_info.numTexture;
        m_selected_driver.text = driver_standings_info.driver;
        m_selected_driver.fontSize = String.IsNullOrEmpty(driver_standings_info.driver) ? m_initial_name_font_size : PlayerNameScaler.CalcStringFontSize(m_initial_name_font_size, driver_standings_info.driver, m_driver.rectTransform.rect.width);
        m_selected_wins.text = ((driver_standings_info.wins != 0) ? driver_standings_info.wins.ToString() : string.Empty);
        m_selected_plus_minus_points.text = ((driver_standings_info.driver != null) ? (plus_sign + driver_standings_info.plusMinusPoints.ToString()) : string.Empty);
        m_selected_championship_points.text = ((driver_standings_info.championshipPoints == 0) ? string.Empty : driver_standings_info.championshipPoints.ToString());
        m_selected_playoff_points.text = ((driver_standings_info.playoffPoints == 0) ? string.Empty : driver_standings_info.playoffPoints.ToString());

        // Outside chase mode the elimination highlight and advanced tab are left in whatever state
        // they already had.
        if (m_is_chase_mode == true)
        {
            m_elimination_highlight.SetActive(elim_highlight);

            bool advancing = is_advancing(driver_standings_info.wins);
            m_advanced_tab.SetActive(advancing);
        }        
    }

    /// <summary>
    /// A driver counts as advancing with at least one win: 1 win shows the advanced tab, 0 hides
    /// it.
    /// </summary>
    private bool is_advancing(int wins_in_bracket)
    {
        return (wins_in_bracket > 0);
    }

    public void SetSelected(bool selected)
    {
        set_selected(selected);
    }

    /// <summary>
    /// Shows either the normal labels or the selected rectangle with its labels, never both. In
    /// chase mode wins stays hidden in both sets and +/- follows the selection; otherwise +/- stays
    /// hidden and wins follows the selection.
    /// </summary>
    private void set_selected(bool selected)
    {
        m_selected = selected;

        m_position.gameObject.SetActive(!selected);
        m_num_texture.gameObject.SetActive(!selected);
        m_driver.gameObject.SetActive(!selected);
        m_championship_points.gameObject.SetActive(!selected);
        m_playoff_points.gameObject.SetActive(!selected);
        if (m_is_chase_mode == true)
        {
            m_wins.gameObject.SetActive(false);
            m_plus_minus_points.gameObject.SetActive(!selected);
        }
        else
        {
            m_wins.gameObject.SetActive(!selected);
            m_plus_minus_points.gameObject.SetActive(false);
        }

        m_selected_rect.SetActive(selected);
        m_selected_position.gameObject.SetActive(selected);
        m_selected_num_texture.gameObject.SetActive(selected);
        m_selected_driver.gameObject.SetActive(selected);
        if (m_is_chase_mode == true)
        {
            m_selected_wins.gameObject.SetActive(false);
            m_selected_plus_minus_points.gameObject.SetActive(selected);
        }
        else
        {
            m_selected_wins.gameObject.SetActive(selected);
            m_selected_plus_minus_points.gameObject.SetActive(false);
        }
        m_selected_championship_points.gameObject.SetActive(selected);
        m_selected_playoff_points.gameObject.SetActive(selected);
    }

    public bool GetSelected()
    {
        return m_selected;
    }

    /// <summary>
    /// Re-applies visibility for the current selection so the column swap takes effect at once.
    /// </summary>
    public void SetIsChaseMode(bool is_chase_mode)
    {
        m_is_chase_mode = is_chase_mode;
        set_selected(m_selected);
    }

    /// <summary>
    /// Invokes the assigned callback; with none assigned the call does nothing.
    /// </summary>
    public void NotifyStartCountPoints()
    {
        if (m_StartCountSeasonStandingsPointsHandler != null)
        {
            m_StartCountSeasonStandingsPointsHandler();
        }
    }

    /// <summary>
    /// Same null-checked pattern as NotifyStartCountPoints, for the slide-in callback.
    /// </summary>
    public void NotifyStartSlideIntoStandings()
    {
        if (m_StartSlideSelectedIntoStandingsHandler != null)
        {
            m_StartSlideSelectedIntoStandingsHandler();
        }
    }

    /// <summary>
    /// Must run before the first UpdateRow, which reads m_initial_name_font_size.
    /// </summary>
    private void Awake()
    {
        m_initial_name_font_size = m_driver.fontSize;        
    }
}
