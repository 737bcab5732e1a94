using System;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Globals;
using Game.Tests.DATA;
using UnityEngine;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// A race day at Atlanta on the stand-ins, built as the track scene builds it: PHYS's race fixture
	/// (DATA's game world, the options hub and car list the front end leaves, the race providers handed
	/// to the physics library), the game master started on them, and the in-game overlay canvas the
	/// scene holds. Prefabs are given where Resources would load them; the cars' physics objects (car
	/// prefabs) are not made. The race relayer runs the providers' per-frame hooks in each Step().
	/// </summary>
	sealed class RaceDay : IDisposable
	{
		public const string TRACK = "Atlanta";

		readonly PHYS.RaceFixture m_race;
		public World World => m_race.m_world;
		public DORNEMEXProviderManager Manager => m_race.Manager;
		public readonly DORNEMEXGameMaster Master;
		public readonly OverlayCanvas Canvas;
		public OverlaySys Sys { get; private set; }
		public readonly Pad[] Pads;
		readonly List<GameObject> m_objs = new List<GameObject>();
		// What the race day changes process-wide and Dispose puts back.
		bool m_made_scaler;
		object m_input_mode;

		public RaceDay(int humans, int ai, Action<OverlayCanvas> fill_canvas)
		{
			m_race = new PHYS.RaceFixture(TRACK, LeagueType.CUP, humans, ai);
			try
			{
				foreach (GameObject app in new[] { AppPrefabs.AudioMixerManager(), AppPrefabs.FontProvider() })
					if (app != null) m_objs.Add(app);
				DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
				// The track's speed rating table (an asset) holds its day and night fog.
				hub.GetEventInfo().track.Set("_speedRatingTable", ScriptableObject.CreateInstance<DORNEMEX.TrackData.SpeedRatingTable>());
				hub.SetPracticeEnabled(true);
				hub.SetRaceLaps(10);
				hub.InitRaceDay(TRACK);
				m_made_scaler = !PlayerNameScaler.IsInstantiated();
				PlayerNameScaler.MaybeCreatePlayerNameScaler();
				CarDataProvider cdp = CarDataProvider.GetGlobal();
				var gsm = new GarageSetupManager(hub.GetEventInfo().track.id, cdp.GetDefaultPlayerSetup(), humans);
				Manager.Set("m_garage_setup_manager", gsm);
				for (int i = 0; i < humans; ++i) cdp.SetPlayerSetup(i, gsm.GetCurrentSetupInfo(i).setup);

				// The track scene's support objects: the physics prefab warehouse (given the prefabs
				// Resources would load: black screen, sky boxes, tire smoke) and the time-of-day toggle.
				var warehouse = new GameObject("PhysicsPrefabWarehouse", typeof(DORNEMEXPhysicsPrefabWarehouse));
				m_objs.Add(warehouse);
				for (int i = 0; i < 100 && !(bool)warehouse.GetComponent<DORNEMEXPhysicsPrefabWarehouse>().Get("m_is_loaded"); ++i) EngineLoop.Step();
				var loaded = (Dictionary<string, UnityEngine.Object>)warehouse.GetComponent<DORNEMEXPhysicsPrefabWarehouse>().Get("m_loaded_resources");
				loaded["BlackScreen"] = prefab("BlackScreen").transform;
				GameObject sky = prefab("RaceSkyBox", typeof(TOD_Sky));
				OverlayCanvas.Child(sky, "Sun Light", typeof(Light));
				for (int i = 0; i < 7; ++i) loaded["RaceSkyBoxTOD" + i] = sky.transform;
				var smoke = prefab("TireSmokeController", typeof(DORNEMEXTireSmokeController)).GetComponent<DORNEMEXTireSmokeController>();
				foreach (string f in new[] { "m_big_smoke", "m_big_grass_dirtcloud", "m_big_grass_dirtcloud_residual", "m_big_dirt_dirtcloud", "m_big_dirt_dirtcloud_residual" })
					smoke.Set(f, OverlayCanvas.Child(smoke.gameObject, f, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
				loaded["TireSmokeController"] = smoke;
				var track_support = new GameObject("TrackSupport");
				m_objs.Add(track_support);
				var tod = new GameObject("TimeOfDay");
				tod.SetActive(false);
				tod.transform.SetParent(track_support.transform);
				tod.AddComponent<TimeOfDayToggle>().Set("m_nightLights", new GameObject[0]).Set("m_dayLights", new GameObject[0]);
				tod.SetActive(true);

				// The game master starts as in the game (do_start), on the scene's race camera package,
				// and the providers' per-frame hooks join the race relayer as DORNEMEXProviderManager.Awake
				// joins them.
				m_objs.Add(make_camera_package());
				Master = new DORNEMEXGameMaster();
				Manager.Set("m_gm", Master);
				Manager.GetPhysXProvider().NotifyAwake(Master, DORNEMEXProviderManager.make_car_goc());
				AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);
				Master.Startup(TRACK, hub.MakePhysicsGameOptions(), Manager.GetRecordProvider(), hub.GetDrivingBackwardsRule());
				Manager.GetPhysXProvider().Enable();
				Manager.Set("m_timewarp", new TimeWarp());
				var relayer = DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance;
				relayer.e_OnFixedUpdate += (Action)Delegate.CreateDelegate(typeof(Action), Manager, "do_fixedUpdate");
				relayer.e_OnUpdate += (Action)Delegate.CreateDelegate(typeof(Action), Manager, "do_update");
				// The overlays then run as in a track scene, which leaves out the pre-race animations
				// (an asset scene).
				AppManager.SetAppRunMode(AppManager.AppRunModeType.TRACK_PROJECT);
				// The relayer's start sequence (black screen, awake, start) runs; input is polled on its
				// fixed steps, as when the front end enters a race.
				Step(5);
				m_input_mode = DORNEMEX.InputSys.Global().Get("m_update_mode");
				DORNEMEX.InputSys.Global().SetUpdateMode(DORNEMEX.Input.InputSystemUpdateModeType.AT_TRACK);

				Pads = new Pad[humans];
				for (int i = 0; i < humans; ++i) DORNEMEX.InputSys.Global().GetPlayerControls(i).AssociateDevice(Pads[i] = new Pad());

				Canvas = new OverlayCanvas();
				fill_canvas(Canvas);
				m_objs.Add(Canvas.Root);
			}
			catch
			{
				Dispose();
				throw;
			}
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

		public void Step(int frames = 1)
		{
			EngineLoop.Step(frames);
		}

		public void Dispose()
		{
			foreach (GameObject g in m_objs) UnityEngine.Object.Destroy(g);
			if (DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.IsInstantiated)
				UnityEngine.Object.Destroy(DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.gameObject);
			EngineLoop.Step();
			if (Master != null) Manager.Call("attempt_destroy");
			for (int i = 0; Pads != null && i < Pads.Length; ++i) DORNEMEX.InputSys.Global().GetPlayerControls(i).ClearAssociatedDevices(false);
			if (m_input_mode != null) DORNEMEX.InputSys.Global().SetUpdateMode((DORNEMEX.Input.InputSystemUpdateModeType)m_input_mode);
			if (m_made_scaler) PlayerNameScaler.Instance.Destroy();
			m_race.Dispose();
		}
	}
}
