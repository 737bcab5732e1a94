/*
 * Shows the focus car's qualify result for one viewport: ordinal place, driver name, lap time and
 * car number sprite. The values are read once in OnEnable, so the panel must be re-enabled to
 * refresh; the track logo is set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSQualifyTime : MonoBehaviour, IVisualRequiringViewport
{
    private Text m_val;
    private Text m_pos;
    private Text m_name;
    private Image m_num;

    int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx=viewport_idx;
    }
    
	// Use this for initialization
	void Awake () 
	{
        m_pos=VSUtil.FindChildComponent<Text>(gameObject, "PositionText");
        m_name=VSUtil.FindChildComponent<Text>(gameObject, "DriverName");
        m_num=VSUtil.FindChildComponent<Image>(gameObject, "CarNumber");
        m_val=VSUtil.FindChildComponent<Text>(gameObject, "TimeText");
        VSUtil.FindChildComponent<Image>(gameObject, "LogoImage").sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
	}
	void OnEnable () 
	{
        var cl=CarList.GetGlobal();
        // The focus car index serves both as the qualify result index and as the CarList index.
        int index = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
        PhysType.DetailedQualifyResult qres;
        PhysDLL.QMGetQualifyResult(out qres, index);
        m_pos.text=VSUtil.FormatOrdinal(qres.place);
        m_name.text=cl[index].driver_name;
        m_val.text=VSUtil.FormatLapTime(qres.lap_time);
        m_num.sprite=DORNEMEX.CarAppearanceManager.GetCarAppearance(cl[index].passport.appearance_id).car_number_sprite;
	}
}
