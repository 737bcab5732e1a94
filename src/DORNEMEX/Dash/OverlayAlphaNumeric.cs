using UnityEngine;
using DORNEMEX;
using UnityEngine.UI;

namespace DORNEMEX.Dash
{
    /// <summary>
    /// Used to display a string based on the value of some gauge. The gauge is determined by the
    /// m_gauge_type member. The player index used to access all car data is set via an overriden VisualViewportManager
    /// method. DO NOT put these in the world.
    /// </summary>
    public class OverlayAlphaNumeric : MonoBehaviour, IVisualRequiringViewport
    {
        [SerializeField]
        private GaugeType m_gauge_type;

        private Text m_text;
        private ADashGauge m_gauge;
        private int m_viewport_idx;

        /// <summary>
        /// Must be called before OnEnable, because the gauge takes the index when it is created.
        /// </summary>
        void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

        private void OnEnable()
        {
            // A new gauge is built on every enable, so a viewport index set while disabled takes
            // effect the next time the object is enabled.
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, m_viewport_idx);
            m_text = GetComponent<Text>();
        }

        private void Update()
        {
            if(m_gauge == null) { return; }
            m_text.text = m_gauge.GetValueString();
        }
    }
}
