using System.Runtime.InteropServices;

namespace PhysType
{
    [StructLayout(LayoutKind.Sequential)]
    public class GameOptions
    {
        public int race_laps;
        public int rules;
        public int ai_strength;
        public int ai_custom_strength;
        public int qualify_type;
        public int field_type;
        public uint flags;
        public float physics_wear_factor;
        public int damage_mode;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CarPhobConstructionData
    {
        public int size;
        public int _offset;
        public int phobtype;
        public int cartype;
        public int carname;
        public int flags;
        public int body_style;
        public int car_number;
        public int driver_number;
        public int extra;
        public float mass;
        public float mx;
        public float my;
        public float mz;
    }

    public struct ScenarioEvent
    {
        public float action_time;
        public int car;
        public DORNEMEXScenarioEvent.EventType type;
        public float data;
    }

    /// <summary>
    /// The race split into stages: end_lap[i] is the lap on which stage i ends, the last stage ends
    /// with the race. stage_cnt 0 means no stages.
    /// </summary>
    public struct StageConfiguration
    {
        public const int MAX_STAGES = 3;

        public int stage_cnt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_STAGES)]
        public int[] end_lap;

        public bool IsEnabled()
        {
            return stage_cnt > 0;
        }

        public static StageConfiguration CreateEmpty()
        {
            return new StageConfiguration() { stage_cnt = 0, end_lap = new int[MAX_STAGES] };
        }

        /// <summary>
        /// Three even stages over race_laps, for testing.
        /// </summary>
        public static StageConfiguration CreateBogus(int race_laps)
        {
            StageConfiguration c = CreateEmpty();
            for (int i = 0; i < MAX_STAGES; ++i) c.end_lap[i] = race_laps * (i + 1) / MAX_STAGES;
            c.stage_cnt = MAX_STAGES;
            return c;
        }

        /// <summary>
        /// The event's stage ends are set for its full lap count; for a race of lap_cnt laps they
        /// are scaled to it. A stage end of 0, or one not before the race's end, is no stage.
        /// </summary>
        public static StageConfiguration CreateFromEventInfo(IEventInfo ei, int lap_cnt)
        {
            StageConfiguration c = CreateEmpty();
            int[] ends = { ei.stage1EndLap, ei.stage2EndLap };
            for (int i = 0; i < ends.Length; ++i)
            {
                int end = ei.laps > 0 ? (int)System.Math.Round((double)ends[i] * lap_cnt / ei.laps) : 0;
                if (end <= 0 || end >= lap_cnt || (c.stage_cnt > 0 && end <= c.end_lap[c.stage_cnt - 1])) continue;
                c.end_lap[c.stage_cnt++] = end;
            }
            c.end_lap[c.stage_cnt++] = lap_cnt;
            return c;
        }
    }
}
