/*
 * A Unity component that creates and owns the race's provider objects, registers them with
 * DLLBridge.CPhysInitializer, and drives them from the race message relayer's awake, start,
 * fixed-update, update and GUI events instead of Unity's own callbacks. do_awake sets the global
 * instance, prepares options and, outside game-project run mode, the car list from inspector test
 * settings. It then creates the providers, starts the physics subsystem and hooks the record
 * provider's lap event. do_start builds physics game options, applies the inspector overrides,
 * instantiates overlays, sounds and the pit box controller, and starts the game master. OnDestroy
 * tears these down and clears the global.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using D2DConvertedDataWarehouse;

using Math = System.Math;
using Exception = System.Exception;

public class DORNEMEXProviderManager : MonoBehaviour
{
	/// <summary>
	/// Factories for the car and pit box graphical object creators; the static fields below default
	/// to the placeholder versions.
	/// </summary>
	public delegate ICarGraphicalObjectCreator make_car_goc_f();
	public delegate DORNEMEX.Pitboxes.IPitboxGraphicalObjectCreator make_pit_goc_f();

	/// <summary>
	/// Log sink handed to the physics initializer; its members do nothing with what they receive.
	/// </summary>
	private class LogProvider : NHostData.ILogProvider
	{
		public LogProvider()
		{
		}

		void NHostData.ILogProvider.AbnormallyTerminate()
		{
		}

		void NHostData.ILogProvider.LogString(string s)
		{
		}
	}

	/// <summary>
	/// When true, do_awake creates a MillisecondsPerFrameLogger, which then gets update, lap and
	/// race-mode notifications.
	/// </summary>
	static bool ENABLE_FPS_LOG = false;
	/// <summary>
	/// Being static, an assignment here applies to every later instance; make_car_goc is called in
	/// do_awake and make_pit_goc in do_start.
	/// </summary>
	public static make_car_goc_f make_car_goc = make_placeholder_car_goc;
	public static make_pit_goc_f make_pit_goc = make_placeholder_pit_goc;

	/// <summary>
	/// The one live instance; do_awake asserts it is unset, and attempt_destroy clears it so a
	/// later instance can pass that assert.
	/// </summary>
	private static DORNEMEXProviderManager g_global;

	private DLLBridge.CPhysInitializer m_phys_subsys;
	private DORNEMEXRaceDaySounds m_race_day_sounds;
	private DORNEMEXGhostDataRecorder m_ghostdata_recorder; 
	private DORNEMEXOptionsHub m_options_hub;	
	private DORNEMEXGameMaster m_gm;
	private DiagnosticGFXProvider m_diag_gfx;
	private CRecordProvider m_record;
	private CEventProvider m_event_p;
	private DORNEMEXCenterlineProvider m_centerline;
	private DORNEMEXGhostDataProvider m_ghostdata;
	private DORNEMEXPitStallProvider m_pitstall;
	private CPitInfoProvider m_pitinfo;
	private CPitTasksProvider m_pittasks;
	private DORNEMEXPhysXProvider m_px;
	private TVCamProvider m_tvcam; 
	private GarageSetupManager m_garage_setup_manager;
	private TimeWarp m_timewarp;
	private PhysicsObjects.Chassis m_default_chassis;

	[Header("Critically Important Information")]
	[SerializeField] private string m_trackname = null;

	/// <summary>
	/// Apart from m_event, which is always passed to MaybeCreateFakeOptionsHub, these settings are
	/// read only when not in game-project run mode.
	/// </summary>
	[Header("Game Options For Testing")]
	[SerializeField] private DORNEMEX.LeagueType m_league;
	[SerializeField] private EventInfo m_event = null;
	[SerializeField] private bool m_enable_yellow_flags = false;
	[SerializeField] private bool m_is_simulation = false;
	[SerializeField] private bool m_force_hard_ai = false;
	/// <summary>
	/// Applied only when exactly one player is in the car list.
	/// </summary>
	[SerializeField] [Tooltip("Not available in splitscreen")] private bool m_session_qualify = false;
	[SerializeField] private bool m_fake_stages = false;
	[SerializeField] private bool m_is_split_screen = false;
	/// <summary>
	/// A value of zero or less keeps the options hub's lap count; m_wear_factor works the same way.
	/// </summary>
	[SerializeField] private int m_race_laps;
	/// <summary>
	/// When off, the AI count is the league's maximum racing cars minus the humans (2 in split
	/// screen, otherwise 1).
	/// </summary>
	[SerializeField] [Tooltip("Override default AI Car Count")] private bool m_custom_ai_car_count = false;
	[SerializeField] private int m_ai_car_count;
	[SerializeField] private float m_wear_factor;

	[Header("Developer Tools")]
	[SerializeField] private bool m_record_ghostcar = false;
	[SerializeField] private bool m_show_tvcam_info = false;
	[SerializeField] private bool m_test_scenario = false;
	[SerializeField] private bool m_enable_ai_pit_logging = false;

	private MillisecondsPerFrameLogger m_mpf_log;

	private void OnDrawGizmos()
	{
		if (m_diag_gfx != null)
			m_diag_gfx.RenderGizmos();
	}

	/// <summary>
	/// Subscribed to the record provider's NewLapEvent, so it runs only when that provider
	/// dispatches its queued laps. Non-player cars and lap 0 are ignored.
	/// </summary>
	void notify_new_lap(int car, int lap, float time, int pos)
	{
		if (!m_gm.IsPlayerCar(car)) return;
		if (lap == 0) return;

		if (m_ghostdata_recorder != null)
			m_ghostdata_recorder.NotifyNewPlayerLap();

		if (m_mpf_log != null)
			m_mpf_log.NotifyFinishLap(lap);		
	}

	private bool m_player_uses_lite_physics = false;

	/// <summary>
	/// Gathers AIException components from children of a fixed scene path into an "aiexcept.val"
	/// collection. Children without the component are skipped; if the parent node is absent, no
	/// collection is added.
	/// </summary>
	private static void add_ai_exceptions(CValueFileObjectCollectionProvider dst)
	{
		GameObject parent = GameObject.Find("PhysDLLData/AIExceptions");
		if (parent == null) return;

		CValueFileObjectCollection col = new CValueFileObjectCollection("aiexcept.val");		

		for (int i = 0; i < parent.transform.childCount; ++i)
		{
			GameObject node = parent.transform.GetChild(i).gameObject;
			AIException exc = node.GetComponent<AIException>();
			if (exc == null) continue;
			col.AddObject("Exception", exc.GetBGAIExceptionObject());
		}

		dst.AddCollection(col);
	}

	/// <summary>
	/// The tweaker is picked by the current league. The loop casts the index to Skill, so the file
	/// names must follow that enum's order: i = 0 pairs (Skill)0 with "AIEasySimCup".
	/// </summary>
	private static void add_track_info_objects(CValueFileObjectCollectionProvider dst, ID2DConvertedTrackData td)
	{
		ID2DTrackDataTweaker tweaker = td.GetTweaker(DORNEMEXOptionsHub.GetGlobal().GetLeague());

		dst.AddTrackInfoObject("Physics", tweaker.TweakPhysics(td.GetPhysicsTrackInfo()));
		dst.AddTrackInfoObject("AI", tweaker.TweakAI(td.GetAITrackInfo()));

		string[] object_files = { "AIEasySimCup", "AIMediumSimCup", "AIHardSimCup" };

		for (int i = 0; i < object_files.Length; ++i)
		{
			D2DConvertedDataWarehouse.Skill skill = (D2DConvertedDataWarehouse.Skill)i;
			dst.AddTrackInfoObject(object_files[i],
				tweaker.TweakSkillTable(skill, td.GetSkillTable(skill)));
		}
	}

	private static ICarGraphicalObjectCreator make_placeholder_car_goc()
	{
		return new PlaceholderCarGraphicalObjectCreator();
	}

	private static DORNEMEX.Pitboxes.IPitboxGraphicalObjectCreator make_placeholder_pit_goc()
	{
		return new DORNEMEX.Pitboxes.PlaceholderPitboxGraphicalObjectCreator();
	}

	/// <summary>
	/// Only subscribes; all setup runs when the relayer raises these events.
	/// </summary>
	void Awake()
	{
		DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnAwake += do_awake;
		DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnStart += do_start;
		DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnFixedUpdate += do_fixedUpdate;
		DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnGUI += do_onGUI;
		DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += do_update;
	}

	/// <summary>
	/// Runs only outside game-project run mode. The restrictor's delegate captures is_done, so its
	/// condition stays false until league setup below finishes. Each frame it waits for the app
	/// manager to initialise, then sets the league from the test scenario or the inspector.
	/// </summary>
	IEnumerator Start()
	{
		if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
		{
			bool is_done = false;
			DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.TryAddRestrictor(new DORNEMEX.TrackSupport.GenericMessageRestrictor(delegate() { return is_done; }));
			while (!DORNEMEX.Globals.AppManager.IsInited()) yield return null;
			if (m_test_scenario)
			{
				DORNEMEXScenario sc = find_test_scenario();

				yield return LeagueManager.Instance.SetCurrentLeague(sc.GetLeague());
			}
			else
			{
				yield return LeagueManager.Instance.SetCurrentLeague(m_league);
			}

			if(m_event != null)
			{
				DORNEMEX.ILeagueDataProvider league = LeagueManager.Instance.GetCurrentLeagueDataProvider();
				DORNEMEX.EventList events = league.eventList;
				bool is_event_found = false;
				for (int i = 0; i < events.Count; ++i)
				{
					if (events[i].id == m_event.id)
					{
						is_event_found = true;
						break;
					}
				}
			}

			is_done = true;

			// Stability help is on unless the simulation option is set.
			DORNEMEX.GameState.GSProxy.playerState.GetSettingsData().stabilityHelp = !m_is_simulation;				
		}
	}

	/// <summary>
	/// Called from do_awake after the providers are created, since it registers them with the
	/// physics initializer. The pit info provider comes last because it needs the centerline
	/// provider, the object collection built here and the racing car count.
	/// </summary>
	void start_phys_dll()
	{
		m_phys_subsys = new DLLBridge.CPhysInitializer();
		m_phys_subsys.AddItem(new LogProvider());
		m_phys_subsys.AddItem(m_diag_gfx);
		m_phys_subsys.AddItem(m_centerline);
		m_phys_subsys.AddItem(m_ghostdata);
		m_phys_subsys.AddPitTasksItem(m_pittasks, new DORNEMEXPitPhobProvider());
		m_phys_subsys.AddItem(m_record);
		m_phys_subsys.AddItem(m_event_p);
		m_phys_subsys.AddItem(m_px);
		m_phys_subsys.AddItem(m_tvcam);
		m_phys_subsys.AddItem(new CMGIInputControlProvider());
		m_phys_subsys.AddItem(new DORNEMEXTerrainProvider());

		NHostData.IOptionsProvider options = new COptionsProvider();
		D2DOptionsBridge.AddInitialOptions(options);

		m_phys_subsys.AddItem(options);

		ID2DConvertedTrackData td = D2DConvertedDataWarehouse.Finder.GetTrackData(m_trackname);
		DORNEMEXDebug.Assert(td != null);
		
		m_phys_subsys.AddItem(new CarDataProvider(td));

		m_default_chassis = DLLGameDataHelper.GetDefaultChassisData(m_options_hub.GetLeague(), m_trackname).MakeChassis();

		CValueFileObjectCollectionProvider coc = new CValueFileObjectCollectionProvider();
		DLLGameDataHelper.AddSomeGameObjects(coc, m_options_hub.GetLeague(), m_trackname);
		add_track_info_objects(coc, td);
		add_ai_exceptions(coc);
		m_phys_subsys.AddItem(coc);

		// Like CRecordProvider's constructor, this reads the racing car count, so both depend on
		// the car list being set earlier in do_awake.
		m_pitinfo = new CPitInfoProvider(m_centerline, coc, CarList.GetGlobal().GetRacingCarCount());
		m_phys_subsys.AddPitInfoItem(m_pitinfo, m_pitstall);
	}

	public PhysicsObjects.Chassis GetDefaultChassis()
	{
		return m_default_chassis;
	}

	void create_overlaysys(Transform parent)
	{
		GameObject go = new GameObject("OverlaySys");
		go.AddComponent<OverlaySys>();
		go.transform.parent = parent;
	}

	DORNEMEXScenario find_test_scenario()
	{
		return DORNEMEXUtil.GetChildComponent<DORNEMEXScenario>(this.transform.parent);
	}

	/// <summary>
	/// Creates a new child GameObject of this one with component T.
	/// </summary>
	private void fabricate<T>(string name) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		go.transform.parent = this.transform;
	}

	/// <summary>
	/// Order matters: the options hub and car list are prepared before CRecordProvider is built,
	/// because it sizes its arrays from the racing car count, and before start_phys_dll uses them.
	/// </summary>
	private void do_awake()
	{                
		DORNEMEXDebug.Assert(g_global == null);
		g_global = this;

		DORNEMEXOptionsHub.MaybeCreateFakeOptionsHub(m_event);
		m_options_hub = DORNEMEXOptionsHub.GetGlobal();

		if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
		{
			this.fabricate<DORNEMEXRumbleController>("rumble-controller");
			this.fabricate<DORNEMEXForceFeedbackController>("ff-controller");

			if (m_test_scenario)
			{
				DORNEMEX.GameState.GSProxy.SetCurrentGameMode(DORNEMEX.GameState.GSProxy.GameMode.CHALLENGES);
				DORNEMEXScenario sc = find_test_scenario();

				m_options_hub.SetLeague(sc.GetLeague());
				m_options_hub.SetScenario(sc);

				IScenarioManager mgr = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager();
				mgr.PrepareToLaunchScenarioForTesting(sc);

				CarList.GetGlobal().SetParticipants(mgr.MakeParticipantList());
			}
			else
			{
				DORNEMEX.GameState.GSProxy.SetCurrentGameMode(DORNEMEX.GameState.GSProxy.GameMode.QUICK_RACE);
				m_options_hub.SetLeague(m_league);

				int num_humans = m_is_split_screen ? 2 : 1;
				int num_ai = m_custom_ai_car_count ? m_ai_car_count : DORNEMEXOptionsHub.GetMaxRacingCars(m_league) - num_humans;
				CarList.GetGlobal().FabricateNewCarList(num_ai, num_humans);
			}
		}
		m_centerline = new DORNEMEXCenterlineProvider();
		m_px = new DORNEMEXPhysXProvider();
		m_pitstall = new DORNEMEXPitStallProvider();
		m_ghostdata = new DORNEMEXGhostDataProvider();
		m_record = new CRecordProvider();
		m_event_p = new CEventProvider();
		m_diag_gfx = new DiagnosticGFXProvider();
		m_gm = new DORNEMEXGameMaster();
		m_tvcam = new TVCamProvider();
		m_pittasks = new CPitTasksProvider();

		PlayerNameScaler.MaybeCreatePlayerNameScaler();

		m_options_hub.InitRaceDay(m_trackname);

		start_phys_dll();

		int num_players = CarList.GetGlobal().CountPlayers();
		CarDataProvider cdp = CarDataProvider.GetGlobal();
		m_garage_setup_manager = new GarageSetupManager(m_options_hub.GetEventInfo().track.id, cdp.GetDefaultPlayerSetup(), num_players);
		// Pushes each player's current garage setup into the car data provider.
		for (int i = 0; i < num_players; ++i) cdp.SetPlayerSetup(i, m_garage_setup_manager.GetCurrentSetupInfo(i).setup);

		m_gm.RestartNewRaceModeEvent += this.notify_new_race_mode;
		// Removed by LeaveTrack.
		m_record.NewLapEvent += notify_new_lap;

		m_centerline.NotifyAwake();
		m_ghostdata.NotifyAwake();

		m_px.NotifyAwake(m_gm, make_car_goc());
		m_pitstall.NotifyAwake();
        
		m_pitinfo.NotifyAwake();
		
		DORNEMEXPhysicsPrefabWarehouse.GetGlobal().CreateVariousRuntimeSupportObjects(m_px.GetRootRuntimeTree().transform);

		if (m_record_ghostcar)
		{
			m_ghostdata_recorder = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateGhostDataRecorder(m_px.GetRootRuntimeTree().transform);
		}

		if (ENABLE_FPS_LOG)
		{
			m_mpf_log = new MillisecondsPerFrameLogger(m_trackname);
		}
	}

	private void do_start()
	{	
		PhysType.GameOptions phys_opts = m_options_hub.MakePhysicsGameOptions();

		if ( ! DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() )
		{
			if (m_wear_factor > 0.0f)
				phys_opts.physics_wear_factor = m_wear_factor;
			if (m_race_laps > 0)
				phys_opts.race_laps = m_race_laps;
			if (m_enable_yellow_flags)
				phys_opts.rules = (int)PhysType.Rules.YELLOW_FLAGS;
			if (m_force_hard_ai)
				phys_opts.ai_strength = (int)PhysType.AIStrength.HARD;
			if (m_session_qualify && CarList.GetGlobal().CountPlayers() == 1)
				phys_opts.qualify_type = (int)PhysType.QualifyType.SESSION;
			if (m_fake_stages)
			{
				// Built from race_laps after the lap override above, so an inspector lap count
				// applies to the stages.
				m_options_hub.SetStageConfiguration(PhysType.StageConfiguration.CreateBogus(phys_opts.race_laps));
			}
			if (m_enable_ai_pit_logging)
			{
				phys_opts.flags |= (uint)PhysType.GameFlags.LOG_AI_PITSTOP_DATA;
			}
		}

		DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateInGameOverlays(m_px.GetRootRuntimeTree().transform);

		create_overlaysys(m_px.GetRootRuntimeTree().transform);

		m_race_day_sounds = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateRaceDaySounds(m_px.GetRootRuntimeTree().transform);

		DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiatePitBoxController(
			make_pit_goc(), 
			m_pitstall, 
			m_px.GetRootRuntimeTree().transform);
		
		// The game master receives the record provider together with the options built above.
		m_gm.Startup(m_trackname, phys_opts, m_record, m_options_hub.GetDrivingBackwardsRule());
		m_px.Enable();

		// do_fixedUpdate uses m_timewarp, which exists only once this has run.
		m_timewarp = new TimeWarp();

		// The ghost recorder follows the rigid body of car 0.
		if (m_ghostdata_recorder != null)
			m_ghostdata_recorder.SetPlayerCar(m_px.GetRigidBody(0), 0);

	}

	private void do_fixedUpdate()
	{
		m_px.NotifyFixedUpdate();
		m_timewarp.NotifyFixedUpdate();
	}

	private void do_onGUI()
	{
	}

	private void notify_new_race_mode(PhysType.RaceMode rm)
	{
		if (m_mpf_log != null)
			m_mpf_log.Reset();
		
	}

	/// <summary>
	/// Each part is set to null after being destroyed, so a repeated call does not destroy it
	/// twice.
	/// </summary>
	private void attempt_destroy()
	{
		if (m_gm != null) { m_gm.Destroy(); m_gm = null; }
		if (m_phys_subsys != null) { m_phys_subsys.Destroy(); m_phys_subsys = null; }
		if (m_px != null) { m_px.Destroy(); m_px = null; }
		if (m_options_hub != null)
			m_options_hub.CleanUpRaceDay();
		g_global = null;
	}

	/// <summary>
	/// Unhooks notify_new_lap so later lap dispatches no longer reach this manager.
	/// </summary>
	public void LeaveTrack()
	{
		m_record.NewLapEvent -= notify_new_lap;		
	}

	void OnDestroy()
	{
		attempt_destroy();
	}
	
	public static DORNEMEXProviderManager GetGlobal()
	{
		return g_global;
	}

	/// <summary>
	/// Maps the viewport to its focus car through the game master, then to that car's rigid body.
	/// </summary>
	public Rigidbody GetFocusRigidbody(int viewport)
	{
		return m_px.GetRigidBody(m_gm.GetFocusCar(viewport));
	}

	public NHostData.IGhostDataProvider GetGhostDataProvider()
	{
		return m_ghostdata;
	}
	
	public CRecordProvider GetRecordProvider()
	{
		return m_record;
	}

	public DORNEMEXRaceDaySounds GetRaceDaySoundsProvider()
	{
		return m_race_day_sounds;
	}

	public DORNEMEXPhysXProvider GetPhysXProvider()
	{
		return m_px;
	}
	
	public DORNEMEXGameMaster GetGameMaster()
	{
		return m_gm;
	}
	
	public DORNEMEXPitStallProvider GetPitStallProvider()
	{
		return m_pitstall;
	}

	public CPitTasksProvider GetPitTasksProvider()
	{
		return m_pittasks;
	}
	
	public CEventProvider GetEventProvider()
	{
		return m_event_p;
	}

	public CPitInfoProvider GetPitInfoProvider()
	{
		return m_pitinfo;
	}

	public GarageSetupManager GetGarageSetupManager()
	{
		return m_garage_setup_manager;
	}
	
	/// <summary>
	/// The PhysX provider updates before the game master each frame.
	/// </summary>
	private void do_update()
	{
		m_px.NotifyUpdate();
		m_gm.NotifyUpdate();

		if (m_mpf_log != null)
			m_mpf_log.NotifyUpdate();
	}

	public bool IsSoundEnabled()
	{
		return true;
	}

	public bool IsForcingHardAI()
	{
		// In game-project run mode the inspector's hard-AI setting is ignored.
		if (DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
		{
			return false;
		}
		return m_force_hard_ai;
	}

	public string GetTrackname()
	{
		return m_trackname;
	}
}
