/*
 * Drives the cup league of a World through championship mode with made-up race results, then
 * checks the points, the two-car chase, the champion and the saved slot. results orders a car list
 * so the chosen participants come first and gives the winner 20 stage points and 2 stage wins.
 * begin_championship sets the mode, enters championship mode, begins slot 0 and makes it current,
 * in that order. The tests then submit and commit each race through the game state's standings
 * handler. Each test builds its own World and disposes of it at the end.
 */
using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using DORNEMEX.GameState;
using Xunit;

namespace Game.Tests.DATA
{
	[Collection("DATA")]
	public class ChampionshipTests
	{
		/// <summary>
		/// Results for the cars of a race: the participants in front finish first in that order, the
		/// others follow in car order; the winner also wins both stages with 20 stage points.
		/// </summary>
		internal static ISPParticipantRaceResults[] results(List<CarEntry> cars, params ParticipantId[] front)
		{
			// A car not in front gets the key front.Length, so it sorts after every front car, and
			// the stable OrderBy keeps such cars in car-list order. Example: front = {player,
			// rival} gives keys 0 and 1 to those two and 2 to every other car.
			List<CarEntry> order = cars.OrderBy(c => { int i = System.Array.IndexOf(front, c.passport.participant_id); return i < 0 ? front.Length : i; }).ToList();
			// The place p is used for both position arguments. Only p == 0 gets 20 stage points
			// and 2 stage wins, which with 40 for the win make the 60 that the season test
			// expects.
			return order.Select((c, p) => (ISPParticipantRaceResults)new SeasonProgress.SPParticipantRaceResults(
				c.passport.participant_id, c.passport.persona_id, p == 0 ? 20 : 0, p == 0 ? 2 : 0, 0, p, p, 30f, 90)).ToArray();
		}

		/// <summary>
		/// The player's championship in slot 0, begun on the cup season and made current.
		/// </summary>
		internal static IChampionship begin_championship(World w)
		{
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
			IChampionship championship = GSProxy.gameState.GetChampionship();
			championship.NotifyEnteringChampionshipMode();
			// Both calls are coroutines, so Reflect.Run drives each one to its end. The player is
			// the cup's persona 3, whose car number in World is 10 + 3 = 13.
			Reflect.Run(championship.BeginChampionship(0, w.seasons[LeagueType.CUP].id, w.personas[LeagueType.CUP][3].id, CarAppearanceId.CAREER_ID));
			Reflect.Run(championship.SetCurrentChampionship(0));
			return championship;
		}

		[Fact]
		public void ChampionshipSeasonRunsThroughTheChaseToTheChampion()
		{
			using (var w = new World())
			{
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
				IChampionship championship = GSProxy.gameState.GetChampionship();
				championship.NotifyEnteringChampionshipMode();
				SeasonId season_id = w.seasons[LeagueType.CUP].id;
				// Before BeginChampionship, slot 0's stats already name the cup season, which
				// World also lists as the default season slot.
				Assert.Equal(season_id, championship.PeekAtChampionshipStats(0).seasonInfo.id);

				Reflect.Run(championship.BeginChampionship(0, season_id, w.personas[LeagueType.CUP][3].id, CarAppearanceId.CAREER_ID));
				Reflect.Run(championship.SetCurrentChampionship(0));

				IGameState gs = GSProxy.gameState;
				IStandingsResultsHandler handler = gs.GetStandingsResultsHandler();
				List<CarEntry> cars = gs.MakeCarList();
				// Every persona of the league races, so the field is World.PERSONAS (6) cars.
				Assert.Equal(World.PERSONAS, cars.Count);
				ParticipantId player = gs.GetSeasonProgress().GetPlayerParticipantId();
				CarEntry player_car = cars.Single(c => c.IsPlayerCar());
				Assert.Equal(player, player_car.passport.participant_id);
				Assert.Equal(13, player_car.driver_number);
				// The first car that is not the player's is the rival, placed second in every race
				// below.
				ParticipantId rival = cars.First(c => !c.IsPlayerCar()).passport.participant_id;

				// Race 1: the player wins and both stages, 40 + 20 points.
				handler.SubmitRaceResults(results(cars, player, rival));
				handler.CommitRaceResults(null);
				ISeasonProgressViewModel vm = gs.GetSeasonProgressViewModel();
				ISeasonProgressPlayerViewModel pvm = gs.GetSeasonProgressPlayerViewModel();
				SPParticipantStandingsDisplayRow leader = vm.GetPointsSortedStandings()[0];
				Assert.Equal(player, leader.participantId);
				Assert.Equal(60, leader.championshipPoints);
				Assert.Equal(60, vm.GetEventResults(0).Single(r => r.participantId == player).pointsThisEvent);
				// After one of the two regular races the chase has not started.
				Assert.False(vm.IsChaseActive());

				// Race 2 closes the regular season: the winner and the best of the rest by points make
				// the two-car chase, restarting at 5000 plus playoff points (2 wins + 4 stages).
				handler.SubmitRaceResults(results(gs.MakeCarList(), player, rival));
				handler.CommitRaceResults(null);
				Assert.True(vm.IsChaseActive());
				Assert.True(pvm.JustMadePlayoffs());
				Assert.Equal(5006, pvm.GetChampionshipPoints());
				BracketSnapshot grid = vm.GetPlayoffBracketStandings(0);
				// The rival never wins, but finishing second twice makes it the best of the rest
				// by points, so it takes the second chase place.
				Assert.Equal(new[] { player, rival }, grid.standings.Select(s => s.participantId));
				Assert.True(vm.IsParticipantInPlayoffs(rival));

				championship.UpdateHeader();
				// After two races the header's current event is index 2, the chase final, and the
				// season is still open.
				Assert.Equal(2, championship.PeekAtChampionshipStats(0).currentEvent);
				Assert.False(championship.PeekAtChampionshipStats(0).isSeasonFinished);

				// The final: the player wins it (5006 + 40 + 20) and the title.
				handler.SubmitRaceResults(results(gs.MakeCarList(), player, rival));
				handler.CommitRaceResults(null);
				Assert.True(gs.GetSeasonProgress().IsSeasonFinished());
				Assert.Equal(0, pvm.GetBracketPos());
				Assert.True(pvm.JustWonCupChampionship());
				Assert.Equal(5066, pvm.GetChampionshipPoints());
				Assert.Equal(player, vm.GetChaseSortedStandings()[0].participantId);
				// The champion's persona is first in the season's historic data.
				Assert.Equal(gs.GetSeasonProgress().GetParticipantSeasonInfo(player).personaId,
					gs.GetSeasonProgress().GetCurrentSeasonHistoricData().participantHistoricSeasonData[0].personaId);
			}
		}

		[Fact]
		public void AFinishedChaseShowsTheChampionAloneAfterTheLastBracket()
		{
			using (var w = new World())
			{
				IChampionship championship = begin_championship(w);
				IGameState gs = GSProxy.gameState;
				ParticipantId player = gs.GetSeasonProgress().GetPlayerParticipantId();
				// The player wins all World.EVENTS (3) races with no rival named, so the other
				// cars finish in car-list order.
				for (int race = 0; race < World.EVENTS; ++race)
				{
					gs.GetStandingsResultsHandler().SubmitRaceResults(results(gs.MakeCarList(), player));
					gs.GetStandingsResultsHandler().CommitRaceResults(null);
				}
				Assert.True(gs.GetSeasonProgress().IsSeasonFinished());
				ISeasonProgressViewModel vm = gs.GetSeasonProgressViewModel();
				Assert.True(vm.IsParticipantInPlayoffs(player));
				Assert.Equal(player, Assert.Single(vm.GetPlayoffBracketStandings(1).standings).participantId);

				// Shown again later, the finished season is read afresh.
				championship.ClearCurrentChampionship();
				// Making slot 0 current again after clearing it rebuilds the view model from the
				// stored season, and the bracket must still hold only the champion.
				Reflect.Run(championship.SetCurrentChampionship(0));
				Assert.Equal(player, Assert.Single(gs.GetSeasonProgressViewModel().GetPlayoffBracketStandings(1).standings).participantId);
			}
		}

		[Fact]
		public void DeletingASavedChampionshipClearsItsSlot()
		{
			using (var w = new World())
			{
				IChampionship championship = begin_championship(w);
				IGameState gs = GSProxy.gameState;
				// One race with no front participants: the cars finish in car-list order.
				gs.GetStandingsResultsHandler().SubmitRaceResults(results(gs.MakeCarList()));
				gs.GetStandingsResultsHandler().CommitRaceResults(null);
				// UpdateHeader runs before saving, and the stats read back from the save show
				// currentEvent 1.
				championship.UpdateHeader();

				// Loaded from the save, the championship is not yet activated when it is deleted.
				var saved = new ChampionshipStateProvider();
				// The save data goes into a new provider, so the slot is loaded but not activated.
				Assert.True(saved.NotifyLoad(((IGameStateSaveable)championship).GetSaveData()));
				Assert.True(saved.ChampionshipNeedsActivation(0));
				Assert.Equal(1, saved.PeekAtChampionshipStats(0).currentEvent);
				saved.DeleteChampionship(0);
				Assert.False(saved.SaveContainsDataForChampionship(0));
				// Deleting the slot resets its stats, so currentEvent reads 0.
				Assert.Equal(0, saved.PeekAtChampionshipStats(0).currentEvent);
			}
		}
	}
}
