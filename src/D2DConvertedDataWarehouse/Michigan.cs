/*
 * Supplies, through explicit ID2DConvertedTrackData members, a fixed data set built entirely from
 * literals: an AI parameter object, a physics parameter object, separate garage setups for the
 * player and for the AI cars, a value range per skill level, and a tweaker chosen by league. The
 * setup, AI and physics getters build a new object on each call, so anything a caller or tweaker
 * writes into one result never reaches the next. AI and physics results are returned as object.
 * The three Michigan tweakers cast them back to the nested AI and Physics types, overwrite a few
 * fields and return the same instance.
 */
using DORNEMEX;
using NHostData;

namespace D2DConvertedDataWarehouse
{
    /// <summary>
    /// Internal, since it has no access modifier at namespace level, and every interface member is
    /// implemented explicitly, so the getters can only be reached through an ID2DConvertedTrackData
    /// reference; the class holds no fields, so every instance behaves the same.
    /// </summary>
    class Michigan : ID2DConvertedTrackData
    {
        /// <summary>
        /// Nothing to initialise, because all data comes from the static builders at the moment a
        /// getter is called.
        /// </summary>
        public Michigan()
        {
        }

        /// <summary>
        /// Builds a new AI object whose initializer sets all eighteen fields, so none is left at
        /// the float default of zero. All three Michigan tweakers overwrite power_fade_interval and
        /// start_power_factor on this object, and the truck one also overwrites fuel_per_lap, so
        /// the values here are only the base that those leagues replace.
        /// </summary>
        private static AI MakeAI()
        {
            // Only power_fade_interval and start_power_factor are not plain literals: each
            // multiplies a base (12 and 0.94) by what PowerHelper returns for its argument (1.0
            // and 1.04). This happens on every call, so if the fade helper returned 1.1 the
            // interval would come out as 12 × 1.1 = 13.2.
            return new AI()
            {
                crash_aftershock =                          11.000000f,
                dnf_factor =                                1.000000f,
                exitlane_caution =                          100.000000f,
                force_lane1_entry =                         30.000000f,
                fuel_per_lap =                              1.991989f,
                max_lookahead =                             1.000000f,
                merge_dt =                                  0.500000f,
                merge_t =                                   3.000000f,
                min_lookahead =                             0.500000f,
                pit_offset1 =                               1.000000f,
                pit_speed =                                 55.000000f,
                pitlane_cnt1 =                              2.000000f,
                power_fade_interval =                       12.0f * PowerHelper.GetPowerFadeMultiplier(1.0f),
                start_power_factor =                        0.94f * PowerHelper.GetPowerMultiplier(1.04f),
                tirewear_25_lap =                           52.000000f,
                tirewear_25_speed =                         0.950000f,
                track_reentry_factor =                      1.300000f,
                yellow_factor =                             1.000000f,
            };
        }

        /// <summary>
        /// Fills a new GarageSetup field by field for the AI cars. It has the same shape as
        /// MakePlayerSetup but different values. No Michigan tweaker changes it, because
        /// TweakAISetup returns its input unchanged in all three.
        /// </summary>
        private static GarageSetup MakeAISetup()
        {
            // A new instance per call, so edits made to one returned setup cannot show up in the
            // next.
            GarageSetup gs = new GarageSetup();
            gs.front.swaybar =                              0.316406f;
            gs.front.toe =                                  0.512500f;
            gs.front.height =                               0.000000f;
            gs.front.spoiler =                              0.400000f;
            // The rear swaybar is 0.178506 here, while the player setup leaves it at 0.
            gs.rear.swaybar =                               0.178506f;
            gs.rear.toe =                                   0.500000f;
            gs.rear.height =                                0.000000f;
            gs.rear.spoiler =                               1.000000f;
            // Left and right corners are set separately rather than mirrored: both left tyre
            // pressures (lf 26.25, lr 27.25) are below the right ones (rf 31.5, rr 31.25), and
            // both left cambers (0.64, 0.633333) are above the right ones (0.33, 0.3).
            gs.wheel_lf.spring =                            0.800000f;
            gs.wheel_lf.bump =                              0.128205f;
            gs.wheel_lf.rebound =                           0.512821f;
            gs.wheel_lf.camber =                            0.640000f;
            gs.wheel_lf.tire_pressure =                     26.250000f;
            gs.wheel_rf.spring =                            0.975000f;
            gs.wheel_rf.bump =                              0.192308f;
            gs.wheel_rf.rebound =                           0.576923f;
            gs.wheel_rf.camber =                            0.330000f;
            gs.wheel_rf.tire_pressure =                     31.500000f;
            gs.wheel_lr.spring =                            0.825000f;
            gs.wheel_lr.bump =                              0.089744f;
            gs.wheel_lr.rebound =                           0.282051f;
            gs.wheel_lr.camber =                            0.633333f;
            gs.wheel_lr.tire_pressure =                     27.250000f;
            gs.wheel_rr.spring =                            0.975000f;
            gs.wheel_rr.bump =                              0.141026f;
            gs.wheel_rr.rebound =                           0.282051f;
            gs.wheel_rr.camber =                            0.300000f;
            gs.wheel_rr.tire_pressure =                     31.250000f;
            // wheel_lock 0.610865 and brake_bias 0.70 are both higher than the player's 0.285714
            // and 0.66.
            gs.wheel_lock =                                 0.610865f;
            gs.brake_bias =                                 0.700000f;
            // The seven gear values and rear_end_ratio 3.25 are identical to those in
            // MakePlayerSetup.
            gs.gearbox_0 =                                  3.000000f;
            gs.gearbox_1 =                                  2.000000f;
            gs.gearbox_2 =                                  1.400000f;
            gs.gearbox_3 =                                  1.000000f;
            gs.gearbox_4 =                                  0.600000f;
            gs.gearbox_5 =                                  0.200000f;
            gs.gearbox_6 =                                  0.500000f;
            gs.rear_end_ratio =                             3.250000f;
            gs.wedge =                                      0.480000f;
            gs.left_weight =                                0.542000f;
            gs.nose_weight =                                0.512000f;
            gs.fuel_level =                                 22.000000f;
            // Trim, both trackbar values, tilt, the two reserved fields and qualify_time are
            // written as zero explicitly, so the result does not depend on what GarageSetup starts
            // with; the player setup differs here, with trim 0.075 and trackbar_r 3.0.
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
        /// Builds a new Physics object with all fifteen fields set, including the int
        /// unified_track_type 3 and the flags is_oval true and restrictor_plate false. Among the
        /// Michigan tweakers only the truck one changes anything here, lowering
        /// sim_lite_fuel_factor from 1.22 to 1.15222.
        /// </summary>
        private static Physics MakePhysics()
        {
            // The two compounds differ (compound_l 0.83, compound_r 0.98) while both spoilers are
            // 0.4. grip_factor and wear_factor stay at 1.0, and the sim-lite and arcade-lite
            // variants carry their own grip values (1.15 and 1.25) and fuel factors (1.22 and
            // 1.23).
            return new Physics()
            {
                spotter_time_to_beat =                      40.200000f,
                unified_track_type =                        3,
                arcade_grip =                               0.5f,
                arcade_lite_fuel_factor =                   1.230000f,
                arcade_lite_grip =                          1.250000f,
                compound_l =                                0.830000f,
                compound_r =                                0.980000f,
                fspoiler =                                  0.40000f,
                grip_factor =                               1.000000f,
                is_oval =                                   true,
                restrictor_plate =                          false,
                rspoiler =                                  0.40000f,
                sim_lite_fuel_factor =                      1.220000f,
                sim_lite_grip =                             1.150000f,
                wear_factor =                               1.000000f,
            };
        }
        /// <summary>
        /// Builds the player's starting setup that GetPlayerSetup hands out. Two Michigan tweakers
        /// edit it: the truck one replaces front spoiler 0.35 with 0.15, and the Xfinity one
        /// changes rear_end_ratio from 3.25 to 3.1.
        /// </summary>
        private static GarageSetup MakePlayerSetup()
        {
            // As with the AI setup, a new instance per call keeps one edited result from affecting
            // the next.
            GarageSetup gs = new GarageSetup();
            gs.front.swaybar =                              0.316000f;
            gs.front.toe =                                  0.512500f;
            gs.front.height =                               0.000000f;
            // Front spoiler is 0.35 here against 0.4 in the AI setup; the truck tweaker lowers it
            // further.
            gs.front.spoiler =                              0.350000f;
            gs.rear.swaybar =                               0.000000f;
            gs.rear.toe =                                   0.500000f;
            gs.rear.height =                                0.000000f;
            gs.rear.spoiler =                               1.000000f;
            // Unlike the AI setup, springs are softer on the right front (0.725) than the left
            // front (0.75). Every corner uses the same bump 0.583, and rebound is 0.417 at the
            // front and 0.292 at the rear.
            gs.wheel_lf.spring =                            0.750000f;
            gs.wheel_lf.bump =                              0.583000f;
            gs.wheel_lf.rebound =                           0.417000f;
            gs.wheel_lf.camber =                            0.575000f;
            gs.wheel_lf.tire_pressure =                     25.750000f;
            gs.wheel_rf.spring =                            0.725000f;
            gs.wheel_rf.bump =                              0.583000f;
            gs.wheel_rf.rebound =                           0.417000f;
            gs.wheel_rf.camber =                            0.375000f;
            gs.wheel_rf.tire_pressure =                     31.250000f;
            gs.wheel_lr.spring =                            0.500000f;
            gs.wheel_lr.bump =                              0.583000f;
            gs.wheel_lr.rebound =                           0.292000f;
            gs.wheel_lr.camber =                            0.633333f;
            gs.wheel_lr.tire_pressure =                     27.000000f;
            gs.wheel_rr.spring =                            0.550000f;
            gs.wheel_rr.bump =                              0.583000f;
            gs.wheel_rr.rebound =                           0.292000f;
            gs.wheel_rr.camber =                            0.300000f;
            gs.wheel_rr.tire_pressure =                     30.750000f;
            gs.wheel_lock =                                 0.285714f;
            gs.brake_bias =                                 0.660000f;
            gs.gearbox_0 =                                  3.000000f;
            gs.gearbox_1 =                                  2.000000f;
            gs.gearbox_2 =                                  1.400000f;
            gs.gearbox_3 =                                  1.000000f;
            gs.gearbox_4 =                                  0.600000f;
            gs.gearbox_5 =                                  0.200000f;
            gs.gearbox_6 =                                  0.500000f;
            gs.rear_end_ratio =                             3.250000f;
            gs.wedge =                                      0.500000f;
            gs.left_weight =                                0.542000f;
            gs.nose_weight =                                0.503000f;
            gs.fuel_level =                                 22.000000f;
            // Trim 0.075 and trackbar_r 3.0 are the only nonzero values among the trailing fields,
            // while trackbar_l stays 0.
            gs.trim =                                       0.075000f;
            gs.trackbar_l =                                 0.000000f;
            gs.trackbar_r =                                 3.000000f;
            gs.tilt =                                       0.000000f;
            gs.reserved0 =                                  0.000000f;
            gs.reserved1 =                                  0.000000f;
            gs.qualify_time =                               0.000000f;
            return gs;
        }

        /// <summary>
        /// Each getter delegates to a static builder, so the getters share no state and each call
        /// yields a new object.
        /// </summary>
        GarageSetup ID2DConvertedTrackData.GetPlayerSetup() { return MakePlayerSetup(); }
        GarageSetup ID2DConvertedTrackData.GetAISetup() { return MakeAISetup(); }
        /// <summary>
        /// Returned as object, so a user must cast to Michigan.AI or Michigan.Physics; casting an
        /// object built by another track's class throws InvalidCastException, even where field
        /// names match.
        /// </summary>
        object ID2DConvertedTrackData.GetAITrackInfo() { return MakeAI(); }
        object ID2DConvertedTrackData.GetPhysicsTrackInfo() { return MakePhysics(); }
        /// <summary>
        /// CUP, XFINITY and TRUCK each get a new Michigan tweaker instance. Any other LeagueType
        /// value leaves the switch through default and the method returns null, so a caller has to
        /// handle a null tweaker.
        /// </summary>
        ID2DTrackDataTweaker ID2DConvertedTrackData.GetTweaker(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP:
                    return new MichiganCupTweaker();
                case LeagueType.XFINITY:
                    return new MichiganXfinityTweaker();
                case LeagueType.TRUCK:
                    return new MichiganTruckTweaker();
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Maps each skill to a SkillTable.MakeMinMax pair: Easy 0.802 to 0.9, Medium 0.8815 to
        /// 0.955, Hard 0.951 to 1.0. Both numbers rise with skill, but neighbouring pairs overlap;
        /// for example, Medium starts at 0.8815, below Easy's 0.9. Any other Skill value returns
        /// null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s)
        {
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMax(0.802f, 0.9f);
                case Skill.Medium: return SkillTable.MakeMinMax(0.8815f, 0.955f);
                case Skill.Hard: return SkillTable.MakeMinMax(0.951f, 1.0f);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Holds the AI values for this class in public mutable float fields, so tweakers can
        /// overwrite them in place after casting. It is a separate type from MidOhio.AI: it has
        /// exitlane_caution and force_lane1_entry, which that type lacks, and it lacks that type's
        /// pit side, passing and ym_restart fields.
        /// </summary>
        public class AI
        {
            public float exitlane_caution;
            public float force_lane1_entry;
            public float fuel_per_lap;
            public float max_lookahead;
            public float merge_dt;
            public float merge_t;
            public float min_lookahead;
            public float pit_offset1;
            public float pit_speed;
            public float pitlane_cnt1;
            public float power_fade_interval;
            public float start_power_factor;
            public float tirewear_25_lap;
            public float tirewear_25_speed;
            public float track_reentry_factor;
            public float yellow_factor;
            public float crash_aftershock;
            public float dnf_factor;
        }
        /// <summary>
        /// Holds the physics values for this class. Unlike MidOhio.Physics, it has
        /// arcade_lite_fuel_factor but no per-wheel grip, stiffness or camber fields, no arcade
        /// drag or power fields, and no qualify_laps; the two types are unrelated and cannot be
        /// cast to one another.
        /// </summary>
        public class Physics
        {
            public float spotter_time_to_beat;
            public int unified_track_type;
            public float arcade_lite_grip;
            public float compound_l;
            public float compound_r;
            public float fspoiler;
            public float grip_factor;
            public bool is_oval;
            public bool restrictor_plate;
            public float rspoiler;
            public float sim_lite_fuel_factor;
            public float sim_lite_grip;
            public float wear_factor;
            public float arcade_grip;
            public float arcade_lite_fuel_factor;
        }
    }
}
