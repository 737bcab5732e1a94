/*
 * Builds and drives a settings menu: a vertical list of rows for AI difficulty, race length, tire
 * wear, flags, stages, per-mode session formats, damage, stability help, custom setups and
 * transmission. mach_init registers named messages. "InitializeButtons" must run first, because it
 * reads the current settings from the game state proxies and builds every row, and later set, get,
 * enable and hide messages find rows by the string ids given there. Enum rows use the member name
 * as each choice's id, so setters rebuild a node from a value just to get its id. Two flags, set
 * by initialization and by show/hide, steer later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using UnityEngine.UI;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachAdjustSettings
{
    /// <summary>
    /// Menu screen whose list rows are addressed by string id, either the row title or a label
    /// constant, so any id string changed here must change in every setter, getter and in the
    /// message senders that name rows.
    /// </summary>
    public class Common_MachAdjustSettings : AMachScreen
    {
        [SerializeField]
        GameObject m_corner_title;

        [SerializeField]
        GameObject m_header_title;

        /// <summary>
        /// Panel hidden whenever the big header is shown, and shown otherwise, by show_big_header.
        /// </summary>
        [SerializeField]
        GameObject m_track_settings;

        /// <summary>
        /// Owns every row built by init_settings_controller; all selection, payload, visibility and
        /// transition calls on this screen go through it.
        /// </summary>
        [SerializeField]
        private MachBasicVerticalListController m_settings_controller;

        [SerializeField]
        private MUI_ButtonPrompt m_back_button;

        [SerializeField]
        private MUI_ButtonPrompt m_default_button;

        /// <summary>
        /// Set only by init_settings_controller and read later by set_race_mode and
        /// hide_mode_options, so they pick the same session row id ("Quick Race Sessions" or "Split
        /// Screen Sessions") that initialization created.
        /// </summary>
        private bool m_allows_qualify_sessions = false;

        /// <summary>
        /// Used as the id of the custom difficulty row, not as the label of the "AI Factor" row;
        /// get_ai_custom, set_ai_level and hide_mode_options all address the custom row through
        /// this constant.
        /// </summary>
        private const string AI_FACTOR_LABEL = "AI Difficulty";
        private const string CAREER_AI_FACTOR_LABEL = "Career AI Difficulty";
        private const string AI_CUSTOM_LABEL = "    Custom Difficulty";

        /// <summary>
        /// Cleared by hide_menu after the list has transitioned off and set again by show_menu, so
        /// mach_transition_off only runs the controller's transition when the list is still
        /// showing.
        /// </summary>
        private bool m_needs_to_transition_out = true;

        /// <summary>
        /// The 21 integer choices, 85 through 105 in steps of one, offered by the custom difficulty
        /// row.
        /// </summary>
        private int[] AI_CUSTOM_PAYLOADS = new int[]{85, 86, 87, 88, 89, 90, 91,
                                                     92, 93, 94, 95, 96, 97, 98,
                                                     99, 100, 101, 102, 103, 104,
                                                     105};
        private string[] PHYSICS_LABELS = new string[] {"On", "Off"};
        private string[] DAMAGE_LABELS = new string[]{"No Damage",
                                                      "Light Damage",
                                                      "Full Damage"};
        private string[] TRANSMISSION_LABELS = new string[]{"Automatic", "Manual"};
        private string[] YESNO_LABELS = new string[]{"No", "Yes"};
        /// <summary>
        /// Matched to PQRSetting both by position in create_session_nodes and by (int)mode in the
        /// set_*_mode methods, so it needs one label per enum member in the enum's value order.
        /// </summary>
        private string[] SESSION_SETTINGS_LABELS = new string[]{"Practice / Qualify / Race",
                                                                "Practice / Quick Qualify / Race",
                                                                "Qualify / Race",
                                                                "Quick Qualify / Race",
                                                                "Race Only"};

        /// <summary>
        /// Coroutine wrappers so the message registry can run the controller's navigation steps as
        /// actions that take time.
        /// </summary>
        IEnumerator select_up()
        {
            yield return m_settings_controller.SelectUp();
        }

        IEnumerator select_down()
        {
            yield return m_settings_controller.SelectDown();
        }

        IEnumerator select_left()
        {
            yield return m_settings_controller.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_settings_controller.SelectRight();
        }

        /// <summary>
        /// Typed payload reads: each asks the controller for the payload stored on the currently
        /// selected choice of row id and casts it to the requested type, so the type must match the
        /// payload that row was built with.
        /// </summary>
        int get_payload_by_id(string id)
        {
            return m_settings_controller.GetPayloadById<int>(id);
        }

        bool get_bool_payload_by_id(string id)
        {
            return m_settings_controller.GetPayloadById<bool>(id);
        }

        TrackSettingsConfig.RaceLengthType get_race_length(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.RaceLengthType>(id);
        }

        TrackSettingsConfig.WearFactorType get_tire_wear(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.WearFactorType>(id);
        }

        TrackSettingsConfig.FlagSettingsType get_flags(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.FlagSettingsType>(id);
        }

        TrackSettingsConfig.EnableStagesType get_enable_stages(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.EnableStagesType>(id);
        }

        /// <summary>
        /// Reads the current value of the custom difficulty row, whose payloads are the ints from
        /// AI_CUSTOM_PAYLOADS.
        /// </summary>
        int get_ai_custom()
        {
            return get_payload_by_id(AI_FACTOR_LABEL);
        }

        DamageSettings get_damage(string id)
        {
            return m_settings_controller.GetPayloadById<DamageSettings>(id);
        }

        TrackSettingsConfig.AIFactorType get_ai_factor(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.AIFactorType>(id);
        }

        TrackSettingsConfig.CareerDifficultyType get_career_ai_factor(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.CareerDifficultyType>(id);
        }

        PQRSetting get_mode_setting(string id)
        {
            return m_settings_controller.GetPayloadById<PQRSetting>(id);
        }

        /// <summary>
        /// Reads the player settings and track settings, then appends rows in display order: the
        /// "TRACK SETTINGS" header, the career and standard AI rows, the custom difficulty row,
        /// race length, tire wear, flags, stages, three session rows, the "ALL MODES" header and
        /// four general rows. Each enum row's preselected id comes from make_control_node on the
        /// stored value, which yields the enum name, matching the ids of the choice nodes.
        /// </summary>
        private void init_settings_controller(bool allow_qualify_sessions)
        {
            List<MachVListSubDataElement> track_settings_nodes = new List<MachVListSubDataElement>();

            // Create universal settings
            DORNEMEX.GameState.Settings.Data settings = GameState.GSProxy.playerState.GetSettingsData();

            // Create the track settings
            DORNEMEX.GameState.TrackSettings.Data track_settings = GameState.GSProxy.gameState.GetTrackSettingsData();

            track_settings_nodes.Add(MachDataElementUtil.MakeVListCategory("TRACK SETTINGS"));

            // Create careerDifficulty AI control nodes
            List <MachVListBasicControlNode> career_ai_nodes = new List <MachVListBasicControlNode>();
            // One choice per available career difficulty; ids are enum names, so the current value
            // found below selects the matching entry.
            var careerDifficulties = TrackSettingsConfig.GetAvailableCareerDifficulties();
            for(int i = 0; i < careerDifficulties.Count; i++)
            {
                career_ai_nodes.Add(make_control_node(careerDifficulties[i]));
            }

            // get the current career ai setting
            var career_ai_node = make_control_node(track_settings.careerDifficulty);
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Career AI Factor",
                CAREER_AI_FACTOR_LABEL,
                career_ai_nodes,
                career_ai_node.id));

            // Create AI control nodes
            List<MachVListBasicControlNode> ai_factor_nodes = new List<MachVListBasicControlNode>();
            var ai_factors = TrackSettingsConfig.GetAvailableAIFactors();
            for (int i = 0; i < ai_factors.Count; i++)
            {
                ai_factor_nodes.Add(make_control_node(ai_factors[i]));
            }

            // The variable is reused here to hold the standard AI factor node; only its id is
            // passed on.
            career_ai_node = make_control_node(track_settings.aiFactor);
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "AI Factor",
                AI_FACTOR_LABEL,
                ai_factor_nodes,
                career_ai_node.id));

            // Need to pull the current custom selection
            string selected_ai = track_settings.custom_ai.ToString();

            // The preselected id is the stored custom value as a string, so it has to match the
            // ids CreateControlNodes gives these int payloads.
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                AI_FACTOR_LABEL,
                AI_CUSTOM_LABEL,
                MachDataElementUtil.CreateControlNodes(this.AI_CUSTOM_PAYLOADS),
                selected_ai));

            // Create Race Length nodes
            var lengths = TrackSettingsConfig.GetAvailableRaceLengths();
            List<MachVListBasicControlNode> race_length_nodes = new List<MachVListBasicControlNode>();
            for(int i = 0; i < lengths.Count; i++)
            {
                // Don't add short RCE mode in career mode
                if(GameState.GSProxy.IsCareerMode() && (int)lengths[i].t < 4)
                    continue;

                // Career mode drops every race length whose enum value is below 4; other modes
                // list all of them.
                race_length_nodes.Add(make_control_node(lengths[i]));
            }

            var race_length = make_control_node(track_settings.raceLength);

            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Race Length",
                race_length_nodes,
                race_length.id));

            // Create Tire nodes
            var wears = TrackSettingsConfig.GetAvailableWearFactors();
            List<MachVListBasicControlNode> tire_wear_nodes = new List<MachVListBasicControlNode>();
            for(int i = 0; i < wears.Count; i++)
            {
                tire_wear_nodes.Add(make_control_node(wears[i]));
            }

            var tire_wear = make_control_node(track_settings.wearFactor);

            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Tire Wear / Fuel Consumption",
                tire_wear_nodes,
                tire_wear.id));

            // Create Flag nodes
            var flags = TrackSettingsConfig.GetAvailableFlagSettings();
            List<MachVListBasicControlNode> flag_setting_nodes = new List<MachVListBasicControlNode>();
            for(int i = 0; i < flags.Count; i++)
            {
                flag_setting_nodes.Add(make_control_node(flags[i]));
            }

            var flag_settings = make_control_node(track_settings.flag);

            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Flags",
                flag_setting_nodes,
                flag_settings.id));

            // Create Stage nodes
            var stage_options = TrackSettingsConfig.GetAvailableEnableStages();
            List<MachVListBasicControlNode> stages_nodes = new List<MachVListBasicControlNode>();
            for(int i = 0; i < stage_options.Count; i++)
            {
                stages_nodes.Add(make_control_node(stage_options[i]));
            }

            var stages = make_control_node(track_settings.enableStages);

            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Stages",
                stages_nodes,
                stages.id));

            // Create singular and all mode nodes
            m_allows_qualify_sessions = allow_qualify_sessions;

            // The first session row's title and choices depend on the flag: when full qualifying
            // is not allowed, create_session_nodes leaves out the two full-qualify choices and
            // determine_appropriate_session maps a stored full-qualify value onto its quick
            // variant so a listed choice is preselected.
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                m_allows_qualify_sessions ? "Quick Race Sessions" : "Split Screen Sessions",
                create_session_nodes(allow_qualify_sessions),
                determine_appropriate_session(settings.racePracticeQualify, allow_qualify_sessions)));
            //Championship Practice/Qualify/Race sessions
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Championship Mode Sessions",
                create_session_nodes(true),
                determine_appropriate_session(settings.championshipPracticeQualify, true)));
            //Career Practice/Qualify/Race sessions
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Career Mode Sessions",
                create_session_nodes(true),
                determine_appropriate_session(settings.careerPracticeQualify, true)));

            //General header
            track_settings_nodes.Add(MachDataElementUtil.MakeVListCategory("ALL MODES"));

            // Create damage node
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Damage",
                MachDataElementUtil.CreateControlNodes(typeof(DamageSettings), this.DAMAGE_LABELS),
                settings.damage.ToString()));

            // Create physics node
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Stability Help",
                MachDataElementUtil.CreateBoolControlNodes( PHYSICS_LABELS, true),
                settings.stabilityHelp.ToString()));

            // Create Always Use Custom Setups node
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Always Use Custom Setups",
                MachDataElementUtil.CreateBoolControlNodes(YESNO_LABELS, false),
                settings.useCustomRaceSetup.ToString()));

            // Create transmission node
            track_settings_nodes.Add(MachDataElementUtil.MakeVListSubDataElement(
                "Transmission",
                MachDataElementUtil.CreateBoolControlNodes(TRANSMISSION_LABELS, true),
                settings.automaticTransmission.ToString()));

            // All control nodes need to be created before this call.
            string select_control_id = track_settings_nodes[1].GetId();

            m_settings_controller.Initialize(track_settings_nodes, select_control_id, m_anim_system);
        }

        /// <summary>
        /// Builds a node from the value only to get its enum-name id, then selects that choice in
        /// the "AI Factor" row; the career, tire wear, race length, flag and stage setters below
        /// work the same way on their own rows.
        /// </summary>
        private void set_ai_factor(TrackSettingsConfig.AIFactorType factor)
        {
            var factor_node = make_control_node(TrackSettingsConfig.GetAIFactorInfo(factor));

            m_settings_controller.SetSubControlSelectedById("AI Factor", factor_node.id);
        }

        private void set_career_ai(TrackSettingsConfig.CareerDifficultyType factor)
        {
            var factor_node = make_control_node(TrackSettingsConfig.GetCareerDifficultyInfo(factor));

            m_settings_controller.SetSubControlSelectedById("Career AI Factor", factor_node.id);
        }

        /// <summary>
        /// Selects the custom difficulty row's choice whose node id matches the one built from
        /// ai_level; a level outside the offered 85 to 105 has no matching choice in that row.
        /// </summary>
        private void set_ai_level(int ai_level)
        {
            var ai_node = MachDataElementUtil.CreateControlNode(ai_level, ai_level.ToString());

            this.m_settings_controller.SetSubControlSelectedById(AI_FACTOR_LABEL, ai_node.id);
        }

        /// <summary>
        /// Only the node's id is used to pick the "Stability Help" choice; the same holds for the
        /// transmission and custom-setup setters below.
        /// </summary>
        private void set_physics(bool is_normal)
        {
            var payload = MachDataElementUtil.CreateControlNode(is_normal, is_normal ? this.PHYSICS_LABELS[1] : this.PHYSICS_LABELS[0]);

            m_settings_controller.SetSubControlSelectedById("Stability Help", payload.id);
        }

        private void set_damage(DamageSettings damage_setting)
        {
            // The enum's integer value indexes DAMAGE_LABELS, so any value outside 0 to 2 throws
            // IndexOutOfRangeException before the row is touched.
            int setting = (int)damage_setting;
            var payload = MachDataElementUtil.CreateControlNode(damage_setting, this.DAMAGE_LABELS[setting]);

            m_settings_controller.SetSubControlSelectedById("Damage", payload.id);
        }

        private void set_tire_wear(TrackSettingsConfig.WearFactorType tire_wear)
        {
            var wear_factor = make_control_node(TrackSettingsConfig.GetWearFactorInfo(tire_wear));

            m_settings_controller.SetSubControlSelectedById("Tire Wear / Fuel Consumption", wear_factor.id);
        }

        private void set_race_length(TrackSettingsConfig.RaceLengthType race_length)
        {
            var race = make_control_node(TrackSettingsConfig.GetRaceLengthInfo(race_length));

            m_settings_controller.SetSubControlSelectedById("Race Length", race.id);
        }

        private void set_flags(TrackSettingsConfig.FlagSettingsType flag_setting)
        {
            var flag = make_control_node(TrackSettingsConfig.GetFlagSettingsInfo(flag_setting));

            m_settings_controller.SetSubControlSelectedById("Flags", flag.id);
        }

        private void set_enable_stages(TrackSettingsConfig.EnableStagesType t)
        {
            var node = make_control_node(TrackSettingsConfig.GetEnableStagesInfo(t));

            m_settings_controller.SetSubControlSelectedById("Stages", node.id);
        }

        private void set_transmission(bool uses_automatic)
        {
            var transmission = MachDataElementUtil.CreateControlNode(uses_automatic, this.PHYSICS_LABELS[uses_automatic ? 0 : 1]);

            m_settings_controller.SetSubControlSelectedById("Transmission", transmission.id);
        }

        private void set_custom_use(bool use_custom)
        {
            var payload = MachDataElementUtil.CreateControlNode(use_custom, this.PHYSICS_LABELS[!use_custom ? 1 : 0]);

            m_settings_controller.SetSubControlSelectedById("Always Use Custom Setups", payload.id);
        }

        /// <summary>
        /// Targets whichever first session row init_settings_controller created, chosen through
        /// m_allows_qualify_sessions; (int)mode indexes the label array, so a mode outside 0 to 4
        /// throws.
        /// </summary>
        private void set_race_mode(PQRSetting mode)
        {
            var node = MachDataElementUtil.CreateControlNode(
                mode,
                SESSION_SETTINGS_LABELS[(int)mode]);
            m_settings_controller.SetSubControlSelectedById(
                m_allows_qualify_sessions ? "Quick Race Sessions" : "Split Screen Sessions",
                node.id);
        }

        private void set_championship_mode(PQRSetting mode)
        {
            var node = MachDataElementUtil.CreateControlNode(
                mode,
                SESSION_SETTINGS_LABELS[(int)mode]);
            m_settings_controller.SetSubControlSelectedById(
                "Championship Mode Sessions",
                node.id);
        }

        private void set_career_mode(PQRSetting mode)
        {
            var node = MachDataElementUtil.CreateControlNode(
                mode,
                SESSION_SETTINGS_LABELS[(int)mode]);
            m_settings_controller.SetSubControlSelectedById(
                "Career Mode Sessions",
                node.id);
        }

        private void set_track_settings_header(string title)
        {
            m_settings_controller.SetTitle(title);
        }

        private void hide_corner_title()
        {
            m_corner_title.SetActive(false);
        }

        /// <summary>
        /// Writes the same title into the Text under the corner and header objects and into the
        /// list's own title.
        /// </summary>
        private void set_title_name(string title)
        {
            m_corner_title.GetComponentInChildren<Text>().text = title;
            m_header_title.GetComponentInChildren<Text>().text = title;

            set_track_settings_header(title);
        }

        /// <summary>
        /// Shows either the large header title or the track settings panel, never both.
        /// </summary>
        private void show_big_header(bool show)
        {
            m_track_settings.SetActive(!show);
            m_header_title.SetActive(show);
        }

        private bool is_option_selectable(string id)
        {
            return m_settings_controller.GetIsSelectableById(id);
        }

        /// <summary>
        /// Disabling also makes the row unselectable, and enabling restores both, keeping the two
        /// states in step for navigation.
        /// </summary>
        private void set_as_disabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, false);
            m_settings_controller.SetIsSelectableById(id, false);
        }

        private void set_as_enabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, true);
            m_settings_controller.SetIsSelectableById(id, true);
        }

        /// <summary>
        /// Showing a row also enables it; hiding disables it first, so a hidden row is never left
        /// selectable.
        /// </summary>
        private void set_as_visible(string id)
        {
            m_settings_controller.SetIsVisibleById(id, true);
            set_as_enabled(id);
        }

        private void set_as_hidden(string id)
        {
            set_as_disabled(id);
            this.m_settings_controller.SetIsVisibleById(id, false);
        }

        private void show_back_button(bool show){
            m_back_button.SetHidden(!show);
        }

        private void show_default_button(bool show){
            m_default_button.SetHidden(!show);
        }

        /// <summary>
        /// Hides the category header, every track row and all three session rows, leaving only the
        /// "ALL MODES" rows. The first selected row is "Career AI Factor", which this hides, so the
        /// selection then steps down once.
        /// </summary>
        private IEnumerator hide_mode_options()
        {
            set_as_hidden("TRACK SETTINGS");

            // Hide the track settings
            set_as_hidden("Career AI Factor");
            set_as_hidden("AI Factor");
            set_as_hidden(AI_FACTOR_LABEL);
            set_as_hidden("Race Length");
            set_as_hidden("Tire Wear / Fuel Consumption");
            set_as_hidden("Flags");
            set_as_hidden("Stages");

            // Hide the session control
            set_as_hidden(m_allows_qualify_sessions ? "Quick Race Sessions" : "Split Screen Sessions");
            set_as_hidden("Championship Mode Sessions");
            set_as_hidden("Career Mode Sessions");
            
            yield return m_settings_controller.SelectDown();
        }

        /// <summary>
        /// RegisterImmediateAction handlers run at once, RegisterAction handlers are coroutines the
        /// registry yields on, and RegisterRequest handlers return a value to the sender.
        /// Everything other than "InitializeButtons", the title and header messages and the back
        /// and default button messages expects the rows to exist already.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "InitializeButtons", init_settings_controller);

            m_msg_handler_registry.RegisterImmediateAction("HideCornerTitle", hide_corner_title);

            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title_name);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowBigHeader", show_big_header);

            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);

            m_msg_handler_registry.RegisterAction("ShowMenu", show_menu);
            m_msg_handler_registry.RegisterAction("HideMenu", hide_menu);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.AIFactorType>(
                "SetAIFactor", set_ai_factor);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.CareerDifficultyType>(
                "SetCareerAI", set_career_ai);

            m_msg_handler_registry.RegisterImmediateAction<int>("SetAILevel", set_ai_level);

            m_msg_handler_registry.RegisterImmediateAction<bool>("SetPhysics", set_physics);

            m_msg_handler_registry.RegisterImmediateAction<DamageSettings>("SetDamage", set_damage);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.WearFactorType>(
                "SetTireWear", set_tire_wear);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.RaceLengthType>(
                "SetRaceLength", set_race_length);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.FlagSettingsType>(
                "SetFlags", set_flags);

            m_msg_handler_registry.RegisterImmediateAction<TrackSettingsConfig.EnableStagesType>(
                "SetEnableStages", set_enable_stages);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetTransmission", set_transmission);

            m_msg_handler_registry.RegisterImmediateAction<bool>(
                "SetCustomUse", set_custom_use);

            m_msg_handler_registry.RegisterImmediateAction<PQRSetting>(
                "SetRaceMode", set_race_mode);

            m_msg_handler_registry.RegisterImmediateAction<PQRSetting>(
                "SetChampionshipMode", set_championship_mode);

            m_msg_handler_registry.RegisterImmediateAction<PQRSetting>(
                "SetCareerMode", set_career_mode);

            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsDisabled", set_as_disabled);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsEnabled", set_as_enabled);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsVisible", set_as_visible);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsHidden", set_as_hidden);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowBackButton", show_back_button);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowDefaultButton", show_default_button);
            m_msg_handler_registry.RegisterAction("HideModeOptions", hide_mode_options);

            // The request handlers take a row id and return that row's current selection cast to
            // the named type; the sender must pick the request whose type matches the row.
            m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionSelectable", is_option_selectable);

            m_msg_handler_registry.RegisterRequest<string, int>(
                "GetPayloadById",
                get_payload_by_id);

            m_msg_handler_registry.RegisterRequest<string, bool>(
                "GetBoolPayloadById",
                get_bool_payload_by_id);
            
            m_msg_handler_registry.RegisterRequest<string, DamageSettings>(
                "GetDamagePayloadById",
                get_damage);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.RaceLengthType>(
                "GetRacePayloadById",
                get_race_length);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.WearFactorType>(
                "GetWearPayloadById",
                get_tire_wear);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.FlagSettingsType>(
                "GetFlagPayloadById",
                get_flags);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.EnableStagesType>(
                "GetEnableStages",
                get_enable_stages);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.AIFactorType>(
                "GetAIFactor",
                get_ai_factor);

            m_msg_handler_registry.RegisterRequest<string, TrackSettingsConfig.CareerDifficultyType>(
                "GetCareerAIFactor",
                get_career_ai_factor);

            m_msg_handler_registry.RegisterRequest<string, PQRSetting>(
                "GetModeSetting",
                get_mode_setting);
        }

        /// <summary>
        /// The flag is set only after the transition finishes, so a later transition off will run
        /// the controller's TransitionOff again.
        /// </summary>
        IEnumerator show_menu()
        {
            yield return mach_transition_on();
            this.m_needs_to_transition_out = true;
        }

        /// <summary>
        /// After the list has been transitioned off here, the flag is cleared so
        /// mach_transition_off does not run the controller's transition a second time.
        /// </summary>
        IEnumerator hide_menu()
        {
            yield return mach_transition_off();
            this.m_needs_to_transition_out = false;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_settings_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            // Allow the saving of settings otherwise it won't save if you back out
            // All other transitions here seem to involve some other front end object appearing
            // but in this case, it'll never transition off
            if (this.m_needs_to_transition_out)
            {
                yield return m_settings_controller.TransitionOff();
            }
        }

        /// <summary>
        /// Id is the enum value's name, display text comes from the pair, and the payload is the
        /// enum value itself; every enum row and setter in this class relies on these name ids
        /// matching.
        /// </summary>
        public static MachVListBasicControlNode make_control_node<T>(TrackSettingsConfig.EnumStringPair<T> p)
        {
            T t = p.t;
            return new MachVListBasicControlNode(t.ToString(), p.displayText, p.t);
        }

        /// <summary>
        /// Each overload looks up the display pair for its enum value and delegates to the generic
        /// overload, giving the same id the row's choice nodes were built with.
        /// </summary>
        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.AIFactorType ai_factor)
        {
            return make_control_node(TrackSettingsConfig.GetAIFactorInfo(ai_factor));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.CareerDifficultyType career_difficulty)
        {
            return make_control_node(TrackSettingsConfig.GetCareerDifficultyInfo(career_difficulty));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.WearFactorType wear_factor)
        {
            return make_control_node(TrackSettingsConfig.GetWearFactorInfo(wear_factor));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.RaceLengthType race_length)
        {
            return make_control_node(TrackSettingsConfig.GetRaceLengthInfo(race_length));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.FlagSettingsType flag_settings)
        {
            return make_control_node(TrackSettingsConfig.GetFlagSettingsInfo(flag_settings));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.EnableStagesType t)
        {
            return make_control_node(TrackSettingsConfig.GetEnableStagesInfo(t));
        }

        /// <summary>
        /// Walks PQRSetting in Enum.GetValues order and takes the name and label at the same
        /// position, so the node id is the member name. Casting each value to int requires an
        /// int-based enum. With qualifying disallowed, PRACTICE_QUALIFY and QUALIFY are skipped:
        /// five members give three nodes, while the label index still advances past the skipped
        /// ones.
        /// </summary>
        private List<MachVListBasicControlNode> create_session_nodes(bool allow_qualify_sessions)
        {
            List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
            System.Type enum_type = typeof(PQRSetting);
            System.Array arr = Enum.GetValues(enum_type);
            string[] names = Enum.GetNames(enum_type);
            int i = 0;
            foreach (int val in arr)
            {
                PQRSetting setting = (PQRSetting)val;

                // The && pair binds first, so the test reads allow_qualify_sessions || (not
                // PRACTICE_QUALIFY and not QUALIFY).
                if (allow_qualify_sessions || setting != PQRSetting.PRACTICE_QUALIFY && setting != PQRSetting.QUALIFY)
                {
                    nodes.Add(new MachVListBasicControlNode(names[i], SESSION_SETTINGS_LABELS[i], setting));
                }

                ++i;
            }

            return nodes;
        }

        /// <summary>
        /// Returns the id of the choice to preselect in a session row. Quick and race-only values
        /// pass through; a full-qualify value is returned as is when full qualifying is allowed and
        /// otherwise swapped for its quick version, e.g. QUALIFY with allow_full_qualify false
        /// returns "QUICK_QUALIFY". Any other value returns null.
        /// </summary>
        private string determine_appropriate_session(PQRSetting setting, bool allow_full_qualify)
        {
            switch(setting)
            {
                case PQRSetting.PRACTICE_QUICK_QUALIFY:
                case PQRSetting.QUICK_QUALIFY:
                case PQRSetting.RACE_ONLY:
                    return setting.ToString();

                case PQRSetting.PRACTICE_QUALIFY:
                    if (allow_full_qualify)
                        return setting.ToString();

                    return PQRSetting.PRACTICE_QUICK_QUALIFY.ToString();

                case PQRSetting.QUALIFY:
                    if (allow_full_qualify)
                        return setting.ToString();

                    return PQRSetting.QUICK_QUALIFY.ToString();
                default:
                    return null;
            }
        }
    }
}
