/*
 * Plays cheer audio while the spotter reports cheer time remaining, driven by the race relayer's
 * fixed-update event. Start only subscribes; the audio source is fetched and the pause listener
 * registered at late start. Volume ramps up at 2 per second to a cap of 1, then is scaled by
 * min(1, remaining / 2) and 0.85. For example, with the ramp full and 1 s left, the volume is 0.85
 * × 0.5 = 0.425. Replay playback counts as no cheer.
 */
using UnityEngine;
using DORNEMEX.TrackSupport;

public class DORNEMEXCrowdNoise : MonoBehaviour, IPauseListener {

    private AudioSource m_as;
    private float m_cheer_volume;

    void notify_start() {
        m_cheer_volume = 0;
        m_as = GetComponent<AudioSource>();
        DORNEMEXPauseController.GetGlobal().Register(this);
    }

    void IPauseListener.NotifyPauseStatus(bool is_paused) {
        if (is_paused) {
            // The ramp is reset as well, so after unpausing the cheer fades in again from silence.
            m_cheer_volume = 0;
            m_as.volume = 0;
            m_as.Pause();
        } else {
            m_as.UnPause();
        }
    }

    void Start () {
        DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += notify_start;
        DORNEMEXRaceMessageRelayer.Instance.e_OnFixedUpdate += notify_fixed_update;
	}

    void notify_fixed_update() {
        if (DORNEMEXPauseController.GetGlobal().IsPaused()) {
            return;
        }

        float cheer_dt = PhysDLL.SpotterGetCheerTimeRemaining();
        if (DORNEMEXReplayController.GetGlobal().IsPlaybackMode()) {
            cheer_dt = 0;
        }

        if (cheer_dt > 0) {
            m_cheer_volume = DORNEMEXMath.Min(1, m_cheer_volume + 2 * Time.deltaTime);
            float cheer_scale_factor = DORNEMEXMath.Min(1, cheer_dt * 0.5f) * m_cheer_volume;

            m_as.volume = 0.85f * cheer_scale_factor;
            if (!m_as.isPlaying) {
                m_as.Play();
            }
        } else {
            // The ramp is reset here as well, so the next cheer fades in from silence.
            m_as.Stop();
            m_cheer_volume = 0;
        }
    }
}
