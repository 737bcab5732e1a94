using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using Game.Tests.DATA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.PHYS
{
	[Collection("PHYS")]
	public class RaceSessionTests
	{
		const BindingFlags ANY = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// The game master's own packet read (DORNEMEXGameMaster.get_physics_packet).
		/// </summary>
		static PhysType.LPhysicsPacket read_packet(int viewports)
		{
			return (PhysType.LPhysicsPacket)typeof(DORNEMEXGameMaster).GetMethod("get_physics_packet", ANY).Invoke(null, new object[] { viewports });
		}

		/// <summary>
		/// The overlay the race shows (the first of a set).
		/// </summary>
		static string top()
		{
			object runner = typeof(OverlaySys).GetField("m_or", ANY).GetValue(Object.FindObjectOfType<OverlaySys>());
			var cur = (Overlay.IOverlay)runner?.GetType().GetField("m_cur", ANY).GetValue(runner);
			return cur is Overlay.OverlaySet set ? set.GetChildren()[0].GetName() : cur?.GetName();
		}

		static void step_until(System.Func<bool> done)
		{
			for (int i = 0; i < 5000 && !done(); ++i) EngineLoop.Step();
		}

		/// <summary>
		/// The post-race screens the overlays start on: the results banner and the panels after it.
		/// </summary>
		static void results_screens(OVERLAY.OverlayCanvas c)
		{
			GameObject banner = c.Visual("RaceResults", typeof(Animator), typeof(DORNEMEXRaceResultsPresenter));
			TrackScene.parts<DORNEMEXRaceResultsView>(banner);
			c.Package("RacePostRace_RaceResults", banner);
			GameObject rating = c.Visual("SpeedRating", typeof(Animator), typeof(DORNEMEXSpeedRatingPresenter));
			TrackScene.parts<DORNEMEXSpeedRatingView>(rating);
			c.Package("RacePostRace_RaceResults_SpeedRating", rating);
			c.Package("RacePostRace_FanCount", c.Visual("FanCount", typeof(VSFanCount)));
			c.Package("RacePostRace_CareerPayout", c.Visual("CareerPayout", typeof(VSCareerPayout)));
			c.Package("SeasonStandings", c.Visual("SeasonStandings", typeof(DORNEMEXSeasonStandingsPresenter)));
			c.Package("ChaseStandings", c.Visual("ChaseStandings", typeof(DORNEMEXChaseStandingsPresenter)));
		}

		/// <summary>
		/// A quick race of the player and one AI car, set up as the race scene sets it up: the player
		/// picks the race from the race-day menu, both cars run the race's laps (3% of the event's
		/// 100), the overlays end the contest when the player's car has finished, and the results
		/// (places, laps, fastest lap, the win) come back through the game's record provider, race
		/// results handler and track record to the results banner.
		/// </summary>
		[Fact]
		public void ARaceOfTwoCarsRunsItsLapsToItsResults()
		{
			using (var race = new RaceScene(1, 1, results_screens))
			{
				Assert.True(DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted());
				// The race-day menu takes the player's choice once it is in view.
				step_until(() => top() == "RacedayRaceMenu");
				EngineLoop.Step(40);
				race.Pads[0].Hold(ControllerDigitalControlType.UI_ACCEPT, true);
				EngineLoop.Step(2);
				race.Pads[0].Hold(ControllerDigitalControlType.UI_ACCEPT, false);
				step_until(() => top() == "InGameTopLevelRM_RACE");
				Assert.Equal(PhysType.RaceMode.RM_RACE, PhysDLL.GetRaceMode());
				Assert.Equal(3, DORNEMEXGameMaster.GetGlobal().GetNumLaps());

				CRecordProvider record = race.Manager.GetRecordProvider();
				step_until(() => record.HasConsolidated());
				Assert.Equal(new[] { 0, 1 }, new[] { record.GetCarByPlace(0), record.GetCarByPlace(1) });
				Assert.Equal(3, record.GetLapsAccruedByCar(1));
				Assert.Equal(10f, record.GetBestLapTimeByCar(0));
				Assert.Equal(3, record.GetLapsLedByCar(0));

				DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
				DORNEMEX.Game.RaceResultsHandler results = hub.GetRaceResultsHandler();
				Assert.Equal(2, results.GetResultCount());
				Assert.Equal(CarList.GetGlobal()[0].passport.participant_id, results.GetResult(0).passport.participant_id);
				Assert.True(results.GetResult(0).led_the_most_laps);
				Assert.True(results.GetPlayerResult().GetWonLastRace());
				Assert.Equal(10f, GSProxy.playerState.GetTrackRecord(LeagueType.CUP, hub.GetEventInfo().track.id, 0).fastest_lap);

				step_until(() => top() == "RacePostRace_RaceResults");
				EngineLoop.Step(3);
				var banner = Object.FindObjectOfType<DORNEMEXRaceResultsView>();
				Assert.Equal("1st", ((Text)banner.Get("m_race_result_text")).text);
				Assert.True(race.Errors.Count == 0, string.Join("\n", race.Errors));
			}
		}

		[Fact]
		public void ThePacketIsTrimmedToTheViewportsInUse()
		{
			Assert.Equal(2, read_packet(2).viewport.Length);
			Assert.Equal(PhysType.LPhysicsPacket.MAX_VIEWPORTS, read_packet(PhysType.LPhysicsPacket.MAX_VIEWPORTS + 1).viewport.Length);
		}

		[Fact]
		public void TheCarListPutsThePaceCarAfterTheRacingCars()
		{
			using (new RaceFixture("Kentucky", LeagueType.XFINITY, 2, 3))
			{
				CarList cl = CarList.GetGlobal();
				Assert.Equal(6, cl.Count());
				Assert.Equal(5, cl.GetRacingCarCount());
				Assert.Equal(2, cl.CountPlayers());
				Assert.Equal(PhysType.CarType.PACE_CAR, cl[5].car_type);
				Assert.Equal(1, cl.GetPlayerCarNumber(1));
				Assert.Equal(-1, cl.GetPlayerCarNumber(2));
				// No pit stalls in the scene: every car is left without one.
				Assert.Equal(-1, cl[0].pitstall_idx);
			}
		}

		[Fact]
		public void PitSideAndSpeedFollowTheTrackType()
		{
			using (var race = new RaceFixture("Sears_Point", LeagueType.CUP, 1, 1))
			{
				Assert.Equal(4.5f, ((NHostData.IPitInfoProvider)race.Manager.GetPitInfoProvider()).GetPitSide(0));
			}
			using (var race = new RaceFixture("Atlanta", LeagueType.CUP, 1, 1))
			{
				NHostData.IPitInfoProvider pip = race.Manager.GetPitInfoProvider();
				Assert.Equal(3.0f, pip.GetPitSide(0));
				// Atlanta's 45 mph pit speed, as the library takes it (45 * 4/9 = 20).
				Assert.Equal(20f, pip.GetPitSpeed(), 4);
			}
		}

		/// <summary>
		/// The cars' collision mesh closes each of its boxes: every triangle edge is met by one running
		/// the other way, and the faces, turned outward, enclose the boxes' volume.
		/// </summary>
		[Fact]
		public void TheCollisionMeshClosesEachBoxWithOutwardFaces()
		{
			Mesh mesh = CarCollisionMeshCreator.CreateMesh();
			Vector3[] v = mesh.vertices;
			int[] t = mesh.triangles;
			var edges = new System.Collections.Generic.HashSet<(int, int)>();
			float volume = 0f, boxes = 0f;
			for (int i = 0; i < t.Length; i += 3)
			{
				for (int k = 0; k < 3; ++k) Assert.True(edges.Add((t[i + k], t[i + (k + 1) % 3])));
				volume += Vector3.Dot(v[t[i]], Vector3.Cross(v[t[i + 1]], v[t[i + 2]])) / 6f;
			}
			foreach (var e in edges) Assert.Contains((e.Item2, e.Item1), edges);
			for (int b = 0; b < v.Length; b += 8)
			{
				Vector3 d = v[b + 7] - v[b];
				boxes += d.x * d.y * d.z;
			}
			Assert.Equal(boxes, volume, 3);
		}

		[Fact]
		public void StagesScaleToTheRaceLength()
		{
			var ei = UnityEngine.ScriptableObject.CreateInstance<EventInfo>();
			typeof(EventInfo).GetField("_laps", ANY).SetValue(ei, 200);
			typeof(EventInfo).GetField("_stage1EndLap", ANY).SetValue(ei, 60);
			typeof(EventInfo).GetField("_stage2EndLap", ANY).SetValue(ei, 120);
			typeof(EventInfo).GetField("_stage3EndLap", ANY).SetValue(ei, 200);

			PhysType.StageConfiguration full = PhysType.StageConfiguration.CreateFromEventInfo(ei, 200);
			Assert.Equal(3, full.stage_cnt);
			Assert.Equal(new[] { 60, 120, 200 }, full.end_lap);
			PhysType.StageConfiguration short_race = PhysType.StageConfiguration.CreateFromEventInfo(ei, 20);
			Assert.Equal(new[] { 6, 12, 20 }, short_race.end_lap);
			// Too short for stages: the race is the one stage.
			PhysType.StageConfiguration tiny = PhysType.StageConfiguration.CreateFromEventInfo(ei, 1);
			Assert.Equal(1, tiny.stage_cnt);
			Assert.False(PhysType.StageConfiguration.CreateEmpty().IsEnabled());
		}
	}
}
