/*
 * Fills fixed-size blocks of result rows in a results panel and pages through results that don't
 * fit. GetRows finds the row widgets by child name once. The slicing methods cut a page-sized
 * window out of a results array, and each Row then draws one entry with Update or a placeholder
 * with UpdateNull. PageFlipper is a per-frame timer that advances a page index and wraps around;
 * its caller re-slices with GetResultWindowByPage and redraws whenever Update returns true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using Overlay;

namespace DORNEMEX.ResultsDisplay
{
    public class VSResultsPagingHelper
    {
        /// <summary>
        /// Widget references for one on-screen result row. number, advanced, stage_winner and
        /// stage_points are filled by optional lookups in GetRow, which is why every use of them is
        /// null-checked.
        /// </summary>
        public class Row
        {
            public Image number;
            public Text pos;
            public DORNEMEXVerifiedAccountText verified_driver;
            public Text time;
            public Text stage_points;
            public Text advanced; // optional
            public Image selected_bg;
            public Image stage_winner; // optional

            /// <summary>
            /// lapsDown value that Update shows as the caller's DNF text instead of a lap count or
            /// time.
            /// </summary>
            public const int SENTINEL_DNF_LAPS_DOWN = -1000;

            // time & advanced must be displayed in a monospace font so they stop jumping around as time changes
            private void update_appearance(Font default_font, Font time_font, Color bg_color, Color text_color, bool is_verified_acct)
            {
                // Only pos, the driver name, time and advanced are restyled here; the number image
                // and stage_points keep whatever look they already have.
                pos.font = default_font;
                verified_driver.SetFont(default_font, is_verified_acct, true);
                time.font = time_font;
                if (advanced != null)
                    advanced.font = default_font;

                // selected_bg is the Image on the row object itself, so its color alone decides
                // whether the row gets a highlight band.
                selected_bg.color = bg_color;
                pos.color = text_color;
                verified_driver.color = text_color;
                time.color = text_color;
                if (advanced != null)
                    advanced.color = text_color;
            }

            // pay no mind to these magic numbers.  Updating these visuals would be tough and I don't
            // want to do it right now.
            public void SetSelected(bool is_selected, bool mono_for_racetime, bool is_verified_acct)
            {
                var regular = DORNEMEXFontProvider.Instance.regularFont;
                var mononum = DORNEMEXFontProvider.Instance.mononumberFont;
                var black = DORNEMEXFontProvider.Instance.regularBlackColor;
                var white = new Color(1.0f, 1.0f, 1.0f, 1.0f);

                var bold = DORNEMEXFontProvider.Instance.lightFont;
                var monobold = DORNEMEXFontProvider.Instance.mononumberLightFont;
                var light_grey = DORNEMEXFontProvider.Instance.lightGreyColor;
                var white_transparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                // Selected rows get the regular fonts, an opaque white background and black text;
                // other rows get the light fonts, a fully transparent background and light grey
                // text.
                if (is_selected)
                    update_appearance(regular, mononum, white, black, is_verified_acct);
                else
                    update_appearance(bold, monobold, white_transparent, light_grey, is_verified_acct);
            }

            /// <summary>
            /// Draws a placeholder for a slot with no result: dashes for place, name and time,
            /// blank advanced and points, hidden car number and stage flag, and the unselected
            /// look.
            /// </summary>
            public void UpdateNull()
            {
                if (number != null)
                    number.gameObject.SetActive(false);

                pos.text = "--";
                verified_driver.SetText("----------", false, false);
                time.text = "--:--.---";
                if (advanced != null)
                    advanced.text = string.Empty;
                if (stage_winner != null)
                    stage_winner.gameObject.SetActive(false);
                if (stage_points != null)
                    stage_points.text = string.Empty;
                SetSelected(false, true, false);
            }

            /// <summary>
            /// Draws one result. cle supplies the car number sprite, the driver name and the
            /// verified flag, while src supplies the place, the time or laps down, the advanced
            /// text and the stage data.
            /// </summary>
            public void Update(ContestResult src, CarEntry cle, bool is_selected, string dnf_text, string empty_time_string)
            {
                bool is_verified_player_acct = cle.persona.isVerifiedPlayer;

                if (number != null)
                {
                    var appearance = CarAppearanceManager.GetCarAppearance(cle.passport.appearance_id);
                    number.sprite = appearance.car_number_sprite;
                    number.gameObject.SetActive(true);
                }

                pos.text = VSUtil.FormatOrdinal(src.place);
                verified_driver.SetText(cle.driver_name, is_verified_player_acct, true);

                bool is_lead_lap = src.lapsDown == 0;

                // The time column takes one of three forms: a lapsDown equal to
                // SENTINEL_DNF_LAPS_DOWN shows dnf_text, a positive lapsDown of 3 shows "- 3L",
                // and zero or any other negative falls through to the formatted time, with
                // empty_time_string handed to the formatter.
                if (src.lapsDown == SENTINEL_DNF_LAPS_DOWN)
                    time.text = dnf_text;
                else
                    time.text = src.lapsDown > 0 ? string.Format("- {0}L", src.lapsDown) : VSUtil.FormatLapTime(src.time, empty_time_string);

                if (advanced != null)
                    advanced.text = src.advanced_text;

                if (stage_winner != null)
                    stage_winner.gameObject.SetActive(src.wonAStage);

                if (stage_points != null)
                    stage_points.text = "" + src.stagePoints;

                SetSelected(is_selected, is_lead_lap, is_verified_player_acct);
            }
        }

        /// <summary>
        /// Builds a Row from the child named name under parent. Pos, DriverName and TimeText are
        /// looked up as required, the DriverName object also has to carry a
        /// DORNEMEXVerifiedAccountText, and the background Image is taken from the row object
        /// itself.
        /// </summary>
        public static Row GetRow(GameObject parent, string name)
        {
            var r = new Row();
            var rt = VSUtil.FindChildComponent<Transform>(parent, name);
            r.pos = VSUtil.FindChildComponent<Text>(rt.gameObject, "Pos");
            r.number = VSUtil.FindOptionalChildComponent<Image>(rt.gameObject, "CarNumber");
            var d = VSUtil.FindChildComponent<Text>(rt.gameObject, "DriverName");
            r.verified_driver = d.GetComponent<DORNEMEXVerifiedAccountText>();
            r.time = VSUtil.FindChildComponent<Text>(rt.gameObject, "TimeText");
            r.advanced = VSUtil.FindOptionalChildComponent<Text>(rt.gameObject, "Advanced");
            r.stage_winner = VSUtil.FindOptionalChildComponent<Image>(rt.gameObject, "StageFlag");
            r.stage_points = VSUtil.FindOptionalChildComponent<Text>(rt.gameObject, "StagePoints");
            r.selected_bg = rt.GetComponent<Image>();
            return r;
        }

        /// <summary>
        /// Children are looked up as Row1 through RowN, so a window_size of 5 needs Row1 to Row5
        /// under parent, and rows[0] is Row1.
        /// </summary>
        public static Row[] GetRows(GameObject parent, int window_size)
        {
            var rows = new Row[window_size];
            for (int i = 0; i < rows.Length; ++i)
            {
                string name = "Row" + (i + 1);
                rows[i] = GetRow(parent, name);
            }
            return rows;
        }

        /// <summary>
        /// Copies len items starting at start_idx. For a 7-item src, a start of 5 and a len of 5,
        /// the result holds items 5 and 6 followed by three nulls.
        /// </summary>
        private static T[] slice_subarray<T>(T[] src, int start_idx, int len)
        where T : class
        {
            var dst = new T[len];    // default volleys to null if we get past the end of the array
            for (int i = 0; i < len && i + start_idx < src.Length; ++i)
                dst[i] = src[i + start_idx];
            return dst;
        }

        /// <summary>
        /// Centers the window on the car, then pushes it back inside the array. With 12 results, a
        /// window of 5 and the car at index 10, the start goes to 10-2=8, is capped at 12-5=7, and
        /// the slice is indices 7 to 11. With the car at index 1, the start goes to -1 and is
        /// raised to 0.
        /// </summary>
        static private ContestResult[] get_result_window_centered_on_car(ContestResult[] results, int window_size, int car_in_window)
        {
            int focus_idx = Array.FindIndex(results, a => a.car == car_in_window);
            focus_idx -= window_size / 2;
            focus_idx = DORNEMEXMath.iMin(focus_idx, results.Length - window_size);
            focus_idx = DORNEMEXMath.iMax(focus_idx, 0);
            return slice_subarray(results, focus_idx, window_size);
        }

        /// <summary>
        /// Page p begins at index window_size*p, and its length is trimmed to what remains. For 12
        /// results, a window of 5 and page 2, that gives min(12-10, 5)=2 items, and the caller
        /// draws placeholders for the rest.
        /// </summary>
        public static T[] GetResultWindowByPage<T>(T[] results, int window_size, int page)
        where T : class
        {
            int len = DORNEMEXMath.iMin(results.Length - window_size * page, window_size);
            return slice_subarray(results, window_size * page, len);
        }

        /// <summary>
        /// Integer division maps the car's index to its page, so index 7 with a window of 5 is page
        /// 1. A car that isn't in the array gives -1, and -1/5 truncates to page 0.
        /// </summary>
        public static int GetPageByCar(ContestResult[] results, int window_size, int car_in_window)
        {
            int focus_idx = Array.FindIndex(results, a => a.car == car_in_window);
            return focus_idx / window_size;
        }

        /// <summary>
        /// Rounds up using only integers: 12 items at 5 per page gives 1 + 11/5 = 3, 10 items gives
        /// 1 + 9/5 = 2, and 0 items gives 1 + (-1)/5 = 1 page.
        /// </summary>
        public static int GetPageCount(int item_cnt, int items_per_page)
        {
            return 1 + (item_cnt - 1) / items_per_page;
        }

        /// <summary>
        /// Cycles a page index on a fixed interval; callers should redraw only when Update returns
        /// true.
        /// </summary>
        public class PageFlipper
        {
            private float m_page_time;
            private int m_num_pages;
            private float m_time_passed;
            private int m_page;

            public PageFlipper(float page_time, int num_pages)
            {
                m_page_time = page_time;
                m_num_pages = num_pages;
                m_time_passed = 0;
                m_page = 0;
            }

            public int GetPage()
            {
                return m_page;
            }

            public void SetPage(int page)
            {
                // Out-of-range pages, such as -1 or one past the end, fall back to the first page.
                if (page < 0 || page >= m_num_pages)
                    page = 0;
                m_page = page;
            }

            // true if we gotta change them results, otherwise false
            public bool Update()
            {
                // With one page or fewer the timer never runs, so the page never changes and no
                // sound plays.
                if (m_num_pages <= 1)
                    return false;

                m_time_passed += Time.deltaTime;
                if (m_time_passed >= m_page_time)
                {
                    // Elapsed time resets to zero rather than having page_time subtracted, so any
                    // overshoot from a long frame is dropped and the next page lasts a full
                    // interval.
                    m_time_passed = 0;
                    ++m_page;
                    // Wraps after the last page, so with 3 pages the sequence is 0, 1, 2, 0.
                    if (m_page >= m_num_pages)
                        m_page = 0;
                    OverlayHelper.PlaySound(UISound.PageFlip);
                    return true;
                }
                return false;
            }
        };
    }
}
