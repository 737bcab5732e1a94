/*
 * Exposes the native phys library to managed code as static extern methods bound through P/Invoke,
 * covering the race lifecycle, cameras, per-car and race data packets, qualifying, yellow flags,
 * multiplayer packets, replay control, scenarios and stages. The class holds no state of its own;
 * all state lives on the native side, and each call crosses into it directly. Most methods name
 * their export through EntryPoint, while the rest bind by the C# method name itself. Results come
 * back as return values, out or ref parameters, or arguments marked [Out], and native strings or
 * memory come back as raw IntPtr.
 */
using System;
using System.Runtime.InteropServices;

public static class PhysDLL
{
	/// <summary>
	/// The library is located by the name phys and loaded on the first call; a missing library
	/// throws DllNotFoundException and a missing export throws EntryPointNotFoundException at that
	/// first call, not when the class is touched.
	/// </summary>
	[DllImport("phys", EntryPoint = "GetRaceMode")]
	public static extern PhysType.RaceMode GetRaceMode();

	/// <summary>
	/// A bool return is marshalled by default as a 4-byte Win32 BOOL, so the native export has to
	/// return a 32-bit value where zero means false; bool parameters such as the one in
	/// PlayerCarForceAI cross the same way.
	/// </summary>
	[DllImport("phys", EntryPoint = "MultiIsEveryoneElseDisconnected")]
	public static extern bool MultiIsEveryoneElseDisconnected();

	[DllImport("phys", EntryPoint = "PlayerCarForceAI")]
	public static extern void PlayerCarForceAI(bool b);

	[DllImport("phys", EntryPoint = "PlayerCarSetLitePhysics")]
	public static extern void PlayerCarSetLitePhysics(bool b);

	/// <summary>
	/// out has the native side write the whole value into dst, so the managed field layout of
	/// AIDebug.Diags has to match what the native code writes or fields read back shifted.
	/// </summary>
	[DllImport("phys", EntryPoint = "AIGetDiags")]
	public static extern void AIGetDiags(out AIDebug.Diags dst, int car);

	[DllImport("phys", EntryPoint = "AISetHatingCar")]
	public static extern void AISetHatingCar(int ai_car, int hated_car);

	[DllImport("phys", EntryPoint = "AIIsAngryIncidentTriggered")]
	public static extern bool AIIsAngryIncidentTriggered(int ai_car);

	/// <summary>
	/// ILSeg uses the default sequential struct layout, so its declared field order (two Point2D
	/// values, then curvature, then width) is the layout the native side fills; reordering those
	/// fields changes what lands where.
	/// </summary>
	[DllImport("phys", EntryPoint = "ILResGetCenterlinePoint")]
	public static extern bool ILResGetCenterlinePoint(out AIDebug.ILSeg dst, int idx);

	[DllImport("phys", EntryPoint = "SpotterGrabNextPhrase")]
	public static extern int SpotterGrabNextPhrase();

	[DllImport("phys", EntryPoint = "SpotterGetCheerTimeRemaining")]
	public static extern float SpotterGetCheerTimeRemaining();

	[DllImport("phys", EntryPoint = "CarDisableAntiTorque")]
	public static extern void CarDisableAntiTorque();

	[DllImport("phys", EntryPoint = "PhysicsIsDLLFailed")]
	public static extern bool PhysicsIsDLLFailed();

	/// <summary>
	/// The export name starts with an underscore and has to match the native symbol exactly; only
	/// EntryPoint decides the binding, not the C# method name.
	/// </summary>
	[DllImport("phys", EntryPoint = "_PhysicsIsPaused")]
	public static extern bool _PhysicsIsPaused();

	/// <summary>
	/// No EntryPoint is given, so the export is looked up by the method name itself; renaming this
	/// method changes which symbol is bound.
	/// </summary>
	[DllImport("phys")]
	public static extern void PhysTaskSetUnityEnabled();

	[DllImport("phys", EntryPoint = "ShimReset")]
	public static extern int ShimReset();

	[DllImport("phys", EntryPoint = "ShimUnloadDLL")]
	public static extern void ShimUnloadDLL();

	/// <summary>
	/// Both the address and the size are IntPtr so they match native pointer width on 32-bit and
	/// 64-bit builds alike.
	/// </summary>
	[DllImport("phys", EntryPoint = "PhysicsMemInit")]
	public static extern void PhysicsMemInit(IntPtr p_mem, IntPtr size);

	[DllImport("phys", EntryPoint = "PhysicsMemDestroy")]
	public static extern void PhysicsMemDestroy();

	[DllImport("phys", EntryPoint = "PhysReplayPlayBegin")]
	public static extern bool PhysReplayPlayBegin();

	[DllImport("phys", EntryPoint = "PhysReplayRewind")]
	public static extern void PhysReplayRewind();

	[DllImport("phys", EntryPoint = "PhysReplayFastForward")]
	public static extern void PhysReplayFastForward();

	[DllImport("phys", EntryPoint = "PhysReplayPause")]
	public static extern void PhysReplayPause();

	[DllImport("phys", EntryPoint = "PhysReplayResume")]
	public static extern void PhysReplayResume();

	[DllImport("phys", EntryPoint = "PhysReplayIsAtEnd")]
	public static extern bool PhysReplayIsAtEnd();

	[DllImport("phys", EntryPoint = "PhysReplayShuttle")]
	public static extern void PhysReplayShuttle(float delta_t);

	[DllImport("phys", EntryPoint = "PhysReplayIsCompletelyHosed")]
	public static extern bool PhysReplayIsCompletelyHosed();

	[DllImport("phys", EntryPoint = "PhysicsCreate")]
	public static extern void PhysicsCreate(IntPtr p_PhobData, IntPtr p_offset);

	/// <summary>
	/// [In] marshals d one way only, into native code, so changes the native side makes to it are
	/// not copied back.
	/// </summary>
	[DllImport("phys", EntryPoint = "PhysicsCreateCar")]
	public static extern void PhysicsCreateCar([In] PhysType.CarPhobConstructionData d);

	/// <summary>
	/// The marshaller neither copies nor frees a returned IntPtr, so the data is read in place, for
	/// example through Marshal.PtrToStructure.
	/// </summary>
	[DllImport("phys", EntryPoint = "PhysicsGetStatePacket")]
	public static extern IntPtr PhysicsGetStatePacket();

	/// <summary>
	/// Strings are marshalled with the default DllImport character set as null-terminated ANSI
	/// copies that live only for the duration of the call.
	/// </summary>
	[DllImport("phys", EntryPoint = "PhysicsBegin")]
	public static extern void PhysicsBegin([In] PhysType.GameOptions opts, string track_name, string driving_backwards_rules, int random_seed32);

	[DllImport("phys", EntryPoint = "PhysicsStart")]
	public static extern void PhysicsStart();

	[DllImport("phys", EntryPoint = "PhysicsRestart")]
	public static extern void PhysicsRestart();

	[DllImport("phys", EntryPoint = "PhysicsAbortRace")]
	public static extern void PhysicsAbortRace();

	[DllImport("phys", EntryPoint = "PhysicsDoFakeReset")]
	public static extern void PhysicsDoFakeReset();

	[DllImport("phys", EntryPoint = "PhysicsRestartNewRaceMode")]
	public static extern void PhysicsRestartNewRaceMode(PhysType.RaceMode race_mode, PhysType.PhysicsRestartType restart_type);

	[DllImport("phys", EntryPoint = "PhysicsPause")]
	public static extern void PhysicsPause();

	[DllImport("phys", EntryPoint = "PhysicsUnpause")]
	public static extern void PhysicsUnpause();

	[DllImport("phys", EntryPoint = "PhysicsSetRaceday")]
	public static extern void PhysicsSetRaceday(bool is_raceday_enabled);

	[DllImport("phys", EntryPoint = "PhysicsStartCSReplay")]
	public static extern void PhysicsStartCSReplay();

	[DllImport("phys", EntryPoint = "PhysicsEndCSReplay")]
	public static extern void PhysicsEndCSReplay();

	[DllImport("phys", EntryPoint = "PhysicsPostRace")]
	public static extern void PhysicsPostRace();

	[DllImport("phys", EntryPoint = "PhysicsStop")]
	public static extern void PhysicsStop();

	[DllImport("phys", EntryPoint = "PhysicsEnd")]
	public static extern void PhysicsEnd();

	[DllImport("phys", EntryPoint = "PhysicsForceRaceOver")]
	public static extern void PhysicsForceRaceOver();

	[DllImport("phys", EntryPoint = "CameraGetTVCamInfo")]
	public static extern void CameraGetTVCamInfo(out PhysType.TVCamInfo dst, int vid);

	[DllImport("phys", EntryPoint = "CameraSetType")]
	public static extern void CameraSetType(int camera, int vid, int should_advance_view);

	[DllImport("phys", EntryPoint = "CameraSetFocusCar")]
	public static extern void CameraSetFocusCar(int car_id, int vid);

	/// <summary>
	/// ref passes the caller's Frame, so native code reads it and any writes it makes show up in
	/// the caller's variable afterwards.
	/// </summary>
	[DllImport("phys", EntryPoint = "CameraSetPitboxCameraFrame")]
	public static extern void CameraSetPitboxCameraFrame(ref CalmeNo.Frame f, float fov, int vid);

	[DllImport("phys", EntryPoint = "CameraSetRaceIntroCamera")]
	public static extern void CameraSetRaceIntroCamera([In] PhysType.RaceIntroCameraData cd);

	[DllImport("phys", EntryPoint = "CameraAdvanceRaceIntroCam")]
	public static extern void CameraAdvanceRaceIntroCam();

	[DllImport("phys", EntryPoint = "CameraMaintainRaceIntroCam")]
	public static extern void CameraMaintainRaceIntroCam();

	[DllImport("phys", EntryPoint = "CameraResetRaceIntroCam")]
	public static extern void CameraResetRaceIntroCam(int cam);

	[DllImport("phys", EntryPoint = "PhysCameraIsUsingTVInCar")]
	public static extern bool PhysCameraIsUsingTVInCar();

	[DllImport("phys", EntryPoint = "PhysCameraShouldNotDrawCar")]
	public static extern bool PhysCameraShouldNotDrawCar();

	[DllImport("phys", EntryPoint = "PhysCameraShouldDrawXRay")]
	public static extern bool PhysCameraShouldDrawXRay();

	[DllImport("phys", EntryPoint = "PhysCameraShouldDrawDash")]
	public static extern bool PhysCameraShouldDrawDash();

	[DllImport("phys", EntryPoint = "PhysCameraShouldNotDrawShadow")]
	public static extern bool PhysCameraShouldNotDrawShadow(int cam_type);

	[DllImport("phys", EntryPoint = "LMPhysicsUpdate")]
	public static extern void LMPhysicsUpdate();

	/// <summary>
	/// [Out] copies native writes back into dst after the call; a reference-type argument shows the
	/// filled fields to the caller, while a value type passed this way leaves the caller's copy
	/// unchanged.
	/// </summary>
	[DllImport("phys", EntryPoint = "LMPhysicsGetPacket")]
	public static extern void LMPhysicsGetPacket([Out] PhysType.LPhysicsPacket dst, int num_viewports);

	[DllImport("phys", EntryPoint = "LMPhysicsGetCarPacket")]
	public static extern void LMPhysicsGetCarPacket([Out] PhysType.LCarPacket dst, int car_idx);

	/// <summary>
	/// out, unlike the [Out]-marked getters, returns a freshly written value through the variable
	/// and needs no initialized argument.
	/// </summary>
	[DllImport("phys", EntryPoint = "LMPhysicsGetPlaceList")]
	public static extern void LMPhysicsGetPlaceList(out PhysType.LPlaceList dst);

	[DllImport("phys", EntryPoint = "LMPhysicsGetCarStats")]
	public static extern void LMPhysicsGetCarStats([Out] PhysType.LCarStats dst, int car_idx);

	[DllImport("phys", EntryPoint = "LMPhysicsGetPitStopStatus")]
	public static extern void LMPhysicsGetPitStopStatus(out PhysType.LCarPitStopStatus dst, int car_idx);

	[DllImport("phys", EntryPoint = "LMPhysicsGetRaceSummary")]
	public static extern void LMPhysicsGetRaceSummary([Out] PhysType.LRaceSummary dst);

	[DllImport("phys", EntryPoint = "DeityGetMessage")]
	public static extern void DeityGetMessage([Out] PhysType.LDeityMessage dst);

	[DllImport("phys", EntryPoint = "LMPhysicsGetAheadBehindList")]
	public static extern void LMPhysicsGetAheadBehindList(out PhysType.LAheadBehindList dst, int viewport);

	[DllImport("phys", EntryPoint = "LMPhysicsGetCarComponentStatus")]
	public static extern void LMPhysicsGetCarComponentStatus(out PhysType.LCarComponentStatus dst, int car_idx);

	[DllImport("phys", EntryPoint = "PhysTaskPXSectionA_BeginTick")]
	public static extern void PhysTaskPXSectionA_BeginTick();

	[DllImport("phys", EntryPoint = "PhysTaskPXSectionA_EndTick")]
	public static extern int PhysTaskPXSectionA_EndTick();

	[DllImport("phys")]
	public static extern void PhysTaskPXSectionB();

	[DllImport("phys", EntryPoint = "PhysTaskPXUpdateReplay")]
	public static extern int PhysTaskPXUpdateReplay();

	/// <summary>
	/// Bound by method name, as are several declarations below; keep the C# names identical to the
	/// exported symbols when editing them.
	/// </summary>
	[DllImport("phys")]
	public static extern void PhysTaskReloadAISkill(PhysType.AIStrength ai_strength, int ai_custom_strength);

	/// <summary>
	/// Each ref Point3D goes across as a reference to the caller's variable, while user and other
	/// are IntPtr values passed through unchanged.
	/// </summary>
	[DllImport("phys")]
	public static extern void PhysPXNotifyContact(IntPtr user, ref CalmeNo.Point3D impulse, ref CalmeNo.Point3D position, int surftype, IntPtr other);

	[DllImport("phys", EntryPoint = "PhysPXNotifyTrigger")]
	public static extern void PhysPXNotifyTrigger(IntPtr user, int surftype);

	[DllImport("phys")]
	public static extern void PhysPXUpdatePXObject(IntPtr user, ref PhysType.LFrame f, ref CalmeNo.Point3D v, ref CalmeNo.Point3D av);

	[DllImport("phys", EntryPoint = "PhysTaskNotifyCollisionCallbacksAreComplete")]
	public static extern void PhysTaskNotifyCollisionCallbacksAreComplete();

	[DllImport("phys", EntryPoint = "PhysTaskNotifyPhysicsUpdateIsComplete")]
	public static extern void PhysTaskNotifyPhysicsUpdateIsComplete();

	[DllImport("phys")]
	public static extern bool PhysPXIsRequired();

	[DllImport("phys")]
	public static extern void test_func();

	[DllImport("phys", EntryPoint = "UtilDisableWindowsCrashDialog")]
	public static extern void UtilDisableWindowsCrashDialog();

	/// <summary>
	/// dst, src and dst_size are all pointer-sized raw values, so no string marshalling happens;
	/// the caller works with unmanaged buffers directly.
	/// </summary>
	[DllImport("phys", EntryPoint = "UtilStringCopy")]
	public static extern void UtilStringCopy(IntPtr dst, IntPtr src, IntPtr dst_size);

	/// <summary>
	/// Returned as IntPtr rather than string; a string return type would make the marshaller free
	/// the native buffer with CoTaskMemFree after converting it.
	/// </summary>
	[DllImport("phys", EntryPoint = "VersionGetString")]
	public static extern IntPtr VersionGetString();

	[DllImport("phys", EntryPoint = "VersionGetNumber")]
	public static extern int VersionGetNumber();

	[DllImport("phys", EntryPoint = "QMStartQualifySequence")]
	public static extern void QMStartQualifySequence();

	[DllImport("phys", EntryPoint = "QMNotifyQualifyStageIsComplete")]
	public static extern void QMNotifyQualifyStageIsComplete(bool was_abandoned);

	/// <summary>
	/// The enum is read straight from the native return value, so its underlying int has to match
	/// the native return width.
	/// </summary>
	[DllImport("phys", EntryPoint = "QMAdvance")]
	public static extern PhysType.QMAdvanceResult QMAdvance();

	[DllImport("phys", EntryPoint = "QMIsAnyPlayerParticipatingInCurrentStage")]
	public static extern bool QMIsAnyPlayerParticipatingInCurrentStage();

	[DllImport("phys", EntryPoint = "QMGetQualifyResult")]
	public static extern void QMGetQualifyResult(out PhysType.DetailedQualifyResult dst, int car);

	[DllImport("phys", EntryPoint = "QMGetQualifyStatus")]
	public static extern void QMGetQualifyStatus(out PhysType.QualifyStatus dst);

	[DllImport("phys", EntryPoint = "DeityCanSkipYellowFlag")]
	public static extern bool DeityCanSkipYellowFlag();

	[DllImport("phys", EntryPoint = "DeitySkipYellowFlag")]
	public static extern void DeitySkipYellowFlag();

	[DllImport("phys")]
	public static extern void YF_PlayerCarRequestPit(int player_idx, PhysType.YFPitIntent intent);

	[DllImport("phys", EntryPoint = "YF_PlayerCarWillPit")]
	public static extern bool YF_PlayerCarWillPit(int player_idx);

	[DllImport("phys", EntryPoint = "YFDebugTriggerYellowFlag")]
	public static extern void YFDebugTriggerYellowFlag();

	[DllImport("phys", EntryPoint = "YFGetLeaderboard")]
	public static extern void YFGetLeaderboard(out PhysType.YFLeaderboard dst);

	[DllImport("phys")]
	public static extern void YFGetCarStatus(out PhysType.YFCarStatus dst, int car_idx);

	[DllImport("phys")]
	public static extern bool MultiSendPacket([Out] FrameworkNetPacket p);

	/// <summary>
	/// sync_point is passed by ref, so the native side can update the caller's value while the
	/// packet goes in under [In].
	/// </summary>
	[DllImport("phys", EntryPoint = "MultiReceivePacket")]
	public static extern PhysType.MultiReceivePacketResult MultiReceivePacket([In] FrameworkNetPacket p, ref PhysType.SyncPointPair sync_point);

	[DllImport("phys")]
	public static extern int MultiGetPhysicsTickError();

	[DllImport("phys")]
	public static extern void MultiNotifyDisconnection();

	[DllImport("phys")]
	public static extern void MultiNotifySyncPoint(int sync_id);

	[DllImport("phys", EntryPoint = "MultiRequestNewSyncPoint")]
	public static extern int MultiRequestNewSyncPoint(int msec_offset);

	/// <summary>
	/// ref marshals the config in and back out, so any native writes reach the caller's variable.
	/// </summary>
	[DllImport("phys", EntryPoint = "ScenarioSetConfig")]
	public static extern void ScenarioSetConfig(ref ScenarioConfig cfg);

	[DllImport("phys", EntryPoint = "ScenarioSetCarConfig")]
	public static extern void ScenarioSetCarConfig(int idx, ref ScenarioCarConfig cfg);

	[DllImport("phys", EntryPoint = "ScenarioAddEvent")]
	public static extern void ScenarioAddEvent(ref PhysType.ScenarioEvent evt);

	[DllImport("phys", EntryPoint = "StageConfigure")]
	public static extern void StageConfigure(ref PhysType.StageConfiguration cfg);

	/// <summary>
	/// [Out] on status follows the same copy-back rule as the LMPhysics getters above.
	/// </summary>
	[DllImport("phys", EntryPoint = "StageGetStatus")]
	public static extern void StageGetStatus([Out] PhysType.StageStatus status);
}
