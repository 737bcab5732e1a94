/*
 * Shows a season's status: the team logo with optional career stars, the league logo, a hot-seat
 * or season section, place, wins and races text, and a playoff area in one of three modes.
 * set_normal_season_display shows the league logo and hides every playoff element. SetHotSeat and
 * SetSeasonDisplay both call it, so calling either one after SetPlayoff or SetPlayoffCountdown
 * clears the playoff view. SetPlayoff shows the banner and header in place of the league logo,
 * while SetPlayoffCountdown shows the title and countdown text but leaves the league logo
 * unchanged.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class SeasonStatus_Panel : MonoBehaviour
    {
        [SerializeField]
        private Image m_league_image = null;

        [SerializeField]
        private GameObject m_playoff_title = null;

        [SerializeField]
        private Image m_playoff_image = null;

        [SerializeField]
        private GameObject m_playoff_countdown_diplay = null;

        [SerializeField]
        private Text m_playoff_countdown = null;


        [SerializeField]
        private Image m_team_image = null;

        [SerializeField]
        private GameObject m_star_display = null;

        [SerializeField]
        private StarDisplay m_stars = null;

        [SerializeField]
        private GameObject m_hot_seat_display = null;

        [SerializeField]
        private GameObject m_season_display = null;

        [SerializeField]
        private GameObject m_playoff_header = null;


        [SerializeField]
        private Text m_place_text = null;

        [SerializeField]
        private Text m_win_count_text = null;

        [SerializeField]
        private Text m_race_count_status_text = null;

        /// <summary>
        /// Stars are set even when the star display is hidden for non-career teams.
        /// </summary>
        public void SetTeam(bool is_career, Sprite team_logo, int star_count = 0)
        {
            m_star_display.SetActive(is_career);
            m_team_image.sprite = team_logo;
            m_stars.SetStars(star_count);
        }

        public void SetLeague(Sprite league_logo)
        {
            m_league_image.sprite = league_logo;
        }

        public void SetHotSeat(bool is_hotseat)
        {
            m_hot_seat_display.SetActive(is_hotseat);
            m_season_display.SetActive(!is_hotseat);
            set_normal_season_display();
        }

        public void SetSeasonDisplay(int place, int win_count, int current_race, int total_race_count)
        {
            // place is zero-based, so a place of 2 passes 3 to MakeOrdinalString; when
            // current_race is 0, "--" is shown instead.
            m_place_text.text = (current_race == 0) ? "--" : DORNEMEX.Utility.StringUtil.MakeOrdinalString(place + 1) + " Place";

            // Only exactly 1 takes the singular, so 0 shows "0 Wins".
            m_win_count_text.text = win_count + ((win_count == 1) ? " Win" : " Wins");

            // For example, current_race 3 and total 10 gives "3 of 10 Races".
            m_race_count_status_text.text = current_race.ToString() + " of " + total_race_count.ToString() + " Races";

            set_normal_season_display();
        }

        /// <summary>
        /// Must be run as a coroutine, since it yields to UICar.SetCarAppearance.
        /// </summary>
        public IEnumerator SetCar(CarAppearanceId car)
        {
            yield return UICar.SetCarAppearance(car);
        }

        public void SetPlayoff(Sprite playoff_banner)
        {
            m_playoff_title.SetActive(true);
            m_playoff_header.SetActive(true);
            m_playoff_image.sprite = playoff_banner;
            m_playoff_image.gameObject.SetActive(true);
            m_league_image.gameObject.SetActive(false);
            m_playoff_countdown_diplay.SetActive(false);
        }

        /// <summary>
        /// The league image is left as it was; only the playoff banner is hidden.
        /// </summary>
        public void SetPlayoffCountdown(int count)
        {
            m_playoff_title.SetActive(true);
            m_playoff_header.SetActive(false);
            m_playoff_countdown.text = "Races to the Playoffs: " + count;
            m_playoff_countdown_diplay.SetActive(true);
            m_playoff_image.gameObject.SetActive(false);
        }

        private void set_normal_season_display()
        {
            m_league_image.gameObject.SetActive(true);
            m_playoff_title.SetActive(false);
            m_playoff_header.SetActive(false);
            m_playoff_countdown_diplay.SetActive(false);
            m_playoff_image.gameObject.SetActive(false);
        }
    }
}
