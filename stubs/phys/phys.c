/*
 * Stands in for the native physics library "phys" (the racing simulation that src/PhysDLL.cs and
 * src/DLLBridge.cs bind to). It does not simulate cars: it keeps the race's plain state (options,
 * track, cars and their laps, race mode, pause, tick, replay, cameras, stages), answers every query
 * with plain values from that state and stores the callbacks DLLBridge installs, calling them to
 * make the cars and to report a race's laps and finishes.
 * Layouts match the C# marshalling in src/PhysType (bool is a 4-byte int). Built by
 * game/Game.csproj into libphys.so beside the game.
 */
#include <stdint.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))
#define VERSION_NUMBER 40
#define MAX_CARS 64
#define MAX_VIEWPORTS 4
#define LAP_TICKS 600 /* every car laps in ten seconds (60 ticks a second) */

typedef struct { float x, y; } Point2D;
typedef struct { float x, y, z; } Point3D;
typedef struct { float x, y, z, w; } Quat;
typedef struct { Point3D basis_x, basis_y, basis_z, origin; } Frame;
typedef struct { Point3D pos; Quat q; } LFrame;
typedef struct { LFrame f; float speed, skid_amount; int surface; uint32_t wheel_flags; } LWheelPacket;
typedef struct {
	LFrame rigidbody_f; Point3D velocity; float speed, rpm, throttle, steering; int gear, cur_lap, place;
	float alpha, draft_gauge; uint32_t status_flags; LWheelPacket wheel_lf, wheel_rf, wheel_lr, wheel_rr;
} LCarPacket;
typedef struct { Point3D pos, forward, up, v; float fov; } LCameraPacket;
typedef struct { int focus_car, camera_type; LCameraPacket camera; int ahead_car0; } LViewportPacket;
typedef struct { int tick; float approximate_time_to_green, time_to_syf; } LGameInfo;
typedef struct { LGameInfo gameinfo; LViewportPacket viewport[MAX_VIEWPORTS]; } LPhysicsPacket;
typedef struct {
	int place, cur_lap, driver_status; float last_laptime, fastest_lap, time_from_leader;
	int is_pit_open, has_finished_stage; float stage_finish_time;
} LCarStats;
typedef struct { int car, starting_place, current_place; } LPlaceChange;
typedef struct { int fastest_lap_car; float fastest_lap_time; int most_laps_led_car, most_laps_led; LPlaceChange most_improved, unluckiest; } LRaceSummary;
typedef struct { int race_flag, num_laps; float time_remaining, hard_time_remaining; int is_restart_gwc; } LDeityMessage;
typedef struct { int stage_cnt; int end_lap[3]; } StageConfiguration;
typedef struct { StageConfiguration cfg; int state, cur_stage, cur_stage_start_lap, cur_stage_end_lap; } StageStatus;
typedef struct { int cnt; int car_by_place[MAX_CARS]; } LPlaceList;
typedef struct { int status; float elapsed_time, total_pit_time; } LCarPitStopStatus;
typedef struct { int car_idx, place; float time_from_focus_car; } LAheadBehindElement;
typedef struct { LAheadBehindElement elem[5]; } LAheadBehindList;
typedef struct { float wear, inner_temp, middle_temp, outer_temp; } LTireStatus;
typedef struct { float damage_amount[10]; float fuel, est_fuel_laps, oil_temp, water_temp; LTireStatus tire_status[4]; } LCarComponentStatus;
typedef struct { int active_camera_index, ignore_frame; } TVCamInfo;
typedef struct { int is_valid, place, round; float lap_time; } DetailedQualifyResult;
typedef struct { int state, round_cnt, current_round, is_time_limited, place_required_to_advance; float time_required_to_advance; } QualifyStatus;
typedef struct { int car, place, laps_down, intends_to_pit, action_summary, place_change_during_this_yellow; } YFLeaderboardElement;
typedef struct { int cnt; YFLeaderboardElement e[MAX_CARS]; } YFLeaderboard;
typedef struct { int laps_remaining, fuel_laps_remaining; float estimated_repair_time; float tire_wear[4]; } YFCarStatus;
typedef struct { int sync_id; uint32_t server_ms; } SyncPointPair;
typedef struct { float action_time; int car, type; float data; } ScenarioEvent;
typedef struct { int race_laps, rules, ai_strength, ai_custom_strength, qualify_type, field_type; uint32_t flags; float physics_wear_factor; int damage_mode; } GameOptions;
typedef struct { int size, _offset, phobtype, cartype, carname, flags, body_style, car_number, driver_number, extra; float mass, mx, my, mz; } CarPhobConstructionData;
typedef struct { int car_number; Point2D dl, dv; } ProxerInfo;
typedef struct { Point2D right; float race_moveout; Point2D race_targ, check_targ, contact_targ; } TargetInfo;
typedef struct {
	TargetInfo targ_info; int64_t msg; Point2D p, v; float steer, lite_steer, brake, throttle, skill_factor, cur_track_wid;
	int contact_car, prox_cnt, hate_car; ProxerInfo prox[8];
} Diags;
typedef struct { Point2D p, r; float curvature, width; } ILSeg;

/* PhysType values used here */
enum { RM_NULL = 0, RM_RACE = 3 };
enum { RF_GREEN = 0 };
enum { PLAYER_CAR = 0, PACE_CAR = 2, GHOST_CAR = 3 };
enum { DRIVERSTATUS_IS_PLAYER = 0x01 };
enum { QM_UNINITIALIZED = 0, QM_IN_PROGRESS = 1, QM_COMPLETE = 2 };
enum { QMA_IS_COMPLETE = 0 };
enum { CAMERA_NEAR_CHASE = 0 };

/* Callbacks installed by DLLBridge (bool is int). */
#define CALLBACK(ret, name, args) typedef ret (*name##_t) args; static name##_t cb_##name;
CALLBACK(void, LogString, (const char *))
CALLBACK(void, AbnormallyTerminate, (void))
CALLBACK(int, GhostGetLineData, (void *, int))
CALLBACK(float, GhostGetLineTime, (void))
CALLBACK(void, PitTasksGet, (void *, int))
CALLBACK(void, PitTasksNotifyFinished, (int))
CALLBACK(void, PitTasksNotifyInit, (void *, int))
CALLBACK(void, PitPhobEnterPitLane, (int))
CALLBACK(void, PitPhobLeavePitLane, (int))
CALLBACK(void, PitPhobNearStall, (int))
CALLBACK(void, PitPhobStart, (int, int, float))
CALLBACK(void, NotifyDamageRepaired, (int))
CALLBACK(int, CLCountNodes, (int))
CALLBACK(void, CLGetNodes, (void *, int, int))
CALLBACK(void, CLGetSFLine, (Point2D *, Point2D *))
CALLBACK(void, CLGetPacecarInfo, (Point2D *, Point2D *, int *))
CALLBACK(void, CLGetPitWall, (Point2D *, Point2D *, int, int))
CALLBACK(float, PitInfoCalcRollingStartTime, (int))
CALLBACK(int, PitInfoGetStallForCar, (int))
CALLBACK(float, PitInfoGetRestartIntercar, (void))
CALLBACK(float, PitInfoGetPitSpeed, (void))
CALLBACK(float, PitInfoGetPitSide, (int))
CALLBACK(float, PitInfoCalcRollingStartLon0, (int, float))
CALLBACK(float, PitInfoGetFlagOffset, (void))
CALLBACK(int, PitInfoDoesPacecarStartOnTrack, (int))
CALLBACK(void, PitInfoGetPitFrameForCar, (Frame *, int))
CALLBACK(void, PitInfoGetStallLocOr, (Point2D *, Point2D *, int))
CALLBACK(int, PitInfoGetStallCount, (void))
CALLBACK(void *, ValueFileTry, (const char *))
CALLBACK(void, ValueFileForget, (void *))
CALLBACK(void *, ValueFileTryTable, (void *, const char *))
CALLBACK(void *, ValueFileTryTableByIndex, (void *, int))
CALLBACK(void, ValueTableGetName, (char *, intptr_t, void *))
CALLBACK(int, ValueTableHasValue, (void *, const char *))
CALLBACK(float, ValueTableGetReal, (void *, const char *))
CALLBACK(float, ValueTableGetScale, (void *, const char *, float))
CALLBACK(int, ValueTableGetInt, (void *, const char *))
CALLBACK(void, ValueTableGetVector3D, (Point3D *, void *, const char *))
CALLBACK(int, ValueTableGetBool, (void *, const char *))
CALLBACK(void, ValueTableGetString, (char *, intptr_t, void *, const char *))
CALLBACK(void *, ValueTableTryTrackInfoTable, (const char *))
CALLBACK(void, ValueTableDump, (void *))
CALLBACK(float, OptionsGetControllerReal, (int, const char *, float))
CALLBACK(int, OptionsGetControllerBool, (int, const char *, int))
CALLBACK(int, OptionsGetPlayerBool, (int, const char *, int))
CALLBACK(int, OptionsGetGameBool, (const char *, int))
CALLBACK(void *, ControlGet, (int, int))
CALLBACK(float, ControlReadAnalog, (void *))
CALLBACK(int, ControlIsDigital, (void *))
CALLBACK(int, ControlReadDigital, (void *))
CALLBACK(int, ControlExists, (void *))
CALLBACK(void, ControlSetRumbleForce, (int, float, float, float, float, float, float))
CALLBACK(void, ControlSetForceFeedback, (int, float, float, float))
CALLBACK(void, ControlClearForces, (int))
CALLBACK(void, WorldGetSetupByCarNumber, (void *, int))
CALLBACK(void, WorldGetUpgradesByCarNumber, (void *, int))
CALLBACK(void, RecordReset, (void))
CALLBACK(void, RecordNewLap, (int, int, float, int))
CALLBACK(void, RecordRaceOver, (int, int, int, float, int))
CALLBACK(void, RecordSetDamageReport, (void *, int))
CALLBACK(float, RecordGetBestLapTime, (int))
CALLBACK(int, TerrainQuery, (void *, void *))
CALLBACK(void, TerrainInvalidateCookie, (int *))
CALLBACK(int, TerrainGetSphereIntersection, (void *, void *))
CALLBACK(int, CreateCar, (LFrame *, float, Point3D *, Point3D *, void *))
CALLBACK(void, CreateGhostCar, (LFrame *, Point3D *))
CALLBACK(void, SetFrame, (int, LFrame *))
CALLBACK(void, SetModelOffset, (int, Point3D *))
CALLBACK(void, SetVelocity, (int, Point3D *))
CALLBACK(void, SetAV, (int, Point3D *))
CALLBACK(void, SetMass, (int, float))
CALLBACK(void, SetCollisionEnabled, (int, uint32_t))
CALLBACK(void, ApplyForce, (int, Point3D *, Point3D *))
CALLBACK(void, ApplyImpulse, (int, Point3D *, Point3D *))
CALLBACK(void, ApplyTorque, (int, Point3D *))
CALLBACK(void, StartNextTick, (void))
CALLBACK(void, Wait, (void))
CALLBACK(void, DoPhysicsCollisionCallbacks, (void))
CALLBACK(void, UpdatePXObjectState, (void))
CALLBACK(void, AddTriangle, (int, Point3D *, Point3D *, Point3D *))
CALLBACK(void, AddSphere, (int, Point3D *, float))
CALLBACK(void, Clear, (void))
CALLBACK(int, GetOrigin, (void *, int))
CALLBACK(int, GetData, (void *, int))
CALLBACK(void, NotifyGlobalEvent, (int))
CALLBACK(void, NotifyViewportEvent, (int, int))

#define INSTALL(name, cb) EXPORT void name(cb##_t f) { cb_##cb = f; }
INSTALL(BGLOGInstallLogStringFn, LogString)
INSTALL(BGLOGInstallAbnormallyTerminateFn, AbnormallyTerminate)
INSTALL(BGGHOSTInstallGhostGetLineDataFn, GhostGetLineData)
INSTALL(BGGHOSTInstallGhostGetLineTimeFn, GhostGetLineTime)
INSTALL(BGPITTASKSInstallPitTasksGetFn, PitTasksGet)
INSTALL(BGPITTASKSInstallPitTasksNotifyFinishedFn, PitTasksNotifyFinished)
INSTALL(BGPITTASKSInstallPitTasksNotifyInitFn, PitTasksNotifyInit)
INSTALL(BGPITTASKSInstallPitPhobEnterPitLaneFn, PitPhobEnterPitLane)
INSTALL(BGPITTASKSInstallPitPhobLeavePitLaneFn, PitPhobLeavePitLane)
INSTALL(BGPITTASKSInstallPitPhobNearStallFn, PitPhobNearStall)
INSTALL(BGPITTASKSInstallPitPhobStartFn, PitPhobStart)
INSTALL(BGPITTASKSInstallNotifyDamageRepairedFn, NotifyDamageRepaired)
INSTALL(BGCLInstallCLCountNodesFn, CLCountNodes)
INSTALL(BGCLInstallCLGetNodesFn, CLGetNodes)
INSTALL(BGCLInstallCLGetSFLineFn, CLGetSFLine)
INSTALL(BGCLInstallCLGetPacecarInfoFn, CLGetPacecarInfo)
INSTALL(BGCLInstallCLGetPitWallFn, CLGetPitWall)
INSTALL(BGPITINFOInstallPitInfoCalcRollingStartTimeFn, PitInfoCalcRollingStartTime)
INSTALL(BGPITINFOInstallPitInfoGetStallForCarFn, PitInfoGetStallForCar)
INSTALL(BGPITINFOInstallPitInfoGetRestartIntercarFn, PitInfoGetRestartIntercar)
INSTALL(BGPITINFOInstallPitInfoGetPitSpeedFn, PitInfoGetPitSpeed)
INSTALL(BGPITINFOInstallPitInfoGetPitSideFn, PitInfoGetPitSide)
INSTALL(BGPITINFOInstallPitInfoCalcRollingStartLon0Fn, PitInfoCalcRollingStartLon0)
INSTALL(BGPITINFOInstallPitInfoGetFlagOffsetFn, PitInfoGetFlagOffset)
INSTALL(BGPITINFOInstallPitInfoDoesPacecarStartOnTrackFn, PitInfoDoesPacecarStartOnTrack)
INSTALL(BGPITINFOInstallPitInfoGetPitFrameForCarFn, PitInfoGetPitFrameForCar)
INSTALL(BGPITINFOInstallPitInfoGetStallLocOrFn, PitInfoGetStallLocOr)
INSTALL(BGPITINFOInstallPitInfoGetStallCountFn, PitInfoGetStallCount)
INSTALL(BGVFInstallValueFileTryFn, ValueFileTry)
INSTALL(BGVFInstallValueFileForgetFn, ValueFileForget)
INSTALL(BGVFInstallValueFileTryTableFn, ValueFileTryTable)
INSTALL(BGVFInstallValueFileTryTableByIndexFn, ValueFileTryTableByIndex)
INSTALL(BGVFInstallValueTableGetNameFn, ValueTableGetName)
INSTALL(BGVFInstallValueTableHasValueFn, ValueTableHasValue)
INSTALL(BGVFInstallValueTableGetRealFn, ValueTableGetReal)
INSTALL(BGVFInstallValueTableGetScaleFn, ValueTableGetScale)
INSTALL(BGVFInstallValueTableGetIntFn, ValueTableGetInt)
INSTALL(BGVFInstallValueTableGetVector3DFn, ValueTableGetVector3D)
INSTALL(BGVFInstallValueTableGetBoolFn, ValueTableGetBool)
INSTALL(BGVFInstallValueTableGetStringFn, ValueTableGetString)
INSTALL(BGVFInstallValueTableTryTrackInfoTableFn, ValueTableTryTrackInfoTable)
INSTALL(BGVFInstallValueTableDumpFn, ValueTableDump)
INSTALL(BGOPTInstallOptionsGetControllerRealFn, OptionsGetControllerReal)
INSTALL(BGOPTInstallOptionsGetControllerBoolFn, OptionsGetControllerBool)
INSTALL(BGOPTInstallOptionsGetPlayerBoolFn, OptionsGetPlayerBool)
INSTALL(BGOPTInstallOptionsGetGameBoolFn, OptionsGetGameBool)
INSTALL(BGCONTROLInstallControlGetFn, ControlGet)
INSTALL(BGCONTROLInstallControlReadAnalogFn, ControlReadAnalog)
INSTALL(BGCONTROLInstallControlIsDigitalFn, ControlIsDigital)
INSTALL(BGCONTROLInstallControlReadDigitalFn, ControlReadDigital)
INSTALL(BGCONTROLInstallControlExistsFn, ControlExists)
INSTALL(BGCONTROLInstallControlSetRumbleForceFn, ControlSetRumbleForce)
INSTALL(BGCONTROLInstallControlSetForceFeedbackFn, ControlSetForceFeedback)
INSTALL(BGCONTROLInstallControlClearForcesFn, ControlClearForces)
INSTALL(BGCARDATAInstallWorldGetSetupByCarNumberFn, WorldGetSetupByCarNumber)
INSTALL(BGCARDATAInstallWorldGetUpgradesByCarNumberFn, WorldGetUpgradesByCarNumber)
INSTALL(BGRECORDInstallRecordResetFn, RecordReset)
INSTALL(BGRECORDInstallRecordNewLapFn, RecordNewLap)
INSTALL(BGRECORDInstallRecordRaceOverFn, RecordRaceOver)
INSTALL(BGRECORDInstallRecordSetDamageReportFn, RecordSetDamageReport)
INSTALL(BGRECORDInstallRecordGetBestLapTimeFn, RecordGetBestLapTime)
INSTALL(BGTERRAINInstallTerrainQueryFn, TerrainQuery)
INSTALL(BGTERRAINInstallTerrainInvalidateCookieFn, TerrainInvalidateCookie)
INSTALL(BGTERRAINInstallTerrainGetSphereIntersectionFn, TerrainGetSphereIntersection)
INSTALL(BGPXInstallCreateCarFn, CreateCar)
INSTALL(BGPXInstallCreateGhostCarFn, CreateGhostCar)
INSTALL(BGPXInstallSetFrameFn, SetFrame)
INSTALL(BGPXInstallSetModelOffsetFn, SetModelOffset)
INSTALL(BGPXInstallSetVelocityFn, SetVelocity)
INSTALL(BGPXInstallSetAVFn, SetAV)
INSTALL(BGPXInstallSetMassFn, SetMass)
INSTALL(BGPXInstallSetCollisionEnabledFn, SetCollisionEnabled)
INSTALL(BGPXInstallApplyForceFn, ApplyForce)
INSTALL(BGPXInstallApplyImpulseFn, ApplyImpulse)
INSTALL(BGPXInstallApplyTorqueFn, ApplyTorque)
INSTALL(BGPXInstallStartNextTickFn, StartNextTick)
INSTALL(BGPXInstallWaitFn, Wait)
INSTALL(BGPXInstallDoPhysicsCollisionCallbacksFn, DoPhysicsCollisionCallbacks)
INSTALL(BGPXInstallUpdatePXObjectStateFn, UpdatePXObjectState)
INSTALL(BGGFXInstallAddTriangleFn, AddTriangle)
INSTALL(BGGFXInstallAddSphereFn, AddSphere)
INSTALL(BGGFXInstallClearFn, Clear)
INSTALL(BGTVCAMInstallGetOriginFn, GetOrigin)
INSTALL(BGTVCAMInstallGetDataFn, GetData)
INSTALL(BGEVENTInstallEventSendFn, NotifyGlobalEvent)
INSTALL(BGEVENTInstallEventSendViewportFn, NotifyViewportEvent)

/* ---- race state ---- */
typedef struct { int cartype, flags, laps; } Car;

static struct {
	int started, paused;
	int race_mode;
	GameOptions opts;
	Car cars[MAX_CARS];
	int ncars;
	int tick, last_tick, replay_tick;
	int cam_type[MAX_VIEWPORTS], focus[MAX_VIEWPORTS];
	StageConfiguration stages;
	int qm_state;
	int next_sync_id;
} S;

static int player_idx(const Car *c)
{
	return c->cartype == PLAYER_CAR ? (c->flags & 0x3) : -1;
}

static int nth_player_car(int player)
{
	for (int i = 0; i < S.ncars; ++i) if (player_idx(&S.cars[i]) == player) return i;
	return 0;
}

/* ---- version, memory, shim ---- */
EXPORT int VersionGetNumber(void) { return VERSION_NUMBER; }
EXPORT const char *VersionGetString(void) { return "phys stand-in 40"; }
EXPORT int ShimReset(void) { return 0; }
EXPORT void ShimUnloadDLL(void) {}
EXPORT int PhysicsIsDLLFailed(void) { return 0; }
EXPORT void PhysTaskSetUnityEnabled(void) {}
EXPORT void PhysicsMemInit(void *p_mem, intptr_t size) {}
EXPORT void PhysicsMemDestroy(void) {}
EXPORT void UtilDisableWindowsCrashDialog(void) {}
EXPORT void test_func(void) {}
EXPORT void UtilStringCopy(char *dst, const char *src, intptr_t dst_size)
{
	if (dst_size <= 0) return;
	strncpy(dst, src ? src : "", (size_t)dst_size - 1);
	dst[dst_size - 1] = 0;
}

/* ---- race lifecycle ---- */
EXPORT void PhysicsCreate(void *p_PhobData, void *p_offset) {}

EXPORT void PhysicsBegin(const GameOptions *opts, const char *track_name, const char *driving_backwards_rules, int random_seed32)
{
	S.opts = *opts;
	S.started = 0; S.paused = 1;
	S.race_mode = RM_NULL;
	S.ncars = 0;
	S.tick = S.last_tick = 0;
	S.qm_state = QM_UNINITIALIZED;
	for (int v = 0; v < MAX_VIEWPORTS; ++v) { S.cam_type[v] = CAMERA_NEAR_CHASE; S.focus[v] = 0; }
}

/* Cars are numbered in creation order; the game makes each car's objects through the installed
 * callbacks, on the grid in car order, the car's slot as its user pointer. */
EXPORT void PhysicsCreateCar(const CarPhobConstructionData *d)
{
	Car *c;
	LFrame f = { { 0.0f, 0.0f, -8.0f * S.ncars }, { 0.0f, 0.0f, 0.0f, 1.0f } };
	Point3D inertia = { d->mx, d->my, d->mz }, offset = { 0.0f, 0.0f, 0.0f };
	if (S.ncars >= MAX_CARS) return;
	c = &S.cars[S.ncars];
	c->cartype = d->cartype; c->flags = d->flags;
	S.ncars++;
	if (c->cartype == GHOST_CAR) cb_CreateGhostCar(&f, &offset);
	else cb_CreateCar(&f, d->mass, &inertia, &offset, c);
	for (int v = 0; v < MAX_VIEWPORTS; ++v) S.focus[v] = nth_player_car(v);
}

EXPORT void PhysicsStart(void)
{
	S.started = 1;
	S.tick = 0;
	for (int i = 0; i < S.ncars; ++i) S.cars[i].laps = 0;
}

EXPORT void PhysicsRestart(void) { PhysicsStart(); }
EXPORT void PhysicsAbortRace(void) { S.started = 0; }
EXPORT void PhysicsDoFakeReset(void) {}
EXPORT void PhysicsRestartNewRaceMode(int race_mode, int restart_type) { S.race_mode = race_mode; PhysicsStart(); }
EXPORT void PhysicsPause(void) { S.paused = 1; }
EXPORT void PhysicsUnpause(void) { S.paused = 0; }
EXPORT int _PhysicsIsPaused(void) { return S.paused; }
EXPORT void PhysicsSetRaceday(int is_raceday_enabled) {}
EXPORT void PhysicsStartCSReplay(void) {}
EXPORT void PhysicsEndCSReplay(void) {}
EXPORT void PhysicsPostRace(void) {}
EXPORT void PhysicsStop(void) { S.started = 0; }
EXPORT void PhysicsEnd(void) { S.started = 0; S.ncars = 0; }
EXPORT void PhysicsForceRaceOver(void) {}

EXPORT int GetRaceMode(void) { return S.race_mode; }
EXPORT void PlayerCarForceAI(int b) {}
EXPORT void PlayerCarSetLitePhysics(int b) {}
EXPORT void CarDisableAntiTorque(void) {}
EXPORT void *PhysicsGetStatePacket(void) { return 0; }

/* ---- ticking: one physics tick per update while started and unpaused ---- */
static int place_of(int car);

/* In a race every racing car crosses the line each LAP_TICKS, in car order (their places), until it
 * has run the race's laps; the game hears of each lap and each finish through its record callbacks. */
static void cross_the_line(void)
{
	for (int i = 0; i < S.ncars; ++i) {
		Car *c = &S.cars[i];
		if (!place_of(i) || c->laps >= S.opts.race_laps) continue;
		cb_RecordNewLap(i, ++c->laps, LAP_TICKS / 60.0f, place_of(i));
		if (c->laps == S.opts.race_laps)
			cb_RecordRaceOver(i, 0, place_of(i) == 1 ? c->laps : 0, c->laps * LAP_TICKS / 60.0f, place_of(i));
	}
}

EXPORT void LMPhysicsUpdate(void)
{
	if (!S.started || S.paused) return;
	S.tick++;
	if (S.race_mode == RM_RACE && S.tick % LAP_TICKS == 0) cross_the_line();
}
EXPORT void PhysTaskPXSectionA_BeginTick(void) {}
EXPORT int PhysTaskPXSectionA_EndTick(void) { return S.last_tick = S.tick; }
EXPORT void PhysTaskPXSectionB(void) {}
EXPORT int PhysTaskPXUpdateReplay(void)
{
	if (!S.paused && S.replay_tick < S.last_tick) S.replay_tick++;
	return S.replay_tick;
}
EXPORT void PhysTaskReloadAISkill(int ai_strength, int ai_custom_strength) {}
EXPORT void PhysPXNotifyContact(void *user, Point3D *impulse, Point3D *position, int surftype, void *other) {}
EXPORT void PhysPXNotifyTrigger(void *user, int surftype) {}
EXPORT void PhysPXUpdatePXObject(void *user, LFrame *f, Point3D *v, Point3D *av) {}
EXPORT void PhysTaskNotifyCollisionCallbacksAreComplete(void) {}
EXPORT void PhysTaskNotifyPhysicsUpdateIsComplete(void) {}
EXPORT int PhysPXIsRequired(void) { return 0; }

/* ---- replay: the ticks ended so far are recorded; playback moves a cursor over them ---- */
EXPORT int PhysReplayPlayBegin(void) { S.replay_tick = 0; return 1; }
EXPORT void PhysReplayRewind(void) { S.replay_tick = 0; }
EXPORT void PhysReplayFastForward(void) {}
EXPORT void PhysReplayPause(void) {}
EXPORT void PhysReplayResume(void) {}
EXPORT int PhysReplayIsAtEnd(void) { return S.replay_tick >= S.last_tick; }
EXPORT void PhysReplayShuttle(float delta_t) {}
EXPORT int PhysReplayIsCompletelyHosed(void) { return 0; }

/* ---- cameras ---- */
EXPORT void CameraGetTVCamInfo(TVCamInfo *dst, int vid) { dst->active_camera_index = -1; dst->ignore_frame = 0; }
EXPORT void CameraSetType(int camera, int vid, int should_advance_view) { if (vid >= 0 && vid < MAX_VIEWPORTS) S.cam_type[vid] = camera; }
EXPORT void CameraSetFocusCar(int car_id, int vid) { if (vid >= 0 && vid < MAX_VIEWPORTS) S.focus[vid] = car_id; }
EXPORT void CameraSetPitboxCameraFrame(Frame *f, float fov, int vid) {}
EXPORT void CameraSetRaceIntroCamera(const void *cd) {}
EXPORT void CameraAdvanceRaceIntroCam(void) {}
EXPORT void CameraMaintainRaceIntroCam(void) {}
EXPORT void CameraResetRaceIntroCam(int cam) {}
EXPORT int PhysCameraIsUsingTVInCar(void) { return 0; }
EXPORT int PhysCameraShouldNotDrawCar(void) { return 0; }
EXPORT int PhysCameraShouldDrawXRay(void) { return 0; }
EXPORT int PhysCameraShouldDrawDash(void) { return 0; }
EXPORT int PhysCameraShouldNotDrawShadow(int cam_type) { return 0; }

/* ---- packets: the cars stand on the grid in car order ---- */
static int is_racing(int car) { return car >= 0 && car < S.ncars && S.cars[car].cartype != PACE_CAR && S.cars[car].cartype != GHOST_CAR; }
static int place_of(int car) { int p = 0; for (int i = 0; i <= car && i < S.ncars; ++i) if (is_racing(i)) ++p; return is_racing(car) ? p : 0; }

EXPORT void LMPhysicsGetPacket(LPhysicsPacket *dst, int num_viewports)
{
	memset(dst, 0, sizeof *dst);
	dst->gameinfo.tick = S.tick;
	for (int v = 0; v < MAX_VIEWPORTS; ++v) {
		LViewportPacket *p = &dst->viewport[v];
		p->focus_car = S.focus[v];
		p->camera_type = S.cam_type[v];
		p->camera.forward.z = 1.0f;
		p->camera.up.y = 1.0f;
		p->camera.fov = 1.0f;
		p->ahead_car0 = place_of(S.focus[v]) > 1 ? S.focus[v] - 1 : -1;
	}
}

EXPORT void LMPhysicsGetCarPacket(LCarPacket *dst, int car_idx)
{
	memset(dst, 0, sizeof *dst);
	dst->rigidbody_f.q.w = 1.0f;
	dst->place = place_of(car_idx);
	dst->alpha = 1.0f;
	if (car_idx >= 0 && car_idx < S.ncars && S.cars[car_idx].cartype == PLAYER_CAR) dst->status_flags = 0x1; /* LOCAL_PLAYER_CAR */
}

EXPORT void LMPhysicsGetPlaceList(LPlaceList *dst)
{
	memset(dst, 0, sizeof *dst);
	for (int i = 0; i < S.ncars; ++i) if (is_racing(i)) dst->car_by_place[dst->cnt++] = i;
}

EXPORT void LMPhysicsGetCarStats(LCarStats *dst, int car_idx)
{
	memset(dst, 0, sizeof *dst);
	dst->place = place_of(car_idx);
	dst->is_pit_open = 1;
	if (car_idx >= 0 && car_idx < S.ncars && S.cars[car_idx].cartype == PLAYER_CAR) dst->driver_status = DRIVERSTATUS_IS_PLAYER;
}

EXPORT void LMPhysicsGetPitStopStatus(LCarPitStopStatus *dst, int car_idx) { memset(dst, 0, sizeof *dst); }

EXPORT void LMPhysicsGetRaceSummary(LRaceSummary *dst)
{
	memset(dst, 0, sizeof *dst);
	dst->fastest_lap_car = dst->most_laps_led_car = dst->most_improved.car = dst->unluckiest.car = -1;
}

EXPORT void DeityGetMessage(LDeityMessage *dst)
{
	memset(dst, 0, sizeof *dst);
	dst->race_flag = RF_GREEN;
	dst->num_laps = S.opts.race_laps;
}

EXPORT void LMPhysicsGetAheadBehindList(LAheadBehindList *dst, int viewport)
{
	int focus = viewport >= 0 && viewport < MAX_VIEWPORTS ? S.focus[viewport] : 0;
	int fp = place_of(focus);
	LPlaceList pl;
	LMPhysicsGetPlaceList(&pl);
	memset(dst, 0, sizeof *dst);
	/* two cars ahead, the focus car, two behind */
	for (int k = 0; k < 5; ++k) {
		int want = fp - 2 + k, car = want > 0 && want <= pl.cnt ? pl.car_by_place[want - 1] : -1;
		dst->elem[k].car_idx = car;
		dst->elem[k].place = car >= 0 ? want : 0;
	}
}

EXPORT void LMPhysicsGetCarComponentStatus(LCarComponentStatus *dst, int car_idx)
{
	memset(dst, 0, sizeof *dst);
	dst->fuel = 1.0f;
}

/* ---- AI, spotter ---- */
EXPORT void AIGetDiags(Diags *dst, int car) { memset(dst, 0, sizeof *dst); }
EXPORT void AISetHatingCar(int ai_car, int hated_car) {}
EXPORT int AIIsAngryIncidentTriggered(int ai_car) { return 0; }
EXPORT int ILResGetCenterlinePoint(ILSeg *dst, int idx) { memset(dst, 0, sizeof *dst); return 0; }
EXPORT int SpotterGrabNextPhrase(void) { return 0; }
EXPORT float SpotterGetCheerTimeRemaining(void) { return 0.0f; }

/* ---- qualifying: one stage, every player in it ---- */
EXPORT void QMStartQualifySequence(void) { S.qm_state = QM_IN_PROGRESS; }
EXPORT void QMNotifyQualifyStageIsComplete(int was_abandoned) { S.qm_state = QM_COMPLETE; }
EXPORT int QMAdvance(void) { S.qm_state = QM_COMPLETE; return QMA_IS_COMPLETE; }
EXPORT int QMIsAnyPlayerParticipatingInCurrentStage(void) { return 1; }
EXPORT void QMGetQualifyResult(DetailedQualifyResult *dst, int car) { memset(dst, 0, sizeof *dst); dst->place = place_of(car); }
EXPORT void QMGetQualifyStatus(QualifyStatus *dst) { memset(dst, 0, sizeof *dst); dst->state = S.qm_state; dst->round_cnt = 1; }

/* ---- yellow flags: none is thrown ---- */
EXPORT int DeityCanSkipYellowFlag(void) { return 0; }
EXPORT void DeitySkipYellowFlag(void) {}
EXPORT void YF_PlayerCarRequestPit(int player_idx, int intent) {}
EXPORT int YF_PlayerCarWillPit(int player_idx) { return 0; }
EXPORT void YFDebugTriggerYellowFlag(void) {}
EXPORT void YFGetLeaderboard(YFLeaderboard *dst)
{
	memset(dst, 0, sizeof *dst);
	for (int i = 0; i < S.ncars; ++i) if (is_racing(i)) { dst->e[dst->cnt].car = i; dst->e[dst->cnt].place = dst->cnt + 1; dst->cnt++; }
}
EXPORT void YFGetCarStatus(YFCarStatus *dst, int car_idx) { memset(dst, 0, sizeof *dst); dst->laps_remaining = S.opts.race_laps; }

/* ---- multiplayer: each race packet carries the requested sync point, until it is reached ----
 * Sync point times are server times: the title server's clock is the wall clock in ms (32 bits). */
typedef struct { int len; unsigned char data[1400]; } FrameworkNetPacket;
static SyncPointPair requested; /* sync_id 0: none */

static uint32_t server_now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_REALTIME, &ts);
	return (uint32_t)((uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u);
}

EXPORT int MultiIsEveryoneElseDisconnected(void) { return 0; }
EXPORT int MultiSendPacket(FrameworkNetPacket *p)
{
	if (requested.sync_id == 0) return 0;
	memcpy(p->data, &requested, sizeof requested);
	p->len = sizeof requested;
	return 1;
}
EXPORT int MultiReceivePacket(const FrameworkNetPacket *p, SyncPointPair *sync_point)
{
	if (p->len != sizeof *sync_point) return 1; /* FAILED */
	memcpy(sync_point, p->data, sizeof *sync_point);
	return 0;
}
EXPORT int MultiGetPhysicsTickError(void) { return 0; }
EXPORT void MultiNotifyDisconnection(void) {}
EXPORT void MultiNotifySyncPoint(int sync_id) { if (sync_id == requested.sync_id) requested.sync_id = 0; }
EXPORT int MultiRequestNewSyncPoint(int msec_offset)
{
	requested.sync_id = ++S.next_sync_id;
	requested.server_ms = server_now_ms() + (uint32_t)msec_offset;
	return requested.sync_id;
}

/* ---- scenarios and stages ---- */
EXPORT void ScenarioSetConfig(void *cfg) {}
EXPORT void ScenarioSetCarConfig(int idx, void *cfg) {}
EXPORT void ScenarioAddEvent(ScenarioEvent *evt) {}
EXPORT void StageConfigure(const StageConfiguration *cfg) { S.stages = *cfg; }
EXPORT void StageGetStatus(StageStatus *status)
{
	memset(status, 0, sizeof *status);
	status->cfg = S.stages;
	status->cur_stage_end_lap = S.stages.stage_cnt > 0 ? S.stages.end_lap[0] : S.opts.race_laps;
}
