/*
 * Handles the chase standings screen outside career mode, where the current season from game state
 * supplies the player id, logo and standings. SeasonDisplayInfo bundles the view model, season
 * info and current event index that the screen's SetDisplay action needs. Input is polled each
 * frame: UP and DOWN scroll, CANCEL and ACCEPT close the screen, and ALT2 closes it with
 * next_state POINTS to ask for the points view.
 */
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
	public class Common_SeasonStandings_ChaseReturn : HandlerReturn
	{
		public enum STATE
		{
			BACK,
			POINTS
		}
		public STATE next_state;

		public Common_SeasonStandings_ChaseReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}

	public struct SeasonDisplayInfo
	{
		public ISeasonProgressViewModel viewModel;
		public ISeasonInfo seasonInfo;
		public int currentEventIndex;

		public SeasonDisplayInfo(ISeasonProgressViewModel view_model, ISeasonInfo season_info, int current_event_index)
		{
			viewModel = view_model;
			seasonInfo = season_info;
			currentEventIndex = current_event_index;
		}
	}

	public class Common_SeasonStandings_ChaseHandler : AMachScreenHandler<Common_SeasonStandings_ChaseReturn>
	{
		public Common_SeasonStandings_ChaseHandler() : base(typeof(Common_SeasonStandings_Chase).ToString(), HandlerAction.HA_PRESENT)
		{
		}

		protected override IEnumerator mach_transition_on()
		{
			// There is no league switching here, so the toggle prompt is hidden first.
			m_screen.DoImmediateAction<bool>("ShowLeagueButton", false);
			m_screen.DoImmediateAction<Sprite>("SetLeagueLogo", BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().logo);
			// The player id goes in before SetDisplay so the screen can mark and select the
			// player's row.
			m_screen.DoImmediateAction<ParticipantId>("SetPlayer", GSProxy.gameState.GetSeasonProgress().GetPlayerParticipantId());
			var display_info = new SeasonDisplayInfo(GSProxy.gameState.GetSeasonProgressViewModel(), GSProxy.gameState.GetSeasonProgress().GetSeasonInfo(),
			  SeasonProgressUtil.GetValidCurrentEventIndex());
			m_screen.DoImmediateAction<SeasonDisplayInfo>("SetDisplay", display_info);
			yield return base.mach_transition_on();
			yield break;
		}

		protected override IEnumerator mach_update()
		{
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
					SetReturnValue(new Common_SeasonStandings_ChaseReturn(HandlerAction.HA_BACK));
					m_should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Common_SeasonStandings_ChaseReturn(HandlerAction.HA_ACCEPT));
					m_should_exit = true;
				}
				else if (m_input_state.ALT2_BTN)
				{
					var choice = new Common_SeasonStandings_ChaseReturn(HandlerAction.HA_OPTION);
					choice.next_state = Common_SeasonStandings_ChaseReturn.STATE.POINTS;
					SetReturnValue(choice);
					m_should_exit = true;
				}

				// When no branch yielded a screen action, waiting one frame keeps the loop from
				// running again within the same frame.
				if (!did_yield)
				{
					yield return null;
				}
			}
			yield break;
		}

		/// <summary>
		/// The exit value carries HA_EXIT, with next_state left at its default, BACK.
		/// </summary>
		public override Common_SeasonStandings_ChaseReturn GetExitValue()
		{
			return new Common_SeasonStandings_ChaseReturn(HandlerAction.HA_EXIT);
		}
	}
}
