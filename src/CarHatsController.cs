/*
 * Every frame, shows the hat over the car that the physics packet names as viewport 0's ahead car.
 * That index is sampled only every quarter second, about every 15 frames at 60 fps, while the hat
 * still moves each frame. In split view it does nothing.
 */
using UnityEngine;

public class CarHatsController : MonoBehaviour {
    private const float UPDATE_RATE = 0.25f;

    private DORNEMEXGameMaster m_gm;
    private CarHat m_hat;

    private float m_time;
    private int m_ahead_car_0 = -1;

    void Start() {
        m_gm = DORNEMEXGameMaster.GetGlobal();
        //Only using a single carhat for this
        m_hat = GetComponentInChildren<CarHat>();
    }

    void OnDisable() {
        // Resetting the timer means the first sample after re-enabling waits a full interval. The
        // hat is reset too, so no fade flag stays set.
        m_time = 0.0f;

        if (m_hat != null) {
            m_hat.ResetHat();
        }
    }

    void Update() {
        if (DORNEMEX.Types.BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.
            Instance.GetMode() == RaceCameras.VIEW_MODE.SPLIT) {
            return;
        }

        //Every 0.25 seconds grab data for car to show hat for, update hat
        m_time += Time.deltaTime;
        if (m_time >= UPDATE_RATE) {
            PhysType.LPhysicsPacket packet = m_gm.GetPhysicsPacket();
            m_ahead_car_0 = packet.viewport[0].ahead_car0;
            m_time = 0.0f;
        }

        // The cached index is passed every frame so the label tracks the car between samples.
        m_hat.DoHatForCar(m_ahead_car_0);
    }
}
