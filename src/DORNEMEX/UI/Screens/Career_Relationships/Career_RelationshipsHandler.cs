/*
 * Drives the relationships screen. On init it remembers the current league, sends that league's
 * rivals and title to the screen, and decides whether the league switch prompt is shown.
 * mach_update polls input each frame: it forwards left and right to the tile window and cycles to
 * the next valid series on the alternate button. On cancel it restores the league that was current
 * at init before exiting, so a league switched here does not outlast the screen.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Relationships
{	
	public class Career_RelationshipsHandler : AMachScreenHandler<Career_RelationshipsReturn>
	{
		bool m_should_exit;
		LeagueType m_init_series;
		bool m_have_multiple_series;

		public Career_RelationshipsHandler()
			: base(typeof(Career_Relationships).ToString(), HandlerAction.HA_PRESENT)
		{
		}

		List<RivalDisplay> output_rivals()
		{

			LeagueType current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			LeagueType series = CareerProgressUtil.ValidateSeries(current_league);
			List<RivalDisplay> rivals = get_career_progress().GetCurrentRivals(series);
			return rivals;	
		}

		void adjust_button_prompt(LeagueType current_series)
		{
			LeagueType swap = CareerProgressUtil.GetNextValidSeries(current_series);
			ILeagueInfo info = LeagueManager.Instance.GetLeagueInfo(swap);

			string button_text = "Switch to ";
			button_text += info.shortName;
			m_screen.DoImmediateAction("AdjustLeagueButtonText", button_text);
			
			// When the next valid series is already the current league there is only one series,
			// so the switch prompt stays hidden and the alternate button is ignored.
			m_have_multiple_series = !LeagueManager.Instance.CurrentLeagueMatches(swap);

			set_title(current_series);
		}

		void set_title(LeagueType current_series)
		{
			ILeagueInfo info = LeagueManager.Instance.GetLeagueInfo(current_series);

			string title = "DRIVER RELATIONSHIPS - ";
			title += info.shortName.ToUpper();
			m_screen.DoImmediateAction("SetTitle", title);

		}

		protected override void mach_init()
		{
			m_init_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			m_screen.DoImmediateAction("CreateDisplay", output_rivals());
			// Must run before DisplayLeagueButton, because it is what sets m_have_multiple_series.
			adjust_button_prompt(m_init_series);
			m_screen.DoImmediateAction("DisplayLeagueButton", m_have_multiple_series);
		}

		protected override IEnumerator mach_update()
		{
			while (!m_should_exit)
			{
				if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Career_RelationshipsReturn(HandlerAction.HA_BACK));
					yield return LeagueManager.Instance.SetCurrentLeague(m_init_series);
					m_should_exit = true;
				}
				else if (m_input_state.LEFT)
				{
					yield return m_screen.DoAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					yield return m_screen.DoAction("SelectRight");
				}
				else if (m_input_state.ALT2_BTN && m_have_multiple_series)
				{
					//Toggles the relationship viewer between swapping leagues
					var series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
					series = CareerProgressUtil.GetNextValidSeries(series);

					// The league change is awaited before output_rivals, which reads the current
					// league, so the rebuilt tiles and prompt belong to the new series.
					yield return LeagueManager.Instance.SetCurrentLeague(series);
					play_sound(HandlerAction.HA_OPTION);

					m_screen.DoImmediateAction("CreateDisplay", output_rivals());
					adjust_button_prompt(series);
				}

				yield return null;
			}
		}

		public override Career_RelationshipsReturn GetExitValue()
		{
			return new Career_RelationshipsReturn(HandlerAction.HA_EXIT);
		}

		ICareerProgress get_career_progress()
		{
			ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
			return career_progress;
		}
	}
}
