/*
 * Builds a playoff bracket panel for a season. When the data's id changes, do_update calls
 * setup_bracket, which destroys the previous ladder bars and creates one MUI_ChaseLadderBar per
 * standing under the attach point. While building, it marks elimination rows, hides the last
 * divider, highlights the player and lists the bracket's tracks. If the bracket index runs past
 * the season's bracket list, it shows the champion logo and a single bar, which is filled only
 * once the season is finished. Update calls do_update every frame, but the id check skips
 * rebuilding until the data changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachPlayoffStandingsDisplayElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        [SerializeField] private MUI_ChaseLadderBar m_panel_to_add = null;
        [SerializeField] private Text m_track_names = null;
        [SerializeField] private Image m_bracket_logo = null;
        [SerializeField] private GameObject m_attach_point = null;
        [SerializeField] private Sprite m_cup_champion_logo = null;

        private IMachMenuButtonDisplayable m_data = null;
        /// <summary>
        /// Id of the data that was last built; it starts null, so the first data with a non-null id
        /// triggers a build.
        /// </summary>
        private string m_old_id = null;

        int m_num_in_bracket = 0;
        int m_num_races_before_bracket = 0;
        int m_bracket_index = 0;


        List<MUI_ChaseLadderBar> m_chase_cards = new List<MUI_ChaseLadderBar>();

        /// <summary>
        /// Null season progress or view model arguments fall back to the global game state before
        /// anything is read.
        /// </summary>
        void setup_bracket(int bracket_idx, bool dont_draw_scores, DORNEMEX.GameState.ISeasonProgress season_progress, DORNEMEX.GameState.ISeasonProgressViewModel season_view_model)
        {
            if (season_progress == null)
                season_progress = DORNEMEX.GameState.GSProxy.gameState.GetSeasonProgress();

            if (season_view_model == null)
                season_view_model = DORNEMEX.GameState.GSProxy.gameState.GetSeasonProgressViewModel();

            var season_info = season_progress.GetSeasonInfo();

            // Old bars are destroyed and the list is emptied first, so a rebuild never stacks new
            // bars on old ones.
            foreach (var old_card in m_chase_cards)
            {
                Destroy(old_card.gameObject);
            }
            m_chase_cards.RemoveRange(0, m_chase_cards.Count);

            // load bracket data
            var bracket_data = season_view_model.GetPlayoffBracketStandings(bracket_idx);
            // The argument is relative to the first chase bracket: with a first chase index of 3,
            // bracket_idx 1 gives season bracket 4.
            m_bracket_index = bracket_idx + season_view_model.GetFirstChaseBracketIdx();
            m_num_in_bracket = bracket_data.standings.Count;

            // An index inside the season's bracket list is a playoff round; anything past its end
            // is the champion view.
            if (m_bracket_index < season_info.seasonBracketList.Count)
            {
                m_num_races_before_bracket = 0;
                // Adds up the races of all earlier brackets: brackets of 10, 4 and 3 races with
                // index 2 give 14, the first event index of this bracket. It must run before
                // get_chase_bracket_tracks, which reads it.
                for (int j = 0; j < m_bracket_index; ++j)
                {
                    m_num_races_before_bracket += season_info.seasonBracketList[j].numRaces;
                }

                m_track_names.text = get_chase_bracket_tracks(season_info);

                m_bracket_logo.sprite = season_info.seasonBracketList[m_bracket_index].bracketSprite;

                for (int i = 0; i < m_num_in_bracket; ++i)
                {
                    MUI_ChaseLadderBar new_panel = Instantiate<MUI_ChaseLadderBar>(m_panel_to_add);
                    new_panel.transform.SetParent(m_attach_point.transform, false);
                    new_panel.transform.localScale = new Vector3(1f, 1f, 1f);

                    // Elimination styling applies only to brackets of more than four. With 8
                    // drivers and 4 eliminated, rows 4 to 7 get the red bar and row 3 gets the
                    // divider style.
                    if (m_num_in_bracket > 4)
                    {
                        if (i >= m_num_in_bracket - bracket_data.elimination_count)
                        {
                            new_panel.ShowRedBar(true);
                        }
                        if (i == m_num_in_bracket - bracket_data.elimination_count - 1)
                        {
                            new_panel.SetDividerStyle(true);
                        }
                    }

                    // The last row never shows a divider.
                    if (i == m_num_in_bracket - 1)
                    {
                        // hide the divider.
                        new_panel.HideDivider();
                    }

                    // Positive differences get an explicit "+"; negatives already carry "-" from
                    // ToString: 5 becomes "+5", -3 stays "-3", 0 becomes "0".
                    int the_diff = bracket_data.standings[i].plusMinus;
                    string divison_string = string.Empty;
                    if (the_diff > 0)
                        divison_string = "+";

                    divison_string += the_diff.ToString();

                    string points_string = bracket_data.standings[i].championshipPoints.ToString();

                    // When scores are hidden, both the difference and the points are blanked, but
                    // names and ranks still show.
                    if (dont_draw_scores)
                    {
                        divison_string = string.Empty;
                        points_string = string.Empty;
                    }

                    new_panel.SetDriverData((i + 1).ToString(), bracket_data.standings[i].driverName, divison_string, points_string, bracket_data.standings[i].advancing, bracket_data.standings[i].driverNumberImg);

                    // Only the row whose participant id matches the player's is highlighted; every
                    // other row is set to normal.
                    if (bracket_data.standings[i].participantId == season_progress.GetPlayerParticipantId())
                    {
                        // highlight the player
                        new_panel.ShowPlayerHighlight();
                    }
                    else
                    {
                        new_panel.SetToNormal();
                    }
                    m_chase_cards.Add(new_panel);
                }
            }
            else
            {
                // user won the whole thing
                m_num_in_bracket = 1;

                m_track_names.text = string.Empty;
                m_bracket_logo.sprite = m_cup_champion_logo;

                // Before the season ends, the single bar shows only its rank, with no name or
                // points.
                int num_to_draw = (season_progress.IsSeasonFinished()) ? 1 : 0;

                for (int i = 0; i < m_num_in_bracket; ++i)
                {
                    MUI_ChaseLadderBar new_panel = Instantiate<MUI_ChaseLadderBar>(m_panel_to_add);
                    new_panel.transform.SetParent(m_attach_point.transform, false);
                    new_panel.transform.localScale = new Vector3(1f, 1f, 1f);
                    new_panel.HideDivider();

                    if (i < num_to_draw)
                    {
                        // The champion bar takes the first standing of the loaded bracket data and
                        // shows its points, with no plus-minus text and no advancing mark.
                        DORNEMEX.GameState.SPParticipantStandingsDisplayRow row = bracket_data.standings[0];
                        new_panel.SetDriverData((i + 1).ToString(), row.driverName, string.Empty, row.championshipPoints.ToString(), false, row.driverNumberImg);
                    }
                    else
                    {
                        new_panel.SetDriverData((i + 1).ToString(), string.Empty, string.Empty, string.Empty, false, null);
                    }
                    m_chase_cards.Add(new_panel);
                }
            }
        }

        /// <summary>
        /// Joins the full track names of this bracket's events with " / " between them. With 14
        /// races before the bracket and 3 in it, events 14, 15 and 16 give "A / B / C", and there
        /// is no separator after the last name.
        /// </summary>
        string get_chase_bracket_tracks(ISeasonInfo season_info)
        {
            string races = string.Empty;
            for (int i = m_num_races_before_bracket, count = m_num_races_before_bracket + season_info.seasonBracketList[m_bracket_index].numRaces; i < count; ++i)
            {
                races += season_info.seasonEventList[i].eventInfo.track.fullName;

                if (i >= m_num_races_before_bracket && i < count - 1)
                {
                    races += " / ";
                }
            }

            return races;
        }

        /// <summary>
        /// A rebuild happens only when the id differs from the last one built. Data that reuses the
        /// previous id is not rebuilt even if its other fields changed, and null data changes
        /// nothing.
        /// </summary>
        void do_update()
        {
            if (m_data != null && m_data.GetId() != m_old_id)
            {
                // new data, need refresh
                m_old_id = m_data.GetId();
                setup_bracket(m_data.GetInt(), m_data.GetBool(), m_data.GetSeasonProgress(), m_data.GetSeasonProgressViewModel());
            }
        }

        void Update()
        {
            do_update();
        }

        /// <summary>
        /// This public path stores the data and builds without touching visibility.
        /// </summary>
        public void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            do_update();
        }

        /// <summary>
        /// The list's path sets visibility first; do_update still runs even when the object has
        /// just been hidden.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            this.gameObject.SetActive(m_data.IsVisible());
            do_update();
        }

        /// <summary>
        /// Selection and interaction leave the panel unchanged.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
} // namespace DORNEMEX.UI.Elements.MachElements
