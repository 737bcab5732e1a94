using D2DConvertedDataWarehouse;
using DORNEMEX;
using Game.Tests.DATA;
using NHostData;
using Xunit;

namespace Game.Tests.PHYS
{
	[Collection("PHYS")]
	public class TrackDataTests : System.IDisposable
	{
		// The AI track info reads the game state (PowerHelper): DATA's test world provides it.
		readonly Game.Tests.DATA.World m_world = new Game.Tests.DATA.World();

		public void Dispose()
		{
			m_world.Dispose();
		}

		[Fact]
		public void TwoTracksInTwoLeaguesGiveTheirPhysicsAIAndSetups()
		{
			ID2DConvertedTrackData atlanta = Finder.GetTrackData("Atlanta");
			ID2DTrackDataTweaker a_cup = atlanta.GetTweaker(LeagueType.CUP);
			ID2DTrackDataTweaker a_xf = atlanta.GetTweaker(LeagueType.XFINITY);
			Assert.Equal(0.1f, a_cup.TweakPlayerSetup(atlanta.GetPlayerSetup()).trim);
			Assert.Equal(0.15f, a_xf.TweakPlayerSetup(atlanta.GetPlayerSetup()).trim);
			Assert.Equal(32f, a_cup.TweakAISetup(atlanta.GetAISetup()).wheel_rf.tire_pressure);
			object a_phys = a_cup.TweakPhysics(atlanta.GetPhysicsTrackInfo());
			Assert.Equal((int)TrackType.TT_INTERMEDIATE, a_phys.Get("unified_track_type"));
			Assert.Equal(45f, a_xf.TweakAI(atlanta.GetAITrackInfo()).Get("pit_speed"));

			ID2DConvertedTrackData kentucky = Finder.GetTrackData("Kentucky");
			ID2DTrackDataTweaker k_cup = kentucky.GetTweaker(LeagueType.CUP);
			ID2DTrackDataTweaker k_xf = kentucky.GetTweaker(LeagueType.XFINITY);
			Assert.Equal(3.6f, k_cup.TweakPlayerSetup(kentucky.GetPlayerSetup()).rear_end_ratio);
			Assert.Equal(3.5f, k_xf.TweakPlayerSetup(kentucky.GetPlayerSetup()).rear_end_ratio);
			Assert.Equal(1.3f, k_cup.TweakPhysics(kentucky.GetPhysicsTrackInfo()).Get("sim_lite_fuel_factor"));
			Assert.Equal(1.21875f, k_xf.TweakPhysics(kentucky.GetPhysicsTrackInfo()).Get("sim_lite_fuel_factor"));
			SkillTable hard = k_xf.TweakSkillTable(Skill.Hard, kentucky.GetSkillTable(Skill.Hard));
			Assert.True(hard.speed_factor > kentucky.GetSkillTable(Skill.Easy).speed_factor);
		}

		[Fact]
		public void AnUnknownTrackNameGivesNoTrackData()
		{
			Assert.Null(Finder.GetTrackData("Nowhere_Speedway"));
			Assert.Null(Finder.GetTrackData(null));
		}

		[Fact]
		public void TrackNamesMatchWithoutCaseButWithUnderscores()
		{
			Assert.NotNull(Finder.GetTrackData("KENTUCKY"));
			Assert.NotNull(Finder.GetTrackData("MidOhio"));
			Assert.NotNull(Finder.GetTrackData("las_vegas"));
			Assert.Null(Finder.GetTrackData("Las Vegas"));
		}

		[Fact]
		public void EachRequestBuildsFreshDataSoATweakDoesNotLeak()
		{
			ID2DConvertedTrackData atlanta = Finder.GetTrackData("Atlanta");
			GarageSetup s = atlanta.GetPlayerSetup();
			s.trim = 9f;
			object ai = atlanta.GetAITrackInfo();
			ai.Set("pit_speed", 1f);
			Assert.Equal(0.15f, atlanta.GetPlayerSetup().trim);
			Assert.Equal(45f, atlanta.GetAITrackInfo().Get("pit_speed"));
		}

		[Fact]
		public void SkillTablesStoreTheTopAndTheWidthBelowIt()
		{
			SkillTable st = SkillTable.MakeMinMax(0.7975f, 0.92f);
			Assert.Equal(0.92f, st.speed_factor);
			Assert.Equal(0.1225f, st.skill_range, 5);
			Assert.Equal(1f, st.draft_skill_f);
			Assert.Equal(1.05f, st.max_adjusted_skill);
			Assert.Same(st, st.SetDraftSkillF(0.5f));
			Assert.Equal(0.5f, st.draft_skill_f);
		}
	}
}
