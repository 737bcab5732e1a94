/*
 * Lists up to ten best lap times after practice. StorePracticeTimes must run first to copy each
 * player car's best lap times from the record provider. OverlayInit then builds the rows once and
 * writes the times, returning false when nothing is stored or no stored time is plausible.
 */
using DORNEMEX;
using DORNEMEX.UI;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSPracticeTimes : MonoBehaviour
{
    class Row
    {
        public Text label;
        public Text val;
    }

    Row[] m_row;

    best_times[] m_best_times;

    static bool is_plausible_laptime(float f)
    {
        // Times at or above 86400 count as no lap and are shown blank.
        return f < 86400.0f;
    }

    Row[] make_rows()
    {
        Row[] rows = new Row[10];

        for(int i=0; i<rows.Length; ++i) {
            rows[i] = new Row();
            rows[i].label= VSUtil.FindChildComponent<Text>(gameObject, "PracticeTime"+(i+1));
            rows[i].val = VSUtil.FindChildComponent<Text>(rows[i].label.gameObject, "TimeText");

            // Each row label shows its place, 1 through 10.
            rows[i].label.text = (i+1).ToString();
        }

        return rows;
    }

    struct best_times { public float[] t; }

    public void StorePracticeTimes()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

        int N = gm.GetPlayerCount();

        m_best_times = new best_times[N];

        for(int i=0; i<N;++i) {
            m_best_times[i].t = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetBestLapTimesByCar(gm.GetPlayerCar(i));
        }
    }

    public bool OverlayInit()
    {
        if(m_row == null) {
            m_row = make_rows();
            VSUtil.FindChildComponent<Image>(gameObject, "LogoImage").sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
        }

        if(m_best_times == null) { return false; }

        bool valid = false;

        for(int i=0; i<m_best_times.Length; ++i) {

            float[] times = m_best_times[i].t;

            // Only player 0's times are written to the rows, but every player's times count toward
            // the returned validity.
            for(int j=0; j<m_row.Length; ++j) {
                string tm;

                if(j < times.Length && is_plausible_laptime(times[j])) {
                    tm = VSUtil.FormatLapTime(times[j]);
                    valid = true;
                }
                else {
                    tm = string.Empty;
                }

                if(i==0) {
                    m_row[j].val.text = tm;
                }
            }
        }

        return valid;
    }    
}
