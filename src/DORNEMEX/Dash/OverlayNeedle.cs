using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    /// <summary>
    /// Used to display the rotation value of a gauge with a needle. The gauge is determined by the
    /// m_gauge_type member. The player index used to access all car data is set via an overriden VisualViewportManager
    /// method. DO NOT put these in the world.
    /// </summary>
    public class OverlayNeedle : MonoBehaviour, IVisualRequiringViewport
    {
        [SerializeField]
        private GaugeType m_gauge_type;

        [SerializeField]
        private float m_min_angle;

        [SerializeField]
        private float m_max_angle;

        [SerializeField]
        private float m_min_val;

        [SerializeField]
        private float m_max_val;

        private ADashGauge m_gauge;
        private int m_viewport_idx;

        /// <summary>
        /// Has to be set before the object is enabled to take effect, because the gauge captures
        /// the index in OnEnable.
        /// </summary>
        void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

        private void OnEnable()
        {
            // Rebuilt on every enable so that it uses the current viewport index.
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, m_viewport_idx);
        }

        private void Update()
        {
            if(m_gauge == null) { return; }

            Vector3 euler = transform.localRotation.eulerAngles;
            euler.z = m_gauge.GetRotation(m_min_angle, m_max_angle, m_min_val, m_max_val);
            transform.localRotation = Quaternion.Euler(euler);
        }
    }
}
