/*
 * Runs the create-lobby popup: it fills the screen with starting settings, then loops once per
 * frame reading input until the player accepts or cancels. Every screen change goes through named
 * actions and value queries on m_screen, keyed by the option labels in
 * Multiplayer_MachCreateLobbyConstants. m_saved_params holds the last values the handler acted on.
 * Each test_and_adjust method compares the screen's current value with it, reacts only on a
 * change, and then records the new value. On accept, grab_settings reads every option back into
 * m_saved_params, which is handed out in the return value.
 */
using System.Collections;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System;
using DORNEMEX.NG;

using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby
{

	public class Multiplayer_MachCreateLobbyHandler : AMachScreenHandler<Multiplayer_MachCreateLobbyReturn>
	{
		/// <summary>
		/// Last-seen lobby settings, first set in mach_transition_on from the starting values. The
		/// change checks use it to detect edits, and grab_settings overwrites it with the final
		/// screen values before it goes into the accept result.
		/// </summary>
		private NGMSessionCreateParams m_saved_params;
		
		/// <summary>
		/// Binds this handler to the Multiplayer_MachCreateLobby screen by that type's name.
		/// </summary>
		public Multiplayer_MachCreateLobbyHandler(HandlerAction action_to_enter)
			: base(typeof(Multiplayer_MachCreateLobby).ToString(), action_to_enter)
		{
			// No-op
		}

		protected override bool m_uses_screen_history_system
		{
			get { return false; }
		}

		protected override IEnumerator mach_transition_on()
		{
			// SET THE BASE TITLE
			m_screen.DoImmediateAction("SetTitle", "CREATE LOBBY");

			// SET THE NEW DEFAULTS : starting values
			NGMSessionCreateParams start_params = get_default_settings();
			// The popup starts on the league currently loaded instead of the CUP default;
			// set_defaults uses CUP when the player resets.
			start_params.league = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			// The buttons must exist before the adjustment pass, because every test reads its
			// values back from the screen.
			m_screen.DoImmediateAction("InitializeButtons", start_params);

			// SET TESTS (now that all default settings have been loaded)
			yield return run_tests_and_adjustments();

			// HIDE INVALID MULTIPLAYER OPTIONS
			m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.VOICE_OPTION_ID);
			// Voice and privacy are hidden only after the adjustment pass has run, and
			// grab_settings still reads both values on accept.
			m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.PRIVACY_ID);

			// CONSTRUCT THE CURRENT SAVED PARAMS
			m_saved_params = start_params;

			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			// Handles one input per frame in a fixed priority: accept, cancel, reset, up, down,
			// right, left. Because of the else-if chain, a frame with several presses acts only on
			// the first.
			while (!should_exit)
			{
				// HANDLE INPUT
				if (m_input_state.ACCEPT_BTN)
				{
					// ACCEPTANCE CAUSES EXIT
					Multiplayer_MachCreateLobbyReturn lobby_return = new Multiplayer_MachCreateLobbyReturn(HandlerAction.HA_ACCEPT);

					// ADD THE SETTINGS
					grab_settings();

					// grab_settings has just refreshed m_saved_params from the screen, so the
					// result carries the final choices rather than the last-seen ones.
					lobby_return.accept = true;
					lobby_return.lobbyParams = m_saved_params;

					SetReturnValue(lobby_return);
					should_exit = true;
				}
				else if (m_input_state.CANCEL_BTN)
				{
					// CANCEL CAUSES EXIT
					SetReturnValue(new Multiplayer_MachCreateLobbyReturn(HandlerAction.HA_BACK));
					// Cancel gives a result with HA_BACK and no lobby parameters attached.
					should_exit = true;
				}
				else if (m_input_state.ALT2_BTN)
				{
					// THE (Y) BUTTON RESETS TO DEFAULTS
					play_sound(HandlerAction.HA_OPTION);

					//Reset settings to default
					yield return set_defaults();

					//Adjust settings that could be affected by default settings
					yield return run_tests_and_adjustments();

				}
				else if (m_input_state.UP)
				{
					// Moving the selection up or down changes no value, so no adjustment pass
					// follows.
					yield return m_screen.DoAction("SelectUp");
				}
				else if (m_input_state.DOWN)
				{
					yield return m_screen.DoAction("SelectDown");
				}
				else if (m_input_state.RIGHT)
				{
					// Right and left change the selected option's value, so the adjustment pass
					// runs afterwards to keep the dependent options consistent.
					yield return m_screen.DoAction("SelectRight");
					yield return run_tests_and_adjustments();
				}
				else if (m_input_state.LEFT)
				{
					yield return m_screen.DoAction("SelectLeft");
					yield return run_tests_and_adjustments();
				}

				// Waits one frame before polling input again.
				yield return null;
			}
				
		}

		/// <summary>
		/// The exit result carries HA_EXIT and no lobby parameters.
		/// </summary>
		public override Multiplayer_MachCreateLobbyReturn GetExitValue()
		{
			return new Multiplayer_MachCreateLobbyReturn(HandlerAction.HA_EXIT);
		}



		/// <summary>
		/// The league step must go first. A league change can reload league data, refresh the track
		/// categories and clear the saved event set, which the later event-set check then rebuilds.
		/// Only the league step can wait; the others finish at once.
		/// </summary>
		private IEnumerator run_tests_and_adjustments()
		{
			yield return test_and_adjust_league();
			test_and_adjust_length_options();
			test_adjust_physic_options();
			test_and_adjust_event_set_options();
			test_and_adjust_voice_options();
		}

		private IEnumerator test_and_adjust_league()
		{
			// Reads the league picked on the screen; nothing happens unless it differs from the
			// saved league.
			LeagueType choosen_league = m_screen.GetValue<string, LeagueType>("GetLeagueById", Multiplayer_MachCreateLobbyConstants.LEAGUE_ID);

			// CHECK TO SEE IF NEW AND UPDATE IF IT IS
			if (choosen_league != m_saved_params.league)
			{
				// update our saved param
				m_saved_params.league = choosen_league;

				// if it does not match our league, set the data before doing events
				if (!BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(choosen_league))
				{
					// SET THE CURRENT LEAGUE SO THAT THE DATA WILL BE CORRECT
					yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(choosen_league);

					// REFRESH TRACK CATEGORIES, THEN re-run sub adjust
					m_screen.DoImmediateAction("RefreshTrackCategories");
					// Clearing the id makes the following check see a change, so the
					// track-category rows are rebuilt for the refreshed list even if the same id
					// is still selected.
					m_saved_params.eventSetId = null; // <- set to null so that it refresh
					test_and_adjust_event_set_options();
				}

				// Sets the player cap per league: 40 for CUP and XFINITY, 32 for TRUCK; other
				// leagues keep the current cap. The 8-player voice cap is applied only in
				// test_and_adjust_voice_options, when voice itself changes.
				switch (choosen_league)
				{
					case LeagueType.CUP:
					case LeagueType.XFINITY:
						m_screen.DoImmediateAction<int>("AdjustMaxPlayerCount", Multiplayer_MachCreateLobbyConstants.MAXIMUM_NUM_PLAYERS);
						break;
					case LeagueType.TRUCK:
						m_screen.DoImmediateAction<int>("AdjustMaxPlayerCount", Multiplayer_MachCreateLobbyConstants.MAXIMUM_TRUCK_PLAYERS);
						break;
				}
			}
		}

		private void test_and_adjust_length_options()
		{
			// Reacts only when the chosen length differs from the saved one; the saved length is
			// updated at the end of the block.
			TrackSettingsConfig.RaceLengthType choosen_race_length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Multiplayer_MachCreateLobbyConstants.RACE_LENGTH_ID);
			if (choosen_race_length != m_saved_params.initial_cfg.raceLength)
			{

				switch (choosen_race_length)
				{
					// Short races (PERCENT_2 to PERCENT_4) force 1X wear, no flags and stages off,
					// then lock those options. The selectable checks make later passes do nothing
					// once the options are locked.
					case TrackSettingsConfig.RaceLengthType.PERCENT_2:
					case TrackSettingsConfig.RaceLengthType.PERCENT_3:
					case TrackSettingsConfig.RaceLengthType.PERCENT_4:
						{
							// DISABLE THE TIRE WEAR / FUEL USAGE
							if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID))
							{
								m_screen.DoImmediateAction<TrackSettingsConfig.WearFactorType>("SetTireWear", TrackSettingsConfig.WearFactorType.WEAR_1X);

								// DISABLE THE FLAGS RULES
								m_screen.DoImmediateAction<TrackSettingsConfig.FlagSettingsType>("SetFlags", TrackSettingsConfig.FlagSettingsType.NO_FLAGS);

								// HIDE THE OPTIONS
								m_screen.DoImmediateAction<string>("SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID);
								m_screen.DoImmediateAction<string>("SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID);
							}

							// DISABLE THE STAGE RULES
							if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID))
							{
								m_screen.DoImmediateAction<bool>("SetStages", false);

								m_screen.DoImmediateAction<string>("SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID);
							}
						}
						break;
					// PERCENT_7 unlocks tire wear and flags again but keeps stages off and locked.
					// For example, going from PERCENT_4 to PERCENT_7 re-enables wear and flags,
					// while stages stay disabled.
					case TrackSettingsConfig.RaceLengthType.PERCENT_7:
						{
							// ENABLE THE TIRE WEAR / FUEL USAGE
							if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID))
							{
								// SHOW THE OPTIONS
								m_screen.DoImmediateAction<string>("SetOptionAsEnabled", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID);
								m_screen.DoImmediateAction<string>("SetOptionAsEnabled", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID);
							}

							// DISABLE THE STAGE RULES
							if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID))
							{
								m_screen.DoImmediateAction<bool>("SetStages", false);

								m_screen.DoImmediateAction<string>("SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID);
							}
						}
						break;
					// PERCENT_13 only unlocks stages; the wear and flag options are left as they
					// are.
					case TrackSettingsConfig.RaceLengthType.PERCENT_13:
						{
							if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID))
							{
								m_screen.DoImmediateAction<string>("SetOptionAsEnabled", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID);
							}
						}
						break;
					// The longer lengths change nothing here.
					case TrackSettingsConfig.RaceLengthType.PERCENT_25:
					case TrackSettingsConfig.RaceLengthType.PERCENT_50:
					case TrackSettingsConfig.RaceLengthType.PERCENT_100:
					default: // Do Nothing
						break;
				}

				// re-save length
				m_saved_params.initial_cfg.raceLength = choosen_race_length;
			}
		}

		/// <summary>
		/// Has no change tracking; it runs on every pass, and the selectable checks make repeated
		/// calls leave the screen unchanged.
		/// </summary>
		private void test_adjust_physic_options()
		{
			//check if the stability is allowed to be changed
			if (GSProxy.playerState.GetSettingsData().stabilityHelp == false)
			{
				// When the player's own stability help setting is off, the lobby's stability help
				// toggle decides whether custom setups can be offered.
				bool physics = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID);
			

				// With the toggle on, the custom setup option is shown. With it off, custom setups
				// are forced off and the option is hidden.
				if (physics == true)
				{
					// the players can choose to allow custom setups
					if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID) == false)
					{
						m_screen.DoImmediateAction<string>("SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID);
					}
				}
				else
				{
					if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID) == true)
					{
						// the players can't choose to allow custom setups
						m_screen.DoImmediateAction<bool>("SetCustomsAllowed", false);
						m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID);
					}
				}
			}
			// if the player don't have the option
			else 
			{
				// When the player's own stability help is on, both the stability toggle and the
				// custom setup option are hidden. The selectable check on PHYSICS_ID limits this
				// to the first pass.
				if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID) == true)
				{
					// the players can't choose to force the physics
					m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID);
					m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID);
				}
			}
		}

		private void test_and_adjust_event_set_options()
		{
			// Reads the selected track category's event set id; nothing happens unless it differs
			// from the saved id.
			EventSetId temp = m_screen.GetValue<string, EventSetId>("GetTrackCategoryById", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID );

			// CHECK TO SEE IF NEW
			if (temp != m_saved_params.eventSetId)
			{

				// The looked-up set decides which row is shown. An open set shows its description
				// in the sub row, while a set locked to a single event shows a track selection row
				// filled from its event list.
				IEventSet event_set = MultiplayerUtil.FindEventSetGivenId(temp);

				// IF THE SET IS NOT LOCKED TO ONE EVENT
				if (!event_set.lockToSingleEvent)
				{
					// only first time is important
					if (m_screen.GetValue<string, bool>("IsOptionVisible", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID))
					{
						// The visibility check makes the row swap happen only when switching
						// between the two modes.
						m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID);
						m_screen.DoImmediateAction<string>("SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID);
					}

					m_screen.DoImmediateAction<string>("SetCategorySubDisplay", event_set.description);
				}
				else
				{
					// only first time is important
					if (m_screen.GetValue<string, bool>("IsOptionVisible", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID))
					{
						m_screen.DoImmediateAction<string>("SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID);
						m_screen.DoImmediateAction<string>("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID);
					}

					// CLEAN UP THE TRACK SELECTION BUTTON
					m_screen.DoImmediateAction<IEventList>("SetTrackSelection", event_set.eventList);
				}

				// Saving the id stops the rows from being rebuilt on later passes until the
				// category changes again.
				m_saved_params.eventSetId = temp;
			}
		}

		private void test_and_adjust_voice_options()
		{
			bool voice = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.VOICE_OPTION_ID);

			// When voice changes, voice on caps the lobby at 8 players. Voice off restores the
			// league cap, 32 for TRUCK and 40 otherwise, reading the league from the screen rather
			// than from the saved params.
			if (voice != m_saved_params.enableChat)
			{
				if (voice)
				{
					m_screen.DoImmediateAction<int>("AdjustMaxPlayerCount", Multiplayer_MachCreateLobbyConstants.MAXIMUM_CHAT_PLAYERS);
				}
				else
				{
					if (m_screen.GetValue<string, LeagueType>("GetLeagueById", Multiplayer_MachCreateLobbyConstants.LEAGUE_ID) == LeagueType.TRUCK)
					{
						m_screen.DoImmediateAction<int>("AdjustMaxPlayerCount", Multiplayer_MachCreateLobbyConstants.MAXIMUM_TRUCK_PLAYERS);
					}
					else
					{
						m_screen.DoImmediateAction<int>("AdjustMaxPlayerCount", Multiplayer_MachCreateLobbyConstants.MAXIMUM_NUM_PLAYERS);
					}
				}

				// update save flag
				m_saved_params.enableChat = voice;
			}
		}

		/// <summary>
		/// Pushes every default value to the screen but leaves m_saved_params alone. The adjustment
		/// pass that follows compares the screen with the saved values and reacts to whatever
		/// changed. The league resets to CUP, not to the league the popup opened with.
		/// </summary>
		private IEnumerator set_defaults()
		{
			// get the canonical starting settings
			NGMSessionCreateParams default_settings = get_default_settings();

			m_screen.DoImmediateAction<LeagueType>("SetLeague", default_settings.league);
			m_screen.DoImmediateAction<NetGameSessionType>("SetLobbyType", default_settings.session_type);
			m_screen.DoImmediateAction<EventSetId>("SetTrackCategory", default_settings.eventSetId);
			m_screen.DoImmediateAction<TrackSettingsConfig.RaceLengthType>("SetRaceLength", default_settings.initial_cfg.raceLength);

			m_screen.DoImmediateAction<TrackSettingsConfig.WearFactorType>("SetTireWear", default_settings.initial_cfg.wearFactor);
			m_screen.DoImmediateAction<int>("SetPlayerCount", default_settings.maxPlayers);
			m_screen.DoImmediateAction<bool>("SetVoiceChat", default_settings.enableChat);
			m_screen.DoImmediateAction<bool>("SetAI", default_settings.enableAI);

			m_screen.DoImmediateAction<TrackSettingsConfig.FlagSettingsType>("SetFlags", default_settings.initial_cfg.flagSetting);
			// The stages toggle is on only when the default stage configuration has more than one
			// stage.
			m_screen.DoImmediateAction<bool>("SetStages", default_settings.initial_cfg.stageCfg.stage_cnt > 1);

			m_screen.DoImmediateAction<bool>("SetStabilityHelp", default_settings.forceSimPhysics);
			m_screen.DoImmediateAction<bool>("SetCustomsAllowed", default_settings.allowCustomSetups);

			// Finishes at once; nothing here waits.
			yield break;
		}

		/// <summary>
		/// Builds a fresh parameter set on each call, so changes to one result do not affect the
		/// next.
		/// </summary>
		private NGMSessionCreateParams get_default_settings()
		{
			// create new params
			NGMSessionCreateParams base_params = new NGMSessionCreateParams();

			base_params.session_type = NetGameSessionType.NORMAL;
			base_params.enableAI = false;
			base_params.allowCustomSetups = false;
			// Takes the first multiplayer event set in the league data, so at least one must
			// exist.
			base_params.eventSetId = GameDataManager.GetLeagueData().multiplayerEventSets[0].id;
			base_params.forceSimPhysics = false;
			base_params.isPrivate = false;
			base_params.league = LeagueType.CUP;
			base_params.maxPlayers = 20;
			base_params.enableChat = false;

			// set track config info
			base_params.initial_cfg.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_4;
			// These track defaults match what the PERCENT_4 length forces: 1X wear, no flags and
			// no stages.
			base_params.initial_cfg.stageCfg = PhysType.StageConfiguration.CreateEmpty();
			base_params.initial_cfg.wearFactor = TrackSettingsConfig.WearFactorType.WEAR_1X;
			base_params.initial_cfg.flagSetting = TrackSettingsConfig.FlagSettingsType.NO_FLAGS;

			return base_params;
		}

		/// <summary>
		/// Overwrites m_saved_params with every value currently on the screen. The event id and
		/// race length are set before the stage configuration because the stage configuration is
		/// built from them.
		/// </summary>
		private void grab_settings()
		{
			// grab the lobby type
			m_saved_params.session_type = m_screen.GetValue<string, NetGameSessionType>("GetLobbyTypeById", Multiplayer_MachCreateLobbyConstants.LOBBY_TYPE_ID);
			m_saved_params.allowCustomSetups = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID);

			// get the current event given the track selection
			m_saved_params.eventSetId = m_screen.GetValue<string, EventSetId>("GetTrackCategoryById", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID);
			IEventSet event_set = MultiplayerUtil.FindEventSetGivenId(m_saved_params.eventSetId);
			// A set locked to a single event uses the track picked on the screen; any other set
			// uses the first event in its list.
			if (event_set.lockToSingleEvent)
			{
				m_saved_params.initial_cfg.eventId = m_screen.GetValue<string, EventId>("GetEventIdById", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID);
			}
			else
			{
				m_saved_params.initial_cfg.eventId = event_set.eventList[0].id;
			}


			m_saved_params.forceSimPhysics = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID);
			m_saved_params.isPrivate = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.PRIVACY_ID);
			m_saved_params.league = m_screen.GetValue<string, LeagueType>("GetLeagueById", Multiplayer_MachCreateLobbyConstants.LEAGUE_ID);
			m_saved_params.maxPlayers = m_screen.GetValue<string, int>("GetPayloadById", Multiplayer_MachCreateLobbyConstants.MAX_PLAYER_COUNT_ID);

			m_saved_params.initial_cfg.raceLength = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Multiplayer_MachCreateLobbyConstants.RACE_LENGTH_ID);
			m_saved_params.initial_cfg.wearFactor = m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID);

			bool stage_value = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID);

			// With stages on, the lap count comes from the chosen event and race length, and the
			// stage layout is built from it. Otherwise an empty stage configuration is stored.
			if (stage_value)
			{
				IEventInfo eventInfo = EventListUtil.GetEventInfo(m_saved_params.initial_cfg.eventId);
				int raceLaps = MultiplayerUtil.GetLapCount(eventInfo, m_saved_params.initial_cfg.raceLength);
				m_saved_params.initial_cfg.stageCfg = PhysType.StageConfiguration.CreateFromEventInfo(eventInfo, raceLaps );
			}
			else
			{
				m_saved_params.initial_cfg.stageCfg = PhysType.StageConfiguration.CreateEmpty();
			}

			m_saved_params.enableChat = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.VOICE_OPTION_ID);
			m_saved_params.enableAI = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.AI_OPPONENTS_ID);
			m_saved_params.initial_cfg.flagSetting = m_screen.GetValue<string, TrackSettingsConfig.FlagSettingsType>("GetFlagSettingsById", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID);
		}
	}

	/// <summary>
	/// Holds the option keys passed to every screen lookup and action, and the player caps the
	/// handler applies. Each string is passed as-is, so the leading spaces in the two sub-row keys
	/// are part of the key.
	/// </summary>
	internal class Multiplayer_MachCreateLobbyConstants
	{
		// SCREEN INPUT CONSTANTS
		public const string PRIVACY_ID = "Privacy Setting";
		public const string LEAGUE_ID = "League";
		public const string LOBBY_TYPE_ID = "Lobby Type";
		public const string TRACK_CATEGORY_ID = "Track Category"; // description of event set
		public const string TRACK_CATEGORY_SUB_ID = "   Includes:";
		public const string TRACK_SELECTION_ID = "   Select:";
		public const string TIRE_WEAR_ID = "Tire Wear / Fuel Consumption";
		public const string RACE_LENGTH_ID = "Race Length";
		public const string MAX_PLAYER_COUNT_ID = "Max. Players";
		public const string VOICE_OPTION_ID = "Voice (Max. 8 Players)";
		public const string AI_OPPONENTS_ID = "AI Cars";
		public const string FLAG_OPTION_ID = "Flags";
		public const string STAGE_OPTION_ID = "Stages";
		public const string PHYSICS_ID = "Allow Stability Help";
		public const string CUSTOM_SETUP_ID = "Allow Custom Setups";


		// LEAGUE SPECIFIC CONSTANTS
		public const int MAXIMUM_NUM_PLAYERS = 40;
		/// <summary>
		/// Caps applied by the handler: 40 for CUP and XFINITY, 32 for TRUCK, and 8 whenever voice
		/// is on.
		/// </summary>
		public const int MAXIMUM_TRUCK_PLAYERS = 32;
		public const int MAXIMUM_CHAT_PLAYERS = 8;
		public const int MINIMUM_NUM_PLAYERS = 2;
	}
}
