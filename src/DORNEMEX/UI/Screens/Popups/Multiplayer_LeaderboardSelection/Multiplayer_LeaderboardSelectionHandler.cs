/*
 * Runs the leaderboard selection popup. It restores a starting leaderboard type, series and track,
 * then reads input once per frame and sends named messages to the screen until the player accepts
 * or cancels, or the network game model is missing or reports an error. On accept it reads the
 * three payloads back into a Multiplayer_LeaderboardSelectionReturn. After each sideways move it
 * applies the row rules: the series and track rows are shown only for fastest-lap boards, and the
 * track row is refilled with the chosen series' tracks whenever the series changes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_Home;
using LeaderboardType = DORNEMEX.UI.Screens.Multiplayer_Home.LeaderboardSearchParams.LeaderboardType;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_LeaderboardSelection
{
	/// <summary>
	/// Result for the caller. accept and the three payloads are filled only for HA_ACCEPT; every
	/// other action leaves them at their defaults.
	/// </summary>
	public class Multiplayer_LeaderboardSelectionReturn : HandlerReturn
	{
		public bool accept;
		public LeaderboardType leaderboardType;
		public LeagueType series;
		public TrackId track;

		public Multiplayer_LeaderboardSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Multiplayer_LeaderboardSelectionHandler : AMachScreenHandler<Multiplayer_LeaderboardSelectionReturn>
	{
		/// <summary>
		/// Holds the series whose tracks were last loaded into the track row. MAX is never offered
		/// as a series, so the first adjustment always loads tracks.
		/// </summary>
		LeagueType m_last_series = LeagueType.MAX;
		bool m_should_exit;
		LeaderboardType m_start_board_type;
		LeagueType m_start_series;
		TrackId m_start_track;

		/// <summary>
		/// Per-series track lists. They are built once in mach_init from each league's events, with
		/// each track listed once, and sorted by name.
		/// </summary>
		List<ITrackInfo> m_cup_tracks = new List<ITrackInfo>();
		List<ITrackInfo> m_xfinity_tracks = new List<ITrackInfo>();
		List<ITrackInfo> m_truck_tracks = new List<ITrackInfo>();

		public Multiplayer_LeaderboardSelectionHandler(
			HandlerAction action_to_enter,
			LeaderboardType board_type,
			TrackId track,
			LeagueType series
			) : base(typeof(Multiplayer_LeaderboardSelection).ToString(), action_to_enter)
		{
			m_start_board_type = board_type;
			m_start_track = track;
			m_start_series = series;
		}
		protected override bool m_uses_screen_history_system
		{
			get {
				return false;
			}
		}
		protected override void mach_init()
		{
			base.mach_init();

			TrackList active_league_tracklist = BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList;

			EventList eventList = BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.CUP).eventList;
			// Contains skips a track that is already listed. For example, events at tracks A, B, A
			// give [A, B].
			for (int i = 0; i < eventList.Count; ++i) {
				if (!m_cup_tracks.Contains(eventList[i].track)) {
					m_cup_tracks.Add(eventList[i].track);
				}
			}
			eventList = BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.XFINITY).eventList;
			for (int i = 0; i < eventList.Count; ++i) {
				if (!m_xfinity_tracks.Contains(eventList[i].track)) {
					m_xfinity_tracks.Add(eventList[i].track);
				}
			}
			eventList = BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.TRUCK).eventList;
			for (int i = 0; i < eventList.Count; ++i) {
				if (!m_truck_tracks.Contains(eventList[i].track)) {
					m_truck_tracks.Add(eventList[i].track);
				}
			}
			m_cup_tracks.Sort(compare_track_info);
			m_xfinity_tracks.Sort(compare_track_info);
			m_truck_tracks.Sort(compare_track_info);
		}
		protected override IEnumerator mach_transition_on() {
			// The leaderboard type is set first so that run_tests_and_adjustments sees it. Series
			// and track are restored only for fastest-lap boards.
			m_screen.DoImmediateAction("SetLeaderboardType", m_start_board_type);
			if (m_start_board_type == LeaderboardType.FASTESTLAP) {
				m_screen.DoImmediateAction("SetSeriesType", m_start_series);
				m_screen.DoImmediateAction("SetTrack", m_start_track);
			}
			yield return run_tests_and_adjustments();
			if (m_start_board_type == LeaderboardType.FASTESTLAP) {
				m_screen.DoImmediateAction("SetTrack", m_start_track);
			}
			yield return base.mach_transition_on();
		}
		protected override IEnumerator mach_update() {
			// The error result is set before the loop, so if the loop ends through the network
			// check, the result stays HA_ERROR.
			SetReturnValue(new Multiplayer_LeaderboardSelectionReturn(HandlerAction.HA_ERROR));
			while (m_should_exit == false) {
				// Only one input is handled per frame, and the checks run in this order of
				// priority.
				if (m_input_state.ACCEPT_BTN) {
					Multiplayer_LeaderboardSelectionReturn retval = new Multiplayer_LeaderboardSelectionReturn(HandlerAction.HA_ACCEPT);
					retval.accept = true;
					retval.leaderboardType = m_screen.GetValue<LeaderboardType>("GetLeaderboardTypePayload");
					retval.series = m_screen.GetValue<LeagueType>("GetSeriesTypePayload");
					retval.track = m_screen.GetValue<TrackId>("GetTrackIdPayload");
					SetReturnValue(retval);
					m_should_exit = true;
				}
				else if (m_input_state.CANCEL_BTN) {
					SetReturnValue(new Multiplayer_LeaderboardSelectionReturn(HandlerAction.HA_BACK));
					m_should_exit = true;
				}
				else if (m_input_state.UP) {
					// Only the sideways moves below are followed by run_tests_and_adjustments. Up
					// and down are not.
					yield return m_screen.DoAction("SelectUp");
				}
				else if (m_input_state.DOWN) {
					yield return m_screen.DoAction("SelectDown");
				}
				else if (m_input_state.RIGHT) {
					yield return m_screen.DoAction("SelectRight");
					yield return run_tests_and_adjustments();
				}
				else if (m_input_state.LEFT) {
					yield return m_screen.DoAction("SelectLeft");
					yield return run_tests_and_adjustments();
				}

				// The network check runs every frame, even after accept or cancel. It only sets
				// the exit flag, so a result that is already set stays in place.
				DORNEMEX.GameState.INetGameModel ngm = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
				if (ngm == null ||
					ngm.HasError()) {
					m_should_exit = true;
				}
				// Waits one frame before reading input again.
				yield return null;
			}
		}
		/// <summary>
		/// Returns an HA_EXIT result with no payloads filled.
		/// </summary>
		public override Multiplayer_LeaderboardSelectionReturn GetExitValue()
		{
			return new Multiplayer_LeaderboardSelectionReturn(HandlerAction.HA_EXIT);
		}
		/// <summary>
		/// Written as a coroutine to fit the handler's yield chains, but it finishes at once.
		/// Visibility is decided from the series row alone. For FASTESTLAP, an unselectable series
		/// row means both rows are hidden, so both are shown. For RACES and WINS, both rows are
		/// hidden while the series row is still selectable. Other board types change nothing.
		/// </summary>
		private IEnumerator run_tests_and_adjustments()
		{
			LeaderboardType board_type = m_screen.GetValue<LeaderboardType>("GetLeaderboardTypePayload");
			switch (board_type) {
				case LeaderboardType.FASTESTLAP: {
					if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_LeaderboardSelectionConstants.SERIES_ID)) {
						m_screen.DoImmediateAction("SetOptionAsVisible", Multiplayer_LeaderboardSelectionConstants.SERIES_ID);
						m_screen.DoImmediateAction("SetOptionAsVisible", Multiplayer_LeaderboardSelectionConstants.TRACK_ID);
					}
					// Track options are only rebuilt when the series changes, since rebuilding
					// resets the track choice to the first entry. This also overrides a restored
					// track when the series first loads, so transition-on sets it again afterwards.
					if (m_last_series != m_screen.GetValue<LeagueType>("GetSeriesTypePayload")) {
						m_last_series = m_screen.GetValue<LeagueType>("GetSeriesTypePayload");
						// A series without a case here leaves the track row as it was.
						switch(m_last_series) {
							case LeagueType.CUP: {
								m_screen.DoImmediateAction("SetTrackOptions", m_cup_tracks);
								break;
							}
							case LeagueType.XFINITY: {
								m_screen.DoImmediateAction("SetTrackOptions", m_xfinity_tracks);
								break;
							}
							case LeagueType.TRUCK: {
								m_screen.DoImmediateAction("SetTrackOptions", m_truck_tracks);
								break;
							}
						}
					}
					break;
				}
				case LeaderboardType.RACES:
				case LeaderboardType.WINS: {
					if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_LeaderboardSelectionConstants.SERIES_ID)) {
						m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_LeaderboardSelectionConstants.SERIES_ID);
						m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_LeaderboardSelectionConstants.TRACK_ID);
					}
					break;
				}
			}
			yield break;
		}
		private int compare_track_info(ITrackInfo a, ITrackInfo b)
		{
			return (string.Compare(a.trackName, b.trackName));
		}
	}

	/// <summary>
	/// Row ids shared by the screen and the handler. Every lookup is made by this string, so each
	/// id must match the one its row was built with.
	/// </summary>
	class Multiplayer_LeaderboardSelectionConstants
	{
		public const string SERIES_ID = "Series";
		public const string LEADERBOARD_TYPE_ID = "Leaderboard Type";
		public const string TIMEFRAME_ID = "Timeframe";
		public const string TRACK_ID = "Track";
	}
}
