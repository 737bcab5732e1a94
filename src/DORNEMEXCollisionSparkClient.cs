/*
 * On every collision enter and stay, it sends contacts where this body moves faster than 5 to the
 * spark controller. A car-on-car call is used when the other collider has a rigidbody, and a world
 * call with a ground flag otherwise. A big spark needs an impulse above 600 and is gated in time.
 * A new burst needs more than 0.9 s since the previous collision callback of any kind, and further
 * big sparks follow only within 0.2 s of that burst's start.
 */
using UnityEngine;

public class DORNEMEXCollisionSparkClient : MonoBehaviour {
    
    DORNEMEXCollisionSparkController m_csc;
    Rigidbody m_rb;
    
    const float BIG_ENOUGH_IMPULSE_FOR_EXPLOSION = 600;

    const float DELAY_UNTIL_NEXT_BIG_SPARK = 0.9f;

    const float KEEP_BIG_SPARKING_TIME = 0.2f;
    
    float last_spark_time = 0;
    float last_big_spark_time = 0;

    void Start() {
        m_csc = DORNEMEXCollisionSparkController.GetGlobal();
        m_rb = GetComponent<Rigidbody>();
    }
    
    private void handle_collision(Collision c) {
        if (m_csc == null) {
            return;
        }

        float dt_since_last_spark = Time.time - last_spark_time;
        bool big_enough_impulse = (c.impulse.magnitude > BIG_ENOUGH_IMPULSE_FOR_EXPLOSION);
        // Updated on every callback, stay included, so steady contact keeps the gap small and
        // blocks new bursts until 0.9 s pass with no contact at all.
        last_spark_time = Time.time;

        if (c.rigidbody != null) {
            bool add_a_big_spark = false;
            for (int i = 0; i < c.contacts.Length; i++) {
                ContactPoint p = c.contacts[i];
                Vector3 v = m_rb.GetPointVelocity(p.point);
                // Once set, the flag stays true for the remaining contacts of this callback.
                if (!add_a_big_spark && big_enough_impulse) {
                    if (dt_since_last_spark > DELAY_UNTIL_NEXT_BIG_SPARK) {
                        add_a_big_spark = true;
                        last_big_spark_time = Time.time;
                    } else if (Time.time - last_big_spark_time < KEEP_BIG_SPARKING_TIME) {
                        add_a_big_spark = true;
                    }
                }
                // 25 is 5 squared, so the cutoff is a point speed of 5.
                if(v.sqrMagnitude > 25){
                    m_csc.NotifyCarOnCarCollision(p.point, v, add_a_big_spark, transform.up, transform.forward);
                }
            }
        } else {
            bool add_a_big_spark = false;
            for (int i = 0; i < c.contacts.Length; i++) {
                ContactPoint p = c.contacts[i];
                Vector3 v = m_rb.GetPointVelocity(p.point);
                // A contact normal within about 78 degrees of world up counts as ground; such
                // contacts never start or extend a big spark.
                bool ground_based = Vector3.Dot(p.normal, Vector3.up) > 0.2f;
                if (!add_a_big_spark && !ground_based && big_enough_impulse) {
                    if (dt_since_last_spark > DELAY_UNTIL_NEXT_BIG_SPARK) {
                        add_a_big_spark = true;
                        last_big_spark_time = Time.time;
                    } else if (Time.time - last_big_spark_time < KEEP_BIG_SPARKING_TIME) {
                        add_a_big_spark = true;
                    }
                }
                if(v.sqrMagnitude > 5 * 5){
                    m_csc.NotifyCollision(p.point, v, ground_based, add_a_big_spark && !ground_based, transform.up, transform.forward);
                }
            }
        }
    }

    void OnCollisionEnter(Collision c) {
        handle_collision(c);
    }
    
    void OnCollisionStay(Collision c) {
        handle_collision(c);
    }
}
