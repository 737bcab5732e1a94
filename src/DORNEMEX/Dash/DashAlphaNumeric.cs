using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    /// <summary>
    /// Used to display a string based on the value of some gauge. The gauge is determined by the
    /// m_gauge_type member. The player index that will be used to retrieve all car data is currently
    /// hard coded to 0. DO NOT put these in the world.
    /// </summary>
    public class DashAlphaNumeric : MonoBehaviour
    {
        [SerializeField]
        private GaugeType m_gauge_type;

        /// <summary>
        /// Always reads the car in focus for viewport 0.
        /// </summary>
        private const int VIEWPORT = 0;

        private Text m_text;
        private ADashGauge m_gauge;

        private void Start()
        {
            // Created once in Start, so changing m_gauge_type later has no effect.
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, VIEWPORT);
            m_text = GetComponent<Text>();
        }

        private void Update()
        {
            if(m_gauge == null) { return; }
            m_text.text = m_gauge.GetValueString();
        }
    }
}
