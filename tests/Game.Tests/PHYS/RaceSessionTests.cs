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
			using (new RaceFixture("Atlanta", LeagueType.CUP, 1, 2))
			{
				begin_race("Atlanta");

				PhysType.LPhysicsPacket p = read_packet(1);
				Assert.Single(p.viewport);
				Assert.Equal(0, p.gameinfo.tick);
				Assert.Equal(0, p.viewport[0].focus_car);

				for (int i = 0; i < 3; ++i) tick();
				Assert.Equal(3, read_packet(1).gameinfo.tick);

				var msg = new PhysType.LDeityMessage();
				PhysDLL.DeityGetMessage(msg);
				Assert.Equal(10, msg.num_laps);
				PhysDLL.PhysicsStop();
				PhysDLL.PhysicsEnd();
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
