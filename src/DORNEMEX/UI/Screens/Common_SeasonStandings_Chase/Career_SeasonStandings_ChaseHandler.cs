/*
 * Drives the career chase standings screen. It gathers the leagues the player may view, sends one
 * league's logo, player id and standings to the screen through named immediate actions, and then
 * polls input each frame. UP and DOWN scroll the list, and CANCEL and ACCEPT close the screen.
 * ALT2 closes it and asks for the points view of the league now shown, while ALT1 cycles to the
 * next showable league. The league list must be built in mach_init before mach_update looks up the
 * starting index in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_SeasonStandings_Points;
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Chase
{
	public class Career_SeasonStandings_ChaseHandler : AMachScreenHandler<Career_SeasonStandings_ChaseReturn>
	{
		private LeagueType m_current_league;
		/// <summary>
		/// Filled once in mach_init, in league value order; ALT1 cycles through it and ALT2 returns
		/// the entry at the current index.
		/// </summary>
		private List<LeagueType> m_showable_leagues = new List<LeagueType>();

		public Career_SeasonStandings_ChaseHandler(LeagueType desired_league)
			: base(typeof(Common_SeasonStandings_Chase).ToString(), HandlerAction.HA_PRESENT)
		{
			m_current_league = desired_league;
		}

		protected override void mach_init()
		{
			base.mach_init();
			initialize_showable_leagues();
		}

		protected override IEnumerator mach_transition_on()
		{
			m_screen.DoImmediateAction<ParticipantId>("SetPlayer", GSProxy.gameState.GetCareerProgress().
			  GetSeasonProgressByLeague(m_current_league).GetPlayerParticipantId());
			set_all_displays(m_current_league);

			yield return base.mach_transition_on();
			yield break;
		}

		protected override IEnumerator mach_update()
		{
			// The index is local to this loop; m_current_league keeps the league given to the
			// constructor while cycling changes only this index.
			var current_league_idx = m_showable_leagues.FindIndex(x => (x == m_current_league));
			var m_should_exit = false;
			while (!m_should_exit)
			{
				var did_yield = false;

				if (m_input_state.UP)
				{
					yield return update_yield(m_screen.DoAction("SelectUp"), ref did_yield);
				}
				else if (m_input_state.DOWN)
				{
					yield return update_yield(m_screen.DoAction("SelectDown"), ref did_yield);
				}
				else if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Career_SeasonStandings_ChaseReturn(HandlerAction.HA_BACK));
					m_should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Career_SeasonStandings_ChaseReturn(HandlerAction.HA_ACCEPT));
					m_should_exit = true;
				}
				else if (m_input_state.ALT2_BTN)
				{
					var choice = new Career_SeasonStandings_ChaseReturn(HandlerAction.HA_OPTION);
					choice.next_state = Career_SeasonStandings_ChaseReturn.STATE.POINTS;
					choice.league_selected = m_showable_leagues[current_league_idx];
					SetReturnValue(choice);
					m_should_exit = true;
				}
				else if(m_input_state.ALT1_BTN && m_showable_leagues.Count > 1)
				{
					play_sound(HandlerAction.HA_OPTION);
					current_league_idx++;
					// Wraps to the first league, so with two showable leagues the index goes 0, 1,
					// 0.
					if (current_league_idx >= m_showable_leagues.Count)
					{
						current_league_idx = 0;
					}
					set_all_displays(m_showable_leagues[current_league_idx]);
				}

				if (!did_yield)
				{
					yield return null;
				}
			}
			yield break;
		}

		public override Career_SeasonStandings_ChaseReturn GetExitValue()
		{
			return new Career_SeasonStandings_ChaseReturn(HandlerAction.HA_EXIT);
		}

		private void set_all_displays(LeagueType league)
		{
			m_screen.DoImmediateAction<Sprite>("SetLeagueLogo", BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo);

			var season_progress = get_career_progress().GetSeasonProgressByLeague(league);
			// SetPlayer is sent before SetDisplay because the screen marks and selects the
			// player's row by comparing against the id it stored.
			m_screen.DoImmediateAction<ParticipantId>("SetPlayer", season_progress.GetPlayerParticipantId());

			var display_info = new SeasonDisplayInfo(get_career_progress().GetSeasonProgressViewModelByLeague(league), 
			  season_progress.GetSeasonInfo(), SeasonProgressUtil.GetValidCurrentEventIndex(season_progress));
			m_screen.DoImmediateAction<SeasonDisplayInfo>("SetDisplay", display_info);

			// The toggle prompt shows only when ALT1 has another league to switch to.
			m_screen.DoImmediateAction<bool>("ShowLeagueButton", m_showable_leagues.Count > 1);
		}

		private ICareerProgress get_career_progress()
		{
			var gs = GSProxy.gameState.GetCareerProgress();
			return gs;
		}

		private void initialize_showable_leagues()
		{
			// Checks the LeagueType values 0 to 2 and keeps those where the player is involved, a
			// season progress exists and that season is not in the chase.
			for (var i = 0; i < 3; i++)
			{
				var season_progress = get_career_progress().GetSeasonProgressByLeague((LeagueType)i);
				if (SeasonStandingsUtil.IsPlayerInvolvedInLeague((LeagueType)i) && 
					season_progress != null && !SeasonProgressUtil.IsSeasonInChase(season_progress))
				{
					m_showable_leagues.Add((LeagueType)i);
				}
			}
		}
	}
}
