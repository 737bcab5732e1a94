namespace PhysType
{
    // Values cross to the physics library as ints: keep the order.

    public enum RaceMode
    {
        RM_INVALID = -1,
        RM_NULL,
        RM_PRACTICE,
        RM_QUALIFY,
        RM_RACE,
        RM_PRERACE,
        VRM_SLEEPY_PRACTICE,
        VRM_SLEEPY_RACE,
    }

    public enum RaceFlag
    {
        RF_INVALID = -1,
        RF_GREEN,
        RF_YELLOW_ROLLING_START,
        RF_YELLOW_STAGE,
        RF_YELLOW_MAYHEM,
        RF_YELLOW_END_OF_RACE,
        Green = RF_GREEN,
    }

    /// <summary>
    /// 0 to 9 are the driving cameras (DORNEMEXGameMaster.is_driving_camera); the rest start at 10.
    /// CAMERA_MAX marks "no camera" (no forced camera on a viewport).
    /// </summary>
    public enum CameraTypeEnum
    {
        CAMERA_NEAR_CHASE,
        CAMERA_FIRST,
        CAMERA_REAR_CHASE,
        CAMERA_BUMPER,
        CAMERA_OVERHEAD,
        CAMERA_TV = 10,
        CAMERA_BLIMP,
        CAMERA_PITBOX,
        CAMERA_RACE_INTRO,
        CAMERA_PITSTOP,
        CAMERA_PITFORK,
        CAMERA_FINISHLINE,
        CAMERA_AERIAL,
        PIT_SINGLE,
        PIT_SPLIT_RIGHT,
        CAMERA_MAX,
    }

    public enum CarType { PLAYER_CAR, AI_CAR, PACE_CAR, GHOST_CAR, NET_CAR }

    public enum SurfaceType
    {
        NONE,
        TERRAIN_ASPHALT,
        TERRAIN_APRON,
        TERRAIN_TRACK_ASPHALT,
        TERRAIN_TRACK_DIRT,
        TERRAIN_PENALTY_GRASS,
        TERRAIN_PENALTY_SAND,
        TERRAIN_PENALTY_BERM,
        WALL,
        CAR,
    }

    /// <summary>
    /// Index into LCarComponentStatus.damage_amount.
    /// </summary>
    public enum ComponentType
    {
        T_aetop,
        T_aerear,
        T_aeleft,
        T_aeright,
        T_tbengine,
        T_tbradiator,
        T_tbwheelLF,
        T_tbwheelRF,
        T_tbwheelLR,
        T_tbwheelRR,
        T_MAX,
    }

    [System.Flags]
    public enum DriverStatus
    {
        DRIVERSTATUS_IS_PLAYER = 0x01,
        DRIVERSTATUS_PIT_DESIRE = 0x02,
        DRIVERSTATUS_PIT_SOON = 0x04,
        DRIVERSTATUS_IN_LANE = 0x08,
        DRIVERSTATUS_IN_STALL = 0x10,
        DRIVERSTATUS_PLAYER_STRANDED = 0x20,
    }

    public enum QualifyType { QT_DISABLED, QT_CLASSIC_2002_STYLE, QT_NEW_STYLE, SESSION = QT_NEW_STYLE }

    public enum QMState { Uninitialized, InProgress, Complete }

    public enum QMAdvanceResult { IS_COMPLETE, IN_PROGRESS }

    public enum PitStopStatus { Inactive, PitTasks, DamageRepair, Penalty }

    // The library's pit stop kinds; the game only relays them (IPitPhobProvider.Start), so no value is named here.
    public enum PitStopType { }

    public enum YFPitIntent { UNSTATED, NOT_PITTING, PITTING, NOT_READY_TO_SKIP, READY_TO_SKIP }

    public enum YellowFlagCarActionSummary { Invalid, DidNotPit, Pitted, PitStall, FreePass, WaveAround }

    public enum AIStrength { HARD, AI_CUSTOM }

    /// <summary>
    /// Flag rules as bits: FLAGS_ALL is yellow and black flags.
    /// </summary>
    public enum Rules
    {
        FLAGS_NONE = 0,
        YELLOW_FLAGS = 0x1,
        BLACK_FLAGS = 0x2,
        STRICT_YELLOWS = 0x4,
        FLAGS_BLACK_ONLY = BLACK_FLAGS,
        FLAGS_ALL = YELLOW_FLAGS | BLACK_FLAGS,
        FLAGS_ALL_STRICT_YELLOWS = FLAGS_ALL | STRICT_YELLOWS,
    }

    [System.Flags]
    public enum GameFlags { LOG_AI_PITSTOP_DATA = 0x1 }

    public enum DamageMode { DMG_OFF, DMG_NONE = DMG_OFF, DMG_NORMAL, DMG_FULL }

    public enum FieldType { Normal, Scenario }

    public enum StageState { StageGreen, StageYellow }

    public enum PhysicsRestartType { PHYS_RESTART_NORMAL, PHYSRESTART_CONTINUE, PHYS_RESTART_ENTIREWEEKEND }

    public enum MultiReceivePacketResult { OK, FAILED }
}
