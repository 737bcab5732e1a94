using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using Xunit;

namespace Game.Tests.DATA
{
	[Collection("DATA")]
	public class CareerTests
	{
		/// <summary>
		/// The race the player drives: results are submitted, then committed with the player's result
		/// handler holding the finish the race reported, as the race and its result screens do.
		/// </summary>
		static void drive(IGameState gs, int player_place)
		{
			ISeasonProgress sp = gs.GetSeasonProgress();
			ParticipantId player = sp.GetPlayerParticipantId();
			List<CarEntry> cars = gs.MakeCarList();
			var front = new List<ParticipantId>();
			front.AddRange(cars.Where(c => c.passport.participant_id != player).Take(player_place).Select(c => c.passport.participant_id));
			front.Add(player);
			gs.GetStandingsResultsHandler().SubmitRaceResults(ChampionshipTests.results(cars, front.ToArray()));

			IEventInfo e = sp.GetSeasonInfo().seasonEventList[sp.GetCurrentEventIdx() - 1].eventInfo;
			var rrh = new RaceResultsHandler(e.track.id, e.id, GSProxy.playerState.GetTrackRecord(LeagueType.TRUCK, e.track.id));
			typeof(PlayerRaceResult).GetProperty("RecentFinishPlace").SetValue(rrh.GetPlayerResult(), player_place);
			gs.GetStandingsResultsHandler().CommitRaceResults(rrh);
		}

		/// <summary>
		/// A race of another league simulated for the career: the top 15 places are shared out among
		/// the 15 drivers rated best for the track, the rest go to the others.
		/// </summary>
		[Fact]
		public void SimulatedRaceGivesTheTopPlacesToTheBestRatedDrivers()
		{
			using (var w = new World())
			{
				ChampionshipTests.begin_championship(w);
				List<CarEntry> field = GSProxy.gameState.MakeCarList();
				var cars = Enumerable.Range(0, 20).Select(i => {
					CarEntry c = field[i % field.Count].Clone();
					c.persona = Reflect.Asset<Persona>("_ai_skill", new AISkill(60 + i, 60 + i, 60 + i, 60 + i, 1));
					return c; }).ToList();

				ISPParticipantRaceResults[] results = ((IRaceResultsSupplier)new FakeRaceResultsSupplier()).GenerateRaceResults(GSProxy.gameState.GetSeasonProgress(), cars);
				for (int i = 0; i < cars.Count; ++i)
					Assert.Equal(cars[i].persona.aiSkill.speedwayRating >= 65, results[i].finishPosition < 15);
			}
		}

		[Fact]
		public void ANewCareerWithNoTeamHasNoValidSeriesButItsHotSeat()
		{
			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
				IGameState gs = GSProxy.gameState;
				Reflect.Run(gs.GetCareerProgress().Activate(gs.GetGameDataProvider()));

				Assert.Equal(LeagueType.MAX, DORNEMEX.Utility.CareerProgressUtil.ValidateSeries(LeagueType.CUP));
				Assert.Equal(LeagueType.TRUCK, DORNEMEX.Utility.CareerProgressUtil.ValidateSeries(LeagueType.CUP, true));
			}
		}

		[Fact]
		public void CareerRunsTheTruckTrialThenASeasonWithATeam()
		{
			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
				IGameState gs = GSProxy.gameState;
				ICareerProgress cp = gs.GetCareerProgress();
				Reflect.Run(cp.Activate(gs.GetGameDataProvider()));
				ICareerPlayerState cps = cp.GetCareerPlayerState();
				var cpsc = (ICareerPlayerStateController)cps;

				// A new career with no team starts the truck trial: hot seat drives in rank-3 teams.
				Assert.Equal(CareerProgressState.PRE_SEASON, cp.GetCurrentState());
				Assert.True(cps.PlayerIsInHotSeatLeague());
				Assert.Equal(LeagueType.TRUCK, cps.GetHotSeatLeague());
				Assert.True(cpsc.IsIntroSeason());
				Assert.Equal(LeagueType.TRUCK, cp.GetLeagueTypeForNextEvent());
				Reflect.Run(cp.NotifyPreSeasonComplete());
				Assert.True(cp.GetOffer().hasOffer);
				HotSeatOfferDisplay offer = cp.GetHotSeatOffer();
				Assert.Equal(15000, offer.payout);
				Assert.Equal(3, offer.teamRating);

				// Two trial races, both won: each drive pays and unlocks its team.
				for (int race = 0; race < 2; ++race)
				{
					Reflect.Run(cp.NotifyReadyToRace());
					Assert.True(cp.IsPlayerInRace());
					drive(gs, 0);
					Assert.True(cp.GetHotSeatResult().success);
					Assert.Equal(15000 * (race + 1), cps.GetMoney());
					Reflect.Run(cp.NotifyEventComplete());
				}
				Assert.InRange(cps.GetFans(), 2 * 29, 2 * 32);

				// The chase race is not on the trial calendar: it is simulated and the season ends.
				Assert.Equal(CareerProgressState.POST_SEASON, cp.GetCurrentState());
				Assert.Equal(-1, cp.GetSeasonProgressPlayerViewModelByLeague(LeagueType.TRUCK).GetFinishPos(2));
				Assert.Equal(2, cp.CalcTotalWinsInLeague(LeagueType.TRUCK));
				Assert.Equal(1, cp.GetCurrentSeasonCount());

				// Contracts: the two unlocked rank-3 truck teams are offered; the player takes one.
				List<TeamDisplay> interest = cp.GetAvailableTeams(LeagueType.TRUCK);
				Assert.Equal(2, interest.Count);
				Assert.All(interest, t => Assert.Equal(3, t.ranking));
				Assert.Contains(cp.GetTeamSlots(), s => s.league == LeagueType.TRUCK && s.teamState == TeamDisplayType.TDT_CONTRACTS_AVAILABLE);
				TeamDisplay team = interest[0];
				cp.JoinTeam(team.id, team.members[0].id, CarAppearanceId.CAREER_ID);
				Assert.NotNull(cps.GetJoinedTeamByLeague(LeagueType.TRUCK));

				// The next season: a full truck season with the team, and an incentive offer.
				Reflect.Run(cp.NotifyStartNewSeason());
				Assert.False(cps.PlayerIsInHotSeatLeague());
				Assert.True(cps.PlayerIsInLeague(LeagueType.TRUCK));
				Assert.Equal(3, cps.GetPlayerRank(LeagueType.TRUCK));
				Reflect.Run(cp.NotifyPreSeasonComplete());
				IncentiveOfferDisplay incentives = cp.GetIncentiveOffer();
				Assert.Equal(new long[] { 3000, 6000, 9000 }, new[] { incentives.easyIncentive.payout, incentives.mediumIncentive.payout, incentives.hardIncentive.payout });
				cps.AcceptIncentiveContract(incentives.easyIncentive.id, LeagueType.TRUCK);

				Reflect.Run(cp.NotifyReadyToRace());
				ParticipantId rival = gs.MakeCarList().First(c => !c.IsPlayerCar()).passport.participant_id;
				PersonaId rival_persona = gs.GetSeasonProgress().GetParticipantSeasonInfo(rival).personaId;
				gs.GetParticipantAngerCoordinator().NotifyIncidentOccurred(rival);
				drive(gs, 2);

				// 3rd of 6: 34 points; 80% of the 100000 purse plus the team's 3000 salary, and the
				// incentive's 3000 for a top-10 finish.
				Assert.Equal(34, gs.GetSeasonProgressPlayerViewModel().GetChampionshipPoints());
				Assert.True(cp.GetIncentiveResult().success);
				Assert.Equal(2 * 15000 + 80000 + 3000 + 3000, cps.GetMoney());
				Assert.False(cps.HasMomentum());
				Assert.True(cp.HadAnIncidentWith(rival_persona));
				Assert.Equal(1, cp.GetCurrentRivals(LeagueType.TRUCK).Single(r => r.personaId == rival_persona).angerScore);
				Assert.Equal(CareerProgressState.POST_EVENT, cp.GetCurrentState());
			}
		}
	}
}
