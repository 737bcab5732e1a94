/*
 * Shows the digital dash camera and canvas only while viewport 0 uses the first-person camera.
 * Start finds both child objects by name and subscribes to the game master's camera change event.
 * Each notification for viewport 0 switches them on or off, and until the first one they keep
 * their prefab state.
 */
using UnityEngine;
using UnityEngine.UI;
using PhysType;
using RaceCameras;

public class DigitalDash : MonoBehaviour {
    private GameObject m_digital_dash_cam;
    private GameObject m_digital_dash_canvas;
    private int m_viewport_idx;

    //Grab the gameobjects inside the prefab
    void Start() {
        m_digital_dash_cam = VSUtil.FindChildComponent<Transform>(gameObject, "DigitalDash_CAM").
            gameObject;
        m_digital_dash_canvas = VSUtil.FindChildComponent<Transform>(gameObject, "DigitalDashCanvas").
            gameObject;

        // Subscribed after both lookups, since the callback uses those objects.
        DORNEMEXGameMaster.GetGlobal().CameraChangedEvent += cb_notify_camera_change;

        //Only using the first digital dash for this - no other dash in resource primed with view idx
        m_viewport_idx = 0;
    }

    private static CameraTypeEnum get_camera_type(int viewport_idx) {
        return DORNEMEXGameMaster.GetGlobal().GetCameraType(viewport_idx);
    }

    private static bool should_show_digital_dash(CameraTypeEnum cam_type) {
        return cam_type == CameraTypeEnum.CAMERA_FIRST;
    }

    private void update_active(CameraTypeEnum cam_type) {
        var active = should_show_digital_dash(cam_type);
        m_digital_dash_cam.SetActive(active);
        m_digital_dash_canvas.SetActive(active);
    }

    private void cb_notify_camera_change(int viewport, CameraTypeEnum cam_type) {
        // Changes for other viewports are ignored.
        if (viewport != m_viewport_idx)
            return;
        update_active(cam_type);
    }
}
