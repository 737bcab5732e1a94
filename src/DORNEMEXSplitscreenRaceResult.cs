/*
 * For one split-screen viewport, shows the track logo of the current event and, as an ordinal, the
 * finishing place of the car focused in that viewport.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXSplitscreenRaceResult : MonoBehaviour, IVisualRequiringViewport
{
    [SerializeField]
    private Text m_finish_pos;
    [SerializeField]
    private Image m_track_logo;

    private int m_viewport_idx;

    #region IVisualRequiringViewport implementation

    void IVisualRequiringViewport.SetViewportIndex(int idx)
    {
        m_viewport_idx = idx;
    }

    #endregion

    private void Awake()
    {
        DORNEMEXOptionsHub opts_hub = DORNEMEXOptionsHub.GetGlobal();
        m_track_logo.sprite = opts_hub.GetEventInfo().track.logoTexture;
    }

    /// <summary>
    /// The viewport index is read when the object is enabled, so SetViewportIndex must be called
    /// before enabling; until then it is 0.
    /// </summary>
    private void OnEnable()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        int car_id = gm.GetFocusCar(m_viewport_idx);

        DORNEMEXPhysXProvider phys_prov = DORNEMEXPhysXProvider.GetGlobal();
        
        int car_pos = phys_prov.GetCarPlace(car_id);
        m_finish_pos.text = VSUtil.FormatOrdinal(car_pos);
    }
}
