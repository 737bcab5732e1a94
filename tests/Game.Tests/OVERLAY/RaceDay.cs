using System;
using System.Collections.Generic;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.Globals;
using Game.Tests.DATA;
using UnityEngine;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// A race day at Atlanta on the stand-ins, built as the track scene builds it: DATA's game world
	/// (leagues, personas, events, seasons), the options hub and car list the front end leaves, the
	/// race providers handed to the physics library (DORNEMEXProviderManager's own start_phys_dll), the
	/// game master started on them, and the in-game overlay canvas the scene holds. Prefab steps the
	/// asset-free engine cannot run are left out; Step() runs a frame as the race relayer does.
	/// </summary>
	sealed class RaceDay : IDisposable
	{
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		public const string TRACK = "Atlanta";

		public readonly World World;
		public readonly DORNEMEXProviderManager Manager;
		public readonly DORNEMEXGameMaster Master;
		public readonly OverlayCanvas Canvas;
		public OverlaySys Sys { get; private set; }
		readonly List<GameObject> m_objs = new List<GameObject>();
		readonly AppManager.AppRunModeType m_run_mode;

		static void set(object o, string name, object v) { o.GetType().GetField(name, ANY).SetValue(o, v); }
		static object get(object o, string name) { return o.GetType().GetField(name, ANY).GetValue(o); }

		public RaceDay(int humans, int ai, Action<OverlayCanvas> fill_canvas)
		{
			World = new World();
			m_run_mode = (AppManager.AppRunModeType)typeof(AppManager).GetField("s_run_mode", ANY).GetValue(null);
			DORNEMEXOptionsHub.Create();
			DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
			hub.SetLeague(LeagueType.CUP);
			EventInfo ev = World.events[LeagueType.CUP][0];
			// The track's speed rating table (an asset) holds its day and night fog.
			set(ev.track, "_speedRatingTable", ScriptableObject.CreateInstance<DORNEMEX.TrackData.SpeedRatingTable>());
			hub.SetEventInfo(ev);
			hub.SetPracticeEnabled(true);
			hub.SetRaceLaps(10);
			hub.InitRaceDay(TRACK);

			var cars = new List<CarEntry>();
			List<Persona> personas = World.personas[LeagueType.CUP];
			for (int i = 0; i < humans; ++i)
				cars.Add(new PlayerCarEntry(i, new CarPassport(personas[i].id, ParticipantId.QUICKRACE_PLAYER_ID[i], CarAppearanceId.INVALID_ID)));
			for (int i = 0; i < ai; ++i)
				cars.Add(new AICarEntry(new CarPassport(personas[humans + i].id, new ParticipantId(i), CarAppearanceId.INVALID_ID)));
			CarList.GetGlobal().SetParticipants(cars);

			Manager = (DORNEMEXProviderManager)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DORNEMEXProviderManager));
			typeof(DORNEMEXProviderManager).GetField("g_global", ANY).SetValue(null, Manager);
			set(Manager, "m_trackname", TRACK);
			set(Manager, "m_options_hub", hub);
			set(Manager, "m_centerline", new DORNEMEXCenterlineProvider());
			set(Manager, "m_px", new DORNEMEXPhysXProvider());
			set(Manager, "m_pitstall", new DORNEMEXPitStallProvider());
			set(Manager, "m_ghostdata", new DORNEMEXGhostDataProvider());
			set(Manager, "m_record", new CRecordProvider());
			set(Manager, "m_event_p", new CEventProvider());
			set(Manager, "m_diag_gfx", new DiagnosticGFXProvider());
			set(Manager, "m_tvcam", new TVCamProvider());
			set(Manager, "m_pittasks", new CPitTasksProvider());
			typeof(DORNEMEXProviderManager).GetMethod("start_phys_dll", ANY).Invoke(Manager, null);
			CarDataProvider cdp = CarDataProvider.GetGlobal();
			var gsm = new GarageSetupManager(hub.GetEventInfo().track.id, cdp.GetDefaultPlayerSetup(), humans);
			set(Manager, "m_garage_setup_manager", gsm);
			for (int i = 0; i < humans; ++i) cdp.SetPlayerSetup(i, gsm.GetCurrentSetupInfo(i).setup);
			((DORNEMEXCenterlineProvider)get(Manager, "m_centerline")).NotifyAwake();
			((DORNEMEXGhostDataProvider)get(Manager, "m_ghostdata")).NotifyAwake();
			Manager.GetPitStallProvider().NotifyAwake();
			Manager.GetPitInfoProvider().NotifyAwake();

			// The game master starts as in the game, on the scene's race camera package.
			m_objs.Add(make_camera_package());
			Master = new DORNEMEXGameMaster();
			set(Manager, "m_gm", Master);
			Manager.GetPhysXProvider().NotifyAwake(Master, DORNEMEXProviderManager.make_car_goc());
			AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);
			Master.Startup(TRACK, hub.MakePhysicsGameOptions(), Manager.GetRecordProvider(), hub.GetDrivingBackwardsRule());
			// The overlays then run as in a track scene, which leaves out the pre-race animations
			// (an asset scene).
			AppManager.SetAppRunMode(AppManager.AppRunModeType.TRACK_PROJECT);

			// The track scene's support objects: the physics prefab warehouse (given the black
			// screen and sky box prefabs Resources would load) and the time-of-day toggle.
			var warehouse = new GameObject("PhysicsPrefabWarehouse", typeof(DORNEMEXPhysicsPrefabWarehouse));
			m_objs.Add(warehouse);
			for (int i = 0; i < 100 && !(bool)get(warehouse.GetComponent<DORNEMEXPhysicsPrefabWarehouse>(), "m_is_loaded"); ++i) EngineLoop.Step();
			var loaded = (Dictionary<string, UnityEngine.Object>)get(warehouse.GetComponent<DORNEMEXPhysicsPrefabWarehouse>(), "m_loaded_resources");
			loaded["BlackScreen"] = prefab("BlackScreen").transform;
			GameObject sky = prefab("RaceSkyBox", typeof(TOD_Sky));
			OverlayCanvas.Child(sky, "Sun Light", typeof(Light));
			for (int i = 0; i < 7; ++i) loaded["RaceSkyBoxTOD" + i] = sky.transform;
			var track_support = new GameObject("TrackSupport");
			m_objs.Add(track_support);
			var tod = new GameObject("TimeOfDay");
			tod.SetActive(false);
			tod.transform.SetParent(track_support.transform);
			set(tod.AddComponent<TimeOfDayToggle>(), "m_nightLights", new GameObject[0]);
			set(tod.GetComponent<TimeOfDayToggle>(), "m_dayLights", new GameObject[0]);
			tod.SetActive(true);
			// The race relayer's start sequence (black screen, then awake) runs before the overlays.
			Step(5);

			Canvas = new OverlayCanvas();
			fill_canvas(Canvas);
			m_objs.Add(Canvas.Root);
		}

		GameObject m_prefabs;

		/// <summary>
		/// A prefab: held under an inactive object, so that only its instances run.
		/// </summary>
		GameObject prefab(string name, params Type[] components)
		{
			if (m_prefabs == null)
			{
				m_prefabs = new GameObject("Prefabs");
				m_prefabs.SetActive(false);
				m_objs.Add(m_prefabs);
			}
			var go = new GameObject(name, components);
			go.transform.SetParent(m_prefabs.transform);
			return go;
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
				set(rcp, rt, new RenderTexture(1920, 1080, 24));
			set(rcp, "m_viewport1_cams", cams[0]);
			set(rcp, "m_viewport2_cams", cams[1]);
			foreach (string img in new[] { "m_img_full_screen", "m_img_split_0", "m_img_split_1" })
			{
				var raw = new GameObject(img, typeof(UnityEngine.UI.RawImage));
				raw.transform.SetParent(canvas.transform);
				set(rcp, img, raw.GetComponent<UnityEngine.UI.RawImage>());
			}
			go.SetActive(true);
			return go;
		}

		/// <summary>
		/// Starts the overlays as the race does (DORNEMEXProviderManager.create_overlaysys).
		/// </summary>
		public OverlaySys StartOverlays()
		{
			var go = new GameObject("OverlaySys");
			Sys = go.AddComponent<OverlaySys>();
			m_objs.Add(go);
			Step();
			return Sys;
		}

		/// <summary>
		/// One frame: the engine's, then the race relayer's update of the game master.
		/// </summary>
		public void Step(int frames = 1)
		{
			for (int i = 0; i < frames; ++i)
			{
				EngineLoop.Step();
				Master.NotifyUpdate();
			}
		}

		public void Dispose()
		{
			foreach (GameObject g in m_objs) UnityEngine.Object.Destroy(g);
			if (DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.IsInstantiated)
				UnityEngine.Object.Destroy(DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.gameObject);
			EngineLoop.Step();
			Master.Destroy();
			object bridge = get(Manager, "m_phys_subsys");
			if (bridge != null) bridge.GetType().GetMethod("Destroy").Invoke(bridge, null);
			typeof(DORNEMEXProviderManager).GetField("g_global", ANY).SetValue(null, null);
			DORNEMEXOptionsHub.GetGlobal().Destroy();
			AppManager.SetAppRunMode(m_run_mode);
			World.Dispose();
		}
	}
}
