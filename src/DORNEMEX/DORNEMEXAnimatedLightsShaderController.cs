/*
 * Drives three global shader floats, _LightFade0 to _LightFade2, from the race flag state. Green
 * sets fade 0 fully on. Yellow alternates lights 1 and 2 every m_rate frames with smoothing. Off
 * sets fade 2 on. Start looks up the property ids, then waits frame by frame for a pause
 * controller and registers with it. FixedUpdate subscribes to the game master's flag events on the
 * first tick one exists. It does nothing while paused.
 */
using PhysType;
using System.Collections;
using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// Behaviour that animates the global lights shader properly.
    /// </summary>
    public class DORNEMEXAnimatedLightsShaderController : MonoBehaviour, IPauseListener
    {
        /// <summary>
        /// How fast to switch between the two yellow lights (higher the number, the slower it blinks).
        /// </summary>
        [SerializeField]
        private int m_rate = 10;
        /// <summary>
        /// Fraction of the remaining gap closed each FixedUpdate, kept within [0, 1]. At 0.6 a
        /// light rising from 0 toward 1 reads 0.6, 0.84, 0.936.
        /// </summary>
        [SerializeField]
        private float m_smoothing = 0.6f;

        DORNEMEXGameMaster m_gm;

        private AnimLightState m_light_state = AnimLightState.GREEN;
        /// <summary>
        /// Row i holds light i's target for each value of which_light. Being an identity, it makes
        /// exactly one yellow light head to 1 while the other heads to 0.
        /// </summary>
        private float[][] m_weights = new float[][] { new float[] { 1, 0 }, new float[] { 0, 1 } };
        /// <summary>
        /// Last written value per yellow light, carried between ticks. Green and off leave it
        /// untouched, so yellow resumes smoothing from where it stopped.
        /// </summary>
        private float[] m_last_v = new float[2];
        private int[] m_property_ids = new int[3];

        bool m_is_paused;

        void cb_flag_state_changed(RaceFlag flag)
        {
            // Any flag other than green selects yellow.
            bool is_green = flag == RaceFlag.RF_GREEN;
            m_light_state = is_green ? AnimLightState.GREEN : AnimLightState.YELLOW;
        }

        /// <summary>
        /// Runs as a coroutine so it can yield each frame until DORNEMEXPauseController.TryGlobal
        /// returns a controller.
        /// </summary>
        IEnumerator Start()
        {
            clamp_smoothing();
            for (int i = 0; i < 3; ++i)
            {
                string prop_name = "_LightFade" + i;
                m_property_ids[i] = Shader.PropertyToID(prop_name);
            }
            DORNEMEXPauseController pc = null;
            do
            {
                yield return null;
                pc = DORNEMEXPauseController.TryGlobal();
            } while (pc == null);
            pc.Register(this);
        }
        void OnDestroy()
        {
            // Unsubscribes only if FixedUpdate ever found a game master and subscribed.
            if (m_gm != null)
            {
                m_gm.FlagStateChangedEvent -= cb_flag_state_changed;
            }            
        }
        void OnValidate()
        {
            clamp_smoothing();
        }

        void FixedUpdate()
        {
            if (m_is_paused)
                return;
            if (m_gm == null)
            {
                m_gm = DORNEMEXGameMaster.TryGlobal();
                if (m_gm != null)
                {
                    m_gm.FlagStateChangedEvent += cb_flag_state_changed;
                }
            }
            switch (m_light_state)
            {
                case AnimLightState.GREEN:
                    {
                        set_lights_green();
                    }
                    break;
                case AnimLightState.YELLOW:
                    {
                        set_lights_yellow();
                    }
                    break;
                case AnimLightState.OFF:
                    {
                        set_lights_off();
                    }
                    break;
            }
        }

        private void set_lights_yellow()
        {
            Shader.SetGlobalFloat(m_property_ids[0], 0);

            // Uses the rendered frame count, not fixed ticks. With m_rate 10, frames 0–9 give 0
            // and frames 10–19 give 1.
            int which_light = Time.frameCount / m_rate % 2;
            for (int i = 0; i < 2; ++i)
            {
                var new_v = smooth(m_last_v[i], m_weights[i][which_light], m_smoothing);
                m_last_v[i] = new_v;
                var prop_id = m_property_ids[i + 1];
                Shader.SetGlobalFloat(prop_id, new_v);
            }
        }

        private void set_lights_green()
        {
            Shader.SetGlobalFloat(m_property_ids[0], 1);
            Shader.SetGlobalFloat(m_property_ids[1], 0);
            Shader.SetGlobalFloat(m_property_ids[2], 0);
        }

        private void set_lights_off()
        {
            Shader.SetGlobalFloat(m_property_ids[0], 0);
            Shader.SetGlobalFloat(m_property_ids[1], 0);
            Shader.SetGlobalFloat(m_property_ids[2], 1);
        }

        private void clamp_smoothing()
        {
            m_smoothing = Mathf.Clamp(m_smoothing, 0f, 1f);
        }

        private float smooth(float old_v, float new_v, float smoothing)
        {
            // Linear step from old_v toward new_v: old 0.6, target 0, smoothing 0.6 gives 0.24.
            return ((new_v - old_v) * smoothing) + old_v;
        }

        void IPauseListener.NotifyPauseStatus(bool p)
        {
            m_is_paused = p;
        }

    }
}
