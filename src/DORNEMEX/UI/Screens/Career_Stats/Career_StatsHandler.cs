/*
 * Collects career statistics and pushes them to the stats screen once at init, then waits only for
 * cancel. The totals go out as one StatParams. Per-league figures are gathered for the first three
 * LeagueType values, and each league is marked inactive when ValidateSeries maps it to a different
 * series given the season state. The league list is then reordered before being sent.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_Stats
{
	public class Career_StatsHandler : AMachScreenHandler<Career_StatsReturn>
	{
		public Career_StatsHandler()
			: base(typeof(Career_Stats).ToString(), HandlerAction.HA_PRESENT)
		{
		}

		protected override void mach_init()
		{
			StatParams career_params = new StatParams(
				get_career_progress().CalcTotalRaces(),
				get_career_progress().CalcTotalTop10s(),
				get_career_progress().CalcTotalTop5s(),
				get_career_progress().CalcTotalWins(),
				get_career_progress().CalcTotalChampionshipWins());
			m_screen.DoImmediateAction("SetTitle", career_params);

			//Organizes StatParams based on League order
			List<StatParams> series_params = new List<StatParams>();
			// Leagues are addressed by casting 0, 1 and 2 to LeagueType, so list order follows the
			// enum's order.
			for (int i = 0; i < 3; i++)
			{
				LeagueType league_type = (LeagueType)i;
				Sprite logo_img = LeagueManager.Instance.GetLeagueInfo(league_type).logo;
				int league_races = get_career_progress().CalcTotalRacesInLeague(league_type);
				int league_top10 = get_career_progress().CalcTotalTop10sInLeague(league_type);
				int league_top5 = get_career_progress().CalcTotalTop5sInLeague(league_type);
				int league_wins = get_career_progress().CalcTotalWinsInLeague(league_type);
				int league_champ = get_career_progress().CalcTotalChampionshipWinsInLeague(league_type);
				bool is_offseason = get_career_progress().GetCurrentState() != CareerProgressState.POST_SEASON;
				bool is_active = league_type == CareerProgressUtil.ValidateSeries(league_type, is_offseason);

				series_params.Add(new StatParams(
					                  logo_img,
					                  league_races,
					                  league_top10,
					                  league_top5,
					                  league_wins,
					                  league_champ,
					                  is_active));
			}
			//Reverses the list so that the middle league stays in the center
			int half_count = Mathf.FloorToInt(series_params.Count / 2);
			// With three entries, half_count is 1 and last_idx is 2, so entries 0 and 2 trade
			// places and entry 1 stays put: the panels receive leagues 2, 1, 0 in that order.
			int last_idx = series_params.Count - 1;
			for (int i = 0; i < half_count; i++)
			{
				StatParams temp = series_params[i];
				series_params[i] = series_params[last_idx - i];
				series_params[last_idx - i] = temp;
			}
			
			m_screen.DoImmediateAction("SetSeriesDisplay", series_params);

			base.mach_init();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while (!should_exit)
			{
				if (m_input_state.CANCEL_BTN)
				{
					// The cancel input is cleared before the return value is set; on this branch
					// the loop ends without yielding another frame.
					ClearInput();
					SetReturnValue(new Career_StatsReturn(HandlerAction.HA_BACK));
					should_exit = true;
				}
				else
				{
					yield return null;
				}
			}
		}

		public override Career_StatsReturn GetExitValue()
		{
			return new Career_StatsReturn(HandlerAction.HA_EXIT);
		}

		ICareerProgress get_career_progress()
		{
			ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
			return career_progress;
		}
	}
}
