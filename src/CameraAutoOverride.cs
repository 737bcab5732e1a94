/*
 * Waits until RaceCameraPackage exists, then overrides viewport 0 with this object's camera;
 * EndOverride releases it only if that override began.
 */
using UnityEngine;
using System.Collections;
using RaceCameras;

public class CameraAutoOverride : MonoBehaviour {
    
    const int VIEWPORT = 0;

    Camera m_cam;
    bool m_override_active;

    IEnumerator Start() {
	m_cam = GetComponent<Camera>();
        while (!RaceCameraPackage.isInstantiated) yield return null;
        RaceCameraPackage.Instance.BeginOverride(VIEWPORT, m_cam, false, false);
	m_override_active = true;
    }

    public void EndOverride() {
	if (m_override_active && RaceCameraPackage.isInstantiated)
            RaceCameraPackage.Instance.EndOverride(VIEWPORT);
    }
    
}
