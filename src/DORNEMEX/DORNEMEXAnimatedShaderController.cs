/*
 * Cycles four global shader floats named "_" + target + "Fade" + i, such as _TVFade0 to _TVFade3.
 * In each FixedUpdate the active slot eases toward 1 and the others ease toward 0, and the active
 * slot advances every m_rate frames. Start must run first to look up the property ids.
 */
using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// Behaviour that cycles a shader's fade properties between slots.
    /// </summary>
    public class DORNEMEXAnimatedShaderController : MonoBehaviour
    {
        public enum TARGET
        {
            Crowd,
            Flag,
            TV
        }

        private const int SLOT_MAX = 4;

        /// <summary>
        /// How fast to switch between the slots (higher the number, the slower it cycles).
        /// </summary>
        [SerializeField]
        private int m_rate = 10;
        [SerializeField]
        private float m_smoothing = 0.6f;
        [SerializeField]
        private TARGET m_target = TARGET.TV;

        /// <summary>
        /// Identity table: row i gives slot i's target for each active slot, so only one slot is
        /// targeted to 1 at a time.
        /// </summary>
        private float[][] m_weights = new float[][] { new float[] { 1, 0, 0, 0 }, new float[] { 0, 1, 0, 0 }, new float[] { 0, 0, 1, 0 }, new float[] { 0, 0, 0, 1 } };
        private float[] m_last_v = new float[4];
        private int[] m_property_ids = new int[4];

        void Start()
        {
            for (int i = 0; i < 4; ++i)
            {
                string prop_name = "_" + m_target.ToString() + "Fade" + i;
                m_property_ids[i] = Shader.PropertyToID(prop_name);
            }
        }

        void FixedUpdate()
        {
            clamp_values();
            // Rendered frame count divided by m_rate, wrapped to 4 slots. With m_rate 10, frame 35
            // gives slot 3 and frame 40 returns to slot 0.
            int which_slot = Time.frameCount / m_rate % 4;
            for (int i = 0; i < 4; ++i)
            {
                var new_v = smooth(m_last_v[i], m_weights[i][which_slot], m_smoothing);
                m_last_v[i] = new_v;
                var prop_id = m_property_ids[i];
                Shader.SetGlobalFloat(prop_id, new_v);
            }
        }

        private void clamp_values()
        {
        }

        private float smooth(float old_v, float new_v, float smoothing)
        {
            // Moves old_v the fraction smoothing toward new_v; with 0.6, a value of 0 heading to 1
            // becomes 0.6.
            return ((new_v - old_v) * smoothing) + old_v;
        }
    }
}
