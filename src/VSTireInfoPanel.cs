/*
 * Shows the wear and the inner, middle and outer temperatures for each of the focus car's four
 * tires. Awake finds sixteen Text children by name. Update reads the car's component status every
 * frame and writes each tire's values into the matching texts.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using Overlay;

public class VSTireInfoPanel : MonoBehaviour, IVisualRequiringViewport
{
    private WheelInfo[] m_wheel;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private class WheelInfo
    {
        public Text wear;
        public Text temp_in;
        public Text temp_mid;
        public Text temp_out;
    }

    private WheelInfo[] make_wheelinfo()
    {
        // The four name arrays share one order: left front, right front, left rear, right rear.
        // Index i of each array goes into wheel i, and Update writes tire_status[i] into wheel i,
        // so the physics tire order has to match this order.
        string[] N_CORNER_WEAR_NAMES = new string[] { "LF_WearText", "RF_WearText", "LR_WearText", "RR_WearText" };
        string[] TEMP_IN_NAMES = new string[] { "LF_TireTempIn", "RF_TireTempIn", "LR_TireTempIn", "RR_TireTempIn" };
        string[] TEMP_MID_NAMES = new string[] { "LF_TireTempMid", "RF_TireTempMid", "LR_TireTempMid", "RR_TireTempMid" };
        string[] TEMP_OUT_NAMES = new string[] { "LF_TireTempOut", "RF_TireTempOut", "LR_TireTempOut", "RR_TireTempOut" };

        var ret = new WheelInfo[4];
        for (int i = 0; i < ret.Length; ++i)
        {
            ret[i] = new WheelInfo();
            ret[i].wear = VSUtil.FindChildComponent<Text>(gameObject, N_CORNER_WEAR_NAMES[i]);
            ret[i].temp_in = VSUtil.FindChildComponent<Text>(gameObject, TEMP_IN_NAMES[i]);
            ret[i].temp_mid = VSUtil.FindChildComponent<Text>(gameObject, TEMP_MID_NAMES[i]);
            ret[i].temp_out = VSUtil.FindChildComponent<Text>(gameObject, TEMP_OUT_NAMES[i]);
        }

        return ret;
    }

    void Awake()
    {
        m_wheel = make_wheelinfo();
    }

    void Update()
    {
        PhysType.LCarComponentStatus cstat;
        PhysDLL.LMPhysicsGetCarComponentStatus(out cstat, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));

        for (int i = 0; i < cstat.tire_status.Length; ++i)
        {
            // p0 formats a fraction as a whole percentage, so a wear of 0.85 shows as 85 percent;
            // n0 rounds the temperatures to whole numbers with the current culture's group
            // separators.
            m_wheel[i].wear.text = string.Format("{0:p0}", cstat.tire_status[i].wear);
            m_wheel[i].temp_in.text = string.Format("{0:n0}°", cstat.tire_status[i].inner_temp);
            m_wheel[i].temp_mid.text = string.Format("{0:n0}°", cstat.tire_status[i].middle_temp);
            m_wheel[i].temp_out.text = string.Format("{0:n0}°", cstat.tire_status[i].outer_temp);
        }
    }

    private void NotifySlideOutComplete()
    {
        // stub - required to prevent SendMessage warnings under MonoBehavior::PanelSlideOut()
    }
}
