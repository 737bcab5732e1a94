/*
 * Runs the quick race flow as a coroutine state machine: league selection, a driver selection pass
 * over each local player, track selection, then either a race or a challenge scenario. After a
 * counted race the results are recorded, saved and checked for awards. With more than one player,
 * they also feed the rolling season tracker and a split-screen standings screen before the flow
 * returns to track selection. m_race_return carries the last counted race into the next track
 * selection, which uses it together with m_control_player and then clears it. Choosing a challenge
 * hands off to a nested runner and ends this flow.
 */
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.UI.Screens.Common_MachDriverSelection;
using DORNEMEX.UI.Screens.Common_MachLeagueSelection;
using DORNEMEX.UI.Screens.Common_MachTrackSelection;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI
{
	/// <summary>
	/// Controls the UI flow through the quick race process
	/// </summary>
	public class RaceRunner : AModeRunner
	{
		private const string RET_TO_UI_SCENE = "UILoaderReturnToUI";
		private const int BACK = -1;

		/// <summary>
		/// The two driver-select states share one case and differ only in the starting player: 0
		/// when coming from league selection, the last player when backing out of track selection.
		/// </summary>
		private enum STATE
		{
			LEAGUE_SELECT,
			DRIVER_SELECT_LOOP_START_FROM_BEGINNING,
			DRIVER_SELECT_LOOP_START_FROM_END,
			TRACK_SELECT,
			RACE,
			CHALLENGE,
			SS_ROLLING_SEASON_UPDATE,
			EXIT
		}

		int m_player_cnt;
		/// <summary>
		/// Set in update_quickrace_rolling_season to the index of the last local player found while
		/// scanning the results in order.
		/// </summary>
		int m_control_player;

		RaceResultsHandler m_race_return;

		/// <summary>
		/// Set once a challenge has run; callers read it through GetWasInChallenge.
		/// </summary>
		bool m_was_in_challenge;

		public RaceRunner(int player_cnt)
		{
			m_player_cnt = player_cnt;
			m_race_return = null;
		}

		static void fake_race_fade_popper()
		{
			var fader = UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();
			fader.PopFader("PreRace_Fade");
		}		

		bool do_alternate_debug_race_actions( IEventInfo eventInfo )
		{
			// Always false, so the RACE state always runs the race entry point.
			return false;
		}

		static int get_quickrace_player_index( ParticipantId p )
		{
			// Linear search of the local quickrace ids; -1 means the participant is not a local
			// player, such as an AI entrant.
			for( int i=0 ; i<ParticipantId.QUICKRACE_PLAYER_ID.Length ; i++ )
			{
				if( p == ParticipantId.QUICKRACE_PLAYER_ID[i] )
					return i;
			}

			return -1;
		}

		void update_quickrace_rolling_season()
		{
			// Single-player races skip the rolling season entirely.
			if( m_player_cnt <= 1 )
				return;

			IRollingSeasonTracker rs_tracker = GSProxy.gameState.GetRollingSeasonTracker();

			for( int i=0 ; i<m_race_return.GetResultCount() ; i++ )
			{
				RaceResultsHandler.RaceFinishResult result = m_race_return.GetResult( i );

				int player_i = get_quickrace_player_index( result.passport.participant_id );
				if( player_i < 0 )
					continue;

				IStageResultHandler srh = GSProxy.gameState.GetStageResultHandler();
				// Result index i is passed as the place, so the first result is place 0, which the
				// tracker scores as 40 plus stage points. Example: with results AI, B, AI, A,
				// where A and B are local ids, B is recorded at place 1 and A at place 3, and
				// m_control_player ends at A's index.
				rs_tracker.AddResult( result.passport.participant_id, m_race_return.TrackId, i, srh );
				m_control_player = player_i;
			}
		}

		override public IEnumerator Run()
		{

			GSProxy.SetCurrentGameMode( GSProxy.GameMode.QUICK_RACE );
			GSProxy.gameState.GetQuickRace().SetPlayerCount( m_player_cnt );

			STATE state = STATE.LEAGUE_SELECT;
			IEventInfo eventInfo = null;
			int selectedScenario = -1;

			while ( state != STATE.EXIT ) 
			{
				switch ( state ) 
				{
					case STATE.LEAGUE_SELECT: 
				    {
				        // Let's see if any new DLC has shown up
				        yield return DLCManager.UpdateDLC();

				        Common_MachLeagueSelectionHandler h = new Common_MachLeagueSelectionHandler();
				        yield return MachUIWindowManager.DoScreen(h);

				        // Values not listed leave state unchanged, so the league screen is shown
				        // again.
				        switch (h.GetReturnValue().selection)
				        {
				            case Common_MachLeagueSelectionReturnValue.NONE:
				                state = STATE.EXIT;
				                break;
				            case Common_MachLeagueSelectionReturnValue.CUP:
				            case Common_MachLeagueSelectionReturnValue.XFINITY:
				            case Common_MachLeagueSelectionReturnValue.TRUCK:
				                yield return UIUtility.UI_SetCurrentLeague(h.GetReturnValue().GetLeague());
				                state = STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING;
				                break;
				        }
				    }
				    break;
					
				case STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING:
				case STATE.DRIVER_SELECT_LOOP_START_FROM_END:
					// Let's see if any new DLC has shown up
					yield return DLCManager.UpdateDLC();

					// Example with three players: starting from the end begins at index 2, and
					// going back three times reaches -1 and returns to league selection.
					int cur_player_idx = state == STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING ? 0 : m_player_cnt-1;

					while( true )
					{
					    Common_MachDriverSelectionHandler driver_selection = new Common_MachDriverSelectionHandler(cur_player_idx, (m_player_cnt > 1));
					    yield return MachUIWindowManager.DoScreen(driver_selection);

					    bool fwd = driver_selection.GetReturnValue().selection == Common_MachDriverSelectionReturn.ReturnValue.FORWARD;
					    // Any selection other than FORWARD counts as going back.
					    cur_player_idx += fwd ? 1 : -1;

					    if( cur_player_idx < 0 )
					    {
					        state = STATE.LEAGUE_SELECT; // Back out to league selection
					        break;
					    }
					    else if( cur_player_idx == m_player_cnt )
					    {
					        // Driver choices are saved each time the last player moves forward,
					        // before track selection.
					        yield return MemCardSystem.Save();

					        state = STATE.TRACK_SELECT;
					        break;
					    }
					}
					break;
					
				case STATE.TRACK_SELECT: 
				{
				    Common_MachTrackSelectionHandler track_selection;

				    // m_race_return is non-null only right after a counted race. It is cleared
				    // below, so later visits use the plain constructor.
				    if (m_race_return == null)
				    {
				        track_selection = new Common_MachTrackSelectionHandler((m_player_cnt > 1));
				    }
				    else
				    {
				        // After a ss race, go back to the track selection screen and take the
				        // control player from race_return and use it to set the investment level..
				        track_selection = new Common_MachTrackSelectionHandler(m_race_return, (m_player_cnt > 1), m_control_player);
				        m_race_return = null;
				    }

				    yield return MachUIWindowManager.DoScreen(track_selection);
				    Common_MachTrackSelectionReturn ret_val = track_selection.GetReturnValue();

				    // Any other next_state leaves state at TRACK_SELECT, so the screen is shown
				    // again.
				    if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.BACK)
				        state = STATE.DRIVER_SELECT_LOOP_START_FROM_END;
				    else if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.ACCEPT)
				    {
				        state = STATE.RACE;
				        eventInfo = EventListUtil.GetEventInfo(ret_val.eventID);
				    }
				    else if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.CHALLENGE)
				    {
				        state = STATE.CHALLENGE;
				        selectedScenario = ret_val.scenarioIdx;
				    }
				}
			    break;
					
			case STATE.RACE:
                    // the result of  DoRunner() will be a RaceResultsHandler.

                    if( !do_alternate_debug_race_actions(eventInfo) )
                    {
                        SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
                        yield return UIRaceEntryPoint.DoRace(race_handler, eventInfo);
                        m_race_return = race_handler.results;
                    }

                    // A race that did not increase the race count is not recorded: m_race_return
                    // is nulled, which skips awards and the split-screen update and leads to plain
                    // track selection. The save below runs in both cases.
                    if (m_race_return.GetPlayerResult().GetRacesIncrease() > 0)
                    {
                        GSProxy.CachePlayerRacesAtTrack( m_race_return.TrackId );
                        GSProxy.UpdateRaceCompleteData(m_race_return);
                        update_quickrace_rolling_season();
                    }
                    else
                    {
                        m_race_return = null;
                    }

                    // update the state of the player.
                    yield return MemCardSystem.Save();
                    UIWorld.UIW_UIWorld.ProfileReturningFromRacing();

                    if (m_race_return != null)
                    {
                        AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());
                    }

                    // Go to the split screen scenario
                    if( m_player_cnt > 1 && m_race_return != null )
                    {
                        state = STATE.SS_ROLLING_SEASON_UPDATE;
                    }
                    else
                    {
                        state = STATE.TRACK_SELECT;
                    }
                    break;

                case STATE.CHALLENGE:
                {
                    ChallengeRunner challengeRunner = new ChallengeRunner(selectedScenario);
                    yield return DoRunner(challengeRunner);

                    // The mode is set back to QUICK_RACE after the nested runner, and then the
                    // quick race flow ends instead of returning to track selection.
                    GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
                    state = STATE.EXIT;
				    m_was_in_challenge = true;
                    break;
                }
				case STATE.SS_ROLLING_SEASON_UPDATE:
				    {
				        SplitScreen_RollingSeasonUpdateHandler ssUpdateHandler = new SplitScreen_RollingSeasonUpdateHandler();
				        yield return MachUIWindowManager.DoScreen(ssUpdateHandler);
				    }
				    // After the standings screen the flow returns to track selection, which still
				    // holds m_race_return for the control player.
				    state = STATE.TRACK_SELECT;
				    break;
			}
		}
	}
    
		public bool GetWasInChallenge()
		{
		    return m_was_in_challenge;
		}

	}
}
