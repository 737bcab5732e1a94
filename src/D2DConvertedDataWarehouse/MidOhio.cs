/*
 * Supplies, through explicit ID2DConvertedTrackData members, a fixed data set of the same form as
 * Michigan's: an AI object, a physics object, player and AI garage setups, a range per skill level
 * and a tweaker per league. The setup, AI and physics getters build a new object from literals on
 * every call, so edits made by callers or tweakers never carry over. The nested AI and Physics
 * types have their own larger field sets, and the MidOhio tweakers cast to these types. Here the
 * physics object has is_oval false and values set per wheel, and the AI object carries pit side,
 * passing and restart values that Michigan's lacks.
 */
using DORNEMEX;
using NHostData;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Internal class with no fields, whose interface members are all explicit, so its getters are
    /// only reachable through an ID2DConvertedTrackData reference.
    /// </summary>
    class MidOhio : ID2DConvertedTrackData
    {
        /// <summary>
        /// Nothing to initialise; the static builders produce all data on demand.
        /// </summary>
        public MidOhio()
        {
        }

        /// <summary>
        /// Builds a new AI object. Of the 32 fields in MidOhio.AI, the initializer leaves out only
        /// power_fade_interval, so that field stays at the float default 0 unless a tweaker assigns
        /// it; of the three MidOhio tweakers, only the Xfinity one does.
        /// </summary>
        private static AI MakeAI()
        {
            // start_power_factor is 1 times what PowerHelper returns for 1.04, evaluated on each
            // call; a multiplier of 0.95 would give exactly 0.95. pit_side and pit_side_2 have
            // opposite signs (1 and -1), pass_hys_min 0.1 is below pass_hys_max 0.5, and the two
            // bool entries no_shoulder and dont_blend_pits_early are both true.
            return new AI()
            {
                bump_aftershock =                           0.5f,
                checks =                                    2.0f,
                crash_aftershock =                          1.000000f,
                dnf_factor =                                1.000000f,
                fuel_per_lap =                              2.186195f,
                max_lookahead =                             0.8f,
                merge_dt =                                  0.1f,
                merge_t =                                   9.0f,
                min_lookahead =                             0.1f,
                moveout_factor =                            1.0f,
                moveout_timer_f =                           0.5f,
                no_shoulder =                               true,
                pass_hys_min =                              0.1f,
                pass_hys_max =                              0.5f,
                pit_offset1 =                               2.0f,
                pit_side =                                  1.0f,
                pit_side_2 =                                -1.0f,
                pit_speed =                                 40.0f,
                pit_turnin =                                3.5f,
                pitlane_cnt1 =                              2.0f,
                push_lat_sens =                             0.750000f,
                tirewear_25_lap =                           58.000000f,
                tirewear_25_speed =                         0.930000f,
                track_reentry_factor =                      1.2f,
                yellow_factor =                             1.000000f,
                yellow_moveout_f =                          0.2000f,
                zone_margin_factor =                        0.8f,
                start_power_factor =                        1f * PowerHelper.GetPowerMultiplier(1.04f),
                dont_blend_pits_early =                     true,
                ym_restart_intercar =                       10.1346f,
                ym_restart_offset =                         6.9342f
            };
        }

        /// <summary>
        /// Fills a new GarageSetup for the AI cars. No MidOhio tweaker edits it, because
        /// TweakAISetup returns its input in all three, so these values are final for every league.
        /// </summary>
        private static GarageSetup MakeAISetup()
        {
            GarageSetup gs = new GarageSetup();
            // Front swaybar 0.316406 is far below the player's 0.7724762, and the rear swaybar is
            // 0 here against 0.0625 for the player.
            gs.front.swaybar =                              0.316406f;
            gs.front.toe =                                  0.525f;
            gs.front.height =                               0.000000f;
            gs.front.spoiler =                              0.450000f;
            gs.rear.swaybar =                               0.000000f;
            gs.rear.toe =                                   0.600000f;
            gs.rear.height =                                0.000000f;
            gs.rear.spoiler =                               1.000000f;
            // Left and right are nearly symmetric: springs, bump and rebound match per axle, and
            // the only differences are front camber (0.335 left, 0.35 right) and tyre pressure
            // (27.5 and 27.0 at the front, 26.25 and 26.0 at the rear).
            gs.wheel_lf.spring =                            0.937500f;
            gs.wheel_lf.bump =                              0.371795f;
            gs.wheel_lf.rebound =                           0.320513f;
            gs.wheel_lf.camber =                            0.335000f;
            gs.wheel_lf.tire_pressure =                     27.500000f;
            gs.wheel_rf.spring =                            0.937500f;
            gs.wheel_rf.bump =                              0.371795f;
            gs.wheel_rf.rebound =                           0.320513f;
            gs.wheel_rf.camber =                            0.350000f;
            gs.wheel_rf.tire_pressure =                     27.000000f;
            gs.wheel_lr.spring =                            0.475000f;
            gs.wheel_lr.bump =                              0.205128f;
            gs.wheel_lr.rebound =                           0.205128f;
            gs.wheel_lr.camber =                            0.466667f;
            gs.wheel_lr.tire_pressure =                     26.250000f;
            gs.wheel_rr.spring =                            0.475000f;
            gs.wheel_rr.bump =                              0.205128f;
            gs.wheel_rr.rebound =                           0.205128f;
            gs.wheel_rr.camber =                            0.466667f;
            gs.wheel_rr.tire_pressure =                     26.000000f;
            // wheel_lock 0.610865 is the same as in Michigan's AI setup, while brake_bias 0.85 is
            // shared with this class's player setup.
            gs.wheel_lock =                                 0.610865f;
            gs.brake_bias =                                 0.850000f;
            // Gears run 2.4, 1.7, 1.3, 1.0 and then 0.6, 0.2, 0.5, with rear_end_ratio 3.7; the
            // player setup shares the ratio and the last three values but uses 2.35, 1.9, 1.45 and
            // 1.1 for the first four.
            gs.gearbox_0 =                                  2.400000f;
            gs.gearbox_1 =                                  1.700000f;
            gs.gearbox_2 =                                  1.300000f;
            gs.gearbox_3 =                                  1.000000f;
            gs.gearbox_4 =                                  0.600000f;
            gs.gearbox_5 =                                  0.200000f;
            gs.gearbox_6 =                                  0.500000f;
            gs.rear_end_ratio =                             3.700000f;
            gs.wedge =                                      0.500000f;
            // left_weight 0.499998 appears in both setups here, while nose_weight is 0.495 for the
            // AI and 0.53 for the player.
            gs.left_weight =                                0.499998f;
            gs.nose_weight =                                0.495000f;
            gs.fuel_level =                                 22.000000f;
            // Trim, both trackbars, tilt, reserved fields and qualify_time are all written as zero
            // explicitly, in both setups of this class.
            gs.trim =                                       0.000000f;
            gs.trackbar_l =                                 0.000000f;
            gs.trackbar_r =                                 0.000000f;
            gs.tilt =                                       0.000000f;
            gs.reserved0 =                                  0.000000f;
            gs.reserved1 =                                  0.000000f;
            gs.qualify_time =                               0.000000f;
            return gs;
        }
        /// <summary>
        /// Builds a new Physics object with all 28 fields set. TweakPhysics in each MidOhio tweaker
        /// returns it unchanged after the cast, so every league sees these literals.
        /// </summary>
        private static Physics MakePhysics()
        {
            // unified_track_type 1 and qualify_laps 2 go into int fields, and is_oval is false.
            // Grip is set per wheel (0.9 front, 0.918 rear) on top of the overall grip_factor 1.0.
            // Both cambers are -1.8, both rear stiffness values are 0.98, and wear_factor is 0.9.
            // The arcade entries for drag, power, sludge, off-sludge and on-throttle have no
            // counterpart in Michigan.Physics.
            return new Physics()
            {
                spotter_time_to_beat =                      85.000000f,
                unified_track_type =                        1,
                arcade_drag =                               40f,
                arcade_grip =                               0.300000f,
                arcade_lite_grip =                          1.250000f,
                arcade_off_sludge =                         10.000000f,
                arcade_on_throttle =                        0.500000f,
                arcade_power =                              0.95f,
                arcade_sludge =                             5.000000f,
                compound_l =                                0.820000f,
                compound_r =                                0.820000f,
                fspoiler =                                  0.800000f,
                grip_factor =                               1.000000f,
                grip_lf =                                   0.900000f,
                grip_lr =                                   0.918000f,
                grip_rf =                                   0.900000f,
                grip_rr =                                   0.918000f,
                is_oval =                                   false,
                lcamber =                                   -1.800000f,
                qualify_laps =                              2,
                rcamber =                                   -1.800000f,
                restrictor_plate =                          false,
                rspoiler =                                  0.800000f,
                sim_lite_fuel_factor =                      1.250000f,
                sim_lite_grip =                             1.150000f,
                stiff_lr =                                  0.980000f,
                stiff_rr =                                  0.980000f,
                wear_factor =                               0.9f
            };
        }
        /// <summary>
        /// Builds the player's starting setup. None of the MidOhio tweakers edits it, so
        /// GetPlayerSetup's result is final for every league. Compared with the AI setup, the front
        /// spoiler is lower (0.3 against 0.45), wheel_lock is lower (0.28571 against 0.610865) and
        /// nose_weight is higher (0.53 against 0.495).
        /// </summary>
        private static GarageSetup MakePlayerSetup()
        {
            GarageSetup gs = new GarageSetup();
            gs.front.swaybar =                              0.7724762f;
            gs.front.toe =                                  0.525000f;
            gs.front.height =                               0.000000f;
            gs.front.spoiler =                              0.300000f;
            gs.rear.swaybar =                               0.062500f;
            gs.rear.toe =                                   0.600000f;
            gs.rear.height =                                0.000000f;
            gs.rear.spoiler =                               1.000000f;
            // Damping is swapped between axles: the fronts use bump 0.5833333 with rebound
            // 0.41666666, and the rears reverse the pair. Each value, like the spring, camber and
            // tyre pressure (27 front, 26 rear), is identical on the left and right.
            gs.wheel_lf.spring =                            0.937500f;
            gs.wheel_lf.bump =                              0.5833333f;
            gs.wheel_lf.rebound =                           0.41666666f;
            gs.wheel_lf.camber =                            0.350000f;
            gs.wheel_lf.tire_pressure =                     27.000000f;
            gs.wheel_rf.spring =                            0.937500f;
            gs.wheel_rf.bump =                              0.5833333f;
            gs.wheel_rf.rebound =                           0.41666666f;
            gs.wheel_rf.camber =                            0.350000f;
            gs.wheel_rf.tire_pressure =                     27.000000f;
            gs.wheel_lr.spring =                            0.475000f;
            gs.wheel_lr.bump =                              0.41666666f;
            gs.wheel_lr.rebound =                           0.5833333f;
            gs.wheel_lr.camber =                            0.466667f;
            gs.wheel_lr.tire_pressure =                     26.000000f;
            gs.wheel_rr.spring =                            0.475000f;
            gs.wheel_rr.bump =                              0.41666666f;
            gs.wheel_rr.rebound =                           0.5833333f;
            gs.wheel_rr.camber =                            0.466667f;
            gs.wheel_rr.tire_pressure =                     26.000000f;
            gs.wheel_lock =                                 0.28571f;
            gs.brake_bias =                                 0.850000f;
            gs.gearbox_0 =                                  2.350000f;
            gs.gearbox_1 =                                  1.900000f;
            gs.gearbox_2 =                                  1.450000f;
            gs.gearbox_3 =                                  1.100000f;
            gs.gearbox_4 =                                  0.600000f;
            gs.gearbox_5 =                                  0.200000f;
            gs.gearbox_6 =                                  0.500000f;
            gs.rear_end_ratio =                             3.700000f;
            gs.wedge =                                      0.500000f;
            gs.left_weight =                                0.499998f;
            gs.nose_weight =                                0.530000f;
            gs.fuel_level =                                 22.000000f;
            gs.trim =                                       0.000000f;
            gs.trackbar_l =                                 0.000000f;
            gs.trackbar_r =                                 0.000000f;
            gs.tilt =                                       0.000000f;
            gs.reserved0 =                                  0.000000f;
            gs.reserved1 =                                  0.000000f;
            gs.qualify_time =                               0.000000f;
            return gs;
        }

        /// <summary>
        /// Each getter delegates to its static builder, so every call returns a new object and no
        /// state is shared.
        /// </summary>
        GarageSetup ID2DConvertedTrackData.GetPlayerSetup() { return MakePlayerSetup(); }
        GarageSetup ID2DConvertedTrackData.GetAISetup() { return MakeAISetup(); }
        /// <summary>
        /// Returned as object and must be cast to MidOhio.AI or MidOhio.Physics; casting to
        /// Michigan's nested types throws InvalidCastException even where field names coincide.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo() { return MakeAI(); }
        object ID2DConvertedTrackData.GetPhysicsTrackInfo() { return MakePhysics(); }
        /// <summary>
        /// CUP, XFINITY and TRUCK each map to a new MidOhio tweaker; any other LeagueType value
        /// leaves the switch through default and the method returns null.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP:
                    return new MidOhioCupTweaker();
                case LeagueType.XFINITY:
                    return new MidOhioXfinityTweaker();
                case LeagueType.TRUCK:
                    return new MidOhioTruckTweaker();
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Easy 0.655 to 0.9, Medium 0.8275 to 0.95, Hard 0.9 to 1.0. Hard starts exactly where
        /// Easy ends, and Medium overlaps both. Easy's lower bound is well below Michigan's 0.802.
        /// Any other Skill value returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax(0.655f, 0.9f);
                case Skill.Medium: return SkillTable.MakeMinMax(0.8275f, 0.95f);
                case Skill.Hard: return SkillTable.MakeMinMax(0.9f, 1.0f);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Holds the AI values for this class: 30 floats and two bools, all public and mutable, so
        /// a tweaker can assign into the same instance after casting.
        /// </summary>
        public class AI
        {
            public float ym_restart_intercar;
            public float ym_restart_offset;
            public float tirewear_25_speed;
            public float crash_aftershock;
            public float track_reentry_factor;
            public float dnf_factor;
            public float fuel_per_lap;
            public float yellow_factor;
            public float yellow_moveout_f;
            public float max_lookahead;
            public float merge_dt;
            public float merge_t;
            public float min_lookahead;
            public float moveout_factor;
            public float moveout_timer_f;
            public bool no_shoulder;
            public float pass_hys_min;
            public float pass_hys_max;
            public float pit_offset1;
            public float pit_side;
            public float pit_side_2;
            public float pit_speed;
            public float pit_turnin;
            public float pitlane_cnt1;
            public float push_lat_sens;
            public float zone_margin_factor;
            public float bump_aftershock;
            public float tirewear_25_lap;
            public float checks;
            public float power_fade_interval;
            public float start_power_factor;
            public bool dont_blend_pits_early;
        }
        /// <summary>
        /// Holds the physics values for this class: 24 floats, two bools and two ints
        /// (unified_track_type and qualify_laps). The object initializer in MakePhysics sets all of
        /// them.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float stiff_rr;
            public float arcade_drag;
            public float arcade_off_sludge;
            public float arcade_on_throttle;
            public float wear_factor;
            public float arcade_power;
            public float arcade_sludge;
            public float compound_l;
            public float compound_r;
            public float fspoiler;
            public float grip_factor;
            public float grip_lf;
            public float grip_lr;
            public float grip_rf;
            public float grip_rr;
            public bool is_oval;
            public float lcamber;
            public int qualify_laps;
            public float rcamber;
            public bool restrictor_plate;
            public float rspoiler;
            public float sim_lite_fuel_factor;
            public float sim_lite_grip;
            public float arcade_grip;
            public float stiff_lr;
            public float arcade_lite_grip;
        }
    }
}
