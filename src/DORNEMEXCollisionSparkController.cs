/*
 * Scene singleton holding four particle systems, for line, boosh, grind and car-on-car boosh
 * sparks. It turns reported contacts into randomized particle bursts. The value of Map over
 * contact speed is used as a probability, by comparing it with a uniform draw, for the grind set
 * and the boosh set. Grind and line particles are gated by the grind roll. The big boosh burst is
 * rolled separately and only when the client asked for a big spark.
 */
using UnityEngine;

public class DORNEMEXCollisionSparkController : MonoBehaviour {
    
    static DORNEMEXCollisionSparkController g_global = null;

    public ParticleSystem m_line_spark_ps;
    public ParticleSystem m_boosh_spark_ps;
    public ParticleSystem m_grind_spark_ps;
    public ParticleSystem m_car_on_car_boosh_spark_ps;

    private void emit_single_line_particle(Vector3 p, Vector3 v) {
        var param = new ParticleSystem.EmitParams();
        param.position = p;
        param.velocity = v;
        m_line_spark_ps.Emit(param, 1);
    }

    private void emit_single_boosh_particle(Vector3 p, Vector3 v) {
        var param = new ParticleSystem.EmitParams();
        param.position = p;
        param.velocity = v;
        m_boosh_spark_ps.Emit(param, 1);
    }

    private void emit_single_grind_particle(Vector3 p, Vector3 v) {
        var param = new ParticleSystem.EmitParams();
        param.position = p;
        param.velocity = v;
        m_grind_spark_ps.Emit(param, 1);
    }

    private void emit_single_car_on_car_boosh_particle(Vector3 p, Vector3 v) {
        var param = new ParticleSystem.EmitParams();
        param.position = p;
        param.velocity = v;
        m_car_on_car_boosh_spark_ps.Emit(param, 1);
    }
    
    private static Vector3 get_random_vector(float r) {
        return new UnityEngine.Vector3(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r));
    }

    /// <summary>
    /// Keeps each component's sign but pushes its size up to at least min. With min 1.5, -0.4
    /// becomes -1.5, 0.9 becomes 1.5, and 3 is unchanged; an exact 0 becomes +min.
    /// </summary>
    private static Vector3 get_random_vector_with_minimum(float min, float r) {
        Vector3 ret = new UnityEngine.Vector3(UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r), UnityEngine.Random.Range(-r, r));
        
        if (ret.x < 0 && ret.x > -min) {
            ret.x = -min;
        } else if (ret.x >= 0 && ret.x < min) {
            ret.x = min;
        }

        if (ret.y < 0 && ret.y > -min) {
            ret.y = -min;
        } else if (ret.y >= 0 && ret.y < min) {
            ret.y = min;
        }

        if (ret.z < 0 && ret.z > -min) {
            ret.z = -min;
        } else if (ret.z >= 0 && ret.z < min) {
            ret.z = min;
        }

        return ret;
    }

    void Awake() {
        g_global = this;
    }
    
    void Start() {
        new DORNEMEXParticleSystemManager(m_line_spark_ps, 128);
        new DORNEMEXParticleSystemManager(m_boosh_spark_ps, 128);
        new DORNEMEXParticleSystemManager(m_grind_spark_ps, 128);
        new DORNEMEXParticleSystemManager(m_car_on_car_boosh_spark_ps, 128);
    }
    
    void OnDestroy() {
        g_global = null;
    }

    public void NotifyCarOnCarCollision(Vector3 p, Vector3 v, bool big_spark, Vector3 up, Vector3 forward) {

        float speed_base_grind = DORNEMEXMath.Map(17, 27, 0.0f, 1.0f, v.magnitude);
        float speed_base_boosh = DORNEMEXMath.Map(14, 23, 0.0f, 1.0f, v.magnitude);

        if (UnityEngine.Random.Range(0.0f, 1.0f) < speed_base_grind) {
        
            // The bound is re-rolled on every check, and the integer range is -2..1. So one
            // particle appears with chance 1/4, and never a second.
            for (int i = 0; i < UnityEngine.Random.Range(-2, 2); i++) {
                // A float Range with min above max still draws between the two, so the offset lies
                // 0.25 to 0.75 units down and back along the car axes.
                Vector3 rand_pos = p + get_random_vector(0.3f) + up * UnityEngine.Random.Range(-0.25f, -0.75f) + forward * UnityEngine.Random.Range(-0.25f, -0.75f);
                Vector3 rand_vel = v * UnityEngine.Random.Range(0.75f, 1.15f) + get_random_vector(0.5f);

                emit_single_grind_particle(rand_pos, rand_vel);
            }

            
            // The re-rolled bound is -2..2: a first particle has chance 2/5, a second has 1/5.
            for (int i = 0; i < UnityEngine.Random.Range(-2, 3); i++)
            {
                Vector3 rand_pos = p;
                Vector3 rand_vel = v + get_random_vector(0.3f);

                emit_single_grind_particle(rand_pos, rand_vel);
            }

            // Only the car-on-car boosh is nested inside the grind roll here.
            if (big_spark && UnityEngine.Random.Range(0.0f, 1.0f) < speed_base_boosh) {
                Vector3 rand_pos = p + get_random_vector(0.5f) + up * UnityEngine.Random.Range(-0.125f, -0.4f);
                Vector3 rand_vel = v + get_random_vector(1.5f);

                emit_single_car_on_car_boosh_particle(rand_pos, rand_vel);
            }

        }
    }

    public void NotifyCollision(Vector3 p, Vector3 v, bool ground_based, bool big_spark, Vector3 up, Vector3 forward) {     

        float speed_base_grind = DORNEMEXMath.Map(17f, 27f, 0.0f, 1.0f, v.magnitude);
        float speed_base_boosh = DORNEMEXMath.Map(14f, 23f, 0.0f, 1.0f, v.magnitude);

        if (UnityEngine.Random.Range(0.0f, 1.0f) < speed_base_grind) {
            // The integer draw is 2..6, scaled by the grind probability, so at a value of 0.5 it
            // gives 1 to 3 line particles.
            int boosh_num = (int)(UnityEngine.Random.Range(2, 7) * speed_base_grind);
            // The first 0 to 2 line particles get the extra downward velocity below.
            int two_for_two = UnityEngine.Random.Range(0, 3);

            // The re-rolled bound is -1..2: chance 1/2 for one grind particle, then 1/4 for a
            // second.
            for(int i = 0; i < UnityEngine.Random.Range(-1, 3); i++) {
                Vector3 rand_pos = p + get_random_vector(0.4f);
                Vector3 rand_vel = v * UnityEngine.Random.Range(0.75f, 1.15f) + get_random_vector(0.5f) + up * UnityEngine.Random.Range(0f, 4f);

                emit_single_grind_particle(rand_pos, rand_vel);
            }
            
            for(int i = 0; i < boosh_num; i++) {
                Vector3 rand_pos = p;
                Vector3 rand_vel = v;

                // Wall hits spread along the car's up and forward axes; ground hits get only a
                // tight jitter.
                if(!ground_based) {
                    rand_pos += up * UnityEngine.Random.Range(-0.3f, 0.25f);
                    rand_pos += forward * UnityEngine.Random.Range(-0.2f, 0.2f);
                    rand_vel += get_random_vector(1.5f);
                    if(i < two_for_two) {
                        float two_for_two_range = UnityEngine.Random.Range(0f, 3f);
                        // Velocity drops by up to 3 along up, while position rises by a tenth of
                        // that amount.
                        rand_vel += up * (-two_for_two_range);
                        rand_pos += up * (0.1f * two_for_two_range);
                    }
                } else {
                    rand_vel += get_random_vector(1.25f);
                    rand_pos += get_random_vector(0.05f);
                }

                emit_single_line_particle(rand_pos, rand_vel);
            }

            
        }

        // Rolled whether or not the grind roll passed; ground contacts arrive with big_spark
        // already false.
        if (big_spark && UnityEngine.Random.Range(0.0f, 1.0f) < speed_base_boosh) {
            // The integer draw is 5..9, times the boosh probability, truncated.
            int grind_num_b = (int)(UnityEngine.Random.Range(5, 10) * speed_base_boosh);

            for (int i = 0; i < grind_num_b; i++) {
                Vector3 rand_pos = p + get_random_vector(0.25f) + forward * UnityEngine.Random.Range(0.5f, 1f);
                Vector3 rand_vel = v + get_random_vector_with_minimum(1.5f, 5f);

                emit_single_boosh_particle(rand_pos, rand_vel);
            }
        }
    }

    public static DORNEMEXCollisionSparkController GetGlobal() {
        DORNEMEXDebug.Assert(g_global != null);
        return g_global;
    }
}
