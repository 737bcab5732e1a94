using System.Reflection;
using DORNEMEX;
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
		/// One physics tick as DORNEMEXPhysXProvider runs it (do_fixed_update, then the tick's end).
		/// </summary>
		static void tick()
		{
			PhysDLL.LMPhysicsUpdate();
			PhysDLL.PhysTaskPXSectionA_BeginTick();
			PhysDLL.PhysTaskPXSectionA_EndTick();
		}

		static void begin_race(string track)
		{
			DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
			hub.SetRaceLaps(10);
			var stages = PhysType.StageConfiguration.CreateBogus(10);
			PhysDLL.StageConfigure(ref stages);
			PhysDLL.PhysicsBegin(hub.MakePhysicsGameOptions(), track, hub.GetDrivingBackwardsRule(), 1);
			DORNEMEXCarCreator.CreateCars(CarList.GetGlobal());
			PhysDLL.PhysicsStart();
			PhysDLL.PhysicsUnpause();
		}

		[Fact]
		public void ProvidersReachTheNativeSideAndEachTickReadsThePacketBack()
		{
			using (var race = new RaceFixture("Atlanta", LeagueType.CUP, 1, 2))
			{
				begin_race("Atlanta");

				// The rolling start comes from CPitInfoProvider through the bridge: two rows of the
				// 3-car field at 8 apart, at Atlanta's 45 mph pit speed (45 * 4/9 = 20).
				PhysType.LPhysicsPacket p = read_packet(1);
				Assert.Single(p.viewport);
				Assert.Equal(0, p.gameinfo.tick);
				Assert.Equal(16f / 20f, p.gameinfo.approximate_time_to_green, 4);
				Assert.Equal(0, p.viewport[0].focus_car);

				for (int i = 0; i < 3; ++i) tick();
				p = read_packet(1);
				Assert.Equal(3, p.gameinfo.tick);
				Assert.Equal(0.8f - 3f / 60f, p.gameinfo.approximate_time_to_green, 4);

				var msg = new PhysType.LDeityMessage();
				PhysDLL.DeityGetMessage(msg);
				Assert.Equal(PhysType.RaceFlag.RF_YELLOW_ROLLING_START, msg.race_flag);
				Assert.Equal(10, msg.num_laps);
				for (int i = 0; i < 60; ++i) tick();
				PhysDLL.DeityGetMessage(msg);
				Assert.Equal(PhysType.RaceFlag.RF_GREEN, msg.race_flag);

				// Results come back through the record provider.
				CRecordProvider record = race.Manager.GetRecordProvider();
				Assert.False(record.IsAnyCarFinished());
				PhysDLL.PhysicsForceRaceOver();
				Assert.True(record.AreAllCarsFinished());
				record.ConsolidateRaceResults();
				Assert.Equal(0, record.GetCarByPlace(0));
				Assert.Equal(2, record.GetPlaceByCar(2));
				PhysDLL.PhysicsStop();
				PhysDLL.PhysicsEnd();
			}
		}

		[Fact]
		public void TheStandInReportsTheVersionTheBridgeExpects()
		{
			System.Type mem = typeof(DORNEMEXProviderManager).Assembly.GetType("DLLBridge").GetNestedType("CMemSys", ANY);
			int expected = (int)mem.GetField("EXPECTED_DLL_VERSION_NUMBER", ANY).GetValue(null);
			Assert.Equal(expected, PhysDLL.VersionGetNumber());
			Assert.False(PhysDLL.PhysicsIsDLLFailed());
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
				Assert.Null(cl.GetPlayerCar(2));
				// No pit stalls in the scene: every car is left without one.
				Assert.Equal(-1, cl[0].pitstall_idx);
			}
		}

		[Fact]
		public void PitSideAndSpeedFollowTheTrackType()
		{
			using (var race = new RaceFixture("Sears_Point", LeagueType.CUP, 1, 1))
			{
				NHostData.IPitInfoProvider pip = race.Manager.GetPitInfoProvider();
				Assert.Equal(4.5f, System.Math.Abs(pip.GetPitSide(0)));
				Assert.True(pip.GetPitSpeed() > 0f);
			}
			using (var race = new RaceFixture("Atlanta", LeagueType.CUP, 1, 1))
			{
				NHostData.IPitInfoProvider pip = race.Manager.GetPitInfoProvider();
				Assert.Equal(3.0f, pip.GetPitSide(0));
				Assert.Equal(20f, pip.GetPitSpeed(), 4);
				Assert.True(pip.DoesPacecarStartOnTrack(false));
				Assert.False(pip.DoesPacecarStartOnTrack(true));
			}
		}

		[Fact]
		public void StagesScaleToTheRaceLengthAndReachTheNativeSide()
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

			PhysDLL.StageConfigure(ref short_race);
			var status = new PhysType.StageStatus();
			PhysDLL.StageGetStatus(status);
			Assert.Equal(3, status.cfg.stage_cnt);
			Assert.Equal(6, status.cur_stage_end_lap);
		}
	}
}
