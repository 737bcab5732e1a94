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
	/// to the physics library), the track scene's objects and prefabs (PHYS's TrackScene), the game
	/// master started on them, and the in-game overlay canvas the scene holds. The race relayer runs
	/// the providers' per-frame hooks in each Step().
	/// </summary>
	sealed class RaceDay : IDisposable
	{
		public const string TRACK = "Atlanta";

		readonly PHYS.RaceFixture m_race;
		PHYS.TrackScene m_track;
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
				hub.SetPracticeEnabled(true);
				hub.SetRaceLaps(10);
				hub.InitRaceDay(TRACK);
				m_made_scaler = !PlayerNameScaler.IsInstantiated();
				PlayerNameScaler.MaybeCreatePlayerNameScaler();
				CarDataProvider cdp = CarDataProvider.GetGlobal();
				var gsm = new GarageSetupManager(hub.GetEventInfo().track.id, cdp.GetDefaultPlayerSetup(), humans);
				Manager.Set("m_garage_setup_manager", gsm);
				for (int i = 0; i < humans; ++i) cdp.SetPlayerSetup(i, gsm.GetCurrentSetupInfo(i).setup);

				m_track = new PHYS.TrackScene();

				// The game master starts as in the game (do_start, which first makes the race-day sounds
				// the cars play), on the scene's race camera package, and the providers' per-frame hooks
				// join the race relayer as DORNEMEXProviderManager.Awake joins them.
				Master = new DORNEMEXGameMaster();
				Manager.Set("m_gm", Master);
				Manager.GetPhysXProvider().NotifyAwake(Master, DORNEMEXProviderManager.make_car_goc());
				Manager.Set("m_race_day_sounds", DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateRaceDaySounds(Manager.GetPhysXProvider().GetRootRuntimeTree().transform));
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
			m_track?.Dispose();
			EngineLoop.Step();
			if (Master != null) Manager.Call("attempt_destroy");
			for (int i = 0; Pads != null && i < Pads.Length; ++i) DORNEMEX.InputSys.Global().GetPlayerControls(i).ClearAssociatedDevices(false);
			if (m_input_mode != null) DORNEMEX.InputSys.Global().SetUpdateMode((DORNEMEX.Input.InputSystemUpdateModeType)m_input_mode);
			if (m_made_scaler) PlayerNameScaler.Instance.Destroy();
			m_race.Dispose();
		}
	}
}
