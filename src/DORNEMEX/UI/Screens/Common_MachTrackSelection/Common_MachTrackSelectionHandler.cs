/*
 * Drives the track selection screen. On presentation it builds a per-track list of events from the
 * game's event list. In split screen it may first run controller assignment for the player. After
 * a race it plays count-ups for rating, races and wins, may unlock and offer a challenge scenario,
 * and finally fills the track buttons. The update coroutine then polls input each frame to move
 * between tracks, cycle the event shown for the selected track, open the settings popup, or exit
 * with a return value naming the next state. The handler reaches its screen only through named
 * actions and queries such as "SetTrackButtons", "GetSelectedTrackId" and "SetEventDisplay", and
 * m_track_list must be built in transition-on before any event lookup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.UI.Screens.Popups.MachChallenge_Popup;
using DORNEMEX.UI.Screens.Popups.MachPopup;

namespace DORNEMEX.UI.Screens.Common_MachTrackSelection
{

	/// <summary>
	/// Screen handler whose return value tells the caller where to go next: ACCEPT with an eventID,
	/// CHALLENGE with a scenarioIdx, or BACK.
	/// </summary>
	public class Common_MachTrackSelectionHandler : AMachScreenHandler<Common_MachTrackSelectionReturn> {


		#region INTERFACE
		/// <summary>
		/// Plain entry with no race result: the buttons start on the first track of the provider's
		/// track list and no count-ups or popups run.
		/// </summary>
		public Common_MachTrackSelectionHandler() : base( typeof(Common_MachTrackSelection).ToString(), HandlerAction.HA_PRESENT ) {
		}

		/// <summary>
		/// Entry after a race: the result supplies the starting track, the event to reselect and
		/// the increases used by the count-up animations.
		/// </summary>
		public Common_MachTrackSelectionHandler(DORNEMEX.Game.RaceResultsHandler race_return) : 
				base( typeof(Common_MachTrackSelection).ToString(), HandlerAction.HA_PRESENT ) {
			m_race_return = race_return;
		}

		/// <summary>
		/// Split-screen entry without a race result; m_player_idx keeps its default of 0.
		/// </summary>
		public Common_MachTrackSelectionHandler(bool is_split_screen) : 
				base( typeof(Common_MachTrackSelection).ToString(), HandlerAction.HA_PRESENT ) {
			m_is_split_screen = is_split_screen;
		}

		/// <summary>
		/// Split-screen return from a race; player_idx selects whose controls get focus and is
		/// shown one-based in the choice popup.
		/// </summary>
		public Common_MachTrackSelectionHandler(DORNEMEX.Game.RaceResultsHandler race_return, bool is_split_screen, int player_idx) :
				base( typeof(Common_MachTrackSelection).ToString(), HandlerAction.HA_PRESENT ) {
			m_race_return = race_return;
			m_is_split_screen = is_split_screen;
			m_player_idx = player_idx;
		}

		#endregion INTERFACE


		#region PRESENT_SYSTEM

		/// <summary>
		/// Runs before mach_update. Any path here that sets m_update_state to EXIT makes the update
		/// loop end at once, without reading input, even though the rest of this method still runs.
		/// </summary>
		protected override IEnumerator mach_transition_on() {
			bool is_sim = m_is_split_screen;
			m_screen.DoImmediateAction<bool>("ShowSplitScreen", is_sim );

			// Assign track list
			ITrackList track_list = GameState.GSProxy.gameState.GetGameDataProvider().trackList;
			// The default starting track is the first entry of the provider's track list, replaced
			// by the race's track when coming back from a race.
			TrackId starting_track = track_list[0].id;
			if (m_race_return != null) {
				starting_track = m_race_return.TrackId;
			}
			TrackId current_track = starting_track;

			// The list is built from the event list rather than the track list, so only tracks
			// with at least one event get a button; find_event and find_and_display_event later
			// search this list.
			m_track_list = TrackSelectionInfo.ContstructTrackList(GameState.GSProxy.gameState.GetGameDataProvider().eventList);
			TrackButtonCreationParams track_button_creation_data = new TrackButtonCreationParams(m_track_list, starting_track);

            // If this is a split screen POV the player might not have an input device assigned to them
            // Show the popup if no input device is assigned
            // The popup will automatically assign said device to the player if it is on this same screen
		    if( is_sim ) {
				// Tells the screen which player it serves before the controller check below.
				m_screen.DoImmediateAction<int>("SetPlayerNumber", m_player_idx);
		        var pc = InputSys.Global().GetPlayerControls( m_player_idx );
		        // Without a primary device, the controller assignment popup runs first, and its
		        // result decides whether the screen carries on.
		        if( pc.HasPrimaryDevice() == false ) {
                    var controllerPopup = new Popups.MachPopup.MachPopup_ControllerAssignmentHandler(HandlerAction.HA_PRESENT, m_player_idx);
                    yield return DORNEMEX.UI.MachUI.MachUIWindowManager.DoScreen(controllerPopup);
                    DORNEMEX.UI.MachUI.MachUIWindowManager.SetFocusPlayer(m_player_idx);

                    //Give MachScreens one extra frame to resolve the active player of the 
                    //  screen after setting focus. This is a temp hack because 
                    //  MachScreen's MessageHandlerRegistry references a 
                    //  GMInput.IPlayerControls for reading input and must resolve the 
                    //  proper IPlayerControls in the MessageHandlerRegistry's Update().
                    yield return null;

                    //Player Escaped controller popup... Cancel out.
                    if( !controllerPopup.GetReturnValue().accept ) {
                        // Backing out of the assignment popup yields STATE.BACK under an HA_ACCEPT
                        // action and marks the update loop to exit; the rest of transition-on
                        // still runs.
                        Common_MachTrackSelectionReturn ret = new Common_MachTrackSelectionReturn(HandlerAction.HA_ACCEPT);
                        ret.next_state = Common_MachTrackSelectionReturn.STATE.BACK;
                        SetReturnValue( ret );
                        m_update_state = UpdateState.EXIT;
                    }
                } else {
                    //Clear the accept input that triggered the screen presentation
                    pc.ClearButtonHits();
                    DORNEMEX.UI.MachUI.MachUIWindowManager.SetFocusPlayer( m_player_idx );
                }
		    }

			// Display generic popup when first winning a race
			if (m_race_return != null) {
				// Button prompts stay hidden while result animations and popups run and are shown
				// again once the track buttons are set at the end of this branch.
				m_screen.DoImmediateAction<bool>("ShowButtonPrompts", false);

			    // A single-player return gets the full result sequence, while a split-screen
			    // return only announces which player picks the next track.
			    if( !m_is_split_screen ) {
                    // Ensure last played event can be properly displayed if player backs out
                    find_and_display_event(false, m_race_return.EventId);
			        yield return m_screen.DoAction("TransitionOn");

			        // New Rating - Count Up
			        Game.PlayerRaceResult player_result = m_race_return.GetPlayerResult();
			        // The rating count-up runs only when the race actually raised the rating.
			        if( player_result.GetRatingIncrease() > 0 ) {
			            yield return countup_track_rating();
			        }
                    
			        current_track = m_race_return.TrackId;
			        // The cached record, when present, holds the values from before this race. For
			        // example, a cached races value of 4 with a races increase of 1 animates 4 to
			        // 5.
			        GameState.TrackRecord cur_record = get_cached_or_current_track_record(current_track);

			        // Races: Count up for the current race track
			        if( player_result.GetRacesIncrease() > 0 ) {
			            int from_races = cur_record.races;
			            int to_races = from_races + player_result.GetRacesIncrease();
			            yield return m_screen.DoAction("CountUpRaces", new CountUpParams(from_races, to_races));
			        }
                    
			        // Wins: Count up for the current race track
			        if( player_result.GetWinsIncrease() > 0 ) {
			            int from_wins = cur_record.wins;
			            int to_wins = from_wins + player_result.GetWinsIncrease();
			            yield return m_screen.DoAction("CountUpWins", new CountUpParams(from_wins, to_wins));
			        }
			    
                    // Method to display challenges on track selection screen
                    ChallengeUnlockInfo challenge = ChallengeUnlockManager.CheckForChallenge();

                    // When a challenge is unlocked, the game is saved first. The matching scenario
                    // in the default pack is then unlocked and offered in a popup.
                    if( null != challenge )
                    {
                        yield return Utility.MemCard.MemCardSystem.Save();

                        IScenarioPack standard_pack = ScenarioWarehouse.GetDefaultPack();
                        int scenario_idx = standard_pack.GetScenarioIdx(challenge.unlockIdx);
                        standard_pack.UnlockScenario(scenario_idx);
                        DORNEMEXScenario scenario = standard_pack.GetScenario(scenario_idx);

                        MachChallenge_PopupHandler challenge_popup_handler = new MachChallenge_PopupHandler(HandlerAction.HA_PRESENT, scenario);
                        yield return MachUI.MachUIWindowManager.DoScreen(challenge_popup_handler);

                        MachChallenge_PopupReturn challenge_accept = challenge_popup_handler.GetReturnValue() as MachChallenge_PopupReturn;

                        // Accepting leaves with STATE.CHALLENGE and the scenario index and skips
                        // the transition-off animation. Declining falls through to normal track
                        // selection.
                        if( challenge_accept.accept )
                        {
                            // Scenario accepted; exit screen
                            Common_MachTrackSelectionReturn retVal = new Common_MachTrackSelectionReturn(HandlerAction.HA_ACCEPT);
                            retVal.scenarioIdx = scenario_idx;
                            retVal.next_state = Common_MachTrackSelectionReturn.STATE.CHALLENGE;
                            SetReturnValue( retVal );
                            m_update_state = UpdateState.EXIT;
                            m_screen.SetSkipTransitionOff( true );
                        }
                    }

                    // The cache is cleared only after every count-up and the event display have
                    // read it, so later record lookups return the player's current record.
                    GameState.GSProxy.ClearCacheWinsAtCurrentTrack();

			    // Local mulitplayer, user just a pick the track
			    } else {
                    // In split screen the cache is cleared before anything is displayed, so the
                    // event panel shows current records.
                    GameState.GSProxy.ClearCacheWinsAtCurrentTrack();

                    // Ensure last played event can be properly displayed if player backs out
                    find_and_display_event(false, m_race_return.EventId);
			        yield return m_screen.DoAction("TransitionOn");

			        // Player numbers are shown one-based; m_player_idx 1 reads "PLAYER 2'S
			        // CHOICE".
			        string player_designation = ( m_player_idx + 1 ).ToString();
                    var popup = new MachPopupHandler(
                        HandlerAction.HA_PRESENT, 
                        "PLAYER " + player_designation + "'S CHOICE", 
                        "Player " + player_designation + " gets to choose the next race.",
                        true);

                    yield return MachUI.MachUIWindowManager.DoScreen( popup );
                }

				// The buttons open on the race's track because starting_track was taken from the
				// race result.
				m_screen.DoImmediateAction<TrackButtonCreationParams>("SetTrackButtons", track_button_creation_data);
				m_screen.DoImmediateAction<bool>("ShowButtonPrompts", true);

			// Just entering screen
			} else {
				// On a plain entry the buttons must exist before find_and_display_event, which
				// reads the selected track back from the screen when no event is passed.
				m_screen.DoImmediateAction<TrackButtonCreationParams>("SetTrackButtons", track_button_creation_data);
                find_and_display_event(false, null);
				yield return m_screen.DoAction("TransitionOn");
			}
		}

		// Main Update Loop
		protected override IEnumerator mach_update() {

			// Each pass yields at least once, either inside a screen action or at the bottom, so
			// the loop never spins within a single frame.
			while( m_update_state != UpdateState.EXIT ) {
                bool did_yield = false;
				// UPDATE is the enum's first value and the field's default, so a new handler reads
				// input without any setup.
				UpdateState state = m_update_state;
				switch( state ) {
					case UpdateState.UPDATE :
			            // Buttons are checked in a fixed priority: accept, alt1, alt2, cancel,
			            // right, left. Only the first pressed one is handled in a pass.
			            if( m_input_state.ACCEPT_BTN )  {
                            Common_MachTrackSelectionReturn ret = new Common_MachTrackSelectionReturn(HandlerAction.HA_ACCEPT);
                            // The chosen event is the one currently saved for the selected track
                            // in m_track_list, which ALT1 cycling may have changed; it is null if
                            // no entry matches the track.
                            ret.eventID = find_event(m_screen.GetValue<TrackId>("GetSelectedTrackId"));
                            ret.next_state = Common_MachTrackSelectionReturn.STATE.ACCEPT;
                            SetReturnValue( ret );
                            m_update_state = UpdateState.EXIT;
                            m_screen.SetSkipTransitionOff( true );
			            } else if( m_input_state.ALT1_BTN ) {
                            // Cycles to the next event of the selected track, plays the option
                            // sound and redraws the panel.
                            find_and_display_event(true);
			            } else if( m_input_state.ALT2_BTN ) {
                            var settings_screen = new Common_MachAdjustSettingsHandler(ScreenSource.RACE, 
                                typeof(Common_MachAdjustSettings_Popup).ToString(), HandlerAction.HA_OPTION);
                            // Waits for the settings popup to close, then refreshes the event
                            // panel for the still-selected track.
                            yield return MachUIWindowManager.DoScreen(settings_screen);
                            // Marks that this pass already yielded, so no extra frame is waited at
                            // the bottom.
                            did_yield = true;
                            find_and_display_event(false);
                        } else if( m_input_state.CANCEL_BTN ) {
                            // Unlike the controller-popup exit, this exit carries HA_BACK as its
                            // action.
                            Common_MachTrackSelectionReturn ret = new Common_MachTrackSelectionReturn(HandlerAction.HA_BACK);
                            ret.next_state = Common_MachTrackSelectionReturn.STATE.BACK;
                            SetReturnValue( ret );
                            m_update_state = UpdateState.EXIT;
			            } else if( m_input_state.RIGHT ) {
						    // The selection moves first because find_and_display_event reads the
						    // newly selected track back from the screen.
						    yield return m_screen.DoAction("SelectRight");
                            did_yield = true;
                            find_and_display_event(false);
			            } else if( m_input_state.LEFT ) {
						    yield return m_screen.DoAction("SelectLeft");
                            did_yield = true;
                            find_and_display_event(false);
			            }
						break;

					default : break;
				}
                if( !did_yield ) {
                    yield return null;
                }
			}

			yield break;
		}

		// Required since the handler supports transition on/off
		public override Common_MachTrackSelectionReturn GetExitValue() {
			// Builds a new HA_EXIT return on every call.
			return new Common_MachTrackSelectionReturn( HandlerAction.HA_EXIT );
		}
		#endregion PRESENT_SYSTEM

		private enum UpdateState { UPDATE, EXIT };

		// Display the event for selected track, also applies a specific event based on previous event
		private void find_and_display_event(bool event_increment, EventId previous_event=null) {
            // Passing previous_event uses that event's track and makes the event the track's saved
            // choice; otherwise the screen's selected track is used and its saved event is kept.
            TrackId cur_track_id = previous_event != null ? GameState.EventListUtil.GetEventInfo(previous_event).track.id : m_screen.GetValue<TrackId>("GetSelectedTrackId");

            // Find our track
            EventDisplayParams eventDisplayParams = new EventDisplayParams();
            for( int i = 0; i < m_track_list.Count; ++i ) {
                if( m_track_list[i].trackInfo.id == cur_track_id ) {
                    // IncrementIndex wraps around, so with three events the shown event goes 0, 1,
                    // 2, 0.
                    if( event_increment ) {
                        m_track_list[i].IncrementIndex();
                        play_sound(HandlerAction.HA_OPTION);
                    }

                    GameState.TrackRecord cur_track_record = get_cached_or_current_track_record(m_track_list[i].trackInfo.id);
                    if( previous_event != null ) {
                        m_track_list[i].SetEvent(previous_event);
                    }
                    EventId cur_event_id = m_track_list[i].GetEvent();
                    // hasMultipleEvents is true only for tracks with two or more events. The
                    // counts come from the cached record when one exists.
                    eventDisplayParams = 
                        new EventDisplayParams(GameState.EventListUtil.GetEventInfo(cur_event_id), m_track_list[i].eventIds.Count > 1, 
                            cur_track_record.rating, cur_track_record.races, cur_track_record.wins);
                    break;
                }
            }
            // When no entry matches the track, the default EventDisplayParams with a null
            // eventInfo and zero counts is sent.
            m_screen.DoImmediateAction<EventDisplayParams>("SetEventDisplay", eventDisplayParams);
		}

        /// <summary>
        /// Linear search returning the matching track's saved event, or null when no entry has that
        /// id.
        /// </summary>
        private EventId find_event(TrackId track_id) {
            EventId event_id = null;
            for( int i = 0; i < m_track_list.Count; ++i ) {
                if( m_track_list[i].trackInfo.id == track_id ) {
                    event_id = m_track_list[i].GetEvent();
                    break;
                }
            }
            return event_id;
        }

        /// <summary>
        /// Animates from the cached or current rating to the rating reported in the race result;
        /// for example, 120 to 135.
        /// </summary>
        private IEnumerator countup_track_rating() {
            TrackId track_id = m_race_return.TrackId;
            int end_track_rating = m_race_return.GetPlayerResult().TrackRating;

            int intial_track_rating = get_cached_or_current_track_record(track_id).rating;
			CountTrackRatingParams count_track_rating_info = new CountTrackRatingParams(intial_track_rating, end_track_rating);

            yield return m_screen.DoAction<CountTrackRatingParams>("CountUpTrackRating", count_track_rating_info);
        }

        /// <summary>
        /// The record is looked up under the current league's type, so the same track can hold
        /// different records per league type.
        /// </summary>
        private static GameState.TrackRecord get_current_track_record(TrackId track_id) {
            LeagueType league_type = Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            return GameState.GSProxy.playerState.GetTrackRecord(league_type, track_id);
        }

        /// <summary>
        /// A cached record, when present, is returned for any track_id; only without a cache is the
        /// track id used.
        /// </summary>
        private static GameState.TrackRecord get_cached_or_current_track_record(TrackId track_id) { 
            var cached_win_record = GameState.GSProxy.GetCachedTrackRecord();
            if( cached_win_record != null ) {
                return cached_win_record;
            }
            return get_current_track_record(track_id);
        }

        /// <summary>
        /// True when the current record has more win badges than the cached one; for example,
        /// cached 1 and current 2 gives true.
        /// </summary>
        private bool should_show_win_badge_popup() {
            var cached_win_record = get_cached_or_current_track_record(m_race_return.TrackId);
            var current_win_record = get_current_track_record(m_race_return.TrackId);

            return cached_win_record.win_badge_count < current_win_record.win_badge_count;
        }
		/// <summary>
		/// Null when the screen was entered without a race result; this switches transition-on
		/// between its two branches.
		/// </summary>
		private Game.RaceResultsHandler m_race_return;
		private UpdateState m_update_state;
        private bool m_is_split_screen;
        private int m_player_idx;
        /// <summary>
        /// Empty until mach_transition_on fills it, so lookups made earlier find nothing.
        /// </summary>
        private List<TrackSelectionInfo> m_track_list = new List<TrackSelectionInfo>();
	} // class Common_MachTrackSelectionHandler

    /// <summary>
    /// Start and end values for the "CountUpRaces" and "CountUpWins" screen actions.
    /// </summary>
    public struct CountUpParams {
	    public int fromCount;
	    public int toCount;
        
	    public CountUpParams(int from_count, int to_count) {
		    fromCount = from_count;
		    toCount = to_count;
	    }
    }

	/// <summary>
	/// Start and end values for the "CountUpTrackRating" screen action.
	/// </summary>
	public struct CountTrackRatingParams {
		public int fromRating;
		public int toRating;
		
		public CountTrackRatingParams(int from_rating, int to_rating) {
			fromRating = from_rating;
			toRating = to_rating;
		}
	}

    /// <summary>
    /// Pairs a UI Text with the string value meant for it.
    /// </summary>
    public class UpdateTextParams {
        public UnityEngine.UI.Text txt;
        public string txtVal;
               
        public UpdateTextParams(UnityEngine.UI.Text t, string txt_val) {
            txt = t;
            txtVal = txt_val;
        }
    }

    /// <summary>
    /// Tracks to show as buttons and the track to select first.
    /// </summary>
    public struct TrackButtonCreationParams {
        public List<TrackSelectionInfo> tlist;
        public TrackId selectedTrack;
        public TrackButtonCreationParams(List<TrackSelectionInfo> tl, TrackId st) {
            tlist = tl;
            selectedTrack = st;
        }
    }

    /// <summary>
    /// Payload for the screen's "SetEventDisplay" action.
    /// </summary>
    public class EventDisplayParams {
        public IEventInfo eventInfo;
        public bool hasMultipleEvents;
        public int trackRating;
        public int raceCount;
        public int winCount;

        public EventDisplayParams(IEventInfo event_info, bool has_multiple_events, int track_rating, int race_count, int win_count) {
            eventInfo = event_info;
            hasMultipleEvents = has_multiple_events;
            trackRating = track_rating;
            raceCount = race_count;
            winCount = win_count;
        }

        /// <summary>
        /// Empty display: eventInfo is null and every count is 0.
        /// </summary>
        public EventDisplayParams() {
            eventInfo = null;
            hasMultipleEvents = false;
            trackRating = 0;
        }
    }

    /// <summary>
    /// Groups all events that share one track and remembers which of them is chosen through
    /// savedIndex.
    /// </summary>
    public class TrackSelectionInfo {
        public ITrackInfo trackInfo;
        public List<EventId> eventIds;
        private int savedIndex;

        public TrackSelectionInfo(ITrackInfo track_info, EventId event_id) {
            trackInfo = track_info;
            eventIds = new List<EventId>();
            eventIds.Add(event_id);
            savedIndex = 0;
        }

        /// <summary>
        /// Keeps the passed list itself rather than a copy, so AddEvent also changes the caller's
        /// list.
        /// </summary>
        public TrackSelectionInfo(ITrackInfo track_info, List<EventId> event_list) {
            trackInfo = track_info;
            eventIds = event_list;
            savedIndex = 0;
        }

        public void AddEvent(EventId event_id) {
            eventIds.Add(event_id);
        }

        /// <summary>
        /// Wraps to 0 after the last event, so a single-event track always stays at index 0.
        /// </summary>
        public void IncrementIndex() {
            savedIndex += 1;
            if( savedIndex >= eventIds.Count ) {
                savedIndex = 0;
            }
        }

        public EventId GetEvent() {
            return eventIds[savedIndex];
        }

        /// <summary>
        /// Stores the position of the first event equal to desired_event under ==.
        /// </summary>
        public void SetEvent(EventId desired_event) {
            savedIndex = eventIds.FindIndex((EventId x) => { return x == desired_event; } );
        }

        /// <summary>
        /// Orders tracks by fullName using String.Compare's culture-sensitive comparison.
        /// </summary>
        public static int Compare(TrackSelectionInfo a, TrackSelectionInfo b) {
            string aName = a.trackInfo.fullName;
            string bName = b.trackInfo.fullName;

            return String.Compare(aName, bName);
        }

        /// <summary>
        /// Example: events A on track X with sortValue 2, B on track Y, and C on track X with
        /// sortValue 1 give X holding [C, A] and Y holding [B], and the tracks are then ordered by
        /// full name.
        /// </summary>
        public static List<TrackSelectionInfo> ContstructTrackList(IEventList el) {
            List<TrackSelectionInfo> track_select_list = new List<TrackSelectionInfo>();
        
            // Construct a vector of all tracks and associated events
            foreach( IEventInfo ei in el ) {
                // The first event of a track creates its entry, and later events for the same
                // track id are appended to it.
                int index = track_select_list.FindIndex((TrackSelectionInfo x) => { return x.trackInfo.id == ei.track.id; } );
                if( index >= 0 ) {
                    track_select_list[index].AddEvent(ei.id);
                } else {
                    track_select_list.Add(new TrackSelectionInfo(ei.track, ei.id));
                }
            }

            // Sort events within each track by 'sortValue'
            foreach( TrackSelectionInfo tsi in track_select_list ) {
                if( tsi.eventIds.Count > 1 ) {
                    tsi.eventIds.Sort(sort_events);
                }
            }

            // Sort final list alphebetically
            track_select_list.Sort(Compare);

            return track_select_list;
        }

        /// <summary>
        /// Ascending by sortValue: sortValue 1 against 3 returns -2, which puts a first.
        /// </summary>
        private static int sort_events(EventId a, EventId b) {
            IEventInfo ei_a = GameState.EventListUtil.GetEventInfo(a);
            IEventInfo ei_b = GameState.EventListUtil.GetEventInfo(b);
         
            return ei_a.sortValue - ei_b.sortValue;
        }
    }
} // namespace DORNEMEX.UI.Screens.Common_MachTrackSelection
