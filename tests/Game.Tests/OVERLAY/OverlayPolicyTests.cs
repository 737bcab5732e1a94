using System.Collections.Generic;
using DORNEMEX;
using Game.Tests.DATA;
using Overlay;
using PhysType;
using Xunit;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// Which overlays the race day goes through, from the options the front end sets.
	/// </summary>
	[Collection("OVERLAY")]
	public class OverlayPolicyTests
	{
		static void field(int humans)
		{
			var cars = new List<CarEntry>();
			for (int i = 0; i < humans; ++i) cars.Add(new PlayerCarEntry(i, new CarPassport(PersonaId.INVALID_PERSONA_ID, ParticipantId.QUICKRACE_PLAYER_ID[i], CarAppearanceId.INVALID_ID)));
			cars.Add(new AICarEntry(new CarPassport(PersonaId.INVALID_PERSONA_ID, new ParticipantId(0), CarAppearanceId.INVALID_ID)));
			CarList.GetGlobal().SetParticipants(cars);
		}

		[Fact]
		public void RaceDayStartsAtTheFirstEnabledModeAndEndsOnTheModesScreens()
		{
			using (new World())
			{
				DORNEMEXOptionsHub.Create();
				DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
				try
				{
					field(1);
					hub.SetPracticeEnabled(true);
					hub.SetQualifyType(QualifyType.QT_DISABLED);
					Assert.Equal(RaceMode.RM_PRACTICE, OverlayPolicy.GetRaceDayStartMode());
					// Qualifying is off, so practice is followed by the race.
					Assert.Equal(RaceMode.RM_RACE, OverlayPolicy.GetNextEnabledRaceMode(RaceMode.RM_PRACTICE));
					hub.SetPracticeEnabled(false);
					Assert.Equal(RaceMode.RM_RACE, OverlayPolicy.GetRaceDayStartMode());
					hub.SetQualifyType(QualifyType.SESSION);
					Assert.Equal(RaceMode.RM_QUALIFY, OverlayPolicy.GetRaceDayStartMode());

					// Quitting practice goes to its post-race screen; other modes back to their menu.
					Assert.Equal("PracticePostRace_InRaceday", OverlayPolicy.GetEventQuitOverlay(RaceMode.RM_PRACTICE));
					Assert.Equal("RacedayQualifyMenu", OverlayPolicy.GetEventQuitOverlay(RaceMode.RM_QUALIFY));
					Assert.Equal("RacePauseMenu", OverlayPolicy.GetEscMenuName(RaceMode.RM_RACE));

					// A split-screen race ends on its own post-race screen; a split-screen qualify does not.
					Assert.Equal("RacePostRace", OverlayPolicy.GetEventEndOverlay(RaceMode.RM_RACE));
					field(2);
					Assert.Equal("Splitscreen_RacePostRace", OverlayPolicy.GetEventEndOverlay(RaceMode.RM_RACE));
					Assert.Equal("QualifyPostRace", OverlayPolicy.GetEventEndOverlay(RaceMode.RM_QUALIFY));
				}
				finally
				{
					hub.Destroy();
				}
			}
		}
	}
}
