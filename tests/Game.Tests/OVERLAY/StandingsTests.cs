/*
 * Builds a chase standings board on the overlay canvas, runs a championship season through
 * committed race results, then shows the board and checks its rows against the game master's
 * standing state. The row template is built in code by row_prefab, with each DriverStandingsRow
 * field pointing at a named child Text, Image or plain object. The board's view and helper get
 * their references through Set, and the helper takes the template from an inactive holder on the
 * canvas. Results must be committed before the overlays start and the board is made visible.
 */
using System.Linq;
using DORNEMEX;
using DORNEMEX.GameState;
using Game.Tests.DATA;
using Overlay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// The standings boards, filled from the game master's season standing state.
	/// </summary>
	[Collection("OVERLAY")]
	public class StandingsTests
	{
		/// <summary>
		/// The row prefab of the standings boards: a DriverStandingsRow and its texts.
		/// </summary>
		static GameObject row_prefab(GameObject holder)
		{
			GameObject row = OverlayCanvas.Child(holder, "DriverRow", typeof(RectTransform), typeof(LayoutElement));
			// Each local helper makes a named child of the row with a RectTransform and one Text
			// or Image, and returns that component so it can go straight into a row field.
			Text t(string n) { return OverlayCanvas.Child(row, n, typeof(RectTransform), typeof(Text)).GetComponent<Text>(); }
			Image i(string n) { return OverlayCanvas.Child(row, n, typeof(RectTransform), typeof(Image)).GetComponent<Image>(); }
			var dsr = row.AddComponent<DriverStandingsRow>();
			dsr.m_position = t("Position"); dsr.m_number = t("Number"); dsr.m_num_texture = i("NumImage"); dsr.m_driver = t("Driver");
			dsr.m_wins = t("Wins"); dsr.m_plus_minus_points = t("PlusMinus"); dsr.m_championship_points = t("Points"); dsr.m_playoff_points = t("PlayoffPoints");
			dsr.m_selected_rect = OverlayCanvas.Child(row, "Selected");
			dsr.m_selected_position = t("SelPosition"); dsr.m_selected_number = t("SelNumber"); dsr.m_selected_num_texture = i("SelNumImage");
			dsr.m_selected_driver = t("SelDriver"); dsr.m_selected_wins = t("SelWins"); dsr.m_selected_plus_minus_points = t("SelPlusMinus");
			dsr.m_selected_championship_points = t("SelPoints"); dsr.m_selected_playoff_points = t("SelPlayoffPoints");
			dsr.m_elimination_highlight = OverlayCanvas.Child(row, "Elimination");
			dsr.m_advanced_tab = OverlayCanvas.Child(row, "Advanced");
			return row;
		}

		[Fact]
		public void ChaseStandingsShowTheSeasonStandingStateAfterTheFinal()
		{
			GameObject board = null, data = null, line = null;
			using (var race = new RaceDay(1, 1, c =>
			{
				board = c.Visual("ChaseStandingsBoard", typeof(DORNEMEXChaseStandingsView), typeof(DORNEMEXStandingsHelper), typeof(DORNEMEXChaseStandingsPresenter));
				data = OverlayCanvas.Child(board, "StandingsDataRect", typeof(RectTransform));
				line = OverlayCanvas.Child(board, "EliminationLine", typeof(RectTransform));
				// Set returns the view, so its private references (root, data rect, elimination
				// line, header logo) are filled in one chain.
				board.GetComponent<DORNEMEXChaseStandingsView>().Set("m_root", board).Set("m_chase_standings_data_rect", data).Set("m_elimination_line", line)
					.Set("m_header_logo", OverlayCanvas.Child(board, "Logo", typeof(Image)).GetComponent<Image>());
				GameObject prefabs = OverlayCanvas.Child(c.Root, "Prefabs");
				// An inactive holder keeps the template row out of view. Only rows under the data
				// rect are counted below, so the template is never among them.
				prefabs.SetActive(false);
				board.GetComponent<DORNEMEXStandingsHelper>().Set("m_driver_row_prefab", row_prefab(prefabs));
				c.Package("ChaseStandings", board);
			}))
			{
				// A championship season run through its two regular races and the two-car final, all
				// won by the player ahead of the same rival (DATA's season rules).
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
				IChampionship championship = GSProxy.gameState.GetChampionship();
				championship.NotifyEnteringChampionshipMode();
				// BeginChampionship and SetCurrentChampionship each return work that Reflect.Run
				// drives before the test goes on.
				Reflect.Run(championship.BeginChampionship(0, race.World.seasons[LeagueType.CUP].id, race.World.personas[LeagueType.CUP][3].id, CarAppearanceId.CAREER_ID));
				Reflect.Run(championship.SetCurrentChampionship(0));
				IGameState gs = GSProxy.gameState;
				ParticipantId player = gs.GetSeasonProgress().GetPlayerParticipantId();
				ParticipantId rival = gs.MakeCarList().First(car => !car.IsPlayerCar()).passport.participant_id;
				IStandingsResultsHandler handler = gs.GetStandingsResultsHandler();
				// Each loop submits and commits one race, so the standings build up race by race.
				// The car list is rebuilt for every submission.
				for (int r = 0; r < 3; ++r)
				{
					handler.SubmitRaceResults(ChampionshipTests.results(gs.MakeCarList(), player, rival));
					handler.CommitRaceResults(null);
				}

				// The overlays start only here, after all three results are committed.
				race.StartOverlays();
				IOverlay chase = Framework.Global().GetOverlayLibrary()["ChaseStandings"];
				// The board is made visible straight through the visual manager, not by moving the
				// overlay runner to ChaseStandings.
				Framework.Global().GetVisualManager().SetVisibility(chase.GetVisuals(), Vis.On, TransitionType.Animated);
				race.Step(3);

				Assert.True(board.activeSelf);
				// One row per driver of the final's bracket, named and ranked as the state gives them:
				// the champion (the player, selected) on 5006 + 40 + 20 points, over the rival on
				// 5000 + 35.
				SPParticipantStandingsDisplayRow[] state = race.Master.GetSeasonStandingState().GetChaseSortedStandings();
				Assert.Equal(new[] { player, rival }, state.Take(2).Select(s => s.participantId));
				// Passing true also finds rows on inactive objects, and their order is compared
				// one to one with the state's first two entries.
				DriverStandingsRow[] rows = data.GetComponentsInChildren<DriverStandingsRow>(true);
				Assert.Equal(state.Take(2).Select(s => s.driverName ?? ""), rows.Select(r => r.m_driver.text));
				// The rival's name is checked on its own, so the comparison above cannot pass on
				// two empty names.
				Assert.StartsWith("CUP_Driver ", rows[1].m_driver.text);
				Assert.Equal(new[] { "5066", "5035" }, rows.Select(r => r.m_championship_points.text));
				// Only the player's row is selected.
				Assert.True(rows[0].GetSelected());
				Assert.False(rows[1].GetSelected());
				// Two drivers in the bracket: no elimination line.
				Assert.False(line.activeSelf);
			}
		}
	}
}
