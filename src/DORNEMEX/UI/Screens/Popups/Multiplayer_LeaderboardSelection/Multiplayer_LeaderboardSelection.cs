/*
 * Builds a popup with three option rows (leaderboard type, series and track) and lets other code
 * drive it only through the named messages registered in mach_init. Initialization fills the rows
 * from separate sources: leaderboard types from LeaderboardSearchParams, every LeagueType below
 * MAX, and the current league's tracks sorted by name. Each entry is a control node whose id is
 * the text of its payload, so the setters build a node from a value just to get the id the row was
 * filled with. Reads return the payload of a row's chosen entry, and showing or hiding a row also
 * switches whether it is enabled and selectable.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_Home;
using LeaderboardType = DORNEMEX.UI.Screens.Multiplayer_Home.LeaderboardSearchParams.LeaderboardType;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_LeaderboardSelection
{
	public class Multiplayer_LeaderboardSelection : AMachScreen
	{
		/// <summary>
		/// The list controller holds every option row. All navigation, payload reads and visibility
		/// changes go through it, and each row is addressed by an id from
		/// Multiplayer_LeaderboardSelectionConstants.
		/// </summary>
		[SerializeField]
		private MachBasicVerticalListController m_leaderboard_settings_controller;

		// transition out can occur in 2 capacities. 1) when backing out and 2) when transitioning to another screen. the first case requires
		// a transition off animation, whereas the latter is already being transitioned off by the next screen
		private bool m_needs_to_transition_out = true;
		/// <summary>
		/// Each of these wraps one controller move in a coroutine, so a caller that yields on
		/// DoAction resumes only after the move finishes.
		/// </summary>
		private IEnumerator select_up()
		{
			yield return m_leaderboard_settings_controller.SelectUp();
		}
		private IEnumerator select_down()
		{
			yield return m_leaderboard_settings_controller.SelectDown();
		}
		private IEnumerator select_left()
		{
			yield return m_leaderboard_settings_controller.SelectLeft();
		}
		private IEnumerator select_right()
		{
			yield return m_leaderboard_settings_controller.SelectRight();
		}
		/// <summary>
		/// Returns the payload stored on the row's chosen node, cast to the type the caller asks
		/// for. The type must match what init_leaderboard_settings_controller stored for that row.
		/// </summary>
		private LeaderboardType get_leaderboard_type()
		{
			return m_leaderboard_settings_controller.GetPayloadById<LeaderboardType>(Multiplayer_LeaderboardSelectionConstants.LEADERBOARD_TYPE_ID);
		}
		private LeagueType get_series()
		{
			return m_leaderboard_settings_controller.GetPayloadById<LeagueType>(Multiplayer_LeaderboardSelectionConstants.SERIES_ID);
		}
		private TrackId get_track_id()
		{
			return m_leaderboard_settings_controller.GetPayloadById<TrackId>(Multiplayer_LeaderboardSelectionConstants.TRACK_ID);
		}
		/// <summary>
		/// Builds the rows in the order type, series, track. The type row and the track row default
		/// to the first entry of their source lists, so those lists must not be empty. The series
		/// row defaults to CUP. For example, tracks named B, A and C are listed as A, B, C, and the
		/// row starts on A.
		/// </summary>
		private void init_leaderboard_settings_controller()
		{
			string selected_option;
			List<MachVListSubDataElement> options = new List<MachVListSubDataElement>();

			IList<LeaderboardSearchParams.LeaderboardTypeInfo> board_type_list = LeaderboardSearchParams.GetAvailableLeaderboardTypes();
			List<MachVListBasicControlNode> leaderboard_type_node_list = new List<MachVListBasicControlNode>();
			for (int i = 0; i < board_type_list.Count; i++) {
				leaderboard_type_node_list.Add(make_control_node(board_type_list[i]));
			}
			MachVListBasicControlNode default_leaderboard_type_node = make_control_node(board_type_list[0]);
			options.Add(MachDataElementUtil.MakeVListSubDataElement(
				Multiplayer_LeaderboardSelectionConstants.LEADERBOARD_TYPE_ID,
				leaderboard_type_node_list, default_leaderboard_type_node.id
			));
			List<MachVListBasicControlNode> series_node_list = new List<MachVListBasicControlNode>();
			// Values from 0 up to, but not including, MAX become series entries, so MAX itself is
			// never offered.
			for (int i = 0; i < ((int)LeagueType.MAX); ++i) {
				series_node_list.Add(make_control_node((LeagueType)i));
			}
			MachVListBasicControlNode default_series_node = make_control_node(LeagueType.CUP);
			options.Add(MachDataElementUtil.MakeVListSubDataElement(
				Multiplayer_LeaderboardSelectionConstants.SERIES_ID,
				series_node_list, default_series_node.id
			));

			// The current league's tracks are copied into a List so they can be sorted by name.
			TrackList track_list = BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList;
			List<ITrackInfo> alphabetized_tracks = new List<ITrackInfo>();
			for (int i = 0; i < track_list.Count; ++i) {
				alphabetized_tracks.Add(track_list[i]);
			}
			alphabetized_tracks.Sort(compare_track_info);
			List<MachVListBasicControlNode> track_node_list = new List<MachVListBasicControlNode>();
			for (int i = 0; i < alphabetized_tracks.Count; ++i) {
				track_node_list.Add(new MachVListBasicControlNode(
					alphabetized_tracks[i].id.ToString(),
					alphabetized_tracks[i].trackName,
					alphabetized_tracks[i].id
				));
			}
			MachVListBasicControlNode default_track_node = new MachVListBasicControlNode(
				alphabetized_tracks[0].id.ToString(),
				alphabetized_tracks[0].trackName,
				alphabetized_tracks[0].id
			);
			options.Add(MachDataElementUtil.MakeVListSubDataElement(
				Multiplayer_LeaderboardSelectionConstants.TRACK_ID,
				track_node_list, default_track_node.id
			));

			// options[0] is the leaderboard type row, so that row has focus first.
			selected_option = (options[0] as IMachMenuButtonDisplayable).GetId();
			m_leaderboard_settings_controller.Initialize(options, selected_option, m_anim_system);
		}
		/// <summary>
		/// Selection is made by id only. Building a node from the value gives the same enum-name id
		/// that the row was filled with.
		/// </summary>
		private void set_leaderboard_type(LeaderboardType board_type)
		{
			MachVListBasicControlNode n = make_control_node(LeaderboardSearchParams.GetLeaderboardTypeInfo(board_type));

			m_leaderboard_settings_controller.SetSubControlSelectedById(
				Multiplayer_LeaderboardSelectionConstants.LEADERBOARD_TYPE_ID,
				n.id
			);
		}
		private void set_series(LeagueType series_type)
		{
			MachVListBasicControlNode n = make_control_node(series_type);

			m_leaderboard_settings_controller.SetSubControlSelectedById(
				Multiplayer_LeaderboardSelectionConstants.SERIES_ID,
				n.id
			);
		}
		/// <summary>
		/// The node is built from the current league's track info only to take its id, which is
		/// id.ToString(), the same form used by init and set_track_options.
		/// </summary>
		private void set_track(TrackId track)
		{
			TrackList track_list = BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList;
			ITrackInfo tinfo = track_list.GetById(track);
			MachVListBasicControlNode n = new MachVListBasicControlNode(tinfo.id.ToString(), tinfo.trackName, tinfo.id);

			m_leaderboard_settings_controller.SetSubControlSelectedById(
				Multiplayer_LeaderboardSelectionConstants.TRACK_ID,
				n.id
			);
		}
		/// <summary>
		/// Replaces the whole track row with the given tracks, in the given order, and selects the
		/// first one. The list must not be empty, because track_node_list[0] is read. The handler
		/// passes lists that are already sorted.
		/// </summary>
		private void set_track_options(List<ITrackInfo> track_options)
		{
			List<MachVListBasicControlNode> track_node_list = new List<MachVListBasicControlNode>();
			for (int i = 0; i < track_options.Count; ++i) {
				track_node_list.Add(new MachVListBasicControlNode(
					track_options[i].id.ToString(),
					track_options[i].trackName,
					track_options[i].id
				));
			}
			MachVListSubDataElement d = MachDataElementUtil.MakeVListSubDataElement(
				Multiplayer_LeaderboardSelectionConstants.TRACK_ID,
				track_node_list, track_node_list[0].id
			);
			m_leaderboard_settings_controller.UpdateDataElement(
				Multiplayer_LeaderboardSelectionConstants.TRACK_ID,
				d
			);
		}
		private bool is_option_selectable(string id)
		{
			return m_leaderboard_settings_controller.GetIsSelectableById(id);
		}
		/// <summary>
		/// Disabling also makes a row unselectable, and hiding disables it first. For rows changed
		/// through these helpers, IsOptionSelectable therefore tells whether the row is shown.
		/// </summary>
		private void set_as_disabled(string id)
		{
			m_leaderboard_settings_controller.SetIsEnabledById(id, false);
			m_leaderboard_settings_controller.SetIsSelectableById(id, false);
		}
		private void set_as_enabled(string id)
		{
			m_leaderboard_settings_controller.SetIsEnabledById(id, true);
			m_leaderboard_settings_controller.SetIsSelectableById(id, true);
		}
		private void set_as_visible(string id)
		{
			m_leaderboard_settings_controller.SetIsVisibleById(id, true);
			set_as_enabled(id);
		}
		private void set_as_hidden(string id)
		{
			set_as_disabled(id);
			m_leaderboard_settings_controller.SetIsVisibleById(id, false);
		}
		/// <summary>
		/// Builds the rows before any message can reach them. The coroutines are registered as
		/// actions the caller can yield on, the setters as immediate actions, and the getters as
		/// requests that return a value.
		/// </summary>
		protected override void mach_init()
		{
			init_leaderboard_settings_controller();
			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterAction("ShowMenu", show_menu);
			m_msg_handler_registry.RegisterAction("HideMenu", hide_menu);
			m_msg_handler_registry.RegisterImmediateAction<LeaderboardType>("SetLeaderboardType", set_leaderboard_type);
			m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetSeriesType", set_series);
			m_msg_handler_registry.RegisterImmediateAction<TrackId>("SetTrack", set_track);
			m_msg_handler_registry.RegisterImmediateAction<List<ITrackInfo>>("SetTrackOptions", set_track_options);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsDisabled", set_as_disabled);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsEnabled", set_as_enabled);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsVisible", set_as_visible);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsHidden", set_as_hidden);
			m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionSelectable", is_option_selectable);
			m_msg_handler_registry.RegisterRequest<LeaderboardType>("GetLeaderboardTypePayload", get_leaderboard_type);
			m_msg_handler_registry.RegisterRequest<LeagueType>("GetSeriesTypePayload", get_series);
			m_msg_handler_registry.RegisterRequest<TrackId>("GetTrackIdPayload", get_track_id);
		}
		/// <summary>
		/// These set the flag read by mach_transition_off after their own animation. A menu already
		/// hidden through hide_menu is then not animated off a second time when the screen leaves.
		/// </summary>
		private IEnumerator show_menu()
		{
			yield return mach_transition_on();
			m_needs_to_transition_out = true;
		}
		private IEnumerator hide_menu()
		{
			yield return mach_transition_off();
			m_needs_to_transition_out = false;
		}
		protected override IEnumerator mach_transition_on() {
			yield return m_leaderboard_settings_controller.TransitionOn();
		}
		protected override IEnumerator mach_transition_off() {
			if (m_needs_to_transition_out) { 
				yield return m_leaderboard_settings_controller.TransitionOff();
			}
		}

		/// <summary>
		/// The node's id is the enum value's ToString, its label is the pair's display text, and
		/// its payload is the value itself.
		/// </summary>
		public static MachVListBasicControlNode make_control_node<T>(TrackSettingsConfig.EnumStringPair<T> p)
		{
			T v = p.t;
			return new MachVListBasicControlNode(v.ToString(), p.displayText, p.t);
		}
		private MachVListBasicControlNode make_control_node(LeaderboardType board_type)
		{
			return make_control_node(LeaderboardSearchParams.GetLeaderboardTypeInfo(board_type));
		}
		/// <summary>
		/// The label is the league's short name, while the id stays the enum name that set_series
		/// relies on.
		/// </summary>
		private MachVListBasicControlNode make_control_node(LeagueType league_type)
		{
			return new MachVListBasicControlNode(
				league_type.ToString(),
				BaseMonoSingleton< LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league_type).shortName,
				league_type
			);
		}
		private MachVListBasicControlNode make_control_node(LeaderboardHelper.Kind kind)
		{
			return new MachVListBasicControlNode(
				kind.ToString(),
				LeaderboardHelper.GetKindPublicString(kind),
				kind
			);
		}
		/// <summary>
		/// Sorts by track name using string.Compare, which compares according to the current
		/// culture.
		/// </summary>
		private int compare_track_info(ITrackInfo a, ITrackInfo b)
		{
			return (string.Compare(a.trackName, b.trackName));
		}
	}
}
