/*
 * Shows the replay lap and place readouts for the car in focus slot 0. OnEnable finds the four
 * Text children, shows the first child object and caches the racing car count once. Update refills
 * the texts every frame from the game master and the event info, and OnDisable hides the first
 * child again.
 */
using UnityEngine;
using UnityEngine.UI;

using Overlay;
public class ReplayStats : MonoBehaviour
{
    private GameObject m_root;
    private Text       m_lap;
    private Text       m_pos;
    private Text       m_lap_total;
    private Text       m_pos_total;
    private int        m_racing_car_count;

    private void OnEnable()
    {
        m_lap       = VSUtil.FindChildComponent<Text>(gameObject, "LapText");
        m_pos       = VSUtil.FindChildComponent<Text>(gameObject, "PosText");
        m_lap_total = VSUtil.FindChildComponent<Text>(gameObject, "LapTotal");
        m_pos_total = VSUtil.FindChildComponent<Text>(gameObject, "PosTotal");
        m_root      = transform.GetChild(0).gameObject;
        m_root.SetActive(true);
        m_racing_car_count =
            CarList.GetGlobal().GetRacingCarCount();
    }
    private void OnDisable()
    {
        m_root.SetActive(false);
    }

    private void Update()
    {
        DORNEMEXGameMaster   gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.LCarStats
                        carStats = gm.GetFocusCarStats(0);
        int             num_laps = gm.GetNumLaps();
        // The lap is clamped to the race length and raised to 1 before the start: with 5 laps, a
        // car on lap 6 shows 5 and a car on lap 0 shows 1.
        int             cur_lap = DORNEMEXMath.iMin(num_laps, carStats.cur_lap);

        if (cur_lap <= 0)
        {
            cur_lap = 1;
        }
	  	IEventInfo		eventInfo = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();

        m_lap.text = string.Format("{0}", cur_lap + eventInfo.lapOffset);
        m_lap_total.text = string.Format("/ {0}", num_laps + eventInfo.lapOffset);
        m_pos.text = string.Format("{0}", carStats.place, m_racing_car_count);
        m_pos_total.text = string.Format("/ {0}", m_racing_car_count);
    }
}
