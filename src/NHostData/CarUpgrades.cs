/*
 * A flat struct of upgrade factors with a validity flag, filled through
 * ICarDataProvider.GetUpgradesByCarNumber. Its factor names match ICarUpgradeDeltas, without the
 * ss_ and dirt_ entries.
 */
using System;

namespace NHostData
{
    public struct CarUpgrades
    {
        /// <summary>
        /// A default-initialized CarUpgrades has valid set to false and every factor set to 0.
        /// </summary>
        public Boolean valid;
        public float power_factor;
        public float redline_factor;
        public float torque_peak_rpm_factor;
        public float power_peak_rpm_factor;
        public float mass_factor;
        public float drag_factor;
        public float front_grip;
        public float rear_grip;
        public float front_downforce;
        public float rear_downforce;
        public float front_compliance;
        public float rear_compliance;
        public float brake_force;
        public float damage_factor;
        public float breakdown_factor;
        public float pitcrew_speed;
        public float pitcrew_mistake_factor;
    };
}
