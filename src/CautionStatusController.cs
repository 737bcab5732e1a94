/*
 * Shows the focus car's caution status for one viewport: laps left, fuel laps left, estimated
 * repair seconds and wear per tire. Car status is read on enable and again every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using PhysType;

public class CautionStatusController : ACautionController, IVisualRequiringViewport {
    [SerializeField]
    private Text m_laps_remaining;
    [SerializeField]
    private Text m_fuel_remaining;
    [SerializeField]
    private Text m_repair_time_seconds;
    [SerializeField]
    private Text m_left_front;
    [SerializeField]
    private Text m_right_front;
    [SerializeField]
    private Text m_left_rear;
    [SerializeField]
    private Text m_right_rear;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) {
        m_viewport_idx = viewport_idx;
    }

    private static string make_tire_wear_string(float f) {
        // Wear is a fraction shown as a whole percentage, so 0.456 becomes 46%.
        return (f * 100.0f).ToString("n0") + "%";
    }

    private void update_text() {
        YFCarStatus status;
        PhysDLL.YFGetCarStatus(out status, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));

        m_laps_remaining.text = status.laps_remaining.ToString();
        m_fuel_remaining.text = status.fuel_laps_remaining.ToString();
        m_repair_time_seconds.text = status.estimated_repair_time.ToString("n0");
        // tire_wear is read as 0 left front, 1 right front, 2 left rear, 3 right rear.
        m_left_front.text = make_tire_wear_string(status.tire_wear[0]);
        m_right_front.text = make_tire_wear_string(status.tire_wear[1]);
        m_left_rear.text = make_tire_wear_string(status.tire_wear[2]);
        m_right_rear.text = make_tire_wear_string(status.tire_wear[3]);
    }

    void OnEnable() {
        // Filling the text on enable avoids a frame of stale values before Update runs.
        update_text();
    }

    void Update() {
        update_text();
    }
}
