/*
 * Scene singleton, set in Awake and cleared in OnDestroy, that turns reported collisions into
 * white debris particles with a two-second life.
 */
using UnityEngine;

public class DORNEMEXCollisionDebrisController : MonoBehaviour {

    static DORNEMEXCollisionDebrisController g_global = null;

    public ParticleSystem m_debris_ps;

    private void emit_single_particle(Vector3 p, Vector3 v) {
        // The size is uniform in [0.005, 0.2), so debris pieces differ widely in size.
        float rand_size = UnityEngine.Random.Range(0.005f, 0.2f);
        var param = new ParticleSystem.EmitParams();
        param.position = p;
        param.velocity = v;
        param.startLifetime = 2.0f;
        param.startColor = m_white;
        param.startSize = rand_size;
        m_debris_ps.Emit(param, 1);
    }

    private static Vector3 get_random_vector(float r) {
        return new UnityEngine.Vector3(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r));
    }
    
    Color32 m_white;
    
    void Awake() {
        g_global = this;
        m_white = new Color32(255, 255, 255, 255);
    }
    
    void Start() {
        new DORNEMEXParticleSystemManager(m_debris_ps, 128);
    }
    
    void OnDestroy() {
        g_global = null;
    }
    
    public void NotifyCollision(Vector3 p, Vector3 v) {
        // Position jitter is up to 0.25 on each axis; velocity gets a 2-unit upward kick plus up
        // to 3 of jitter on each axis.
        p += get_random_vector(0.25f);
        v.y += 2;
        v += get_random_vector(3);
       
        // The integer Random.Range(1, 1) gives 1 and 1 % 1 is 0, so this test passes on every
        // call.
        if((1 % UnityEngine.Random.Range(1,1) == 0)){
            emit_single_particle(p, v);
        }

    }

    public static DORNEMEXCollisionDebrisController GetGlobal() {
        // Clients call this from Start, after all Awake calls, so the singleton should already be
        // set.
        DORNEMEXDebug.Assert(g_global != null);
        return g_global;
    }
}
