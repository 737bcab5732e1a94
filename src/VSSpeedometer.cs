/*
 * Shows or hides the speedometer's Root depending on whether its viewport uses the in-car camera.
 * update_state polls the camera type every frame but calls SetActive only when that type changes.
 * OnEnable seeds the cached type with CAMERA_MAX, so the first check always applies the
 * visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSSpeedometer : MonoBehaviour, IVisualRequiringViewport
{
    private GameObject m_root;
    private PhysType.CameraTypeEnum m_focus_camera;
    private int m_viewport_idx;

    public enum Visibility
    {
        OnlyInCar,
        NeverInCar
    }
    public Visibility m_vis = Visibility.OnlyInCar; // http://forum.unity3d.com/threads/only-the-first-value-in-my-public-enum-works.162812/

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void update_state()
    {
        PhysType.CameraTypeEnum foc_cam_type = DORNEMEXGameMaster.GetGlobal().GetCameraType(m_viewport_idx);
        if (m_focus_camera == foc_cam_type)
            return;

        m_focus_camera = foc_cam_type;
        bool is_in_car = m_focus_camera == PhysType.CameraTypeEnum.CAMERA_FIRST;
        // This evaluates as (m_vis == OnlyInCar) == is_in_car, so OnlyInCar shows only in the
        // first-person camera and NeverInCar shows only outside it.
        bool should_be_enabled = m_vis == Visibility.OnlyInCar == is_in_car;
        m_root.SetActive(should_be_enabled);
    }

    void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

    private void OnEnable()
    {
        // kick it off the first pass
        m_focus_camera = PhysType.CameraTypeEnum.CAMERA_MAX;
        update_state();
    }

    void Update()
    {
        update_state();
    }
}
