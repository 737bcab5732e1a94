/*
 * Connects the game host to a native physics library loaded as "phys". CMemSys loads that library,
 * checks its state and version, and gives it one large block of unmanaged memory. Each other
 * nested subsystem takes one or two host provider interfaces and registers static callbacks with
 * the library, so the native code can pull data from the host and push events back into it.
 * CPhysInitializer builds CMemSys first, so every callback is registered with a library that is
 * already loaded and initialised. Its Destroy call then releases the memory and the library, and
 * tears down every subsystem singleton.
 */
using UnityEngine;
using PhysType;

/// <summary>
/// Holds the whole bridge as private nested types. Each callback subsystem derives from the
/// DORNEMEX singleton base and reaches its providers through that base's static m_instance, because
/// native code can only call static entry points.
/// </summary>
internal class DLLBridge {
    /// <summary>
    /// Owns the native library's lifetime and its memory pool. Construction loads and validates the
    /// library and hands over the memory. Destroy releases everything in reverse and also destroys
    /// every callback singleton.
    /// </summary>
    class CMemSys {
        /// <summary>
        /// The version number the loaded library must report. Any other value stops initialisation
        /// before the memory pool is allocated.
        /// </summary>
        const int EXPECTED_DLL_VERSION_NUMBER = 40;
        /// <summary>
        /// Size of the unmanaged pool in bytes: 200 * 1024 * 1024 = 209,715,200. This still fits in
        /// an int, so new IntPtr(MEMORY_SIZE) takes the value unchanged.
        /// </summary>
        const int MEMORY_SIZE = 200*1024*1024;

        /// <summary>
        /// The steps run in a fixed order: reset the shim, reject a permanently failed library,
        /// reject a wrong version, and only then enable Unity tasking and allocate the pool. As a
        /// result, memory is only handed over to a library that passed every check.
        /// </summary>
        public CMemSys()
        {

            // A nonzero return code from the shim reset means the library could not be brought up.
            // The code goes into the Panic message so the failure can be traced.
            int rc = PhysDLL.ShimReset();
            if (rc != 0) DORNEMEXDebug.Panic(string.Format("Physics DLL shim can not load. {0}", rc));
            // This check needs the shim loaded. The library is unloaded before Panic so a failed
            // library is not left mapped.
            if (PhysDLL.PhysicsIsDLLFailed())
            {
                PhysDLL.ShimUnloadDLL();
                DORNEMEXDebug.Panic("Physics DLL is in permanently failed state.");
            }
            // The version is queried a second time when the message is built, so the text shows
            // the value actually returned. For example, a library that reports 39 yields "expected
            // 40 received 39".
            if (PhysDLL.VersionGetNumber() != EXPECTED_DLL_VERSION_NUMBER)
            {
                PhysDLL.ShimUnloadDLL();
                DORNEMEXDebug.Panic(string.Format("Unexpected Physics DLL version (expected {0} received {1})", EXPECTED_DLL_VERSION_NUMBER, PhysDLL.VersionGetNumber()));
            }
            PhysDLL.PhysTaskSetUnityEnabled();
            System.IntPtr vers = PhysDLL.VersionGetString();
            string vers_s = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(vers);
            // AllocHGlobal returns raw unmanaged memory that the garbage collector neither moves
            // nor frees. The pointer is kept in m_ptr so Destroy can release exactly this block.
            m_ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(MEMORY_SIZE);
            // The native allocator is given the block's address and its byte size. From here on,
            // the library carves its allocations out of this pool instead of allocating on its
            // own.
            PhysDLL.PhysicsMemInit(m_ptr, new System.IntPtr(MEMORY_SIZE));

            report_installation(this);
        }

        /// <summary>
        /// Teardown order matters. The library's allocator is shut down first, then the library is
        /// unloaded, and only then is the pool freed, so native code never touches memory that has
        /// already been released.
        /// </summary>
        public void Destroy()
        {

            PhysDLL.PhysicsMemDestroy();
            PhysDLL.ShimUnloadDLL();
            // Freeing happens after ShimUnloadDLL because the pool belongs to the library's
            // allocator until PhysicsMemDestroy and the unload have both run.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(m_ptr);

            // Each callback subsystem's singleton is destroyed here, after the library is gone. A
            // single CMemSys.Destroy therefore tears down the whole bridge.
            CPitTasksSys.Instance.Destroy();
            CPitInfoSys.Instance.Destroy();
            CLogSys.Instance.Destroy();
            CGhostSys.Instance.Destroy();
            CCenterLineSys.Instance.Destroy();
            CValueFileSys.Instance.Destroy();
            COptSys.Instance.Destroy();
            CControlSys.Instance.Destroy();
            CCarDataSys.Instance.Destroy();
            CRecordSys.Instance.Destroy();
            CTerrainSys.Instance.Destroy();
            CPXSys.Instance.Destroy();
            CGFXSys.Instance.Destroy();
            CTVCamSys.Instance.Destroy();
            CEventSys.Instance.Destroy();

        }

        /// <summary>
        /// Address of the unmanaged pool. It is set once in the constructor and released once in
        /// Destroy.
        /// </summary>
        System.IntPtr m_ptr;
    }

    /// <summary>
    /// Routes the native library's log output and abnormal-termination signal to the host's log
    /// provider.
    /// </summary>
    class CLogSys : DORNEMEX.Types.Singleton<CLogSys> {
        /// <summary>
        /// The provider is stored before set_package runs, because the installed callbacks read
        /// m_lh as soon as the library calls them.
        /// </summary>
        public CLogSys(NHostData.ILogProvider h)
            : base(DORNEMEX.Types.BaseSingleton<CLogSys>.BaseSingletonFlags.NONE) {
            m_lh = h;
            set_package();
        }
        /// <summary>
        /// Static so that AOT builds can hand it to native code; the attribute marks it as a
        /// reverse P/Invoke target. The instance state is reached through m_instance.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(LogString_t))]
        static void LogString(string s) {
            // Strings of two characters or fewer are dropped. For example, "\n" and "ok" never
            // reach the provider, while "abc" does.
            if (s.Length <= 2) return;
            CLogSys.m_instance.m_lh.LogString(s);
        }
        /// <summary>
        /// Forwards the library's termination request to the provider unchanged. What happens next
        /// depends on the provider.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AbnormallyTerminate_t))]
        static void AbnormallyTerminate() {
            CLogSys.m_instance.m_lh.AbnormallyTerminate();
        }
        /// <summary>
        /// Each install function hands one managed delegate to the library, which converts it into
        /// a native function pointer and calls it later.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGLOGInstallLogStringFn(LogString_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGLOGInstallAbnormallyTerminateFn(AbnormallyTerminate_t f);
        /// <summary>
        /// Every delegate is stored in m_package before its install call. This keeps a live managed
        /// reference to it, because the garbage collector cannot see the native function pointer,
        /// and a collected delegate would leave the library calling freed code.
        /// </summary>
        void set_package() {
            m_package.LogString = LogString;
            BGLOGInstallLogStringFn(m_package.LogString);
            m_package.AbnormallyTerminate = AbnormallyTerminate;
            BGLOGInstallAbnormallyTerminateFn(m_package.AbnormallyTerminate);
            report_installation(this);
        }

        /// <summary>
        /// These signatures must match the native callback types exactly, because the marshaller
        /// builds the native thunk from them.
        /// </summary>
        delegate void LogString_t(string s);
        delegate void AbnormallyTerminate_t();
        /// <summary>
        /// Keeps strong references to the installed delegates for as long as this singleton lives.
        /// </summary>
        struct LogFuncPackage {
            public LogString_t LogString;
            public AbnormallyTerminate_t AbnormallyTerminate;
        }
        /// <summary>
        /// Log provider that every callback in this subsystem forwards to.
        /// </summary>
        NHostData.ILogProvider m_lh;
        /// <summary>
        /// Delegates that have been handed to native code. They must stay referenced while the
        /// library can still call them.
        /// </summary>
        LogFuncPackage m_package;
    }

    /// <summary>
    /// Serves ghost-car line frames and the ghost line time to the native library from the host's
    /// ghost data provider.
    /// </summary>
    class CGhostSys : DORNEMEX.Types.Singleton<CGhostSys> {
        public CGhostSys(NHostData.IGhostDataProvider dp)
            : base(DORNEMEX.Types.BaseSingleton<CGhostSys>.BaseSingletonFlags.NONE) {
            m_gdp = dp;
            set_package();
        }
        /// <summary>
        /// Copies the provider's frames one after another into a native buffer and returns how many
        /// it wrote. The caller's buffer must hold at least max structures.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(GhostGetLineData_t))]
        static int GhostGetLineData(System.IntPtr GhostLineFrame_dst, int max) {
            DORNEMEXDebug.Assert(CGhostSys.m_instance.m_gdp != null);
            NHostData.GhostLineFrame[] lines = CGhostSys.m_instance.m_gdp.GetGhostLineFrames();
            DORNEMEXDebug.Assert(lines != null);
            DORNEMEXDebug.Assert(lines.Length > 0);
            // The native capacity max must cover the whole frame array. Only the assertion checks
            // this; the copy loop writes lines.Length entries whatever max is.
            DORNEMEXDebug.Assert(max >= lines.Length);
            // The stride comes from the marshalled size of the first element, so all frames are
            // assumed to share one layout. For example, if SizeOf gives 24, the frames land at
            // offsets 0, 24 and 48.
            int struct_size = System.Runtime.InteropServices.Marshal.SizeOf(lines[0]);
            System.IntPtr ptr = GhostLineFrame_dst;
            for (int i = 0; i < lines.Length; ++i) {
                // With fDeleteOld false, StructureToPtr does not try to free anything already at
                // the destination. That suits a raw native buffer whose old contents are not
                // marshalled objects.
                System.Runtime.InteropServices.Marshal.StructureToPtr(lines[i], ptr, false);
                // The pointer is advanced through a 64-bit integer, so the arithmetic holds on
                // both 32-bit and 64-bit processes.
                ptr = new System.IntPtr(ptr.ToInt64() + struct_size);
            }
            return lines.Length;
        }
        /// <summary>
        /// Returns the provider's ghost line time directly. Only the debug assertion guards against
        /// a missing provider.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(GhostGetLineTime_t))]
        static float GhostGetLineTime() {
            DORNEMEXDebug.Assert(CGhostSys.m_instance.m_gdp != null);
            return CGhostSys.m_instance.m_gdp.GetGhostLineTime();
        }

        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGGHOSTInstallGhostGetLineDataFn(GhostGetLineData_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGGHOSTInstallGhostGetLineTimeFn(GhostGetLineTime_t f);

        /// <summary>
        /// Both delegates are assigned into m_package before either one is installed, so both are
        /// referenced before native code can see them.
        /// </summary>
        void set_package() {
            m_package.GhostGetLineData = GhostGetLineData;
            m_package.GhostGetLineTime = GhostGetLineTime;
            BGGHOSTInstallGhostGetLineDataFn(m_package.GhostGetLineData);
            BGGHOSTInstallGhostGetLineTimeFn(m_package.GhostGetLineTime);
            report_installation(this);
        }

        /// <summary>
        /// The native side passes a destination buffer and its capacity in elements, and receives
        /// the count actually written.
        /// </summary>
        delegate int GhostGetLineData_t(System.IntPtr GhostLineFrame_dst, int max);
        delegate float GhostGetLineTime_t();

        struct GhostFuncPackage {
            public GhostGetLineData_t GhostGetLineData;
            public GhostGetLineTime_t GhostGetLineTime;
        }
        /// <summary>
        /// Holds the two installed ghost delegates so they stay alive.
        /// </summary>
        GhostFuncPackage m_package;
        NHostData.IGhostDataProvider m_gdp;

    }

    /// <summary>
    /// Bridges pit-stop task data and pit-lane progress events between the native library and two
    /// host providers. One provider handles task records and the other handles pit-lane stages.
    /// </summary>
    class CPitTasksSys : DORNEMEX.Types.Singleton<CPitTasksSys> {
        /// <summary>
        /// Eight callbacks are registered. Each one is stored in m_package just before its install
        /// call so it stays alive while native code holds its pointer.
        /// </summary>
        private void set_package() {
            m_package.PitTasksGet = PitTasksGet;
            BGPITTASKSInstallPitTasksGetFn(m_package.PitTasksGet);
            m_package.PitTasksNotifyFinished = PitTasksNotifyFinished;
            BGPITTASKSInstallPitTasksNotifyFinishedFn(m_package.PitTasksNotifyFinished);
            m_package.PitTasksNotifyInit = PitTasksNotifyInit;
            BGPITTASKSInstallPitTasksNotifyInitFn(m_package.PitTasksNotifyInit);
            m_package.PitPhobEnterPitLane = PitPhobEnterPitLane;
            BGPITTASKSInstallPitPhobEnterPitLaneFn(m_package.PitPhobEnterPitLane);
            m_package.PitPhobLeavePitLane = PitPhobLeavePitLane;
            BGPITTASKSInstallPitPhobLeavePitLaneFn(m_package.PitPhobLeavePitLane);
            m_package.PitPhobNearStall = PitPhobNearStall;
            BGPITTASKSInstallPitPhobNearStallFn(m_package.PitPhobNearStall);
            m_package.PitPhobStart = PitPhobStart;
            BGPITTASKSInstallPitPhobStartFn(m_package.PitPhobStart);
            m_package.NotifyDamageRepaired = NotifyDamageRepaired;
            BGPITTASKSInstallNotifyDamageRepairedFn(m_package.NotifyDamageRepaired);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitTasksGetFn(PitTasksGet_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitTasksNotifyFinishedFn(PitTasksNotifyFinished_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitTasksNotifyInitFn(PitTasksNotifyInit_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitPhobEnterPitLaneFn(PitPhobEnterPitLane_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitPhobLeavePitLaneFn(PitPhobLeavePitLane_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitPhobNearStallFn(PitPhobNearStall_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallPitPhobStartFn(PitPhobStart_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITTASKSInstallNotifyDamageRepairedFn(NotifyDamageRepaired_t f);

        /// <summary>
        /// In PitTasksGet_t, the out parameter lets the host fill a task record that the native
        /// side reads back. In PitTasksNotifyInit_t, ref passes the native record in by reference.
        /// </summary>
        delegate void PitTasksGet_t(out NHostData.PitTasks dst, int id);
        delegate void PitTasksNotifyFinished_t(int id);
        delegate void PitTasksNotifyInit_t(ref NHostData.PitTasks src, int id);
        delegate void PitPhobEnterPitLane_t(int car_idx);
        delegate void PitPhobLeavePitLane_t(int car_idx);
        delegate void PitPhobNearStall_t(int car_idx);
        delegate void PitPhobStart_t(int car_idx, int type, float pit_time);
        delegate void NotifyDamageRepaired_t(int car_idx);

        struct PitTasksFuncPackage {
            public PitTasksGet_t PitTasksGet;
            public PitTasksNotifyFinished_t PitTasksNotifyFinished;
            public PitTasksNotifyInit_t PitTasksNotifyInit;
            public PitPhobEnterPitLane_t PitPhobEnterPitLane;
            public PitPhobLeavePitLane_t PitPhobLeavePitLane;
            public PitPhobNearStall_t PitPhobNearStall;
            public PitPhobStart_t PitPhobStart;
            public NotifyDamageRepaired_t NotifyDamageRepaired;
        }
        /// <summary>
        /// Initialised explicitly, but it is a struct field, so it would hold the same null
        /// delegates without the initialiser.
        /// </summary>
        PitTasksFuncPackage m_package = new PitTasksFuncPackage();
        /// <summary>
        /// Provider for task records: get, init, finished and damage-repaired notifications.
        /// </summary>
        NHostData.IPitTasksProvider m_ptp;
        /// <summary>
        /// Provider for pit-lane stage events: entering, leaving, nearing the stall and starting
        /// the stop.
        /// </summary>
        NHostData.IPitPhobProvider m_ppp;
        /// <summary>
        /// The record arrives by ref from native code and is passed on to the provider by value.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitTasksNotifyInit_t))]
        static void PitTasksNotifyInit(ref NHostData.PitTasks src, int id) {
            CPitTasksSys.m_instance.m_ptp.NotifyInit(src, id);
        }
        [AOT.MonoPInvokeCallback(typeof(PitTasksNotifyFinished_t))]
        static void PitTasksNotifyFinished(int id) {
            CPitTasksSys.m_instance.m_ptp.NotifyFinished(id);
        }
        /// <summary>
        /// The provider must assign dst, because the out parameter is what the native caller reads
        /// after the call.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitTasksGet_t))]
        static void PitTasksGet(out NHostData.PitTasks dst, int id) {
            CPitTasksSys.m_instance.m_ptp.Get(out dst, id);
        }
        [AOT.MonoPInvokeCallback(typeof(PitPhobEnterPitLane_t))]
        static void PitPhobEnterPitLane(int car_idx) {
            CPitTasksSys.m_instance.m_ppp.EnterPitLane(car_idx);
        }
        [AOT.MonoPInvokeCallback(typeof(PitPhobLeavePitLane_t))]
        static void PitPhobLeavePitLane(int car_idx) {
            CPitTasksSys.m_instance.m_ppp.LeavePitLane(car_idx);
        }
        [AOT.MonoPInvokeCallback(typeof(PitPhobNearStall_t))]
        static void PitPhobNearStall(int car_idx) {
            CPitTasksSys.m_instance.m_ppp.NearStall(car_idx);
        }
        /// <summary>
        /// The native stop type arrives as a plain int and is cast to PitStopType. Any integer
        /// passes the cast, so the value must match one of the enum's members for the provider to
        /// understand it.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitPhobStart_t))]
        static void PitPhobStart(int car_idx, int type, float pit_time) {
            CPitTasksSys.m_instance.m_ppp.Start(car_idx, (PhysType.PitStopType)type, pit_time);
        }
        /// <summary>
        /// Damage-repaired events go to the task provider, not the pit-lane provider, even though
        /// they are keyed by car index like the stage events.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(NotifyDamageRepaired_t))]
        static void NotifyDamageRepaired(int car_idx) {
            CPitTasksSys.m_instance.m_ptp.NotifyDamageRepaired(car_idx);
        }
        /// <summary>
        /// Both providers are stored before set_package, because any callback may fire once it is
        /// installed.
        /// </summary>
        public CPitTasksSys(NHostData.IPitTasksProvider ptp, NHostData.IPitPhobProvider ppp)
            : base(DORNEMEX.Types.BaseSingleton<CPitTasksSys>.BaseSingletonFlags.NONE) {
            m_ptp = ptp;
            m_ppp = ppp;
            set_package();
        }
    }

    /// <summary>
    /// Answers the native library's track-geometry queries: centreline nodes per pit index, the
    /// start/finish line, pace-car placement and pit-wall segments.
    /// </summary>
    class CCenterLineSys : DORNEMEX.Types.Singleton<CCenterLineSys> {
        private void set_package() {
            m_package.CLCountNodes = CLCountNodes;
            BGCLInstallCLCountNodesFn(m_package.CLCountNodes);
            m_package.CLGetNodes = CLGetNodes;
            BGCLInstallCLGetNodesFn(m_package.CLGetNodes);
            m_package.CLGetSFLine = CLGetSFLine;
            BGCLInstallCLGetSFLineFn(m_package.CLGetSFLine);
            m_package.CLGetPacecarInfo = CLGetPacecarInfo;
            BGCLInstallCLGetPacecarInfoFn(m_package.CLGetPacecarInfo);
            m_package.CLGetPitWall = CLGetPitWall;
            BGCLInstallCLGetPitWallFn(m_package.CLGetPitWall);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCLInstallCLCountNodesFn(CLCountNodes_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCLInstallCLGetNodesFn(CLGetNodes_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCLInstallCLGetSFLineFn(CLGetSFLine_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCLInstallCLGetPacecarInfoFn(CLGetPacecarInfo_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCLInstallCLGetPitWallFn(CLGetPitWall_t f);

        /// <summary>
        /// Returns the node count for a pit index, so the native side can size a buffer before
        /// asking for the nodes.
        /// </summary>
        delegate int CLCountNodes_t(int pit_idx);
        /// <summary>
        /// Fills a native array of centreline nodes, with max as the capacity in elements.
        /// </summary>
        delegate void CLGetNodes_t(System.IntPtr dst_CenterlineNode_array, int pit_idx, int max);
        delegate void CLGetSFLine_t(ref CalmeNo.Point2D dst_p1, ref CalmeNo.Point2D dst_p2);
        delegate void CLGetPacecarInfo_t(ref CalmeNo.Point2D loc, ref CalmeNo.Point2D or, ref int pit);
        delegate void CLGetPitWall_t(ref CalmeNo.Point2D a, ref CalmeNo.Point2D b, int pit, int pitwall_type);

        struct CLFuncPackage {
            public CLCountNodes_t CLCountNodes;
            public CLGetNodes_t CLGetNodes;
            public CLGetSFLine_t CLGetSFLine;
            public CLGetPacecarInfo_t CLGetPacecarInfo;
            public CLGetPitWall_t CLGetPitWall;
        }
        CLFuncPackage m_package;
        NHostData.ICenterLineProvider m_cld;
        /// <summary>
        /// Reports the node count for one pit index. A null array from the provider counts as zero
        /// nodes, so a missing centreline gives 0 rather than a crash.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CLCountNodes_t))]
        static int CLCountNodes(int pit_idx) {
            DORNEMEXDebug.Assert(CCenterLineSys.m_instance.m_cld != null);
            NHostData.CenterLineNode[] data = CCenterLineSys.m_instance.m_cld.GetNodeArray(pit_idx);
            // Null is allowed here, but an empty non-null array is not. A provider with no nodes
            // must return null.
            DORNEMEXDebug.Assert(data == null || data.Length > 0);
            return (data != null) ? data.Length : 0;
        }
        /// <summary>
        /// Writes the same array that CLCountNodes counted into the native buffer. A buffer sized
        /// from that count therefore meets the max assertion, provided the provider returns the
        /// same array both times.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CLGetNodes_t))]
        static void CLGetNodes(System.IntPtr dst_CenterlineNode_array, int pit_idx, int max) {
            DORNEMEXDebug.Assert(CCenterLineSys.m_instance.m_cld != null);
            NHostData.CenterLineNode[] data = CCenterLineSys.m_instance.m_cld.GetNodeArray(pit_idx);
            DORNEMEXDebug.Assert(data != null);
            DORNEMEXDebug.Assert(data.Length > 0);
            // Unlike CLCountNodes, this path asserts a non-null, non-empty array. It should only
            // be reached for pit indices that report a positive count.
            DORNEMEXDebug.Assert(max >= data.Length);
            // The stride is the marshalled size of one node. The nodes are laid out one after
            // another, like the ghost frames.
            int struct_size = System.Runtime.InteropServices.Marshal.SizeOf(data[0]);
            System.IntPtr ptr = dst_CenterlineNode_array;
            for (int i = 0; i < data.Length; ++i) {
                System.Runtime.InteropServices.Marshal.StructureToPtr(data[i], ptr, false);
                ptr = new System.IntPtr(ptr.ToInt64() + struct_size);
            }
        }
        /// <summary>
        /// The provider returns the line as a single segment. Its two endpoints are split into the
        /// two ref outputs the native side expects.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CLGetSFLine_t))]
        static void CLGetSFLine(ref CalmeNo.Point2D dst_p1, ref CalmeNo.Point2D dst_p2) {
            DORNEMEXDebug.Assert(CCenterLineSys.m_instance.m_cld != null);
            CalmeNo.Segment2D sf_line;
            CCenterLineSys.m_instance.m_cld.GetSFLine(out sf_line);
            dst_p1 = sf_line.a;
            dst_p2 = sf_line.b;
        }
        /// <summary>
        /// Pace-car location, orientation and pit number all come from the provider in a single
        /// call.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CLGetPacecarInfo_t))]
        static void CLGetPacecarInfo(ref CalmeNo.Point2D loc, ref CalmeNo.Point2D or, ref int pit) {
            DORNEMEXDebug.Assert(CCenterLineSys.m_instance.m_cld != null);
            // Passing the ref arguments as out is allowed in C#. It requires the provider to
            // assign all three before returning, so the native values are always overwritten.
            CCenterLineSys.m_instance.m_cld.GetPacecarInfo(out loc, out or, out pit);
        }
        /// <summary>
        /// Returns the endpoints of one pit-wall segment for a given pit. The wall type is an int
        /// that must name the inside or the outside arc.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CLGetPitWall_t))]
        static void CLGetPitWall(ref CalmeNo.Point2D a, ref CalmeNo.Point2D b, int pit, int pitwall_type) {
            DORNEMEXDebug.Assert(CCenterLineSys.m_instance.m_cld != null);
            // Only the two arc kinds are accepted, and this is checked by assertion. Any other
            // integer would still be cast to EPitWallType in a build that skips the assertion.
            DORNEMEXDebug.Assert(pitwall_type == (int)NHostData.EPitWallType.PITARC_INSIDE || pitwall_type == (int)NHostData.EPitWallType.PITARC_OUTSIDE);
            CalmeNo.Segment2D seg;
            CCenterLineSys.m_instance.m_cld.GetPitWall(out seg, pit, (NHostData.EPitWallType)pitwall_type);
            a = seg.a;
            b = seg.b;
        }
        /// <summary>
        /// The provider is stored before registration so every callback finds it set.
        /// </summary>
        public CCenterLineSys(NHostData.ICenterLineProvider ld)
            : base(DORNEMEX.Types.BaseSingleton<CCenterLineSys>.BaseSingletonFlags.NONE) {
            m_cld = ld;
            set_package();
        }
    }

    /// <summary>
    /// Exposes rolling-start timing, pit speed and side, flag offset, and stall layout to the
    /// native library. The data comes from a pit-info provider and a pit-stall provider.
    /// </summary>
    class CPitInfoSys : DORNEMEX.Types.Singleton<CPitInfoSys> {
        private void set_package() {
            m_package.PitInfoCalcRollingStartTime = PitInfoCalcRollingStartTime;
            BGPITINFOInstallPitInfoCalcRollingStartTimeFn(m_package.PitInfoCalcRollingStartTime);
            m_package.PitInfoGetStallForCar = PitInfoGetStallForCar;
            BGPITINFOInstallPitInfoGetStallForCarFn(m_package.PitInfoGetStallForCar);
            m_package.PitInfoGetRestartIntercar = PitInfoGetRestartIntercar;
            BGPITINFOInstallPitInfoGetRestartIntercarFn(m_package.PitInfoGetRestartIntercar);
            m_package.PitInfoGetPitSpeed = PitInfoGetPitSpeed;
            BGPITINFOInstallPitInfoGetPitSpeedFn(m_package.PitInfoGetPitSpeed);
            m_package.PitInfoGetPitSide = PitInfoGetPitSide;
            BGPITINFOInstallPitInfoGetPitSideFn(m_package.PitInfoGetPitSide);
            m_package.PitInfoCalcRollingStartLon0 = PitInfoCalcRollingStartLon0;
            BGPITINFOInstallPitInfoCalcRollingStartLon0Fn(m_package.PitInfoCalcRollingStartLon0);
            m_package.PitInfoGetFlagOffset = PitInfoGetFlagOffset;
            BGPITINFOInstallPitInfoGetFlagOffsetFn(m_package.PitInfoGetFlagOffset);
            m_package.PitInfoDoesPacecarStartOnTrack = PitInfoDoesPacecarStartOnTrack;
            BGPITINFOInstallPitInfoDoesPacecarStartOnTrackFn(m_package.PitInfoDoesPacecarStartOnTrack);
            m_package.PitInfoGetPitFrameForCar = PitInfoGetPitFrameForCar;
            BGPITINFOInstallPitInfoGetPitFrameForCarFn(m_package.PitInfoGetPitFrameForCar);
            m_package.PitInfoGetStallLocOr = PitInfoGetStallLocOr;
            BGPITINFOInstallPitInfoGetStallLocOrFn(m_package.PitInfoGetStallLocOr);
            m_package.PitInfoGetStallCount = PitInfoGetStallCount;
            BGPITINFOInstallPitInfoGetStallCountFn(m_package.PitInfoGetStallCount);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoCalcRollingStartTimeFn(PitInfoCalcRollingStartTime_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetStallForCarFn(PitInfoGetStallForCar_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetRestartIntercarFn(PitInfoGetRestartIntercar_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetPitSpeedFn(PitInfoGetPitSpeed_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetPitSideFn(PitInfoGetPitSide_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoCalcRollingStartLon0Fn(PitInfoCalcRollingStartLon0_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetFlagOffsetFn(PitInfoGetFlagOffset_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoDoesPacecarStartOnTrackFn(PitInfoDoesPacecarStartOnTrack_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetPitFrameForCarFn(PitInfoGetPitFrameForCar_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetStallLocOrFn(PitInfoGetStallLocOr_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPITINFOInstallPitInfoGetStallCountFn(PitInfoGetStallCount_t f);

        /// <summary>
        /// The bool parameters and results in these delegates use the marshaller's default bool
        /// layout on both directions of the call.
        /// </summary>
        delegate float PitInfoCalcRollingStartTime_t(bool is_long_intro);
        delegate int PitInfoGetStallForCar_t(int car_num);
        delegate float PitInfoGetRestartIntercar_t();
        delegate float PitInfoGetPitSpeed_t();
        delegate float PitInfoGetPitSide_t(int pit_number);
        delegate float PitInfoCalcRollingStartLon0_t(bool is_long_intro, float t);
        delegate float PitInfoGetFlagOffset_t();
        delegate bool PitInfoDoesPacecarStartOnTrack_t(bool is_long_intro);
        delegate void PitInfoGetPitFrameForCar_t(out CalmeNo.Frame dst, int car_num);
        delegate void PitInfoGetStallLocOr_t(out CalmeNo.Point2D loc, out CalmeNo.Point2D or, int stall_idx);
        delegate int PitInfoGetStallCount_t();

        struct PitInfoFuncPackage {
            public PitInfoCalcRollingStartTime_t PitInfoCalcRollingStartTime;
            public PitInfoGetStallForCar_t PitInfoGetStallForCar;
            public PitInfoGetRestartIntercar_t PitInfoGetRestartIntercar;
            public PitInfoGetPitSpeed_t PitInfoGetPitSpeed;
            public PitInfoGetPitSide_t PitInfoGetPitSide;
            public PitInfoCalcRollingStartLon0_t PitInfoCalcRollingStartLon0;
            public PitInfoGetFlagOffset_t PitInfoGetFlagOffset;
            public PitInfoDoesPacecarStartOnTrack_t PitInfoDoesPacecarStartOnTrack;
            public PitInfoGetPitFrameForCar_t PitInfoGetPitFrameForCar;
            public PitInfoGetStallLocOr_t PitInfoGetStallLocOr;
            public PitInfoGetStallCount_t PitInfoGetStallCount;
        }
        /// <summary>
        /// Initialised like the pit-tasks package; this only makes explicit the default all-null
        /// struct.
        /// </summary>
        PitInfoFuncPackage m_package = new PitInfoFuncPackage();
        /// <summary>
        /// Serves the race-level queries: rolling-start time and position, restart spacing, pit
        /// speed and side, flag offset, and whether the pace car starts on track.
        /// </summary>
        NHostData.IPitInfoProvider m_pip;
        /// <summary>
        /// Serves the stall-level queries: the stall for a car, the pit frame for a car, the stall
        /// count, and each stall's location and orientation.
        /// </summary>
        NHostData.IPitStallProvider m_psp;
        /// <summary>
        /// The intro-length flag is passed straight through. The provider alone decides how it
        /// changes the rolling-start time.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitInfoCalcRollingStartTime_t))]
        static float PitInfoCalcRollingStartTime(bool is_long_intro) {
            return CPitInfoSys.m_instance.m_pip.CalcRollingStartTime(is_long_intro);
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetStallForCar_t))]
        static int PitInfoGetStallForCar(int car_num) {
            return CPitInfoSys.m_instance.m_psp.GetStallForCar(car_num);
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetRestartIntercar_t))]
        static float PitInfoGetRestartIntercar() {
            return CPitInfoSys.m_instance.m_pip.GetRestartIntercar();
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetPitSpeed_t))]
        static float PitInfoGetPitSpeed() {
            return CPitInfoSys.m_instance.m_pip.GetPitSpeed();
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetPitSide_t))]
        static float PitInfoGetPitSide(int pit_number) {
            return CPitInfoSys.m_instance.m_pip.GetPitSide(pit_number);
        }
        /// <summary>
        /// The result depends on both the intro flag and the value t. Neither is changed here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitInfoCalcRollingStartLon0_t))]
        static float PitInfoCalcRollingStartLon0(bool is_long_intro, float t) {
            return CPitInfoSys.m_instance.m_pip.CalcRollingStartLon0(is_long_intro, t);
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetFlagOffset_t))]
        static float PitInfoGetFlagOffset() {
            return CPitInfoSys.m_instance.m_pip.GetFlagOffset();
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoDoesPacecarStartOnTrack_t))]
        static bool PitInfoDoesPacecarStartOnTrack(bool is_long_intro) {
            return CPitInfoSys.m_instance.m_pip.DoesPacecarStartOnTrack(is_long_intro);
        }
        /// <summary>
        /// Builds the car's pit frame in the provider and hands it back through out, which the
        /// native caller reads after the call returns.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetPitFrameForCar_t))]
        static void PitInfoGetPitFrameForCar(out CalmeNo.Frame dst, int car_num) {
            CPitInfoSys.m_instance.m_psp.GetPitFrameForCar(out dst, car_num);
        }
        /// <summary>
        /// Returns a stall's position and orientation as two points for the given stall index.
        /// Valid indices are set by what the provider reports from GetStallCount.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetStallLocOr_t))]
        static void PitInfoGetStallLocOr(out CalmeNo.Point2D loc, out CalmeNo.Point2D or, int stall_idx) {
            CPitInfoSys.m_instance.m_psp.GetStallLocOr(out loc, out or, stall_idx);
        }
        [AOT.MonoPInvokeCallback(typeof(PitInfoGetStallCount_t))]
        static int PitInfoGetStallCount() {
            return CPitInfoSys.m_instance.m_psp.GetStallCount();
        }
        /// <summary>
        /// Both providers are stored before set_package, so callbacks from either group can run as
        /// soon as they are installed.
        /// </summary>
        public CPitInfoSys(NHostData.IPitInfoProvider pip, NHostData.IPitStallProvider psp)
            : base(DORNEMEX.Types.BaseSingleton<CPitInfoSys>.BaseSingletonFlags.NONE) {
            m_pip = pip;
            m_psp = psp;
            set_package();
        }
    }

    /// <summary>
    /// Lets the native library open value files and read typed values from their tables. File and
    /// table objects are exchanged as opaque IntPtr handles that a CIntPtrValueFileService maps
    /// back to host objects.
    /// </summary>
    class CValueFileSys : DORNEMEX.Types.Singleton<CValueFileSys> {
        private void set_package() {
            m_package.ValueFileTry = ValueFileTry;
            BGVFInstallValueFileTryFn(m_package.ValueFileTry);
            m_package.ValueFileForget = ValueFileForget;
            BGVFInstallValueFileForgetFn(m_package.ValueFileForget);
            m_package.ValueFileTryTable = ValueFileTryTable;
            BGVFInstallValueFileTryTableFn(m_package.ValueFileTryTable);
            m_package.ValueFileTryTableByIndex = ValueFileTryTableByIndex;
            BGVFInstallValueFileTryTableByIndexFn(m_package.ValueFileTryTableByIndex);
            m_package.ValueTableGetName = ValueTableGetName;
            BGVFInstallValueTableGetNameFn(m_package.ValueTableGetName);
            m_package.ValueTableHasValue = ValueTableHasValue;
            BGVFInstallValueTableHasValueFn(m_package.ValueTableHasValue);
            m_package.ValueTableGetReal = ValueTableGetReal;
            BGVFInstallValueTableGetRealFn(m_package.ValueTableGetReal);
            m_package.ValueTableGetScale = ValueTableGetScale;
            BGVFInstallValueTableGetScaleFn(m_package.ValueTableGetScale);
            m_package.ValueTableGetInt = ValueTableGetInt;
            BGVFInstallValueTableGetIntFn(m_package.ValueTableGetInt);
            m_package.ValueTableGetVector3D = ValueTableGetVector3D;
            BGVFInstallValueTableGetVector3DFn(m_package.ValueTableGetVector3D);
            m_package.ValueTableGetBool = ValueTableGetBool;
            BGVFInstallValueTableGetBoolFn(m_package.ValueTableGetBool);
            m_package.ValueTableGetString = ValueTableGetString;
            BGVFInstallValueTableGetStringFn(m_package.ValueTableGetString);
            m_package.ValueTableTryTrackInfoTable = ValueTableTryTrackInfoTable;
            BGVFInstallValueTableTryTrackInfoTableFn(m_package.ValueTableTryTrackInfoTable);
            m_package.ValueTableDump = ValueTableDump;
            BGVFInstallValueTableDumpFn(m_package.ValueTableDump);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueFileTryFn(ValueFileTry_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueFileForgetFn(ValueFileForget_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueFileTryTableFn(ValueFileTryTable_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueFileTryTableByIndexFn(ValueFileTryTableByIndex_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetNameFn(ValueTableGetName_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableHasValueFn(ValueTableHasValue_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetRealFn(ValueTableGetReal_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetScaleFn(ValueTableGetScale_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetIntFn(ValueTableGetInt_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetVector3DFn(ValueTableGetVector3D_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetBoolFn(ValueTableGetBool_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableGetStringFn(ValueTableGetString_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableTryTrackInfoTableFn(ValueTableTryTrackInfoTable_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGVFInstallValueTableDumpFn(ValueTableDump_t f);

        delegate System.IntPtr ValueFileTry_t(string name);
        delegate void ValueFileForget_t(System.IntPtr pfile);
        delegate System.IntPtr ValueFileTryTable_t(System.IntPtr pfile, string name);
        delegate System.IntPtr ValueFileTryTableByIndex_t(System.IntPtr pfile, int idx);
        /// <summary>
        /// Copies the table's name into a native buffer. dst is the buffer and size is its
        /// capacity, passed as a pointer-sized integer.
        /// </summary>
        delegate void ValueTableGetName_t(System.IntPtr dst, System.IntPtr size, System.IntPtr ptable);
        delegate bool ValueTableHasValue_t(System.IntPtr ptable, string key);
        delegate float ValueTableGetReal_t(System.IntPtr ptable, string key);
        delegate float ValueTableGetScale_t(System.IntPtr ptable, string key, float t);
        delegate int ValueTableGetInt_t(System.IntPtr ptable, string key);
        delegate void ValueTableGetVector3D_t(ref CalmeNo.Point3D dst, System.IntPtr ptable, string key);
        delegate bool ValueTableGetBool_t(System.IntPtr ptable, string key);
        delegate void ValueTableGetString_t(System.IntPtr dst, System.IntPtr dst_size, System.IntPtr ptable, string key);
        delegate System.IntPtr ValueTableTryTrackInfoTable_t(string table_name);
        delegate void ValueTableDump_t(System.IntPtr ptable); // Debugging: no dumping (don't crash)

        struct VFFuncPackage {
            public ValueFileTry_t ValueFileTry;
            public ValueFileForget_t ValueFileForget;
            public ValueFileTryTable_t ValueFileTryTable;
            public ValueFileTryTableByIndex_t ValueFileTryTableByIndex;
            public ValueTableGetName_t ValueTableGetName;
            public ValueTableHasValue_t ValueTableHasValue;
            public ValueTableGetReal_t ValueTableGetReal;
            public ValueTableGetScale_t ValueTableGetScale;
            public ValueTableGetInt_t ValueTableGetInt;
            public ValueTableGetVector3D_t ValueTableGetVector3D;
            public ValueTableGetBool_t ValueTableGetBool;
            public ValueTableGetString_t ValueTableGetString;
            public ValueTableTryTrackInfoTable_t ValueTableTryTrackInfoTable;
            public ValueTableDump_t ValueTableDump;
        }

        /// <summary>
        /// Keeps all fourteen installed delegates alive for the life of the singleton.
        /// </summary>
        VFFuncPackage m_package;
        /// <summary>
        /// Handle service that turns host value-file objects into IntPtr handles and back. Every
        /// callback here goes through it.
        /// </summary>
        IIntPtrValueFileService m_vfp;

        /// <summary>
        /// Opens a value file by name and returns its handle. What a failed lookup returns depends
        /// on the handle service.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ValueFileTry_t))]
        static System.IntPtr ValueFileTry(string name) {
            return CValueFileSys.m_instance.m_vfp.TryFile(name);
        }
        /// <summary>
        /// Tells the service the native side no longer needs this file handle.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ValueFileForget_t))]
        static void ValueFileForget(System.IntPtr pfile) {
            CValueFileSys.m_instance.m_vfp.ForgetFile(pfile);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueFileTryTable_t))]
        static System.IntPtr ValueFileTryTable(System.IntPtr pfile, string name) {
            return CValueFileSys.m_instance.m_vfp.TryTable(pfile, name);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueFileTryTableByIndex_t))]
        static System.IntPtr ValueFileTryTableByIndex(System.IntPtr pfile, int idx) {
            return CValueFileSys.m_instance.m_vfp.TryTableByIndex(pfile, idx);
        }
        /// <summary>
        /// Resolves the table handle, fetches its name, and copies it into the native buffer
        /// through string_copy.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetName_t))]
        static void ValueTableGetName(System.IntPtr dst, System.IntPtr size, System.IntPtr ptable) {
            // Every table callback first turns its handle back into an IValueTable through GetVT.
            // A stale or unknown handle fails at this point, before any value is read.
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            string s = vt.GetName();
            string_copy(dst, size, s);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueTableHasValue_t))]
        static bool ValueTableHasValue(System.IntPtr ptable, string key) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            return vt.HasValue(key);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetReal_t))]
        static float ValueTableGetReal(System.IntPtr ptable, string key) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            return vt.GetReal(key);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetScale_t))]
        static float ValueTableGetScale(System.IntPtr ptable, string key, float t) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            return vt.GetScale(key, t);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetInt_t))]
        static int ValueTableGetInt(System.IntPtr ptable, string key) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            return vt.GetInt(key);
        }
        /// <summary>
        /// The 3D point is written through the ref parameter, so the native caller's struct is
        /// overwritten in place.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetVector3D_t))]
        static void ValueTableGetVector3D(ref CalmeNo.Point3D dst, System.IntPtr ptable, string key) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            dst = vt.GetPoint3D(key);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetBool_t))]
        static bool ValueTableGetBool(System.IntPtr ptable, string key) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            return vt.GetBool(key);
        }
        /// <summary>
        /// Like ValueTableGetName, but the string is looked up by key, and the native buffer size
        /// is passed as dst_size.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ValueTableGetString_t))]
        static void ValueTableGetString(System.IntPtr dst, System.IntPtr dst_size, System.IntPtr ptable, string key) {
            IValueTable vt = CValueFileSys.m_instance.m_vfp.GetVT(ptable);
            string s = vt.GetString(key);
            string_copy(dst, dst_size, s);
        }
        /// <summary>
        /// Looks up a table by name within the track-info data and returns its handle. No file
        /// handle is needed.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ValueTableTryTrackInfoTable_t))]
        static System.IntPtr ValueTableTryTrackInfoTable(string table_name) {
            return CValueFileSys.m_instance.m_vfp.TryTrackInfoTable(table_name);
        }
        [AOT.MonoPInvokeCallback(typeof(ValueTableDump_t))]
        static void ValueTableDump(System.IntPtr ptable) {
        }

        /// <summary>
        /// Copies a managed string into a native buffer. It converts the string to a temporary ANSI
        /// copy in unmanaged memory, lets the library copy at most size bytes from it, then frees
        /// the copy.
        /// </summary>
        static void string_copy(System.IntPtr dst, System.IntPtr size, string s) {
            System.IntPtr p = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(s);
            // The library does the bounded copy into dst. The temporary buffer must still be alive
            // at this point, which is why the free comes after.
            PhysDLL.UtilStringCopy(dst, p, size);
            // The temporary ANSI copy is owned here and released at once. Only dst, which the
            // native caller owns, keeps the text.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
        }

        /// <summary>
        /// Wraps the host's collection provider in a handle service, so the callbacks can trade
        /// IntPtr handles instead of managed references.
        /// </summary>
        public CValueFileSys(NHostData.IValueFileObjectCollectionProvider vp)
            : base(DORNEMEX.Types.BaseSingleton<CValueFileSys>.BaseSingletonFlags.NONE) {
            m_vfp = new CIntPtrValueFileService(vp);
            set_package();
        }
    }

    /// <summary>
    /// Answers native queries for controller, player and game options. Each query carries the
    /// library's current value, and the host provider returns the value to use.
    /// </summary>
    class COptSys : DORNEMEX.Types.Singleton<COptSys> {
        private void set_package() {
            m_package.OptionsGetControllerReal = OptionsGetControllerReal;
            BGOPTInstallOptionsGetControllerRealFn(m_package.OptionsGetControllerReal);
            m_package.OptionsGetControllerBool = OptionsGetControllerBool;
            BGOPTInstallOptionsGetControllerBoolFn(m_package.OptionsGetControllerBool);
            m_package.OptionsGetPlayerBool = OptionsGetPlayerBool;
            BGOPTInstallOptionsGetPlayerBoolFn(m_package.OptionsGetPlayerBool);
            m_package.OptionsGetGameBool = OptionsGetGameBool;
            BGOPTInstallOptionsGetGameBoolFn(m_package.OptionsGetGameBool);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGOPTInstallOptionsGetControllerRealFn(OptionsGetControllerReal_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGOPTInstallOptionsGetControllerBoolFn(OptionsGetControllerBool_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGOPTInstallOptionsGetPlayerBoolFn(OptionsGetPlayerBool_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGOPTInstallOptionsGetGameBoolFn(OptionsGetGameBool_t f);

        /// <summary>
        /// current_value is the library's own setting. The provider can return it unchanged to keep
        /// that value, or return an override.
        /// </summary>
        delegate float OptionsGetControllerReal_t(int controller_idx, string item, float current_value);
        delegate bool OptionsGetControllerBool_t(int controller_idx, string item, bool current_value);
        delegate bool OptionsGetPlayerBool_t(int player_idx, string item, bool current_value);
        delegate bool OptionsGetGameBool_t(string item, bool current_value);

        struct OptFuncPackage {
            public OptionsGetControllerReal_t OptionsGetControllerReal;
            public OptionsGetControllerBool_t OptionsGetControllerBool;
            public OptionsGetPlayerBool_t OptionsGetPlayerBool;
            public OptionsGetGameBool_t OptionsGetGameBool;
        }
        OptFuncPackage m_package;
        NHostData.IOptionsProvider m_iop;
        /// <summary>
        /// Passes the controller index, option name and current value straight to the provider and
        /// returns its answer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OptionsGetControllerReal_t))]
        static float OptionsGetControllerReal(int controller_idx, string item, float current_value) {
            return COptSys.m_instance.m_iop.GetControllerReal(controller_idx, item, current_value);
        }
        [AOT.MonoPInvokeCallback(typeof(OptionsGetControllerBool_t))]
        static bool OptionsGetControllerBool(int controller_idx, string item, bool current_value) {
            return COptSys.m_instance.m_iop.GetControllerBool(controller_idx, item, current_value);
        }
        [AOT.MonoPInvokeCallback(typeof(OptionsGetPlayerBool_t))]
        static bool OptionsGetPlayerBool(int player_idx, string item, bool current_value) {
            return COptSys.m_instance.m_iop.GetPlayerBool(player_idx, item, current_value);
        }
        [AOT.MonoPInvokeCallback(typeof(OptionsGetGameBool_t))]
        static bool OptionsGetGameBool(string item, bool current_value) {
            return COptSys.m_instance.m_iop.GetGameBool(item, current_value);
        }
        public COptSys(NHostData.IOptionsProvider iop)
            : base(DORNEMEX.Types.BaseSingleton<COptSys>.BaseSingletonFlags.NONE) {
            m_iop = iop;
            set_package();
        }
    }

    /// <summary>
    /// Exposes host input controls to the native library as integer-coded handles, and routes
    /// rumble and force-feedback output to the host controllers.
    /// </summary>
    class CControlSys : DORNEMEX.Types.Singleton<CControlSys> {
        private void set_package() {
            m_package.ControlGet = ControlGet;
            BGCONTROLInstallControlGetFn(m_package.ControlGet);
            m_package.ControlReadAnalog = ControlReadAnalog;
            BGCONTROLInstallControlReadAnalogFn(m_package.ControlReadAnalog);
            m_package.ControlIsDigital = ControlIsDigital;
            BGCONTROLInstallControlIsDigitalFn(m_package.ControlIsDigital);
            m_package.ControlReadDigital = ControlReadDigital;
            BGCONTROLInstallControlReadDigitalFn(m_package.ControlReadDigital);
            m_package.ControlExists = ControlExists;
            BGCONTROLInstallControlExistsFn(m_package.ControlExists);
            m_package.ControlSetRumbleForce = ControlSetRumbleForce;
            BGCONTROLInstallControlSetRumbleForceFn(m_package.ControlSetRumbleForce);
            m_package.ControlSetForceFeedback = ControlSetForceFeedback;
            BGCONTROLInstallControlSetForceFeedbackFn(m_package.ControlSetForceFeedback);
            m_package.ControlClearForces = ControlClearForces;
            BGCONTROLInstallControlClearForcesFn(m_package.ControlClearForces);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlGetFn(ControlGet_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlReadAnalogFn(ControlReadAnalog_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlIsDigitalFn(ControlIsDigital_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlReadDigitalFn(ControlReadDigital_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlExistsFn(ControlExists_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlSetRumbleForceFn(ControlSetRumbleForce_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlSetForceFeedbackFn(ControlSetForceFeedback_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCONTROLInstallControlClearForcesFn(ControlClearForces_t f);

        /// <summary>
        /// Returns a handle for a control type on one controller, or zero when the host has no such
        /// control.
        /// </summary>
        delegate System.IntPtr ControlGet_t(int control_type, int controller_idx);
        delegate float ControlReadAnalog_t(System.IntPtr ctrl);
        delegate bool ControlIsDigital_t(System.IntPtr ctrl);
        delegate bool ControlReadDigital_t(System.IntPtr ctrl);
        delegate bool ControlExists_t(System.IntPtr ctrl);
        delegate void ControlSetRumbleForce_t(int controller_idx, float berm, float impact, float skid, float offroad, float draft_gauge, float car_speed);
        delegate void ControlSetForceFeedback_t(int controller_idx, float force, float rumble, float car_speed);
        delegate void ControlClearForces_t(int controller_idx);

        struct ControlFuncPackage {
            public ControlGet_t ControlGet;
            public ControlReadAnalog_t ControlReadAnalog;
            public ControlIsDigital_t ControlIsDigital;
            public ControlReadDigital_t ControlReadDigital;
            public ControlExists_t ControlExists;
            public ControlSetRumbleForce_t ControlSetRumbleForce;
            public ControlSetForceFeedback_t ControlSetForceFeedback;
            public ControlClearForces_t ControlClearForces;
        }

        /// <summary>
        /// Packs a control type and a controller index into a nonzero handle: the type goes in bits
        /// 8 and up, and the index plus one goes in the low byte. For example, type 3 on controller
        /// 2 gives 3*256 + 2 + 1 = 771.
        /// </summary>
        static System.IntPtr make_intptr(int control_type, int controller_idx) {
            // The +1 keeps the handle nonzero even for type 0 on controller 0, whose handle is 1.
            // IntPtr.Zero can then mean "no control". The round trip through the decoders holds
            // for types 0–255 and controller indices 0–254.
            int x = (control_type << 8) + controller_idx + 1;
            return new System.IntPtr(x);
        }

        /// <summary>
        /// Takes bits 8–15 as the control type. For the handle 771, 771 &gt;&gt; 8 = 3 and 3 &amp;
        /// 0xff = 3.
        /// </summary>
        static NHostData.ControlType get_control_type(System.IntPtr ip) {
            int t_int = (ip.ToInt32() >> 8) & 0xff;
            return (NHostData.ControlType)t_int;
        }

        /// <summary>
        /// Undoes the +1 and keeps the low byte. For the handle 771, 770 &amp; 0xff = 2.
        /// </summary>
        static int get_controller_idx(System.IntPtr ip) {
            return (ip.ToInt32() - 1) & 0xff;
        }
        /// <summary>
        /// A zero handle resolves to null without asking the provider. Any other handle is decoded
        /// and looked up again on every call, so no control reference is cached.
        /// </summary>
        NHostData.IControl get_control_by_intptr(System.IntPtr p) {
            if (p == System.IntPtr.Zero) return null;
            return m_icp.GetControl(get_control_type(p), get_controller_idx(p));
        }

        /// <summary>
        /// Control provider that is asked both when a handle is created and every time one is used.
        /// </summary>
        NHostData.IControlProvider m_icp;
        ControlFuncPackage m_package;
        /// <summary>
        /// The provider is asked first so that no handle is issued for a control it does not have.
        /// The native side then receives zero for a missing control.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ControlGet_t))]
        static System.IntPtr ControlGet(int control_type, int controller_idx) {
            // The existence check only decides whether to issue a handle. The control object is
            // fetched again each time the handle is used.
            if (CControlSys.m_instance.m_icp.GetControl((NHostData.ControlType)control_type, controller_idx) == null)
                return System.IntPtr.Zero;
            return make_intptr(control_type, controller_idx);
        }
        /// <summary>
        /// A missing control reads as an analog value of 0.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ControlReadAnalog_t))]
        static float ControlReadAnalog(System.IntPtr ctrl) {
            NHostData.IControl c = CControlSys.m_instance.get_control_by_intptr(ctrl);
            if (c == null) return 0;
            return c.ReadAnalog();
        }
        [AOT.MonoPInvokeCallback(typeof(ControlIsDigital_t))]
        static bool ControlIsDigital(System.IntPtr ctrl) {
            NHostData.IControl c = CControlSys.m_instance.get_control_by_intptr(ctrl);
            // A missing control reports itself as digital. Paired with ControlReadDigital
            // returning false, it then reads as an unpressed digital input.
            if (c == null) return true;
            return c.IsDigital();
        }
        [AOT.MonoPInvokeCallback(typeof(ControlReadDigital_t))]
        static bool ControlReadDigital(System.IntPtr ctrl) {
            NHostData.IControl c = CControlSys.m_instance.get_control_by_intptr(ctrl);
            if (c == null) return false;
            return c.ReadDigital();
        }
        /// <summary>
        /// A handle counts as existing only if it resolves to a control and that control reports
        /// itself as present.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ControlExists_t))]
        static bool ControlExists(System.IntPtr ctrl) {
            NHostData.IControl c = CControlSys.m_instance.get_control_by_intptr(ctrl);
            return (c != null && c.IsPresent());
        }
        /// <summary>
        /// Rumble values are forwarded only if the rumble controller singleton exists; otherwise
        /// the call is dropped without effect.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ControlSetRumbleForce_t))]
        static void ControlSetRumbleForce(int controller_idx, float berm, float impact, float skid, float offroad, float draft_gauge, float car_speed) {
            if (DORNEMEXRumbleController.IsInstantiated) {
                DORNEMEXRumbleController.Instance.SetRumble(controller_idx, berm, impact, skid, offroad, draft_gauge, car_speed);
            }
        }
        /// <summary>
        /// Force-feedback output is forwarded only when the force-feedback controller exists, like
        /// rumble.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ControlSetForceFeedback_t))]
        static void ControlSetForceFeedback(int controller_idx, float force, float rumble, float car_speed) {
            if (DORNEMEXForceFeedbackController.IsInstantiated) {
                DORNEMEXForceFeedbackController.Instance.SetForceFeedback(controller_idx, force, rumble, car_speed);
            }
        }
        /// <summary>
        /// Clearing goes to the same force-feedback controller that SetForceFeedback uses. It does
        /// nothing when that controller does not exist.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(ControlClearForces_t))]
        static void ControlClearForces(int controller_idx) {
            if (DORNEMEXForceFeedbackController.IsInstantiated) {
                DORNEMEXForceFeedbackController.Instance.ClearForceFeedback(controller_idx);
            }
        }
        /// <summary>
        /// The provider is stored before registration so ControlGet can use it on its first call.
        /// </summary>
        public CControlSys(NHostData.IControlProvider icp)
            : base(DORNEMEX.Types.BaseSingleton<CControlSys>.BaseSingletonFlags.NONE) {
            m_icp = icp;
            set_package();
        }
    }

    /// <summary>
    /// Lets the native library fetch a car's garage setup and its upgrades by car number from the
    /// host car-data provider.
    /// </summary>
    class CCarDataSys : DORNEMEX.Types.Singleton<CCarDataSys> {
        private void set_package() {
            m_package.WorldGetSetupByCarNumber = WorldGetSetupByCarNumber;
            BGCARDATAInstallWorldGetSetupByCarNumberFn(m_package.WorldGetSetupByCarNumber);
            m_package.WorldGetUpgradesByCarNumber = WorldGetUpgradesByCarNumber;
            BGCARDATAInstallWorldGetUpgradesByCarNumberFn(m_package.WorldGetUpgradesByCarNumber);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCARDATAInstallWorldGetSetupByCarNumberFn(WorldGetSetupByCarNumber_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGCARDATAInstallWorldGetUpgradesByCarNumberFn(WorldGetUpgradesByCarNumber_t f);

        delegate void WorldGetSetupByCarNumber_t(out NHostData.GarageSetup setup, int car_number);
        delegate void WorldGetUpgradesByCarNumber_t(out NHostData.CarUpgrades up, int car_number);
        struct CarDataFuncPackage {
            public WorldGetSetupByCarNumber_t WorldGetSetupByCarNumber;
            public WorldGetUpgradesByCarNumber_t WorldGetUpgradesByCarNumber;
        }
        CarDataFuncPackage m_package;
        NHostData.ICarDataProvider m_icd;
        /// <summary>
        /// The provider fills setup through out, and the native caller reads that struct once the
        /// call returns.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(WorldGetSetupByCarNumber_t))]
        static void WorldGetSetupByCarNumber(out NHostData.GarageSetup setup, int car_number) {
            CCarDataSys.m_instance.m_icd.GetSetupByCarNumber(out setup, car_number);
        }
        [AOT.MonoPInvokeCallback(typeof(WorldGetUpgradesByCarNumber_t))]
        static void WorldGetUpgradesByCarNumber(out NHostData.CarUpgrades up, int car_number) {
            CCarDataSys.m_instance.m_icd.GetUpgradesByCarNumber(out up, car_number);
        }
        public CCarDataSys(NHostData.ICarDataProvider icd)
            : base(DORNEMEX.Types.BaseSingleton<CCarDataSys>.BaseSingletonFlags.NONE) {
            m_icd = icd;
            set_package();
        }
    }

    /// <summary>
    /// Forwards race-record events (reset, new lap, race over, damage report) to the host record
    /// provider and returns record lap times.
    /// </summary>
    class CRecordSys : DORNEMEX.Types.Singleton<CRecordSys> {
        private void set_package() {
            m_package.RecordReset = RecordReset;
            BGRECORDInstallRecordResetFn(m_package.RecordReset);
            m_package.RecordNewLap = RecordNewLap;
            BGRECORDInstallRecordNewLapFn(m_package.RecordNewLap);
            m_package.RecordRaceOver = RecordRaceOver;
            BGRECORDInstallRecordRaceOverFn(m_package.RecordRaceOver);
            m_package.RecordSetDamageReport = RecordSetDamageReport;
            BGRECORDInstallRecordSetDamageReportFn(m_package.RecordSetDamageReport);
            m_package.RecordGetRecordLapTime = RecordGetRecordLapTime;
            // This delegate is registered through the library's BestLapTime install entry. The
            // native side calls it under that name.
            BGRECORDInstallRecordGetBestLapTimeFn(m_package.RecordGetRecordLapTime);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGRECORDInstallRecordResetFn(RecordReset_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGRECORDInstallRecordNewLapFn(RecordNewLap_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGRECORDInstallRecordRaceOverFn(RecordRaceOver_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGRECORDInstallRecordSetDamageReportFn(RecordSetDamageReport_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGRECORDInstallRecordGetBestLapTimeFn(RecordGetRecordLapTime_t f);

        /// <summary>
        /// These signatures fix the argument order the native side uses. For example, RecordNewLap
        /// passes car, lap, time and position in that order.
        /// </summary>
        delegate void RecordReset_t();
        delegate void RecordNewLap_t(int car, int lap, float time, int pos);
        delegate void RecordRaceOver_t(int car, int laps_down, int laps_led, float racetime, int current_place);
        delegate void RecordSetDamageReport_t(ref NHostData.DamageReport src_DamageReport, int player_id);
        delegate float RecordGetRecordLapTime_t(int car);
        struct RecordFuncPackage {
            public RecordReset_t RecordReset;
            public RecordNewLap_t RecordNewLap;
            public RecordRaceOver_t RecordRaceOver;
            public RecordSetDamageReport_t RecordSetDamageReport;
            public RecordGetRecordLapTime_t RecordGetRecordLapTime;
        }
        RecordFuncPackage m_package;
        NHostData.IRecordProvider m_rp;
        /// <summary>
        /// Tells the provider to reset its record state. No arguments are passed.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(RecordReset_t))]
        static void RecordReset() {
            CRecordSys.m_instance.m_rp.Reset();
        }
        [AOT.MonoPInvokeCallback(typeof(RecordNewLap_t))]
        static void RecordNewLap(int car, int lap, float time, int pos) {
            CRecordSys.m_instance.m_rp.NewLap(car, lap, time, pos);
        }
        [AOT.MonoPInvokeCallback(typeof(RecordRaceOver_t))]
        static void RecordRaceOver(int car, int laps_down, int laps_led, float racetime, int current_place) {
            CRecordSys.m_instance.m_rp.RaceOver(car, laps_down, laps_led, racetime, current_place);
        }
        /// <summary>
        /// The damage report stays by reference all the way to the provider, so the provider reads
        /// the native caller's struct rather than a copy made here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(RecordSetDamageReport_t))]
        static void RecordSetDamageReport(ref NHostData.DamageReport src_DamageReport, int player_id) {
            CRecordSys.m_instance.m_rp.SetDamageReport(ref src_DamageReport, player_id);
        }
        /// <summary>
        /// Returns the provider's record lap time for the given index. The index is named car in
        /// the delegate and player_idx here.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(RecordGetRecordLapTime_t))]
        static float RecordGetRecordLapTime(int player_idx) {
            return CRecordSys.m_instance.m_rp.GetRecordLapTime(player_idx);
        }
        public CRecordSys(NHostData.IRecordProvider rp)
            : base(DORNEMEX.Types.BaseSingleton<CRecordSys>.BaseSingletonFlags.NONE) {
            m_rp = rp;
            set_package();
        }
    }

    /// <summary>
    /// Serves terrain height queries, sphere-versus-terrain intersection queries and the
    /// invalid-cookie value to the native library.
    /// </summary>
    class CTerrainSys : DORNEMEX.Types.Singleton<CTerrainSys> {
        private void set_package() {
            m_package.TerrainInvalidateCookie = TerrainInvalidateCookie;
            BGTERRAINInstallTerrainInvalidateCookieFn(m_package.TerrainInvalidateCookie);
            m_package.TerrainQuery = TerrainQuery;
            BGTERRAINInstallTerrainQueryFn(m_package.TerrainQuery);
            m_package.TerrainGetSphereIntersection = TerrainGetSphereIntersection;
            BGTERRAINInstallTerrainGetSphereIntersectionFn(m_package.TerrainGetSphereIntersection);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGTERRAINInstallTerrainQueryFn(TerrainQuery_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGTERRAINInstallTerrainInvalidateCookieFn(TerrainInvalidateCookie_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGTERRAINInstallTerrainGetSphereIntersectionFn(TerrainGetSphereIntersection_t f);

        /// <summary>
        /// Each query struct arrives by ref and each result leaves by out. The bool return tells
        /// whether the query produced a result.
        /// </summary>
        delegate bool TerrainQuery_t(out NHostData.TerrainHeightResult result, ref NHostData.TerrainHeightQuery q);
        delegate void TerrainInvalidateCookie_t(out int cookie);
        delegate bool TerrainGetSphereIntersection_t(out NHostData.TerrainSphereResult result, ref NHostData.TerrainSphereQuery q);

        struct TerrainFuncPackage {
            public TerrainInvalidateCookie_t TerrainInvalidateCookie;
            public TerrainQuery_t TerrainQuery;
            public TerrainGetSphereIntersection_t TerrainGetSphereIntersection;
        }
        TerrainFuncPackage m_package;
        NHostData.ITerrainProvider m_tp;
        /// <summary>
        /// The query is passed to the provider by value, so the provider cannot change the native
        /// caller's query struct. Only the result is written back.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(TerrainQuery_t))]
        static bool TerrainQuery(out NHostData.TerrainHeightResult result, ref NHostData.TerrainHeightQuery q) {
            return CTerrainSys.m_instance.m_tp.PerformQuery(out result, q);
        }
        /// <summary>
        /// Writes the provider's invalid cookie value into the native out parameter.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(TerrainInvalidateCookie_t))]
        static void TerrainInvalidateCookie(out int cookie) {
            cookie = CTerrainSys.m_instance.m_tp.GetInvalidCookie();
        }
        /// <summary>
        /// Works like TerrainQuery, but for sphere intersections. The query goes in by value, the
        /// result comes back through out, and the provider's bool is returned.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(TerrainGetSphereIntersection_t))]
        static bool TerrainGetSphereIntersection(out NHostData.TerrainSphereResult result, ref NHostData.TerrainSphereQuery q) {
            return CTerrainSys.m_instance.m_tp.PerformSphereIntersection(out result, q);
        }
        public CTerrainSys(NHostData.ITerrainProvider tp) 
            : base(DORNEMEX.Types.BaseSingleton<CTerrainSys>.BaseSingletonFlags.NONE) {
            m_tp = tp;
            set_package();
        }
    }

    /// <summary>
    /// Lets the native library create and drive rigid bodies in the host physics provider through
    /// integer handles. As the provider's client, it also passes contact, trigger and state updates
    /// back into the library.
    /// </summary>
    class CPXSys : DORNEMEX.Types.Singleton<CPXSys>, NHostData.IPhysXClient {
        /// <summary>
        /// Finds a free slot in m_obj, starting just after the last handle given out and wrapping
        /// at the end. If no free slot turns up, it doubles the array and returns the first new
        /// slot.
        /// </summary>
        private int get_next_free_handle() {
            // Counts the slots checked in this call, so a full array is detected instead of
            // looping forever.
            int ctr = 0;
            for (; ; ) {
                // m_cur_h starts at 0 and is incremented before the first check, so the first
                // handle issued is 1 when the slots are empty.
                ++m_cur_h;
                // Wraps back to slot 0 after the last slot.
                if (m_cur_h >= m_obj.Length) m_cur_h = 0;
                // A free slot is checked before the counter, so a free slot found on the last
                // check is still used instead of triggering a resize.
                if (m_obj[m_cur_h] == null) return m_cur_h;
                // ctr reaches the array length after that many checks with no free slot. With 64
                // slots, the 65th check finds this true and the array grows to 128.
                if (ctr >= m_obj.Length) {
                    // The old length is the first index that Resize adds, so it is a free slot by
                    // construction. For example, growing from 64 slots returns handle 64.
                    m_cur_h = m_obj.Length;
                    System.Array.Resize(ref m_obj, m_obj.Length * 2);
                    return m_cur_h;
                }
                // Backs up the loop's bound: the count can never pass the array length without the
                // resize branch returning first.
                DORNEMEXDebug.Assert(ctr < m_obj.Length);
                ++ctr;
            }
        }

        /// <summary>
        /// Eleven object-level callbacks are installed. The four tick and update fields are set to
        /// null and are not passed to the library by this method.
        /// </summary>
        private void set_package() {
            m_package.CreateCar = CreateCar;
            BGPXInstallCreateCarFn(m_package.CreateCar);
            m_package.CreateGhostCar = CreateGhostCar;
            BGPXInstallCreateGhostCarFn(m_package.CreateGhostCar);
            m_package.SetFrame = SetFrame;
            BGPXInstallSetFrameFn(m_package.SetFrame);
            m_package.SetModelOffset = SetModelOffset;
            BGPXInstallSetModelOffsetFn(m_package.SetModelOffset);
            m_package.SetVelocity = SetVelocity;
            BGPXInstallSetVelocityFn(m_package.SetVelocity);
            m_package.SetAV = SetAV;
            BGPXInstallSetAVFn(m_package.SetAV);
            m_package.SetMass = SetMass;
            BGPXInstallSetMassFn(m_package.SetMass);
            m_package.SetCollisionEnabled = SetCollisionEnabled;
            BGPXInstallSetCollisionEnabledFn(m_package.SetCollisionEnabled);
            m_package.ApplyForce = ApplyForce;
            BGPXInstallApplyForceFn(m_package.ApplyForce);
            m_package.ApplyImpulse = ApplyImpulse;
            BGPXInstallApplyImpulseFn(m_package.ApplyImpulse);
            m_package.ApplyTorque = ApplyTorque;
            BGPXInstallApplyTorqueFn(m_package.ApplyTorque);
            // These fields stay null. Their install functions are declared but are not called in
            // this method.
            m_package.StartNextTick = null;
            m_package.Wait = null;
            m_package.DoPhysicsCollisionCallbacks = null;
            m_package.UpdatePXObjectState = null;
            report_installation(this);
        }

        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallCreateCarFn(CreateCar_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallCreateGhostCarFn(CreateGhostCar_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallSetFrameFn(SetFrame_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallSetModelOffsetFn(SetModelOffset_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallSetVelocityFn(SetVelocity_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallSetAVFn(SetAV_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallSetMassFn(SetMass_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallSetCollisionEnabledFn(SetCollisionEnabled_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallApplyForceFn(ApplyForce_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallApplyImpulseFn(ApplyImpulse_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallApplyTorqueFn(ApplyTorque_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallStartNextTickFn(StartNextTick_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallWaitFn(Wait_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallDoPhysicsCollisionCallbacksFn(DoPhysicsCollisionCallbacks_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGPXInstallUpdatePXObjectStateFn(UpdatePXObjectState_t f);

        /// <summary>
        /// Returns the new body's handle. The user pointer is passed on to the provider, and it
        /// comes back in the contact, trigger and update calls this class forwards to the library.
        /// </summary>
        delegate int CreateCar_t(ref PhysType.LFrame f, float mass, ref CalmeNo.Point3D inertia_tensor, ref CalmeNo.Point3D model_offset, System.IntPtr user);
        delegate void CreateGhostCar_t(ref PhysType.LFrame f, ref CalmeNo.Point3D model_offset);
        delegate void SetFrame_t(int obj_h, ref PhysType.LFrame f);
        delegate void SetModelOffset_t(int obj_h, ref CalmeNo.Point3D model_offset);
        delegate void SetVelocity_t(int obj_h, ref CalmeNo.Point3D v);
        delegate void SetAV_t(int obj_h, ref CalmeNo.Point3D av);
        delegate void SetMass_t(int obj_h, float mass);
        delegate void SetCollisionEnabled_t(int obj_h, uint mask);
        delegate void ApplyForce_t(int obj_h, ref CalmeNo.Point3D force, ref CalmeNo.Point3D world_pos);
        delegate void ApplyImpulse_t(int obj_h, ref CalmeNo.Point3D impulse, ref CalmeNo.Point3D world_pos);
        delegate void ApplyTorque_t(int obj_h, ref CalmeNo.Point3D torque);
        delegate void StartNextTick_t();
        delegate void Wait_t();
        delegate void DoPhysicsCollisionCallbacks_t();
        delegate void UpdatePXObjectState_t();

        struct PXFuncPackage {
            public CreateCar_t CreateCar;
            public CreateGhostCar_t CreateGhostCar;
            public SetFrame_t SetFrame;
            public SetModelOffset_t SetModelOffset;
            public SetVelocity_t SetVelocity;
            public SetAV_t SetAV;
            public SetMass_t SetMass;
            public SetCollisionEnabled_t SetCollisionEnabled;
            public ApplyForce_t ApplyForce;
            public ApplyImpulse_t ApplyImpulse;
            public ApplyTorque_t ApplyTorque;
            public StartNextTick_t StartNextTick;
            public Wait_t Wait;
            public DoPhysicsCollisionCallbacks_t DoPhysicsCollisionCallbacks;
            public UpdatePXObjectState_t UpdatePXObjectState;
        }
        /// <summary>
        /// Keeps the installed delegates alive while the library holds their pointers.
        /// </summary>
        PXFuncPackage m_package;
        /// <summary>
        /// Host physics provider that creates the bodies. It also calls back into this object
        /// through IPhysXClient.
        /// </summary>
        NHostData.IPhysXProvider m_p;
        /// <summary>
        /// Last handle returned. The next search for a free slot starts just after it.
        /// </summary>
        int m_cur_h;
        /// <summary>
        /// Maps each handle to its body. A handle stays valid only while its slot holds the body
        /// created for it.
        /// </summary>
        NHostData.IPhysXObject[] m_obj;
        float m_t0;

        /// <summary>
        /// Reserves a slot first and then stores the provider's body in it. The returned index is
        /// the handle all the Set and Apply callbacks use.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CreateCar_t))]
        static int CreateCar(ref PhysType.LFrame f, float mass, ref CalmeNo.Point3D inertia_tensor, ref CalmeNo.Point3D model_offset, System.IntPtr user) {
            int h = CPXSys.m_instance.get_next_free_handle();
            CPXSys.m_instance.m_obj[h] = CPXSys.m_instance.m_p.CreateCar(f, mass, inertia_tensor, model_offset, user);
            return h;
        }
        /// <summary>
        /// Ghost cars are created in the provider without a slot or a handle, so none of the
        /// per-object callbacks can address them.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CreateGhostCar_t))]
        static void CreateGhostCar(ref PhysType.LFrame f, ref CalmeNo.Point3D model_offset) {
            CPXSys.m_instance.m_p.CreateGhostCar(f, model_offset);
        }
        /// <summary>
        /// Like every per-object callback, this indexes m_obj directly with the native handle. The
        /// handle must come from CreateCar and be within the current array length.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(SetFrame_t))]
        static void SetFrame(int obj_h, ref PhysType.LFrame f) {
            // Only a debug assertion checks that the handle names a live body; the call on the
            // next line would then fail on a null slot.
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].SetFrame(f);
        }
        [AOT.MonoPInvokeCallback(typeof(SetModelOffset_t))]
        static void SetModelOffset(int obj_h, ref CalmeNo.Point3D model_offset) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].SetModelOffset(model_offset);
        }
        [AOT.MonoPInvokeCallback(typeof(SetVelocity_t))]
        static void SetVelocity(int obj_h, ref CalmeNo.Point3D v) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].SetVelocity(v);
        }
        [AOT.MonoPInvokeCallback(typeof(SetAV_t))]
        static void SetAV(int obj_h, ref CalmeNo.Point3D av) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].SetAV(av);
        }
        [AOT.MonoPInvokeCallback(typeof(SetMass_t))]
        static void SetMass(int obj_h, float mass) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].SetMass(mass);
        }
        [AOT.MonoPInvokeCallback(typeof(SetCollisionEnabled_t))]
        static void SetCollisionEnabled(int obj_h, uint mask) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].SetCollisionEnabled(mask);
        }
        [AOT.MonoPInvokeCallback(typeof(ApplyForce_t))]
        static void ApplyForce(int obj_h, ref CalmeNo.Point3D force, ref CalmeNo.Point3D world_pos) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].ApplyForce(force, world_pos);
        }
        [AOT.MonoPInvokeCallback(typeof(ApplyImpulse_t))]
        static void ApplyImpulse(int obj_h, ref CalmeNo.Point3D impulse, ref CalmeNo.Point3D world_pos) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].ApplyImpulse(impulse, world_pos);
        }
        [AOT.MonoPInvokeCallback(typeof(ApplyTorque_t))]
        static void ApplyTorque(int obj_h, ref CalmeNo.Point3D torque) {
            DORNEMEXDebug.Assert(CPXSys.m_instance.m_obj[obj_h] != null);
            CPXSys.m_instance.m_obj[obj_h].ApplyTorque(torque);
        }
        /// <summary>
        /// The provider reports a contact, and the host-owned user pointers, impulse, position and
        /// surface type are passed into the library. The two points go in by ref to match PhysDLL's
        /// signature.
        /// </summary>
        void NHostData.IPhysXClient.NotifyContact(System.IntPtr user, CalmeNo.Point3D impulse, CalmeNo.Point3D position, int surftype, System.IntPtr other_user) {
            PhysDLL.PhysPXNotifyContact(user, ref impulse, ref position, surftype, other_user);
        }
        /// <summary>
        /// Passes a trigger event for a body's user pointer and a surface type straight into the
        /// library.
        /// </summary>
        void NHostData.IPhysXClient.NotifyTrigger(System.IntPtr user, int surftype) {
            PhysDLL.PhysPXNotifyTrigger(user, surftype);
        }
        /// <summary>
        /// Pushes the provider's current frame, velocity and angular velocity for one body into the
        /// library.
        /// </summary>
        void NHostData.IPhysXClient.UpdatePXObject(System.IntPtr user, PhysType.LFrame f, CalmeNo.Point3D v, CalmeNo.Point3D av) {
            PhysDLL.PhysPXUpdatePXObject(user, ref f, ref v, ref av);
        }
        /// <summary>
        /// The array starts with 64 handle slots. The client link is set before the callbacks are
        /// installed, so the provider can report back into the library once bodies exist.
        /// </summary>
        public CPXSys(NHostData.IPhysXProvider p)
            : base(DORNEMEX.Types.BaseSingleton<CPXSys>.BaseSingletonFlags.NONE) {
            m_obj = new NHostData.IPhysXObject[64];
            m_p = p;
            // Registers this object as the provider's IPhysXClient. From then on, the provider's
            // contact, trigger and update notices flow through the three interface methods above.
            p.SetClient(this);
            set_package();
        }
    }

    /// <summary>
    /// Lets the native library draw diagnostic triangles and spheres, and clear them, through the
    /// host's diagnostic graphics provider.
    /// </summary>
    class CGFXSys : DORNEMEX.Types.Singleton<CGFXSys> {
        private void set_package() {
            m_package.AddTriangle = AddTriangle;
            BGGFXInstallAddTriangleFn(m_package.AddTriangle);
            m_package.AddSphere = AddSphere;
            BGGFXInstallAddSphereFn(m_package.AddSphere);
            m_package.Clear = Clear;
            BGGFXInstallClearFn(m_package.Clear);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGGFXInstallAddTriangleFn(AddTriangle_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGGFXInstallAddSphereFn(AddSphere_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGGFXInstallClearFn(Clear_t f);

        /// <summary>
        /// Colours arrive as a single packed ARGB int, and the points by ref. The ref structs are
        /// passed on by value.
        /// </summary>
        delegate void AddTriangle_t(int argb_color, ref CalmeNo.Point3D a, ref CalmeNo.Point3D b, ref CalmeNo.Point3D c);
        delegate void AddSphere_t(int argb_color, ref CalmeNo.Point3D center, float rad);
        delegate void Clear_t();

        struct GFXFuncPackage {
            public AddTriangle_t AddTriangle;
            public AddSphere_t AddSphere;
            public Clear_t Clear;
        }
        GFXFuncPackage m_package;
        NHostData.IDiagnosticGFXProvider m_p;
        /// <summary>
        /// Forwards the colour and the three corner points to the provider without changing them.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AddTriangle_t))]
        static void AddTriangle(int argb_color, ref CalmeNo.Point3D a, ref CalmeNo.Point3D b, ref CalmeNo.Point3D c) {
            CGFXSys.m_instance.m_p.AddTriangle(argb_color, a, b, c);
        }
        [AOT.MonoPInvokeCallback(typeof(AddSphere_t))]
        static void AddSphere(int argb_color, ref CalmeNo.Point3D center, float rad) {
            CGFXSys.m_instance.m_p.AddSphere(argb_color, center, rad);
        }
        [AOT.MonoPInvokeCallback(typeof(Clear_t))]
        static void Clear() {
            CGFXSys.m_instance.m_p.Clear();
        }
        public CGFXSys(NHostData.IDiagnosticGFXProvider p)
            : base(DORNEMEX.Types.BaseSingleton<CGFXSys>.BaseSingletonFlags.NONE) {
            m_p = p;
            set_package();
        }
    }

    /// <summary>
    /// Lets the native library read TV-camera data and camera origins by index from the host camera
    /// provider.
    /// </summary>
    class CTVCamSys : DORNEMEX.Types.Singleton<CTVCamSys> {
        private void set_package() {
            m_package.GetOrigin = GetOrigin;
            BGTVCAMInstallGetOriginFn(m_package.GetOrigin);
            m_package.GetData = GetData;
            BGTVCAMInstallGetDataFn(m_package.GetData);
            report_installation(this);
        }


        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGTVCAMInstallGetOriginFn(GetOrigin_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGTVCAMInstallGetDataFn(GetData_t f);

        /// <summary>
        /// Each call fills one struct through out for the given index. The bool tells whether that
        /// index produced data.
        /// </summary>
        delegate bool GetData_t(out NHostData.TVCamData dst, int idx);
        delegate bool GetOrigin_t(out NHostData.TVCamOriginData dst, int idx);

        struct TVCAMPackage {
            public GetOrigin_t GetOrigin;
            public GetData_t GetData;
        }
        TVCAMPackage m_package;
        NHostData.ITVCamProvider m_tp;

        /// <summary>
        /// Returns the provider's result directly. The native caller should read dst only when the
        /// call returns true.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(GetData_t))]
        static bool GetData(out NHostData.TVCamData dst, int idx) {
            return CTVCamSys.m_instance.m_tp.GetData(out dst, idx);
        }
        [AOT.MonoPInvokeCallback(typeof(GetOrigin_t))]
        static bool GetOrigin(out NHostData.TVCamOriginData dst, int idx) {
            return CTVCamSys.m_instance.m_tp.GetOrigin(out dst, idx);
        }
        public CTVCamSys(NHostData.ITVCamProvider p)
            : base(DORNEMEX.Types.BaseSingleton<CTVCamSys>.BaseSingletonFlags.NONE) {
            m_tp = p;
            set_package();
        }
    }

    /// <summary>
    /// Passes global events and per-viewport events raised by the native library on to the host
    /// event provider.
    /// </summary>
    class CEventSys : DORNEMEX.Types.Singleton<CEventSys> {
        public CEventSys(NHostData.IEventProvider p)
            : base(DORNEMEX.Types.BaseSingleton<CEventSys>.BaseSingletonFlags.NONE) {
            m_ep = p;
            set_package();
        }
        /// <summary>
        /// The event value arrives in the marshalled GlobalEvent layout and is forwarded unchanged.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(NotifyGlobalEvent_t))]
        static void NotifyGlobalEvent(NHostData.GlobalEvent e) {
            CEventSys.m_instance.m_ep.NotifyGlobalEvent(e);
        }
        [AOT.MonoPInvokeCallback(typeof(NotifyViewportEvent_t))]
        static void NotifyViewportEvent(int vp, NHostData.ViewportEvent e) {
            CEventSys.m_instance.m_ep.NotifyViewportEvent(vp, e);
        }

        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGEVENTInstallEventSendFn(NotifyGlobalEvent_t f);
        [System.Runtime.InteropServices.DllImport("phys")]
        static extern void BGEVENTInstallEventSendViewportFn(NotifyViewportEvent_t f);

        delegate void NotifyGlobalEvent_t(NHostData.GlobalEvent e);
        delegate void NotifyViewportEvent_t(int vp, NHostData.ViewportEvent e);

        struct EventPackage {
            public NotifyGlobalEvent_t NotifyGlobalEvent;
            public NotifyViewportEvent_t NotifyViewportEvent;
        }

        /// <summary>
        /// Registers the global-event callback through the library's EventSend entry, and the
        /// viewport callback through EventSendViewport.
        /// </summary>
        void set_package() {
            m_package.NotifyGlobalEvent = NotifyGlobalEvent;
            BGEVENTInstallEventSendFn(m_package.NotifyGlobalEvent);
            m_package.NotifyViewportEvent = NotifyViewportEvent;
            BGEVENTInstallEventSendViewportFn(m_package.NotifyViewportEvent);
            report_installation(this);
        }

        EventPackage m_package;
        NHostData.IEventProvider m_ep;
    }
    static void report_installation(object o) {
    }

    /// <summary>
    /// Public entry point for setting up the bridge. Construction loads the library and its memory,
    /// each AddItem call registers one subsystem's callbacks, and Destroy tears everything down.
    /// </summary>
    public class CPhysInitializer {
        /// <summary>
        /// CMemSys is built here, before any AddItem can run, so the library is loaded and
        /// validated before any callback is installed into it.
        /// </summary>
        public CPhysInitializer() {
            m_subsystem = new System.Collections.Generic.List<object>();
            // If loading or validation fails, the failure is reported through Panic inside this
            // constructor call.
            m_mem_subsys = new CMemSys();
            m_subsystem.Add(m_mem_subsys);
        }
        /// <summary>
        /// Returns the last element of the list whose type is T, or null when there is none. The
        /// loop runs to the end instead of stopping at the first match.
        /// </summary>
        static T must_find<T>(System.Collections.Generic.List<object> l) where T : class {
            T t = null;
            foreach (object x in l) {
                if (!(x is T)) continue;
                t = (x as T);
            }
            return t;
        }
        /// <summary>
        /// Teardown goes entirely through CMemSys.Destroy, which frees the library and memory and
        /// destroys each subsystem singleton. The list itself is not walked.
        /// </summary>
        public void Destroy() {
            m_mem_subsys.Destroy();
        }
        /// <summary>
        /// Each AddItem overload is chosen by the provider's interface type. Each builds the
        /// matching subsystem, whose constructor registers its callbacks with the library at once.
        /// </summary>
        public void AddItem(NHostData.ILogProvider i) {
            m_subsystem.Add(new CLogSys(i));
        }
        public void AddItem(NHostData.IValueFileObjectCollectionProvider i) {
            m_subsystem.Add(new CValueFileSys(i));
        }
        public void AddItem(NHostData.ICenterLineProvider i) {
            m_subsystem.Add(new CCenterLineSys(i));
        }
        public void AddItem(NHostData.IGhostDataProvider i) {
            m_subsystem.Add(new CGhostSys(i));
        }
        /// <summary>
        /// The pit-task and pit-info subsystems need two providers each, so they use named methods
        /// instead of AddItem overloads.
        /// </summary>
        public void AddPitTasksItem(NHostData.IPitTasksProvider a, NHostData.IPitPhobProvider b) {
            m_subsystem.Add(new CPitTasksSys(a, b));
        }
        public void AddPitInfoItem(NHostData.IPitInfoProvider a, NHostData.IPitStallProvider b) {
            m_subsystem.Add(new CPitInfoSys(a, b));
        }
        public void AddItem(NHostData.IOptionsProvider i) {
            m_subsystem.Add(new COptSys(i));
        }
        public void AddItem(NHostData.IControlProvider i) {
            m_subsystem.Add(new CControlSys(i));
        }
        public void AddItem(NHostData.ICarDataProvider i) {
            m_subsystem.Add(new CCarDataSys(i));
        }
        public void AddItem(NHostData.IRecordProvider i) {
            m_subsystem.Add(new CRecordSys(i));
        }
        public void AddItem(NHostData.IDiagnosticGFXProvider i) {
            m_subsystem.Add(new CGFXSys(i));
        }
        public void AddItem(NHostData.ITerrainProvider i) {
            m_subsystem.Add(new CTerrainSys(i));
        }
        public void AddItem(NHostData.ITVCamProvider i) {
            m_subsystem.Add(new CTVCamSys(i));
        }
        public void AddItem(NHostData.IPhysXProvider i) {
            m_subsystem.Add(new CPXSys(i));
        }
        public void AddItem(NHostData.IEventProvider i) {
            m_subsystem.Add(new CEventSys(i));
        }
        /// <summary>
        /// Memory and library owner. It is created first and is the only subsystem that Destroy
        /// calls directly.
        /// </summary>
        CMemSys m_mem_subsys;
        /// <summary>
        /// Holds a reference to every subsystem built through this initialiser, with the memory
        /// subsystem first.
        /// </summary>
        System.Collections.Generic.List<object> m_subsystem;
    }

}
