/*
 * Holds one upgrade's set of car tuning values: engine and mass, aerodynamics and grip, brakes,
 * damage and breakdown, pit crew, plus ss and dirt variants of power, drag and grip. Unity
 * serializes the private fields into the owning asset. Callers use them through the public
 * properties, which ICarUpgradeDeltas exposes, and each property reads or writes its field with no
 * clamping or validation.
 */
using UnityEngine;

namespace DORNEMEX.UpgradeData
{
    [System.Serializable]
    public class CarUpgradeDeltas : ICarUpgradeDeltas
    {
        /// <summary>
        /// The serialized field names are the keys stored in existing assets, so renaming one drops
        /// its saved value unless the old name is kept with FormerlySerializedAs. Values that were
        /// never set read as 0.
        /// </summary>
        [SerializeField] float m_power_factor;
		[SerializeField] float m_redline_factor;
		[SerializeField] float m_torque_peak_rpm_factor;
		[SerializeField] float m_power_peak_rpm_factor;
		[SerializeField] float m_mass_factor;
		[SerializeField] float m_drag_factor;
		[SerializeField] float m_front_grip;
		[SerializeField] float m_rear_grip;
		[SerializeField] float m_front_downforce;
		[SerializeField] float m_rear_downforce;
		[SerializeField] float m_front_compliance;
		[SerializeField] float m_rear_compliance;
		[SerializeField] float m_brake_force;
		[SerializeField] float m_damage_factor;
        [SerializeField] float m_breakdown_factor;
        [SerializeField] float m_pitcrew_speed;
        [SerializeField] float m_pitcrew_mistake_factor;
        /// <summary>
        /// The ss and dirt fields are stored alongside the general power, drag and grip values, not
        /// folded into them.
        /// </summary>
        [SerializeField] float m_ss_drag_factor;
        [SerializeField] float m_ss_power_factor;
        [SerializeField] float m_dirt_power_factor;
        [SerializeField] float m_dirt_front_grip;
        [SerializeField] float m_dirt_rear_grip;

        /// <summary>
        /// Setters assign directly, so any range or neutral value for a factor has to be enforced
        /// by whoever fills or applies these deltas.
        /// </summary>
        public float power_factor { set { m_power_factor = value; } get { return m_power_factor; } }
        public float redline_factor { set { m_redline_factor = value; } get { return m_redline_factor; } }
        public float torque_peak_rpm_factor { set { m_torque_peak_rpm_factor = value; } get { return m_torque_peak_rpm_factor; } }
        public float power_peak_rpm_factor { set { m_power_peak_rpm_factor = value; } get { return m_power_peak_rpm_factor; } }
        public float mass_factor { set { m_mass_factor = value; } get { return m_mass_factor; } }
        public float drag_factor { set { m_drag_factor = value; } get { return m_drag_factor; } }
        public float front_grip { set { m_front_grip = value; } get { return m_front_grip; } }
        public float rear_grip { set { m_rear_grip = value; } get { return m_rear_grip; } }
        public float front_downforce { set { m_front_downforce = value; } get { return m_front_downforce; } }
        public float rear_downforce { set { m_rear_downforce = value; } get { return m_rear_downforce; } }
        public float front_compliance { set { m_front_compliance = value; } get { return m_front_compliance; } }
        public float rear_compliance { set { m_rear_compliance = value; } get { return m_rear_compliance; } }
        public float brake_force { set { m_brake_force = value; } get { return m_brake_force; } }
        public float damage_factor { set { m_damage_factor = value; } get { return m_damage_factor; } }
        public float breakdown_factor { set { m_breakdown_factor = value; } get { return m_breakdown_factor; } }
        public float pitcrew_speed { set { m_pitcrew_speed = value; } get { return m_pitcrew_speed; } }
        public float pitcrew_mistake_factor { set { m_pitcrew_mistake_factor = value; } get { return m_pitcrew_mistake_factor; } }
        public float ss_drag_factor { set { m_ss_drag_factor = value; } get { return m_ss_drag_factor; } }
        public float ss_power_factor { set { m_ss_power_factor = value; } get { return m_ss_power_factor; } }
        public float dirt_power_factor { set { m_dirt_power_factor = value; } get { return m_dirt_power_factor; } }
        public float dirt_front_grip { set { m_dirt_front_grip = value; } get { return m_dirt_front_grip; } }
        public float dirt_rear_grip { set { m_dirt_rear_grip = value; } get { return m_dirt_rear_grip; } }
    }
}
