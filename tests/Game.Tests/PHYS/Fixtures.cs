using System.Collections.Generic;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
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
				List<Persona> personas = m_world.personas[league];
				// The race's series is the current one, as the race entry takes it from the league manager.
				for (var e = LeagueManager.Instance.SetCurrentLeague(league); e.MoveNext(); ) { }
				DORNEMEXOptionsHub.Create();
				DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
				hub.SetLeague(league);
				hub.SetEventInfo(m_world.events[league][0]);

				var cars = new List<CarEntry>();
				for (int i = 0; i < humans; ++i)
					cars.Add(new PlayerCarEntry(i, new CarPassport(personas[i].id, ParticipantId.QUICKRACE_PLAYER_ID[i], CarAppearanceId.INVALID_ID)));
				for (int i = 0; i < ai; ++i)
					cars.Add(new AICarEntry(new CarPassport(personas[humans + i].id, new ParticipantId(i), CarAppearanceId.INVALID_ID)));
				CarList.GetGlobal().SetParticipants(cars);

				Manager = (DORNEMEXProviderManager)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DORNEMEXProviderManager));
				typeof(DORNEMEXProviderManager).GetField("g_global", ANY).SetValue(null, Manager);
				Manager.Set("m_trackname", track);
				Manager.Set("m_options_hub", hub);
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
				tear_down();
				throw;
			}
		}

		public void Dispose()
		{
			object bridge = Manager.Get("m_phys_subsys");
			if (bridge != null) bridge.GetType().GetMethod("Destroy").Invoke(bridge, null);
			tear_down();
		}

		void tear_down()
		{
			free_bridge();
			typeof(DORNEMEXProviderManager).GetField("g_global", ANY).SetValue(null, null);
			typeof(CarList).GetField("g_global", ANY).SetValue(null, null);
			if (DORNEMEXOptionsHub.GetGlobal() != null) DORNEMEXOptionsHub.GetGlobal().Destroy();
			m_world.Dispose();
		}

		/// <summary>
		/// Frees DLLBridge's subsystem singletons (C*Sys) that are still up.
		/// </summary>
		static void free_bridge()
		{
			foreach (System.Type t in typeof(DORNEMEXProviderManager).Assembly.GetType("DLLBridge").GetNestedTypes(ANY))
			{
				PropertyInfo p = t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
				object o = p == null ? null : p.GetValue(null);
				if (o != null) t.GetMethod("Destroy").Invoke(o, null);
			}
		}
	}
}
