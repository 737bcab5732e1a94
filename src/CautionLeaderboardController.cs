/*
 * Fills fixed leaderboard rows during a caution with a scrollable window of the race order. In
 * single-player the window is centered on the focus car. In split screen it is anchored, on
 * enable, at the best place held by any focus car. Up and down input shifts the window. Each frame
 * update_rows sorts by place, clamps the shift so the window stays inside the list, then fills or
 * clears each row.
 */
using UnityEngine;
using System;

public class CautionLeaderboardController : ACautionController {
    [SerializeField]
    private LeaderRowController[] m_leader_rows;

    /// <summary>
    /// An offset added to the window's start. Input can push it out of range until
    /// clamp_shift_window corrects it on the next update.
    /// </summary>
    private int m_shift_window;

    static private bool is_split_screen() {
        return DORNEMEXGameMaster.GetGlobal().GetPlayerCount() > 1;
    }

    static private int get_place_of_leading_focus_car() {
        var gm = DORNEMEXGameMaster.GetGlobal();

        PhysType.YFLeaderboard fd;
        PhysDLL.YFGetLeaderboard(out fd);
        // Starts at the entry count, so with no focus car on the board the result is that count.
        int retval = fd.cnt;
        for (int index = 0; index < fd.cnt; ++index) {
            if (gm.IsFocusCar(fd.e[index].car)) {
                retval = DORNEMEXMath.iMin(retval, fd.e[index].place);
            }
        }

        return retval;
    }

    void Update() {
        update_rows();
    }

    void OnEnable() {
        if (is_split_screen()) {
            m_shift_window = get_place_of_leading_focus_car();
        } else {
            m_shift_window = 0;
        }
        update_rows();
    }

    public void ButtonPress(Overlay.OverlayMessage b) {
        switch (b.msg) {
            case Overlay.Message.Up:
            case Overlay.Message.AnalogUp:
                --m_shift_window;
                break;

            case Overlay.Message.Down:
            case Overlay.Message.AnalogDown:
                ++m_shift_window;
                break;
        }
    }

    private int get_start_idx(int focus_idx) {
        // Centers the rows on focus_idx. For example, with 10 rows, focus at 12 and shift 0, the
        // result is 7, showing indices 7 to 16.
        return m_shift_window + focus_idx - m_leader_rows.Length / 2;
    }

    private void clamp_shift_window(int focus_idx, int result_cnt) {
        // Clamp the shift window to the last relevant element (do not over scroll).
        int start_idx = get_start_idx(focus_idx);
        // Over-scroll example: with 40 entries and 10 rows, a start of 33 exceeds 30, so the shift
        // drops by 3.
        if (start_idx > result_cnt - m_leader_rows.Length) {
            m_shift_window -= start_idx - (result_cnt - m_leader_rows.Length);
        }
        // Clamp the shift window to the first element (do not under scroll).
        start_idx = get_start_idx(focus_idx);
        // This runs second so it wins when there are fewer entries than rows. In that case the
        // first clamp makes start negative and this pulls it back to 0, which the Assert relies
        // on.
        if (start_idx < 0) {
            m_shift_window -= start_idx;
        }
    }

    private void update_rows() {
        var gm = DORNEMEXGameMaster.GetGlobal();

        PhysType.YFLeaderboard fd;
        PhysDLL.YFGetLeaderboard(out fd);
        // The array is trimmed to the valid count before sorting, so unused trailing entries stay
        // out of the place order.
        Array.Resize(ref fd.e, fd.cnt);
        Array.Sort(fd.e, (a, b) => a.place - b.place);

        var focus_idx = 0;
        // In split screen focus_idx stays 0, so the window is set purely by m_shift_window.
        if (!is_split_screen()) {
            var focus_car = gm.GetFocusCar(0);

            for (int i = 0; i < fd.e.Length; ++i) {
                if (fd.e[i].car == focus_car) {
                    focus_idx = i;
                    break;
                }
            }
        }

        clamp_shift_window(focus_idx, fd.cnt);

        var start_idx = get_start_idx(focus_idx);

        DORNEMEXDebug.Assert(start_idx >= 0);

        var cars = CarList.GetGlobal();

        for (int i = 0; i < m_leader_rows.Length; ++i) {
            int index = start_idx + i;
            // Rows past the end of the list are cleared, for example when there are fewer cars
            // than rows.
            if (index < fd.cnt) {
                var cur_element = fd.e[index];
                m_leader_rows[i].SetInformation(
                    cur_element.place,
                    cars[cur_element.car].driver_name,
                    cur_element.laps_down,
                    cur_element.intends_to_pit,
                    cur_element.action_summary,
                    gm.IsFocusCar(cur_element.car),
                    cars[cur_element.car].persona.isVerifiedPlayer);
            } else {
                m_leader_rows[i].ClearInformation();
            }
        }

    }
}
