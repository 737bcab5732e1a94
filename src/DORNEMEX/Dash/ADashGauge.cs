using System;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    /// <summary>
    /// Encapsulates the data needed for some instrumentation
    /// gauge in a dash. There are two general types of gauges:
    ///     - Gauges that rotate a needle, i.e. something like the tach or the thermometers.
    ///     - Gauges that just print their values, i.e. something like the fuel and speed gauges.
    /// 
    /// Some gauges by nature fit into both categories.
    /// </summary>
    public abstract class ADashGauge
    {
        public const int CUP_REDLINE = 8000;
        public const int XFINITY_REDLINE = 7644;
        public const int TRUCK_REDLINE = 7466;

        private class GenericRotationGauge : ADashGauge
        {
            private Func<float> m_f;
            public GenericRotationGauge(Func<float> f)
            {
                m_f = f;
            }

            public override float GetRotation(float min_angle, float max_angle, float min_val, float max_val)
            {
                // Maps the value from the min to max range onto the angle range. Any clamping is
                // left to DORNEMEXMath.Map.
                return DORNEMEXMath.Map(min_val, max_val, min_angle, max_angle, m_f());
            }
        }

        private class GenericStringGauge : ADashGauge
        {
            private Func<string> m_f;
            public GenericStringGauge(Func<string> f)
            {
                m_f = f;
            }

            public override string GetValueString() { return m_f(); }
        }

        private class GenericHybridGauge : ADashGauge
        {
            private Func<float> m_f0;
            private Func<string> m_f1;
            
            public GenericHybridGauge(Func<float> f0, Func<string> f1)
            {
                m_f0 = f0;
                m_f1 = f1;
            }

            public override string GetValueString() { return m_f1(); }
            public override float GetRotation(float min_angle, float max_angle, float min_val, float max_val)
            {
                return DORNEMEXMath.Map(min_val, max_val, min_angle, max_angle, m_f0());
            }
        }

        protected ADashGauge() { }

        /// <summary>
        /// Any gauge type not listed here returns null, and every display component checks for null
        /// and skips its update.
        /// </summary>
        public static ADashGauge CreateDashGauge(GaugeType type, int viewport_idx)
        {
            switch (type)
            {
                case GaugeType.TACH:
                    return make_tach_gauge(viewport_idx);

                case GaugeType.WATER_TEMP:
                    return make_water_temp_gauge(viewport_idx);

                case GaugeType.OIL_TEMP:
                    return make_oil_temp_gauge(viewport_idx);

                case GaugeType.FUEL:
                    return make_fuel_gauge(viewport_idx);

                case GaugeType.GEAR:
                    return make_gear_gauge(viewport_idx);

                case GaugeType.SPEED:
                    return make_speed_gauge(viewport_idx);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns a rotation value for a needle gauge, based on the focus car.
        /// </summary>
        public virtual float GetRotation(float min_angle, float max_angle, float min_val, float max_val) { return min_angle; }

        /// <summary>
        /// Returns a string for an alphanumeric gauge, based on the focus car.
        /// </summary>
        public virtual string GetValueString() { return "---"; }

        protected static PhysType.LCarPacket get_focus_car_packet(int viewport_idx)
        {
            int cidx = DORNEMEXGameMaster.GetGlobal().GetFocusCar(viewport_idx);
            return DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetCarPacket(cidx);
        }

        protected static PhysType.LCarComponentStatus get_focus_car_component_status(int viewport_idx)
        {
            int cidx = DORNEMEXGameMaster.GetGlobal().GetFocusCar(viewport_idx);
            PhysType.LCarComponentStatus ccs;
            PhysDLL.LMPhysicsGetCarComponentStatus(out ccs, cidx);
            return ccs;
        }

        /// <summary>
        /// Scales rpm so the league's real redline reads as a higher dial figure. For Cup, 8000 rpm
        /// shows as 9000 and 4000 shows as 4500.
        /// </summary>
        private static Func<float, float> make_remap_func(float old_redline, float new_redline)
        {
            return (rpm) =>
            {
                return rpm * new_redline / old_redline;
            };
        }

        private static ADashGauge make_tach_gauge(int viewport_idx)
        {
            // For leagues outside these three, remap stays null and the gauge throws when it is
            // first read.
            Func<float, float> remap = null;
            
            var leagueType = DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
           
            switch (leagueType)
            {
                case LeagueType.CUP:
                    remap = make_remap_func(8000f, 9000f);
                    break;
                case LeagueType.XFINITY:
                    remap = make_remap_func(7644f, 8800f);
                    break;
                case LeagueType.TRUCK:
                    remap = make_remap_func(7466f, 8600f);
                    break;
            }

            Func<float> f0 = () => { return remap(get_focus_car_packet(viewport_idx).rpm); };
            // Reads the already remapped rpm and rounds it up for display.
            Func<string> f1 = () => { return UnityEngine.Mathf.CeilToInt(f0()).ToString(); };

            return new GenericHybridGauge(f0, f1);
        }

        private static ADashGauge make_water_temp_gauge(int viewport_idx)
        {
            return new GenericRotationGauge(() => { return get_focus_car_component_status(viewport_idx).water_temp; });
        }

        private static ADashGauge make_oil_temp_gauge(int viewport_idx)
        {
            return new GenericRotationGauge(() => { return get_focus_car_component_status(viewport_idx).oil_temp; });
        }

        private static ADashGauge make_fuel_gauge(int viewport_idx)
        {
            Func<float> f0 = () => { return get_focus_car_component_status(viewport_idx).fuel; };
            // We can't really use this class's normal rotation mechanism because the max value will change
            // based on how long the race is (fuel window size). Kind of unfortunate, so we'll just draw the
            // number here.
            float max_val = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis().fuel_capacity * 3.79f;
            
            // Shows the fuel as a percentage of the maximum, rounded up, so any fuel left reads at
            // least 1.
            Func<string> f1 = () => { float f = UnityEngine.Mathf.InverseLerp(0.0f, max_val, f0()) * 100.0f; return UnityEngine.Mathf.CeilToInt(f).ToString(); };
            return new GenericHybridGauge(f0, f1);
        }

        private static ADashGauge make_gear_gauge(int viewport_idx)
        {
            return new GenericStringGauge(() =>
            {
                int gear = get_focus_car_packet(viewport_idx).gear;
                // Negative gears show as R and zero shows as N.
                if(gear < 0) { return "R"; }
                if(gear == 0) { return "N"; }
                return gear.ToString();
            });
        }

        private static ADashGauge make_speed_gauge(int viewport_idx)
        {
            return new GenericStringGauge(() =>
            {
                float speed = get_focus_car_packet(viewport_idx).speed;
                // Divides speed by 0.44444445, which is the same as multiplying by 2.25, and shows
                // the absolute value so reversing reads positive.
                return DORNEMEXMath.Abs(UnityEngine.Mathf.Round(speed / 0.44444445f)).ToString();
            });
        }
    }
}
