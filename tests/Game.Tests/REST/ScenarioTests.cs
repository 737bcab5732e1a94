/*
 * Checks that a scenario built as a GameObject hierarchy survives being written to JSON and loaded
 * back through a ScenarioPack, and that the scenario's own serialized-data setter rejects or skips
 * data it cannot use. The scene is assembled with child components: cars under the root, events
 * under a car, and a condition under the root. write_and_load exports it, writes the file next to
 * a file holding only null, and loads both through the pack. Each test destroys what it made in
 * finally and steps the engine loop, since Unity only carries out Object.Destroy later.
 */
using System.Collections.Generic;
using System.IO;
using DORNEMEX;
using Game.Tests.DATA;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests.REST
{
	public class ScenarioTests
	{
		/// <summary>
		/// SetParent appends the new object as the last child, so children come back in creation
		/// order; the round-trip test relies on this to expect the player at cars[0] and the rival
		/// at cars[1].
		/// </summary>
		static T child<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name, typeof(T));
			go.transform.SetParent(parent.transform);
			return go.GetComponent<T>();
		}

		/// <summary>
		/// A scenario made in the scene, written to a .scenario file and loaded from it by a pack.
		/// </summary>
		static DORNEMEXScenario write_and_load(string dir, DORNEMEXScenario scenario, out ScenarioPack pack)
		{
			// Export is prepared before Get reads the data, the same order the driver test below
			// uses.
			scenario.NotifyPreExport();
			object data = ((ISerializableScenarioObject)scenario).Get();
			File.WriteAllText(Path.Combine(dir, "comeback.scenario"), JsonConvert.SerializeObject(data));
			// The null file is listed first in scenario_paths, so once it is skipped the comeback
			// scenario has to land at index 0.
			File.WriteAllText(Path.Combine(dir, "empty.scenario"), "null");

			// The paths omit the .scenario extension that the files were written with.
			pack = new ScenarioPack(new ScenarioPackConfiguration {
				asset_bundle_path = dir, set = ScenarioSet.DLC,
				scenario_paths = new List<string> { "empty", "comeback" } });
			// The pack's loader is run to the end before any counts are read.
			Reflect.Run(pack.LoadPackScenarios());
			IScenarioPack ip = pack;
			// The file holding no scenario is skipped.
			Assert.Equal(1, ip.GetNumberOfScenarios());
			Assert.True(ip.IsScenarioUnlocked(0));
			return ip.GetScenario(0);
		}

		[Fact]
		public void ScenarioIsWrittenAndReadBack()
		{
			CORE.BootTests.Boot();
			// Formatting the GUID with "N" gives 32 hex digits with no hyphens, so each run gets
			// its own folder.
			string dir = Path.Combine(Path.GetTempPath(), "rest-scn-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// The root's name is part of the data, and the reloaded object is asserted to be named
			// "Comeback".
			var root = new GameObject("Comeback", typeof(DORNEMEXScenario));
			DORNEMEXScenario back = null;
			try
			{
				DORNEMEXScenario s = root.GetComponent<DORNEMEXScenario>();
				s.m_lap_count = 12;
				s.m_league = LeagueType.XFINITY;
				s.m_cfg.skill_f = 1.5f;
				s.m_display.friendlyName = "Late race comeback";
				// The event id is set through the asset's m_id field and read back through
				// GetEventId.
				s.m_event_id = new EventIdAsset().Set("m_id", EventId.NONE_EVENT_ID);
				s.SetTrackname("Bristol");
				// The condition's value of 5 comes back as the winning finish-position threshold.
				child<DORNEMEXScenarioCondition>(root, "top five").m_val = 5;
				DORNEMEXScenarioCar player = child<DORNEMEXScenarioCar>(root, "player");
				// The player is given defaults and no driver number, and the reloaded player is
				// expected to be a random driver.
				player.SetDefaults();
				player.m_is_player = true;
				player.transform.position = new Vector3(10f, 0f, -4f);
				DORNEMEXScenarioCar rival = child<DORNEMEXScenarioCar>(root, "rival");
				rival.SetDefaults();
				rival.m_driver_number = 3;
				// Both events are children of the rival, and their order, spin then pit, has to
				// survive the round trip.
				DORNEMEXScenarioEvent e1 = child<DORNEMEXScenarioEvent>(rival.gameObject, "spin");
				e1.m_type = DORNEMEXScenarioEvent.EventType.Spin;
				e1.m_wait = 2f;
				DORNEMEXScenarioEvent e2 = child<DORNEMEXScenarioEvent>(rival.gameObject, "pit");
				e2.m_type = DORNEMEXScenarioEvent.EventType.GotoPit;
				e2.m_wait = 3f;

				back = write_and_load(dir, s, out ScenarioPack pack);

				// The pack builds its own scenario object, so it must not be the one that was
				// exported.
				Assert.NotSame(s, back);
				Assert.Equal("Comeback", back.name);
				Assert.Equal(12, back.GetLapCount());
				Assert.Equal(LeagueType.XFINITY, back.GetLeague());
				Assert.Equal(EventId.NONE_EVENT_ID, back.GetEventId());
				Assert.Equal("Bristol", back.GetTrackname());
				Assert.Equal(1.5f, back.m_cfg.skill_f);
				Assert.Equal("Late race comeback", back.m_display.friendlyName);
				Assert.Equal(5, back.GetWinningFinishPositionThreshold());
				List<DORNEMEXScenarioCar> cars = back.GetScenarioCars();
				Assert.Equal(2, cars.Count);
				Assert.True(cars[0].IsPlayer() && cars[0].IsRandomDriver());
				Assert.Equal(new Vector3(10f, 0f, -4f), cars[0].transform.position);
				Assert.Equal(3, cars[1].GetDriverNumber());
				List<DORNEMEXScenarioEvent> events = cars[1].GetScenarioEvents();
				Assert.Equal(new[] { DORNEMEXScenarioEvent.EventType.Spin, DORNEMEXScenarioEvent.EventType.GotoPit }, events.ConvertAll(x => x.m_type));
				Assert.Equal(3f, events[1].m_wait);
			}
			finally
			{
				Object.Destroy(root);
				// The loaded scenario lives on its own GameObject, so it is destroyed apart from
				// the root.
				if (back != null) Object.Destroy(back.gameObject);
				EngineLoop.Step();
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// A scenario with a driver asset loads data naming another driver: exported again, it keeps
		/// the loaded driver.
		/// </summary>
		[Fact]
		public void ALoadedScenarioExportsTheLoadedDriverNotItsAssetsDriver()
		{
			var root = new GameObject("scenario", typeof(DORNEMEXScenario));
			try
			{
				DORNEMEXScenario s = root.GetComponent<DORNEMEXScenario>();
				// The asset names custom persona 1, and the data loaded next names persona 2.
				s.m_challengingDriver_asset = new PersonaIdAsset().Set("m_id", PersonaId.CustomPersonaIds[1]);
				ISerializableScenarioObject io = s;
				Assert.True(io.Set(new DORNEMEXScenario.SerializedData { name = "loaded", challenging_driver_id = PersonaId.CustomPersonaIds[2],
					serialized_condition = new DORNEMEXScenarioCondition.SerializedData() }));
				// Export is prepared after the load, so the check covers what NotifyPreExport
				// leaves in the data.
				s.NotifyPreExport();
				Assert.Equal(PersonaId.CustomPersonaIds[2], ((DORNEMEXScenario.SerializedData)io.Get()).challenging_driver_id);
			}
			finally
			{
				Object.Destroy(root);
				EngineLoop.Step();
			}
		}

		[Fact]
		public void DataOfAnotherKindIsRejected()
		{
			var root = new GameObject("scenario", typeof(DORNEMEXScenario));
			try
			{
				ISerializableScenarioObject s = root.GetComponent<DORNEMEXScenario>();
				// A car's data passed to a scenario is refused with false.
				Assert.False(s.Set(new DORNEMEXScenarioCar.SerializedData()));
				// A null entry stands for no saved child: it is skipped, the others are made.
				var data = new DORNEMEXScenario.SerializedData {
					name = "bad", serialized_cars = new[] { new DORNEMEXScenarioCar.SerializedData { name = "ok" }, null } };
				Assert.True(s.Set(data));
				// Of the two entries, only the non-null car is created.
				Assert.Single(root.GetComponent<DORNEMEXScenario>().GetScenarioCars());
			}
			finally
			{
				Object.Destroy(root);
				EngineLoop.Step();
			}
		}
	}
}
