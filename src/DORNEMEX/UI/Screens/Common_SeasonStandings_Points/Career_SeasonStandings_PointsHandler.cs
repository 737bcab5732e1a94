/*
 * Drives the career points standings screen and defines the value it returns. The handler lists
 * every league the player is involved in. For the league shown, it sends the player id, logo,
 * chase prompt state and view model to the screen through named actions. Each frame it polls
 * input: UP and DOWN scroll, CANCEL and ACCEPT close the screen, and ALT1 cycles leagues. ALT2
 * closes the screen with the chase view requested for the current league, but only when that
 * league has a chase that has not started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_SeasonStandings_Chase;
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings_Points
{
	public class Career_SeasonStandings_PointsReturn : HandlerReturn
	{
		public enum STATE
		{
			BACK,
			CHASE
		}
		public STATE next_state;
		/// <summary>
		/// Set only together with STATE.CHASE; it names the league whose chase standings to open.
		/// </summary>
		public LeagueType league_selected;

		public Career_SeasonStandings_PointsReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}

	public class Career_SeasonStandings_PointsHandler : AMachScreenHandler<Career_SeasonStandings_PointsReturn>
	{
		/// <summary>
		/// Both flags are refreshed by set_all_displays for each league put on screen, so the ALT2
		/// check matches the league shown.
		/// </summary>
		private bool m_has_chase;
		private bool m_is_in_chase;
		private LeagueType m_current_league;
		private List<LeagueType> m_showable_leagues = new List<LeagueType>();

		public Career_SeasonStandings_PointsHandler(LeagueType selected_league) : 
		  base(typeof(Common_SeasonStandings_Points).ToString(), HandlerAction.HA_PRESENT)
		{
			m_current_league = selected_league;
		}

		protected override void mach_init()
		{
			base.mach_init();
			initialize_showable_leagues();
		}

		protected override IEnumerator mach_transition_on()
		{
			set_all_displays(m_current_league);
			
			yield return base.mach_transition_on();
			yield break;
		}

		protected override IEnumerator mach_update()
		{
			var current_league_idx = m_showable_leagues.FindIndex(x => (x == m_current_league));
			var should_exit = false;
			while(!should_exit)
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
					SetReturnValue(new Career_SeasonStandings_PointsReturn(HandlerAction.HA_BACK));
					should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Career_SeasonStandings_PointsReturn(HandlerAction.HA_ACCEPT));
					should_exit = true;
				}
				else if (m_input_state.ALT2_BTN)
				{
					// When this check fails the press is ignored and the loop keeps running.
					if (m_has_chase && !m_is_in_chase)
					{
						var choice = new Career_SeasonStandings_PointsReturn(HandlerAction.HA_OPTION);
						choice.next_state = Career_SeasonStandings_PointsReturn.STATE.CHASE;
						choice.league_selected = m_showable_leagues[current_league_idx];
						SetReturnValue(choice);
						should_exit = true;
					}
				}
				else if (m_input_state.ALT1_BTN && m_showable_leagues.Count > 1)
				{
					play_sound(HandlerAction.HA_OPTION);
					current_league_idx++;
					// Wraps past the last league back to the first.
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

		public override Career_SeasonStandings_PointsReturn GetExitValue()
		{
			return new Career_SeasonStandings_PointsReturn(HandlerAction.HA_EXIT);
		}

		private ISeasonProgress get_season_progress(LeagueType league)
		{
			var season_progress = get_career_progress().GetSeasonProgressByLeague(league);
			return season_progress;
		}

		private ICareerProgress get_career_progress()
		{
			var gs = GSProxy.gameState.GetCareerProgress();
			return gs;
		}

		private void set_all_displays(LeagueType league)
		{
			var season_progress = get_season_progress(league);
			// The player id is sent before SetDisplay because the screen flags and selects the
			// player's row against it.
			m_screen.DoImmediateAction<ParticipantId>("SetPlayerParticipant", season_progress.GetPlayerParticipantId());
			m_screen.DoImmediateAction<Sprite>("SetLeagueLogo", BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo);

			m_has_chase = season_progress.GetSeasonInfo().hasChase;
			m_is_in_chase = SeasonProgressUtil.IsSeasonInChase(season_progress);
			// The chase prompt shows when the season has a chase that has not begun, the same
			// condition that ALT2 checks.
			m_screen.DoImmediateAction<bool>("ShowChaseButton", m_has_chase && !m_is_in_chase);

			// This only hides the prompt; this handler never sends a message to show it.
			if (m_showable_leagues.Count < 2)
			{
				m_screen.DoImmediateAction("HideLeagueButton");
			}

			m_screen.DoImmediateAction<ISeasonProgressViewModel>("SetDisplay", get_career_progress().GetSeasonProgressViewModelByLeague(league));
		}

		private void initialize_showable_leagues()
		{
			// Checks the LeagueType values 0 to 2. Unlike the chase handler, it keeps every league
			// the player is involved in, whatever its season state.
			for (var i = 0; i < 3; i++)
			{
				var league_type = ((LeagueType)i);
				if (SeasonStandingsUtil.IsPlayerInvolvedInLeague((LeagueType)i))
				{
					m_showable_leagues.Add(league_type);
				}
			}
		}
	}
}
