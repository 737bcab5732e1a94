using System.Collections.Generic;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Types;
using Game.Tests.DATA;
using UnityEngine;

namespace Game.Tests.PHYS
{
	/// <summary>
	/// A race's provider set-up on the stand-ins: the options hub and car list as the front end leaves
	/// them, then DORNEMEXProviderManager's own start_phys_dll (providers handed to the native side
	/// through DLLBridge) and the providers' awake. The track scene's prefab steps of do_awake/do_start
	/// are left out: Resources holds no prefab here. The game data and state are DATA's test world
	/// (tests/Game.Tests/DATA/World.cs); the cars are its first personas. Dispose tears it all down.
	/// </summary>
	public sealed class RaceFixture : System.IDisposable
	{
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public readonly DORNEMEXProviderManager Manager;
		internal readonly Game.Tests.DATA.World m_world;

		public RaceFixture(string track, LeagueType league, int humans, int ai)
		{
			// A test elsewhere may have left the bridge up: its subsystems are one per process.
			free_bridge();
			m_world = new Game.Tests.DATA.World();
			try
			{
				front_end(m_world, league, humans, ai);

				Manager = (DORNEMEXProviderManager)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DORNEMEXProviderManager));
				typeof(DORNEMEXProviderManager).GetField("g_global", ANY).SetValue(null, Manager);
				Manager.Set("m_trackname", track);
				Manager.Set("m_options_hub", DORNEMEXOptionsHub.GetGlobal());
				Manager.Set("m_centerline", new DORNEMEXCenterlineProvider());
				Manager.Set("m_px", new DORNEMEXPhysXProvider());
				Manager.Set("m_pitstall", new DORNEMEXPitStallProvider());
				Manager.Set("m_ghostdata", new DORNEMEXGhostDataProvider());
				Manager.Set("m_record", new CRecordProvider());
				Manager.Set("m_event_p", new CEventProvider());
				Manager.Set("m_diag_gfx", new DiagnosticGFXProvider());
				Manager.Set("m_tvcam", new TVCamProvider());
				Manager.Set("m_pittasks", new CPitTasksProvider());

				Manager.Call("start_phys_dll");

				((DORNEMEXCenterlineProvider)Manager.Get("m_centerline")).NotifyAwake();
				((DORNEMEXGhostDataProvider)Manager.Get("m_ghostdata")).NotifyAwake();
				Manager.GetPitStallProvider().NotifyAwake();
				Manager.GetPitInfoProvider().NotifyAwake();
			}
			catch
			{
				tear_down(m_world);
				throw;
			}
		}

		/// <summary>
		/// What the front end leaves for a race: the league current, the options hub on its first
		/// event, and the car list of the world's first personas (humans first, then AI).
		/// </summary>
		internal static void front_end(Game.Tests.DATA.World world, LeagueType league, int humans, int ai)
		{
			List<Persona> personas = world.personas[league];
			// The race's series is the current one, as the race entry takes it from the league manager.
			for (var e = LeagueManager.Instance.SetCurrentLeague(league); e.MoveNext(); ) { }
			DORNEMEXOptionsHub.Create();
			DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
			hub.SetLeague(league);
			hub.SetEventInfo(world.events[league][0]);

			var cars = new List<CarEntry>();
			for (int i = 0; i < humans; ++i)
				cars.Add(new PlayerCarEntry(i, new CarPassport(personas[i].id, ParticipantId.QUICKRACE_PLAYER_ID[i], CarAppearanceId.INVALID_ID)));
			for (int i = 0; i < ai; ++i)
				cars.Add(new AICarEntry(new CarPassport(personas[humans + i].id, new ParticipantId(i), CarAppearanceId.INVALID_ID)));
			CarList.GetGlobal().SetParticipants(cars);
		}

		public void Dispose()
		{
			object bridge = Manager.Get("m_phys_subsys");
			if (bridge != null) bridge.GetType().GetMethod("Destroy").Invoke(bridge, null);
			tear_down(m_world);
		}

		internal static void tear_down(Game.Tests.DATA.World world)
		{
			free_bridge();
			typeof(DORNEMEXProviderManager).GetField("g_global", ANY).SetValue(null, null);
			typeof(CarList).GetField("g_global", ANY).SetValue(null, null);
			if (DORNEMEXOptionsHub.GetGlobal() != null) DORNEMEXOptionsHub.GetGlobal().Destroy();
			world.Dispose();
		}

		/// <summary>
		/// Frees DLLBridge's subsystem singletons (C*Sys) that are still up.
		/// </summary>
		internal static void free_bridge()
		{
			foreach (System.Type t in typeof(DORNEMEXProviderManager).Assembly.GetType("DLLBridge").GetNestedTypes(ANY))
			{
				PropertyInfo p = t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
				object o = p == null ? null : p.GetValue(null);
				if (o != null) t.GetMethod("Destroy").Invoke(o, null);
			}
		}
	}

	/// <summary>
	/// What a track scene holds beside its race's providers, as the scene and the prefabs that
	/// Resources would load hold it: the physics prefab warehouse given those prefabs (the in-game
	/// overlays prefab holding the object given, when one is), TrackSupport with the time-of-day
	/// toggle, and the race camera package. Dispose destroys them.
	/// </summary>
	public sealed class TrackScene : System.IDisposable
	{
		readonly List<GameObject> m_objs = new List<GameObject>();
		GameObject m_prefabs;

		public TrackScene(GameObject in_game_overlays = null)
		{
			var warehouse = keep(new GameObject("PhysicsPrefabWarehouse", typeof(DORNEMEXPhysicsPrefabWarehouse)));
			for (int i = 0; i < 100 && !(bool)warehouse.GetComponent<DORNEMEXPhysicsPrefabWarehouse>().Get("m_is_loaded"); ++i) EngineLoop.Step();
			var loaded = (Dictionary<string, Object>)warehouse.GetComponent<DORNEMEXPhysicsPrefabWarehouse>().Get("m_loaded_resources");
			loaded["BlackScreen"] = prefab("BlackScreen").transform;
			GameObject sky = prefab("RaceSkyBox", typeof(TOD_Sky));
			new GameObject("Sun Light", typeof(Light)).transform.SetParent(sky.transform);
			for (int i = 0; i < 7; ++i) loaded["RaceSkyBoxTOD" + i] = sky.transform;
			loaded["TireSmokeController"] = parts<DORNEMEXTireSmokeController>(prefab("TireSmokeController"), "m_big_smoke", "m_big_grass_dirtcloud",
				"m_big_grass_dirtcloud_residual", "m_big_dirt_dirtcloud", "m_big_dirt_dirtcloud_residual");
			GameObject car = prefab("CarRigidBody", typeof(Rigidbody));
			parts<DORNEMEXEngineSoundController>(car, "m_idle_as", "m_eng10_as", "m_eng12_as");
			parts<DORNEMEXTireSoundController>(car, "m_as");
			parts<DORNEMEXMiscSoundController>(car, "m_engine_start_as", "m_shift_as");
			parts<DORNEMEXEngineSmokeController>(car, "m_partsys");
			loaded["CarRigidBody"] = car.GetComponent<Rigidbody>();
			GameObject wheel = prefab("WheelRoot", typeof(DORNEMEXGrassThrowerClient));
			foreach (string skid in new[] { "RoadSkid", "GrassSkid", "DirtSkid" })
				new GameObject(skid, typeof(MeshFilter), typeof(DORNEMEXSkidController)).transform.SetParent(wheel.transform);
			loaded["WheelRoot"] = wheel.transform;
			if (in_game_overlays != null)
			{
				GameObject overlays = prefab("InGameOverlays");
				in_game_overlays.transform.SetParent(overlays.transform);
				loaded["InGameOverlays"] = overlays.transform;
			}
			loaded["RaceDaySounds"] = prefab("RaceDaySounds", typeof(DORNEMEXRaceDaySounds)).transform;
			loaded["PitboxController"] = prefab("PitboxController", typeof(DORNEMEXPitboxController)).GetComponent<DORNEMEXPitboxController>();
			loaded["CollisionSparkController"] = parts<DORNEMEXCollisionSparkController>(prefab("CollisionSparkController"), "m_line_spark_ps", "m_boosh_spark_ps",
				"m_grind_spark_ps", "m_car_on_car_boosh_spark_ps");
			loaded["CollisionDebrisController"] = parts<DORNEMEXCollisionDebrisController>(prefab("CollisionDebrisController"), "m_debris_ps");
			loaded["GrassThrowerController"] = parts<DORNEMEXGrassThrowerController>(prefab("GrassThrowerController"), "m_dirt_ps", "m_grass_ps");
			loaded["Spotter"] = prefab("Spotter", typeof(AudioSource), typeof(DORNEMEXSpotter)).GetComponent<DORNEMEXSpotter>();
			loaded["CrowdNoise"] = prefab("CrowdNoise", typeof(AudioSource), typeof(DORNEMEXCrowdNoise)).GetComponent<DORNEMEXCrowdNoise>();

			var track_support = keep(new GameObject("TrackSupport"));
			var tod = new GameObject("TimeOfDay");
			tod.SetActive(false);
			tod.transform.SetParent(track_support.transform);
			tod.AddComponent<TimeOfDayToggle>().Set("m_nightLights", new GameObject[0]).Set("m_dayLights", new GameObject[0]);
			tod.SetActive(true);
			keep(make_camera_package());
		}

		GameObject keep(GameObject go)
		{
			m_objs.Add(go);
			return go;
		}

		/// <summary>
		/// A prefab: held under an inactive object, so that only its instances run.
		/// </summary>
		GameObject prefab(string name, params System.Type[] components)
		{
			if (m_prefabs == null)
			{
				m_prefabs = keep(new GameObject("Prefabs"));
				m_prefabs.SetActive(false);
			}
			var go = new GameObject(name, components);
			go.transform.SetParent(m_prefabs.transform);
			return go;
		}

		/// <summary>
		/// Adds the component to the object, with a child holding each of the named fields (each
		/// GameObject or component field the component declares when none is named).
		/// </summary>
		internal static T parts<T>(GameObject go, params string[] fields) where T : Component
		{
			T c = go.AddComponent<T>();
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool is_go = f.FieldType == typeof(GameObject);
				if (fields.Length > 0 ? System.Array.IndexOf(fields, f.Name) < 0 : !is_go && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
				var part = new GameObject(f.Name, is_go ? new System.Type[0] : new[] { f.FieldType });
				part.transform.SetParent(go.transform);
				f.SetValue(c, is_go ? (object)part : part.GetComponent(f.FieldType));
			}
			return c;
		}

		static GameObject make_camera_package()
		{
			var go = new GameObject("RaceCameraPackage");
			go.SetActive(false);
			var cams = new Camera[2][];
			for (int v = 0; v < 2; ++v)
			{
				var cam = new GameObject("Viewport" + v, typeof(Camera), typeof(Rigidbody));
				cam.transform.SetParent(go.transform);
				cams[v] = new[] { cam.GetComponent<Camera>() };
			}
			var canvas = new GameObject("Canvas", typeof(UnityEngine.UI.CanvasScaler));
			canvas.transform.SetParent(go.transform);
			var rcp = go.AddComponent<RaceCameras.RaceCameraPackage>();
			foreach (string rt in new[] { "m_rt_full_screen", "m_rt_split_0", "m_rt_split_1" })
				rcp.Set(rt, new RenderTexture(1920, 1080, 24));
			rcp.Set("m_viewport1_cams", cams[0]).Set("m_viewport2_cams", cams[1]);
			foreach (string img in new[] { "m_img_full_screen", "m_img_split_0", "m_img_split_1" })
			{
				var raw = new GameObject(img, typeof(UnityEngine.UI.RawImage));
				raw.transform.SetParent(canvas.transform);
				rcp.Set(img, raw.GetComponent<UnityEngine.UI.RawImage>());
			}
			go.SetActive(true);
			return go;
		}

		public void Dispose()
		{
			foreach (GameObject g in m_objs) Object.Destroy(g);
		}
	}

	/// <summary>
	/// A race as the game starts one. The front end's part: RaceFixture's options hub and car list on
	/// DATA's world in quick race, the app's objects (OVERLAY's AppPrefabs), the players' pads taken
	/// up, the platform's user begun (nobody signed in), the web server with the newsfeed manager on
	/// it and the spotter's voice (no clips). Then the race loader scene's RaceLoaderConfigurator,
	/// which sets the options hub up from the game state, and the track scene (TrackScene, its
	/// in-game overlays the canvas; the test fills the canvas and adds what else the scene holds)
	/// with its DORNEMEXProviderManager, whose do_awake and do_start the race relayer runs. Once
	/// physics has started the overlays run as in a track scene, which leaves out the pre-race
	/// animations (an asset scene). Errors holds every error and exception logged from the start.
	/// Dispose tears it all down and gives the players back the devices they had.
	/// </summary>
	public sealed class RaceScene : System.IDisposable
	{
		public const string TRACK = "Atlanta";

		internal readonly Game.Tests.DATA.World World;
		public readonly List<string> Errors = new List<string>();
		public DORNEMEXProviderManager Manager { get; private set; }
		internal OVERLAY.Pad[] Pads { get; private set; }
		readonly List<GameObject> m_objs = new List<GameObject>();
		TrackScene m_track;
		ONLINE.OnlineSession m_online;
		NewsfeedManager m_newsfeed;
		bool m_made_spotter, m_user_begun;
		object m_input_mode;
		List<IMGIInputDevice>[] m_devices;

		internal RaceScene(int humans, int ai, System.Action<OVERLAY.OverlayCanvas> fill_scene = null)
		{
			RaceFixture.free_bridge();
			World = new Game.Tests.DATA.World();
			Application.logMessageReceivedThreaded += on_log;
			try
			{
				RaceFixture.front_end(World, LeagueType.CUP, humans, ai);
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
				foreach (GameObject app in new[] { OVERLAY.AppPrefabs.AudioMixerManager(), OVERLAY.AppPrefabs.FontProvider(), OVERLAY.AppPrefabs.JinglePlayer(),
					OVERLAY.AppPrefabs.ShadowQualitySettings(), OVERLAY.AppPrefabs.CriticalMessages() })
					if (app != null) m_objs.Add(app);
				// The players take up their pads: the platform's user is begun as the title screen
				// begins it (nobody is signed in) and its controller monitor asks for the first
				// player's pad, who presses A on it; the other players are given theirs.
				Pads = new OVERLAY.Pad[humans];
				m_devices = new List<IMGIInputDevice>[humans];
				for (int i = 0; i < humans; ++i)
				{
					IPlayerControls pc = InputSys.Global().GetPlayerControls(i);
					m_devices[i] = new List<IMGIInputDevice>(InputSys.Global().GetRegisteredDevices()).FindAll(pc.HasAssociatedDevice);
					pc.ClearAssociatedDevices(false);
					InputSys.Global().RegisterDevice(Pads[i] = new OVERLAY.Pad());
					if (i > 0) pc.AssociateDevice(Pads[i]);
				}
				PlatformProxy.UserBegin();
				m_user_begun = true;
				Pads[0].Hold(ControllerDigitalControlType.SOUTH, true);
				EngineLoop.Step(3);
				Pads[0].Hold(ControllerDigitalControlType.SOUTH, false);
				EngineLoop.Step(2);
				m_online = new ONLINE.OnlineSession();
				if (!NewsfeedManager.isInstantiated) m_newsfeed = new NewsfeedManager(new WebAPI.BrowseServiceAPI(DORNEMEX.NG.NGUtil.GetBaseURL(), null));
				if (m_made_spotter = !BaseSingleton<SpotterAudioProvider>.isInstantiated) new SpotterAudioProvider();
				var voice = new GameObject("Spotter voice", typeof(SpotterDictionary));
				voice.GetComponent<SpotterDictionary>().Set("m_clips", new AudioClip[0]);
				m_objs.Add(voice);
				SpotterAudioProvider.SetSpotterDictionary(voice);
				AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);

				var loader = new GameObject("RaceLoader");
				m_objs.Add(loader);
				loader.SetActive(false);
				var scene_loader = loader.AddComponent<DORNEMEX.Utility.AssetBundles.AssetBundleAdditiveSceneLoader>();
				scene_loader.onImmediatelyAfterLoadScene = new DORNEMEX.Utility.AssetBundles.AssetBundleAdditiveSceneLoader.ABSL_Event();
				scene_loader.onFinishedLoading = new DORNEMEX.Utility.AssetBundles.AssetBundleAdditiveSceneLoader.ABSL_Event();
				loader.AddComponent<DORNEMEX.UI.Screens.RaceLoader.RaceLoaderConfigurator>().Set("m_loader", scene_loader);
				loader.SetActive(true);

				var canvas = new OVERLAY.OverlayCanvas();
				fill_scene?.Invoke(canvas);
				m_track = new TrackScene(canvas.Root);
				var pm = new GameObject("ProviderManager");
				m_objs.Add(pm);
				pm.SetActive(false);
				Manager = pm.AddComponent<DORNEMEXProviderManager>().Set("m_trackname", TRACK);
				pm.SetActive(true);
				for (int i = 0; i < 100 && DORNEMEXGameMaster.TryGlobal()?.HasPhysicsStarted() != true; ++i) EngineLoop.Step();
				AppManager.SetAppRunMode(AppManager.AppRunModeType.TRACK_PROJECT);
				m_input_mode = InputSys.Global().Get("m_update_mode");
				InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.AT_TRACK);
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		void on_log(string msg, string trace, LogType type)
		{
			if (type == LogType.Exception || type == LogType.Error) Errors.Add(msg + "\n" + trace);
		}

		public void Dispose()
		{
			Application.logMessageReceivedThreaded -= on_log;
			if (m_user_begun)
			{
				PlatformProxy.UserEnd();
				EngineLoop.Step(3);
			}
			foreach (GameObject g in m_objs) Object.Destroy(g);
			if (DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.IsInstantiated)
				Object.Destroy(DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.gameObject);
			m_track?.Dispose();
			for (int i = 0; m_devices != null && i < m_devices.Length; ++i)
			{
				if (Pads[i] != null) InputSys.Global().DeregisterDevice(Pads[i]);
				m_devices[i]?.ForEach(InputSys.Global().GetPlayerControls(i).AssociateDevice);
			}
			if (m_input_mode != null) InputSys.Global().SetUpdateMode((InputSystemUpdateModeType)m_input_mode);
			if (BaseSingleton<SpotterAudioProvider>.isInstantiated)
				Object.Destroy((Object)BaseSingleton<SpotterAudioProvider>.Instance.Get("m_dictionary_object"));
			EngineLoop.Step();
			if (m_made_spotter) BaseSingleton<SpotterAudioProvider>.Instance.Destroy();
			m_newsfeed?.Destroy();
			m_online?.Dispose();
			RaceFixture.tear_down(World);
		}
	}
}
