/*
 * When this body hits another rigidbody with squared relative speed above 15, it reports each
 * contact point, with this body's own velocity at that point, to the scene's debris controller.
 */
using UnityEngine;

public class DORNEMEXCollisionDebrisClient : MonoBehaviour {

    private DORNEMEXCollisionDebrisController m_cdc;
    private Rigidbody m_rb;
    
    void Start() {
        // Fetched once; if no controller existed, collisions are ignored from then on.
        m_cdc = DORNEMEXCollisionDebrisController.GetGlobal();
        m_rb = GetComponent<Rigidbody>();
    }
    
    private void handle_collision(Collision c) {
        if (m_cdc == null) {
            return;
        }
        if (c.rigidbody == null) {
            return;
        }

        // Squared compare, so the cutoff is a relative speed of about 3.9.
        if (c.relativeVelocity.sqrMagnitude <= 15f) {
            return;
        }
        
        for (int i = 0; i < c.contacts.Length; i++) {
            ContactPoint p = c.contacts[i];
            Vector3 v = m_rb.GetPointVelocity(p.point);
            m_cdc.NotifyCollision(p.point, v);
        }
    }
    
    void OnCollisionEnter(Collision c) {
        handle_collision(c);
    }
}
