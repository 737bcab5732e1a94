/*
 * Switches a smoke particle system and its manager together on or off, acting only when the
 * requested state differs from the current one.
 */
using UnityEngine;

public class DORNEMEXEngineSmokeController : MonoBehaviour {

    public ParticleSystem m_partsys;

    private DORNEMEXParticleSystemManager m_mgr;
    private bool m_is_smoking;

    void update_smoking(bool is_smoking) {
        m_mgr.SetIsPlaying(is_smoking);
        if (is_smoking) {
			m_partsys.Play();
        } else {
			m_partsys.Stop();
        }
        m_is_smoking = is_smoking;
    }

    // Use this for initialization
    void Start () {
        m_mgr = new DORNEMEXParticleSystemManager(m_partsys, 256);
        // Smoke starts off, so the first NotifyUpdate(true) turns it on.
        update_smoking(false);
    }
	
	public void NotifyUpdate( bool smoke) {
        if (m_is_smoking != smoke) {
            update_smoking(smoke);
        }
    }

}
