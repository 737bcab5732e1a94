using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    /// <summary>
    /// Used to display the rotation value of a gauge with a needle. The gauge is determined by the
    /// m_gauge_type member. The player index that will be used to retrieve all car data is currently
    /// hard coded to 0. The z component of the Euler angle is the only thing modified. DO NOT put these in the
    /// world.
    /// </summary>
    public class DashNeedle : MonoBehaviour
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

        private const int VIEWPORT = 0;

        private ADashGauge m_gauge;

        private void Start()
        {
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, VIEWPORT);
        }

        private void OnEnable()
        {
            if(m_gauge_type == GaugeType.FUEL)
            {
                // Replaces the inspector maximum with the chassis fuel capacity each time the
                // needle is enabled, using the same factor as the fuel string.
                m_max_val = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis().fuel_capacity * 3.79f;
            }
        }

        private void Update()
        {
            if(m_gauge == null) { return; }

            // Keeps the x and y angles and overwrites only z.
            Vector3 euler = transform.localRotation.eulerAngles;
            euler.z = m_gauge.GetRotation(m_min_angle, m_max_angle, m_min_val, m_max_val);
            transform.localRotation = Quaternion.Euler(euler);
        }
    }
}
