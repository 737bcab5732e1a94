/*
 * For one viewport, shows the focused car's place as an ordinal and a title naming the current
 * stage, taken from the physics stage status.
 */
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXStageResult : MonoBehaviour, IVisualRequiringViewport
{
    [SerializeField]
    private Text m_finish_pos;
    [SerializeField]
    private Text m_title_text;

    private int m_viewport_idx;

    #region IVisualRequiringViewport implementation

    void IVisualRequiringViewport.SetViewportIndex(int idx)
    {
        m_viewport_idx = idx;
    }

    #endregion

    /// <summary>
    /// The viewport index is read on enable, so it must be set first; the stage title adds one, so
    /// a cur_stage of 0 shows as STAGE 1.
    /// </summary>
    private void OnEnable()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        int car_id = gm.GetFocusCar(m_viewport_idx);

        DORNEMEXPhysXProvider phys_prov = DORNEMEXPhysXProvider.GetGlobal();
        
        int car_pos = phys_prov.GetCarPlace(car_id);
        m_finish_pos.text = VSUtil.FormatOrdinal(car_pos);

        PhysType.StageStatus status = new PhysType.StageStatus();
        PhysDLL.StageGetStatus(status);
        
        m_title_text.text = string.Format("STAGE {0}", status.cur_stage + 1);
    }
}
