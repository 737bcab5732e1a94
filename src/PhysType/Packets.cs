/*
 * Declares every record passed to and from the physics library: car and wheel motion, camera and
 * viewport state, standings and race summaries, flag and stage state, pit, tyre and component
 * status, qualifying and yellow flag boards, and sync points. Nested records such as LFrame and
 * StageConfiguration are laid out inline inside their outer records. Fixed-size arrays are given
 * as ByValArray, so their sizes are part of the shared layout, and several of them take their size
 * from constants or enums declared elsewhere in the PhysType namespace.
 */
using System.Runtime.InteropServices;
using CalmeNo;

namespace PhysType
{
    // Layouts filled or read by the physics library: field order and array sizes are shared with
    // it (bool is a 4-byte int there). Classes are passed [In]/[Out] by pointer, structs by ref/out.

    public struct LFrame
    {
        public Point3D pos;
        public Quat q;
    }

    public struct LWheelPacket
    {
        /// <summary>
        /// Bits for wheel_flags, which is stored as a plain uint, so a test needs a cast:
        /// (wheel_flags &amp; (uint)WHEEL_FLAG.DIRT) != 0.
        /// </summary>
        public enum WHEEL_FLAG : uint { SKIDDING = 0x1, DIRT = 0x2 }

        public LFrame f;
        public float speed;
        public float skid_amount;
        /// <summary>
        /// An enum field, so it crosses as an int holding the SurfaceType value.
        /// </summary>
        public SurfaceType surface;
        public uint wheel_flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LCarPacket
    {
        /// <summary>
        /// Bits for status_flags; the enum is not marked Flags and the field is a plain uint, so
        /// combine and test with casts.
        /// </summary>
        public enum STATUS_FLAG : uint { LOCAL_PLAYER_CAR = 0x1, RPM_IDLING = 0x2, IN_REVERSE = 0x4, DRIVING_BACKWARDS = 0x8 }

        public LFrame rigidbody_f;
        public Point3D velocity;
        public float speed;
        public float rpm;
        public float throttle;
        public float steering;
        public int gear;
        public int cur_lap;
        public int place;
        public float alpha;
        public float draft_gauge;
        public uint status_flags;
        /// <summary>
        /// The four wheel records sit inline in this order, and the order is part of the layout.
        /// </summary>
        public LWheelPacket wheel_lf;
        public LWheelPacket wheel_rf;
        public LWheelPacket wheel_lr;
        public LWheelPacket wheel_rr;
    }

    public struct LCameraPacket
    {
        public Point3D pos;
        public Point3D forward;
        public Point3D up;
        public Point3D v;
        public float fov;
    }

    public struct LViewportPacket
    {
        public int focus_car;
        public CameraTypeEnum camera_type;
        public LCameraPacket camera;
        public int ahead_car0;
    }

    public struct LGameInfo
    {
        public int tick;
        public float approximate_time_to_green;
        public float time_to_syf;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LPhysicsPacket
    {
        /// <summary>
        /// The viewport array is created at this length, so a new packet already holds the four
        /// slots the marshaller copies.
        /// </summary>
        public const int MAX_VIEWPORTS = 4;

        public LGameInfo gameinfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_VIEWPORTS)]
        public LViewportPacket[] viewport = new LViewportPacket[MAX_VIEWPORTS];
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LCarStats
    {
        public int place;
        public int cur_lap;
        public DriverStatus driver_status;
        public float last_laptime;
        public float fastest_lap;
        public float time_from_leader;
        public bool is_pit_open;
        public bool has_finished_stage;
        public float stage_finish_time;
    }

    public struct LPlaceChange
    {
        public int car;
        public int starting_place;
        public int current_place;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LRaceSummary
    {
        public int fastest_lap_car;
        public float fastest_lap_time;
        public int most_laps_led_car;
        public int most_laps_led;
        public LPlaceChange most_improved;
        public LPlaceChange unluckiest;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LDeityMessage
    {
        public RaceFlag race_flag;
        public int num_laps;
        public float time_remaining;
        public float hard_time_remaining;
        public bool is_restart_gwc;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class StageStatus
    {
        /// <summary>
        /// The stage configuration sits inline, so its MAX_STAGES end laps are part of this
        /// record's layout.
        /// </summary>
        public StageConfiguration cfg;
        public StageState state;
        public int cur_stage;
        public int cur_stage_start_lap;
        public int cur_stage_end_lap;
    }

    public struct LPlaceList
    {
        /// <summary>
        /// Sets the capacity of car_by_place, and YFLeaderboard uses the same constant, so both
        /// boards hold up to 64 cars.
        /// </summary>
        public const int MAX_CARS = 64;

        public int cnt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CARS)]
        public int[] car_by_place;
    }

    public struct LCarPitStopStatus
    {
        public PitStopStatus status;
        public float elapsed_time;
        public float total_pit_time;
    }

    public struct LAheadBehindElement
    {
        public int car_idx;
        public int place;
        public float time_from_focus_car;
    }

    public struct LAheadBehindList
    {
        public const int MAX_ELEMENTS = 5;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ELEMENTS)]
        public LAheadBehindElement[] elem;
    }

    public struct LTireStatus
    {
        public float wear;
        public float inner_temp;
        public float middle_temp;
        public float outer_temp;
    }

    public struct LCarComponentStatus
    {
        /// <summary>
        /// Sized by ComponentType.T_MAX, which is 10, so a ComponentType value, or an
        /// LCarDamageType cast to int, indexes it directly.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ComponentType.T_MAX)]
        public float[] damage_amount;
        public float fuel;
        public float est_fuel_laps;
        public float oil_temp;
        public float water_temp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public LTireStatus[] tire_status;
    }

    public struct TVCamInfo
    {
        public int active_camera_index;
        public bool ignore_frame;
    }

    public struct DetailedQualifyResult
    {
        public bool is_valid;
        public int place;
        public int round;
        public float lap_time;
    }

    public struct QualifyStatus
    {
        public QMState state;
        public int round_cnt;
        public int current_round;
        public bool is_time_limited;
        public int place_required_to_advance;
        public float time_required_to_advance;
    }

    public struct YFLeaderboardElement
    {
        public int car;
        public int place;
        public int laps_down;
        public bool intends_to_pit;
        public YellowFlagCarActionSummary action_summary;
        public int place_change_during_this_yellow;
    }

    public struct YFLeaderboard
    {
        public int cnt;
        /// <summary>
        /// Sized by LPlaceList.MAX_CARS, so the yellow flag board keeps the same capacity as the
        /// place list.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LPlaceList.MAX_CARS)]
        public YFLeaderboardElement[] e;
    }

    public struct YFCarStatus
    {
        public int laps_remaining;
        public int fuel_laps_remaining;
        public float estimated_repair_time;
        /// <summary>
        /// Four wear values, one slot per wheel, matching the four tire_status entries in
        /// LCarComponentStatus.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] tire_wear;
    }

    public struct SyncPointPair
    {
        public int sync_id;
        public uint server_ms;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class RaceIntroCameraData
    {
    }
}
