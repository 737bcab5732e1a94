/*
 * A read-only set of float upgrade factors covering power, rpm peaks, mass, drag, grip, downforce,
 * compliance, braking, damage, breakdown and pit crew. The names match NHostData.CarUpgrades, and
 * this set adds ss_ and dirt_ prefixed variants that CarUpgrades lacks.
 */
namespace DORNEMEX.UpgradeData
{
    public interface ICarUpgradeDeltas
    {
        float power_factor { get; }
        float redline_factor { get; }
        float torque_peak_rpm_factor { get; }
        float power_peak_rpm_factor { get; }
        float mass_factor { get; }
        float drag_factor { get; }
        float front_grip { get; }
        float rear_grip { get; }
        float front_downforce { get; }
        float rear_downforce { get; }
        float front_compliance { get; }
        float rear_compliance { get; }
        float brake_force { get; }
        float damage_factor { get; }
        float breakdown_factor { get; }
        float pitcrew_speed { get; }
        float pitcrew_mistake_factor { get; }
        float ss_drag_factor { get; }
        float ss_power_factor { get; }
        float dirt_power_factor { get; }
        float dirt_front_grip { get; }
        float dirt_rear_grip { get; }
    }
}
