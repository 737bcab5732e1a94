/*
 * Fills the caution summary rows every frame with a window of the leaderboard in place order. The
 * window is centered on the first focus car found and shows each car's place change during this
 * yellow.
 */
using System;
using UnityEngine;

public class CautionSummaryController : ACautionController {
    [SerializeField]
    SummaryRowController[] m_summary_rows;

    //Update the controller once when it is enabled so it's ready immediately
    void OnEnable() {
        update_rows();
    }

    void Update() {
        update_rows();
    }

    private void update_rows() {
        var gm = DORNEMEXGameMaster.GetGlobal();
        var cars = CarList.GetGlobal();

        PhysType.YFLeaderboard yfl;
        PhysDLL.YFGetLeaderboard(out yfl);
        Array.Resize(ref yfl.e, yfl.cnt);
        Array.Sort(yfl.e, (a, b) => a.place - b.place);

        var focus_idx = 0;
        // With no focus car on the board, focus_idx stays 0 and the window starts at the top.
        for (int i = 0; i < yfl.e.Length; ++i) {
            if (gm.IsFocusCar(yfl.e[i].car)) {
                focus_idx = i;
                break;
            }
        }

        var start_idx = focus_idx - m_summary_rows.Length / 2;
        // The start is clamped down to cnt minus rows, then up to 0, and the second clamp wins
        // when there are fewer cars than rows. For example, with 40 cars, 7 rows and focus at 39,
        // 36 becomes 33, showing the last seven.
        start_idx = DORNEMEXMath.iMin(yfl.cnt - m_summary_rows.Length, start_idx);
        start_idx = DORNEMEXMath.iMax(0, start_idx);

        for(int i = 0; i < m_summary_rows.Length; ++i) {
            var index = i + start_idx;
            // After Resize the array length equals cnt, so later indices clear their rows.
            if (index < yfl.e.Length) {
                var cur_element = yfl.e[index];
                m_summary_rows[i].SetInformation(
                    cur_element.place,
                    cars[cur_element.car].driver_name,
                    cur_element.laps_down,
                    cur_element.action_summary,
                    cur_element.place_change_during_this_yellow,
                    gm.IsFocusCar(cur_element.car),
                    cars[cur_element.car].persona.isVerifiedPlayer);
            } else {
                m_summary_rows[i].ClearInformation();
            }
        }
    }
}
