using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    /// <summary>
    /// Used to display a rotation value of a gauge by changing the width of a window. The gauge is
    /// hard coded to GaugeType tach. The player index that will be used to retrieve all car data is currently
    /// hard coded to 0. DO NOT put these in the world.
    /// </summary>
    public class DashSweepTach : MonoBehaviour
    {
        [SerializeField]
        private float m_min_width;

        [SerializeField]
        private float m_max_width;

        [SerializeField]
        private float m_min_val;

        [SerializeField]
        private float m_max_val;

        private const int VIEWPORT = 0;

        private ADashGauge m_gauge;
        private RectTransform m_xform;
        private Vector2 m_size_delta;

        private void Start()
        {
            m_xform = GetComponent<RectTransform>();
            m_size_delta = m_xform.sizeDelta;
            // The tach uses the same mapping as a needle, but the result is applied as a width in
            // place of an angle.
            m_gauge = ADashGauge.CreateDashGauge(GaugeType.TACH, VIEWPORT);
        }

        private void Update()
        {
            if(m_gauge == null) { return; }

            // Only the width changes; the height keeps the value read in Start.
            m_size_delta.x = m_gauge.GetRotation(m_min_width, m_max_width, m_min_val, m_max_val);
            m_xform.sizeDelta = m_size_delta;
        }
    }
}
