/*
 * Lays out the create-lobby popup's settings as rows of a vertical list controller and answers the
 * handler's messages about them. init_settings_controller builds every row from an
 * NGMSessionCreateParams and picks each row's starting choice by a string id. The Set messages
 * registered in mach_init later pick choices by ids formed the same way, so the helpers that make
 * nodes and the handlers that select them must agree on that form. The category row lists the
 * league's multiplayer sets, while the description and event rows come from one set and are
 * rebuilt whole when their messages arrive.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using C = DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby.Multiplayer_MachCreateLobbyConstants;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby
{
	/// <summary>
	/// Screen half of the create-lobby popup: one settings row per option id, each row's id being
	/// its label. The handler drives it only through the actions and requests registered in
	/// mach_init.
	/// </summary>
	public class Multiplayer_MachCreateLobby : AMachScreen
	{
		/// <summary>
		/// The title string goes into the first Text found on this object or below it, and the list
		/// controller gets the same string through SetTitle.
		/// </summary>
		[UnityEngine.SerializeField] UnityEngine.GameObject m_header_title;
		/// <summary>
		/// Holds every settings row; all reads and changes of choices, visibility and enabled state
		/// go through it by row id.
		/// </summary>
		[UnityEngine.SerializeField] MachBasicVerticalListController m_settings_controller;

		/// <summary>
		/// Every on/off row, privacy included (the handler always hides it), shows the labels of
		/// Multiplayer_AdjustSettings' YESNO_LABELS, index 0 for false.
		/// The stability help row holds forceSimPhysics, so it reads them the other way round.
		/// </summary>
		static readonly string[] ONOFF_LABELS = new string[] { "Disabled", "Enabled" };
		/// <summary>
		/// Reuses ONOFF_LABELS' two strings in reverse order. It must stay below ONOFF_LABELS,
		/// because static field initializers run in textual order and that array would otherwise
		/// still be null here.
		/// </summary>
		static readonly string[] ALLOW_LABELS = new string[] { ONOFF_LABELS[1], ONOFF_LABELS[0] };

		/// <summary>
		/// These wrappers turn the controller's navigation into parameterless coroutines, which the
		/// registry can run as actions.
		/// </summary>
		IEnumerator select_up() { yield return m_settings_controller.SelectUp(); }
		IEnumerator select_down() { yield return m_settings_controller.SelectDown(); }
		IEnumerator select_left() { yield return m_settings_controller.SelectLeft(); }
		IEnumerator select_right() { yield return m_settings_controller.SelectRight(); }

		// League and lobby labels are the enum names and MultiplayerUtil's lobby type names.
		static MachVListBasicControlNode league_node(LeagueType league) { return new MachVListBasicControlNode(league.ToString(), league.ToString(), league); }
		/// <summary>
		/// As with league_node, the node id is the enum name while the label comes from
		/// MultiplayerUtil. The init code and the Set messages build a node just to take its id, so
		/// the id form is defined only here.
		/// </summary>
		static MachVListBasicControlNode lobby_node(NetGameSessionType t) { return new MachVListBasicControlNode(t.ToString(), MultiplayerUtil.ConvertLobbyTypeIntoString(t), t); }
		/// <summary>
		/// The id is the set id's string, which is the form that SetTrackCategory and
		/// track_category_row select by; the payload is the set id itself, which
		/// GetTrackCategoryById reads back.
		/// </summary>
		static MachVListBasicControlNode event_set_node(IEventSet set) { return new MachVListBasicControlNode(set.id.ToString(), set.setName, set.id); }

		static MachVListSubDataElement bool_row(string id, string[] labels, bool value)
		{
			// The starting choice is picked by value.ToString(), "True" or "False", which is the
			// same string the bool Set messages select by.
			return MachDataElementUtil.MakeVListSubDataElement(id, MachDataElementUtil.CreateBoolControlNodes(labels, false), value.ToString());
		}

		/// <summary>
		/// One choice per track setting value, made as Multiplayer_AdjustSettings makes them.
		/// </summary>
		static MachVListSubDataElement setting_row<T>(string id, IEnumerable<TrackSettingsConfig.EnumStringPair<T>> choices, T selected)
		{
			List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
			foreach (TrackSettingsConfig.EnumStringPair<T> choice in choices)
			{
				nodes.Add(Multiplayer_AdjustSettings.Multiplayer_AdjustSettings.make_control_node(choice));
			}
			// The selected value's ToString, such as an enum member's name, picks the starting
			// choice; the Set messages for these rows select the same way.
			return MachDataElementUtil.MakeVListSubDataElement(id, nodes, selected.ToString());
		}

		/// <summary>
		/// Lists the current league's multiplayer sets, with the given one selected, or the first
		/// when none is given.
		/// </summary>
		static MachVListSubDataElement track_category_row(EventSetId selected)
		{
			List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
			IEventSet[] sets = GameDataManager.GetLeagueData().multiplayerEventSets;
			for (int i = 0; i < sets.Length; i++)
			{
				nodes.Add(event_set_node(sets[i]));
			}
			// With no set given, as from RefreshTrackCategories, nodes[0] is picked, so the league
			// must then have at least one multiplayer set.
			return MachDataElementUtil.MakeVListSubDataElement(C.TRACK_CATEGORY_ID, nodes, selected == null ? nodes[0].id : selected.ToString());
		}

		static MachVListSubDataElement track_selection_row(IEventList events)
		{
			List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
			for (int i = 0; i < events.Count; i++)
			{
				// Each event's id string is its node id, its track name is the label, and its id
				// is the payload that GetEventIdById reads.
				nodes.Add(new MachVListBasicControlNode(events[i].id.ToString(), events[i].track.trackName, events[i].id));
			}
			// A new list always starts on its first event, so replacing this row resets the track
			// choice; the list must not be empty.
			return MachDataElementUtil.MakeVListSubDataElement(C.TRACK_SELECTION_ID, nodes, nodes[0].id);
		}

		static MachVListSubDataElement category_sub_row(string description)
		{
			List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
			// This is a single choice whose id, label and payload are all the text, so the row
			// only shows the description; SetCategorySubDisplay changes it by rebuilding the row.
			nodes.Add(new MachVListBasicControlNode(description, description, description));
			return MachDataElementUtil.MakeVListSubDataElement(C.TRACK_CATEGORY_SUB_ID, nodes, description);
		}

		/// <summary>
		/// Builds every row from the given starting values; the first row gets the focus.
		/// </summary>
		void init_settings_controller(NGMSessionCreateParams p)
		{
			List<MachVListSubDataElement> rows = new List<MachVListSubDataElement>();

			List<MachVListBasicControlNode> leagues = new List<MachVListBasicControlNode>();
			// Relies on LeagueType numbering its leagues from 0 up to MAX, with MAX itself serving
			// as a count and not listed. For example, a MAX of 3 gives three nodes, for values 0,
			// 1 and 2.
			for (int i = 0; i < (int)LeagueType.MAX; i++)
			{
				leagues.Add(league_node((LeagueType)i));
			}
			rows.Add(MachDataElementUtil.MakeVListSubDataElement(C.LEAGUE_ID, leagues, league_node(p.league).id));

			// Every session type MultiplayerUtil names, in enum order.
			List<MachVListBasicControlNode> lobby_types = new List<MachVListBasicControlNode>();
			foreach (NetGameSessionType t in System.Enum.GetValues(typeof(NetGameSessionType)))
			{
				if (MultiplayerUtil.ConvertLobbyTypeIntoString(t) != null)
				{
					lobby_types.Add(lobby_node(t));
				}
			}
			rows.Add(MachDataElementUtil.MakeVListSubDataElement(C.LOBBY_TYPE_ID, lobby_types, lobby_node(p.session_type).id));
			rows.Add(bool_row(C.PRIVACY_ID, ONOFF_LABELS, p.isPrivate));

			// The set named by the params supplies the description and event list for the two rows
			// that follow, so it must be found.
			IEventSet event_set = MultiplayerUtil.FindEventSetGivenId(p.eventSetId);
			rows.Add(track_category_row(p.eventSetId));
			rows.Add(category_sub_row(event_set.description));
			rows.Add(track_selection_row(event_set.eventList));

			rows.Add(setting_row(C.RACE_LENGTH_ID, TrackSettingsConfig.GetAvailableRaceLengths(), p.initial_cfg.raceLength));
			rows.Add(setting_row(C.TIRE_WEAR_ID, TrackSettingsConfig.GetAvailableWearFactors(), p.initial_cfg.wearFactor));
			rows.Add(setting_row(C.FLAG_OPTION_ID, TrackSettingsConfig.GetAvailableFlagSettings(), p.initial_cfg.flagSetting));
			// Stages count as on only for more than one stage: a stage_cnt of 1 gives False, and 3
			// gives True.
			rows.Add(bool_row(C.STAGE_OPTION_ID, ONOFF_LABELS, p.initial_cfg.stageCfg.stage_cnt > 1));

			// Choices run from MINIMUM_NUM_PLAYERS to MAXIMUM_NUM_PLAYERS in steps of 1, and the
			// starting one is picked by the count's decimal string, as SetPlayerCount does.
			rows.Add(MachDataElementUtil.MakeVListSubDataElement(C.MAX_PLAYER_COUNT_ID,
				MachDataElementUtil.CreateControlNodes(C.MINIMUM_NUM_PLAYERS, C.MAXIMUM_NUM_PLAYERS, 1), p.maxPlayers.ToString()));
			rows.Add(bool_row(C.VOICE_OPTION_ID, ONOFF_LABELS, p.enableChat));
			rows.Add(bool_row(C.AI_OPPONENTS_ID, ONOFF_LABELS, p.enableAI));
			rows.Add(bool_row(C.PHYSICS_ID, ALLOW_LABELS, p.forceSimPhysics));
			rows.Add(bool_row(C.CUSTOM_SETUP_ID, ONOFF_LABELS, p.allowCustomSetups));

			m_settings_controller.Initialize(rows, rows[0].GetId(), m_anim_system);
		}

		/// <summary>
		/// Every Set message in mach_init goes through here, with a control id built the same way
		/// as when its row was made.
		/// </summary>
		void select(string id, string control_id) { m_settings_controller.SetSubControlSelectedById(id, control_id); }

		void set_title_name(string title)
		{
			m_header_title.GetComponentInChildren<UnityEngine.UI.Text>().text = title;
			m_settings_controller.SetTitle(title);
		}

		/// <summary>
		/// The player count row lists MINIMUM_NUM_PLAYERS upwards, so the cap is a count of
		/// choices from the bottom.
		/// </summary>
		void adjust_max_player_count(int max_players)
		{
			// For instance, with a minimum of 2 and a max_players of 6, 6 - 2 + 1 = 5 choices
			// stay, which are the counts 2 to 6.
			m_settings_controller.SetSubControlNumberOfChoices(C.MAX_PLAYER_COUNT_ID, max_players - C.MINIMUM_NUM_PLAYERS + 1);
		}

		void set_enabled(string id, bool enabled)
		{
			// Enabled state and selectability change together, so a disabled row also can't take
			// focus.
			m_settings_controller.SetIsEnabledById(id, enabled);
			m_settings_controller.SetIsSelectableById(id, enabled);
		}

		/// <summary>
		/// Showing enables the row and hiding disables it first, so a hidden row can't keep focus
		/// or be changed.
		/// </summary>
		void set_visible(string id, bool visible)
		{
			if (!visible) set_enabled(id, false);
			m_settings_controller.SetIsVisibleById(id, visible);
			if (visible) set_enabled(id, true);
		}

		/// <summary>
		/// The names registered here are the messages the handler sends. Immediate actions take one
		/// argument or none, the four Select ones are coroutines, and requests return the
		/// controller's answer.
		/// </summary>
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<NGMSessionCreateParams>("InitializeButtons", init_settings_controller);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title_name);

			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);

			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsDisabled", id => set_enabled(id, false));
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsEnabled", id => set_enabled(id, true));
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsVisible", id => set_visible(id, true));
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsHidden", id => set_visible(id, false));
			m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionSelectable", m_settings_controller.GetIsSelectableById);
			m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionVisible", m_settings_controller.GetIsVisibleById);

			m_msg_handler_registry.RegisterImmediateAction<int>("AdjustMaxPlayerCount", adjust_max_player_count);
			// Rebuilds the category row from the league data as read at this moment, starting on
			// its first set.
			m_msg_handler_registry.RegisterImmediateAction("RefreshTrackCategories", () => m_settings_controller.UpdateDataElement(C.TRACK_CATEGORY_ID, track_category_row(null)));
			m_msg_handler_registry.RegisterImmediateAction<string>("SetCategorySubDisplay", d => m_settings_controller.UpdateDataElement(C.TRACK_CATEGORY_SUB_ID, category_sub_row(d)));
			m_msg_handler_registry.RegisterImmediateAction<IEventList>("SetTrackSelection", l => m_settings_controller.UpdateDataElement(C.TRACK_SELECTION_ID, track_selection_row(l)));

			// Each Set message picks a choice by the id form its row was built with: node ids for
			// league and lobby type, and ToString for the rest.
			m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetLeague", v => select(C.LEAGUE_ID, league_node(v).id));
			m_msg_handler_registry.RegisterImmediateAction<NetGameSessionType>("SetLobbyType", v => select(C.LOBBY_TYPE_ID, lobby_node(v).id));
			m_msg_handler_registry.RegisterImmediateAction<EventSetId>("SetTrackCategory", v => select(C.TRACK_CATEGORY_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.RaceLengthType>("SetRaceLength", v => select(C.RACE_LENGTH_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.WearFactorType>("SetTireWear", v => select(C.TIRE_WEAR_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.FlagSettingsType>("SetFlags", v => select(C.FLAG_OPTION_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<int>("SetPlayerCount", v => select(C.MAX_PLAYER_COUNT_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetStages", v => select(C.STAGE_OPTION_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetVoiceChat", v => select(C.VOICE_OPTION_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetAI", v => select(C.AI_OPPONENTS_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetStabilityHelp", v => select(C.PHYSICS_ID, v.ToString()));
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetCustomsAllowed", v => select(C.CUSTOM_SETUP_ID, v.ToString()));

			// Each request casts the row's payload to its own type, so it must be used on rows
			// built with that payload: LeagueType and NetGameSessionType from the node helpers,
			// and the set and event ids from the track rows.
			m_msg_handler_registry.RegisterRequest<string, LeagueType>("GetLeagueById", m_settings_controller.GetPayloadById<LeagueType>);
			m_msg_handler_registry.RegisterRequest<string, NetGameSessionType>("GetLobbyTypeById", m_settings_controller.GetPayloadById<NetGameSessionType>);
			m_msg_handler_registry.RegisterRequest<string, EventSetId>("GetTrackCategoryById", m_settings_controller.GetPayloadById<EventSetId>);
			m_msg_handler_registry.RegisterRequest<string, EventId>("GetEventIdById", m_settings_controller.GetPayloadById<EventId>);
			m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", m_settings_controller.GetPayloadById<TrackSettingsConfig.RaceLengthType>);
			m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", m_settings_controller.GetPayloadById<TrackSettingsConfig.WearFactorType>);
			m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.FlagSettingsType>("GetFlagSettingsById", m_settings_controller.GetPayloadById<TrackSettingsConfig.FlagSettingsType>);
			m_msg_handler_registry.RegisterRequest<string, bool>("GetBoolPayloadById", m_settings_controller.GetPayloadById<bool>);
			m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById", m_settings_controller.GetPayloadById<int>);
		}

		/// <summary>
		/// Both transitions are the list controller's own, which the screen waits on.
		/// </summary>
		protected override IEnumerator mach_transition_on()
		{
			yield return m_settings_controller.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_settings_controller.TransitionOff();
		}
	}
}
