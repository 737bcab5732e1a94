/*
 * Tests SeasonProgress on its own, without a World. make_season builds a three-event season from
 * assets filled by reflection, race submits and commits one set of results, and of and personas_of
 * read back a participant's standings or persona. Participants are the indices 0 to drivers − 1,
 * and persona 0 is the player. The tests cover points per place and stage points, the cut into the
 * chase by wins then points or by points alone, undoing a race, save and load, the player's win
 * streak and the needs-points and needs-wins bands.
 */
using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using DORNEMEX.GameState;
using Xunit;

namespace Game.Tests.DATA
{
	/// <summary>
	/// The standings rules of SeasonProgress, on a season of four drivers: two regular races, then a
	/// two-driver chase restarting at 5000.
	/// </summary>
	[Collection("DATA")]
	public class SeasonRulesTests
	{
		/// <summary>
		/// drivers sets the field size, the regular bracket's chase-driver count and its lower
		/// needs-wins threshold. regular_rule picks how the regular bracket advances. The chase
		/// bracket always takes 2 drivers and restarts them at 5000.
		/// </summary>
		static SeasonProgress make_season(int drivers = 4, SeasonBracket.AdvancementRules regular_rule = SeasonBracket.AdvancementRules.WINS_THEN_POINTS)
		{
			var events = new List<SeasonEvent>();
			for (int i = 0; i < 3; ++i)
				events.Add(Reflect.Asset<SeasonEvent>("_date", new SeasonEvent.Date(2017, 3, 1 + 7 * i), "_seasonBracketIdx", i < 2 ? 0 : 1));
			var brackets = new List<SeasonBracket>
			{
				Reflect.Asset<SeasonBracket>("_numRaces", 2, "_numChaseDrivers", drivers, "_advancementRules", regular_rule,
					"_upperNeedsPointsThreshold", 2, "_upperNeedsWinsThreshold", 3, "_lowerNeedsWinsThreshold", drivers),
				Reflect.Asset<SeasonBracket>("_numRaces", 1, "_numChaseDrivers", 2, "_isChase", true, "_basePoints", 5000,
					"_advancementRules", SeasonBracket.AdvancementRules.POINTS),
			};
			SeasonInfo season = Reflect.Asset<SeasonInfo>("_hasChase", true, "_seasonBracketList", brackets, "_seasonEventList", events);
			var personas = new List<IPersona>();
			for (int i = 0; i < drivers; ++i)
				personas.Add(Reflect.Asset<Persona>("_id_asset", Reflect.Asset<PersonaIdAsset>("m_id", Reflect.Id<PersonaId>("RULES_P" + i))));
			// The season is built with persona 0 as the player and the career car appearance.
			return new SeasonProgress(season, new SimplePersonaList(personas), personas[0].id, CarAppearanceId.CAREER_ID);
		}

		/// <summary>
		/// One race: finish order is the order of the participants given; stage points and stage
		/// wins per participant index.
		/// </summary>
		static void race(SeasonProgress sp, int[] order, int[] stage_points = null, int[] stage_wins = null)
		{
			var results = new List<ISPParticipantRaceResults>();
			for (int place = 0; place < order.Length; ++place)
			{
				int p = order[place];
				// The place is passed as both position arguments, and a missing stage array scores
				// 0 for everyone.
				results.Add(new SeasonProgress.SPParticipantRaceResults(new ParticipantId(p), null, stage_points?[p] ?? 0, stage_wins?[p] ?? 0, 0, place, place, 30f, 90));
			}
			sp.SubmitRaceResults(results.ToArray());
			// Each call submits and commits at once, so each race moves the season on by one
			// event.
			sp.CommitRaceResults(null);
		}

		static ISPParticipantStandingsInfo of(SeasonProgress sp, int participant)
		{
			// Single throws if the participant is not exactly once in the current standings.
			return sp.GetCurrentStandingsInfo().Single(s => s.participantId.m_val == participant);
		}

		[Fact]
		public void FinishAndStagePointsMakeThePointsOrder()
		{
			SeasonProgress sp = make_season();
			race(sp, new[] { 2, 0, 1, 3 }, stage_points: new[] { 0, 19, 0, 0 });

			// 1st 40, 2nd 35, 3rd 34, 4th 33; participant 1's 19 stage points lift it over the winner.
			Assert.Equal(new[] { 1, 2, 0, 3 }, sp.GetCurrentStandingsInfo().Select(s => s.participantId.m_val));
			Assert.Equal(34 + 19, of(sp, 1).championshipPoints);
			Assert.Equal(40, of(sp, 2).championshipPoints);
			Assert.Equal(1, of(sp, 2).totalWins);
			// The standings for event 0 keep that race's points: participant 0, second, has 35.
			Assert.Equal(35, sp.GetStandingsInfoForEvent(0).Single(s => s.participantId.m_val == 0).championshipPoints);
			// One committed race moves the current event index from 0 to 1.
			Assert.Equal(1, sp.GetCurrentEventIdx());
		}

		[Fact]
		public void LastPlacesAllScoreOnePoint()
		{
			SeasonProgress sp = make_season(40);
			race(sp, Enumerable.Range(0, 40).ToArray());
			// Points fall by one a place from 35 for second (36 − place index) and stop at 1.
			// Place index 34 gets 2, and indices 35 to 39 each get 1.
			Assert.Equal(2, of(sp, 34).championshipPoints);
			Assert.Equal(1, of(sp, 35).championshipPoints);
			Assert.Equal(1, of(sp, 39).championshipPoints);
		}

		[Fact]
		public void TheCutTakesWinnersFirstAndRestartsThemFromTheBasePlusPlayoffPoints()
		{
			SeasonProgress sp = make_season();
			// Participant 3 wins once with a stage win; participant 0 scores most points without a win.
			race(sp, new[] { 3, 0, 1, 2 }, stage_wins: new[] { 0, 0, 0, 1 });
			// After both races: 1 has 34 + 40 = 74 and one win, 3 has 40 + 33 = 73 and one win,
			// and 0 has 35 + 35 = 70 and no win.
			race(sp, new[] { 1, 0, 2, 3 });

			Assert.False(sp.IsSeasonFinished());
			var order = sp.SortStandingsInfoForBracket(sp.GetCurrentStandingsInfo(), 1).Select(s => s.participantId.m_val).ToArray();
			// WINS_THEN_POINTS gives the two chase places to the two winners. 3 ranks ahead of 1
			// with 2 playoff points against 1, and 0 is left out with no win.
			Assert.Equal(new[] { 3, 1 }, order.Take(2));
			Assert.Equal(1, sp.GetParticipantSeasonInfo(new ParticipantId(3)).furthestBracketReachedIdx);
			Assert.Equal(0, sp.GetParticipantSeasonInfo(new ParticipantId(0)).furthestBracketReachedIdx);
			// A point for the win and one for the stage are banked, and the points restart at 5000 plus them.
			Assert.Equal(2, of(sp, 3).playoffPoints);
			Assert.Equal(0, of(sp, 3).unappliedPlayoffPoints);
			Assert.Equal(5002, of(sp, 3).championshipPoints);
			Assert.Equal(5001, of(sp, 1).championshipPoints);
			// Participant 0 did not reach bracket 1, so it keeps its regular-season 70.
			Assert.Equal(70, of(sp, 0).championshipPoints);

			// Only the chasers can take the title: the better finisher of the two is champion.
			race(sp, new[] { 0, 1, 2, 3 });
			// The third event is the one-race chase, so the season ends after it.
			Assert.True(sp.IsSeasonFinished());
			HistoricSeasonData history = sp.GetCurrentSeasonHistoricData();
			// 1 finished ahead of 3 in the final and heads the history. 0 and 2 finished above
			// both, but they are not among the first two.
			Assert.Equal(new PersonaId[] { personas_of(sp, 1), personas_of(sp, 3) }, history.participantHistoricSeasonData.Take(2).Select(p => p.personaId));
		}

		static PersonaId personas_of(SeasonProgress sp, int participant)
		{
			return sp.GetParticipantSeasonInfo(new ParticipantId(participant)).personaId;
		}

		[Fact]
		public void APointsCutIgnoresWins()
		{
			SeasonProgress sp = make_season(4, SeasonBracket.AdvancementRules.POINTS);
			race(sp, new[] { 3, 0, 1, 2 }, stage_points: new[] { 30, 30, 0, 0 });
			race(sp, new[] { 2, 0, 1, 3 }, stage_points: new[] { 30, 30, 0, 0 });
			// Totals: 0 has 35 + 35 + 60 = 130, 1 has 34 + 34 + 60 = 128, and 2 and 3 have 73
			// each. The points cut takes 0 and 1 even though only 2 and 3 won.
			Assert.Equal(new[] { 0, 1 }, sp.GetAllParticipantSeasonInfo().Where(p => p.furthestBracketReachedIdx == 1).Select(p => p.participantId.m_val).OrderBy(i => i));
		}

		[Fact]
		public void RemovingTheLastResultsPutsTheSeasonBack()
		{
			SeasonProgress sp = make_season();
			race(sp, new[] { 0, 1, 2, 3 });
			race(sp, new[] { 1, 0, 2, 3 });
			Assert.Equal(1, sp.GetParticipantSeasonInfo(new ParticipantId(1)).furthestBracketReachedIdx);

			// Undoing the second race also undoes the cut that race triggered.
			sp.RemoveLastSubmittedRaceResults(null);

			Assert.Equal(1, sp.GetCurrentEventIdx());
			Assert.Equal(0, sp.GetParticipantSeasonInfo(new ParticipantId(1)).furthestBracketReachedIdx);
			Assert.Equal(40, of(sp, 0).championshipPoints);
			// Back at one race, participant 0 has its 40 for the win, and the win's playoff point
			// is unapplied again, as it was before the cut.
			Assert.Equal(1, of(sp, 0).unappliedPlayoffPoints);
		}

		[Fact]
		public void SaveDataRestoresFieldAndResults()
		{
			SeasonProgress sp = make_season();
			race(sp, new[] { 2, 0, 1, 3 }, stage_points: new[] { 0, 0, 7, 0 });
			// Through the save system's serializer, as a memory card save writes and reads it.
			var serializer = new DORNEMEX.Utility.FileIO.JsonStreamSerializer();
			var stream = new System.IO.MemoryStream();
			serializer.Serialize(stream, sp.GetSaveData());
			stream.Position = 0;
			// The save data goes through the serializer and is read back as a plain object, the
			// form that NotifyLoad receives here.
			object save = serializer.Deserialize<object>(stream);

			// The target season has five drivers. Loading replaces its field with the saved four,
			// as the length check shows.
			SeasonProgress other = make_season(5);
			// A value that is not season save data makes NotifyLoad return false.
			Assert.False(other.NotifyLoad("not a season"));
			Assert.True(other.NotifyLoad(save));

			Assert.Equal(4, other.GetAllParticipantSeasonInfo().Length);
			Assert.Equal(1, other.GetCurrentEventIdx());
			// 47 = 40 for participant 2's win + its 7 stage points.
			Assert.Equal(47, other.GetCurrentStandingsInfo().Single(s => s.participantId.m_val == 2).championshipPoints);
			Assert.Equal(personas_of(sp, 3), other.GetParticipantSeasonInfo(new ParticipantId(3)).personaId);
			Assert.Equal(0, other.GetPlayerParticipantId().m_val);
		}

		[Fact]
		public void PlayerWinStreakEndsWithTheFirstRaceNotWon()
		{
			SeasonProgress sp = make_season();
			var pvm = new SeasonProgressPlayerViewModel(sp);
			// Before any race, the finish position for event 0 reads −1.
			Assert.Equal(-1, pvm.GetFinishPos(0));
			race(sp, new[] { 0, 1, 2, 3 });
			race(sp, new[] { 0, 2, 1, 3 });
			// The player, participant 0, won both races, so the streak is 2.
			Assert.Equal(2, pvm.GetWinStreak());
			race(sp, new[] { 2, 0, 1, 3 });
			Assert.Equal(0, pvm.GetWinStreak());
			// Second place ends the streak. Finish positions are zero-based, so second reads 1.
			Assert.Equal(1, pvm.GetFinishPos(2));
		}

		[Fact]
		public void NeedListsTakeTheirBandsOfTheChaseOrder()
		{
			// Six drivers make the lower needs-wins threshold 6. The upper needs-points threshold
			// is 2 and the upper needs-wins threshold is 3.
			SeasonProgress sp = make_season(6);
			race(sp, new[] { 0, 1, 2, 3, 4, 5 });
			// After one race finished in id order, the standings order equals the participant ids.
			Assert.True(sp.IsNeedsPointsOrWinsValid());
			// Positions 2 up to 3 need points, 3 up to 6 need wins.
			Assert.Equal(new[] { 2 }, sp.GetSubsetOfParticipantsThatNeedPointsForCurrentBracket().Select(s => s.participantId.m_val));
			Assert.Equal(new[] { 3, 4, 5 }, sp.GetSubsetOfParticipantsThatNeedWinsForCurrentBracket().Select(s => s.participantId.m_val));
		}
	}
}
