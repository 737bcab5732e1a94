/*
 * Shows the popup that lets a multiplayer lobby edit four race settings: race length, tire wear /
 * fuel consumption, flags and stages. The handler drives it only through named messages registered
 * in mach_init, and each message calls a method here that reads or changes the vertical list
 * controller by row id. "InitializeButtons" must arrive first, because it creates the rows that
 * all later lookups use. Row ids are the row labels, and choice ids are enum names or bool
 * strings, so setters rebuild a node only to get its id. The ShowMenu/HideMenu pair uses a shared
 * flag so the list is not transitioned off twice.
 */
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings
{
    using ElementControllers.MachElementControllers;   // UI things
    using Elements.MachElements;                       // UI things
    using MachUI;                                      // UI things

    public class Multiplayer_AdjustSettings : AMachScreen
    {
        #region Inspector Fields
        /// <summary>
        /// Header object; set_title_name writes the title into the first Text component found among
        /// its children.
        /// </summary>
        [UnityEngine.SerializeField] UnityEngine.GameObject m_header_title;
        /// <summary>
        /// List controller that holds the four setting rows; every getter and setter below goes
        /// through it, using the row's label string as its id.
        /// </summary>
        [UnityEngine.SerializeField] MachBasicVerticalListController m_settings_controller;
        #endregion Inspector Fields

        #region Member Fields

        bool m_allows_qualify_sessions;

        // when the Multiplayer_AdjustSettings is done mach_transition_on'ing then it is ready to be transitioned off
        bool m_needs_to_transition_out = true;

        /// <summary>
        /// Index 0 is the label for false and index 1 the label for true; set_flag_option and
        /// set_stage_option rely on this order when they build a node.
        /// </summary>
        string[] YESNO_LABELS = new string[] { "Disabled", "Enabled" };

        #endregion Member Fields

        #region WAB Handlers

        /// <summary>
        /// These wrap the controller's moves in coroutines so they can be registered as message
        /// actions that the handler yields on.
        /// </summary>
        System.Collections.IEnumerator select_up()    { yield return m_settings_controller.SelectUp();    }
        System.Collections.IEnumerator select_down()  { yield return m_settings_controller.SelectDown();  }
        System.Collections.IEnumerator select_left()  { yield return m_settings_controller.SelectLeft();  }
        System.Collections.IEnumerator select_right() { yield return m_settings_controller.SelectRight(); }

        #region GetStatus

        /// <summary>
        /// Returns the payload of the row's selected choice; make_control_node stores the enum
        /// value itself as payload, so this gives the race length enum directly.
        /// </summary>
        TrackSettingsConfig.RaceLengthType get_race_length(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.RaceLengthType>(id);
        }

        TrackSettingsConfig.WearFactorType get_tire_wear(string id)
        {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.WearFactorType>(id);
        }

        // returns bool payload: (flags or stagees (true/false)
        bool get_bool_option_by_id(string id)
        {
            // The handler reads the "Flags Enabled" and "Stages Enabled" rows through this.
            return m_settings_controller.GetPayloadById<bool>(id);
        }
        #endregion GetStatus

        #region SetStatus
        /// <summary>
        /// Builds the rows in a fixed order (race length, wear, flags, stages), each with its full
        /// choice list from TrackSettingsConfig and the choice that matches trackSettings already
        /// selected.
        /// </summary>
        void init_settings_controller(PartialTrackSettings trackSettings)
        {
            List<MachVListSubDataElement> list = new List<MachVListSubDataElement> ();

            // RACE LENGTH
            var race_info_list = TrackSettingsConfig.GetAvailableRaceLengths();
            // One node per available length, with id = enum name, text = display text and payload
            // = the enum value.
            List<MachVListBasicControlNode> race_length_choices = new List<MachVListBasicControlNode> ();

            for (int i = 0; i < race_info_list.Count; ++i)
            {
                race_length_choices.Add (make_control_node (race_info_list[i]));
            }

            // A fresh node is built only for its id; since ids are enum names it matches the entry
            // with the same value in race_length_choices, and that entry becomes selected.
            MachVListBasicControlNode race_length_selected = make_control_node (trackSettings.length);
            list.Add (MachDataElementUtil.MakeVListSubDataElement("Race Length", race_length_choices, race_length_selected.id));

            // TIRE WEAR / FUEL FACTOR
            var wear_info_list = TrackSettingsConfig.GetAvailableWearFactors();
            List<MachVListBasicControlNode> wear_choices = new List<MachVListBasicControlNode>();

            for (int i = 0; i < wear_info_list.Count; ++i)
            {
                wear_choices.Add(make_control_node(wear_info_list[i]));
            }

            MachVListBasicControlNode wear_selected = make_control_node (trackSettings.wear);
            list.Add(MachDataElementUtil.MakeVListSubDataElement("Tire Wear / Fuel Consumption", wear_choices, wear_selected.id));

            // FLAGS
            bool flags_enabled = trackSettings.flag != TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
            // Flags are reduced to on/off: every flag type except NO_FLAGS shows as enabled, and
            // the selected id is the bool's ToString, "True" or "False".
            list.Add (MachDataElementUtil.MakeVListSubDataElement ("Flags Enabled",
                MachDataElementUtil.CreateBoolControlNodes (YESNO_LABELS, false), flags_enabled.ToString ()));

            // STAGES
            list.Add (MachDataElementUtil.MakeVListSubDataElement ("Stages Enabled",
                MachDataElementUtil.CreateBoolControlNodes (YESNO_LABELS, false), trackSettings.stage.ToString ()));

            // The cursor starts on the first row, race length.
            IMachMenuButtonDisplayable first_element = list[0];
            string idStr = first_element.GetId();
            m_settings_controller.Initialize (list, idStr, m_anim_system);
        }

        void set_tire_wear(TrackSettingsConfig.WearFactorType tire_wear)
        {
            // Same id trick as in init: the enum name of the new node selects the matching choice
            // in the wear row.
            var node = make_control_node (TrackSettingsConfig.GetWearFactorInfo (tire_wear));
            m_settings_controller.SetSubControlSelectedById ("Tire Wear / Fuel Consumption", node.id);
        }

        void set_race_length(TrackSettingsConfig.RaceLengthType race_length)
        {
            var node = make_control_node (TrackSettingsConfig.GetRaceLengthInfo (race_length));
            m_settings_controller.SetSubControlSelectedById ("Race Length", node.id);
        }

        void set_flag_option(bool is_enabled)
        {
            // The label comes from YESNO_LABELS by index (false → 0, true → 1), and the node's id
            // picks the matching choice in the bool row.
            var node = MachDataElementUtil.CreateControlNode(is_enabled, YESNO_LABELS[is_enabled ? 1 : 0]);
            m_settings_controller.SetSubControlSelectedById ("Flags Enabled", node.id);
        }

        void set_stage_option(bool is_enabled)
        {
            var node = MachDataElementUtil.CreateControlNode(is_enabled, YESNO_LABELS[is_enabled ? 1 : 0]);
            m_settings_controller.SetSubControlSelectedById ("Stages Enabled", node.id);
        }

        void set_track_settings_header(string title)
        {
            m_settings_controller.SetTitle(title);
        }

        /// <summary>
        /// Writes the title both into the header text and into the list controller's own title.
        /// </summary>
        void set_title_name(string title)
        {
            m_header_title.GetComponentInChildren <UnityEngine.UI.Text> ().text = title;
            set_track_settings_header (title);
        }

        // returns bool payload: true/false -> is an option enabled
        bool is_option_selectable(string id)
        {
            return m_settings_controller.GetIsSelectableById (id);
        }

        /// <summary>
        /// Disabling always clears selectability as well; the handler tests selectability to tell
        /// whether a row is currently locked.
        /// </summary>
        void set_as_disabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, false);
            m_settings_controller.SetIsSelectableById(id, false);
        }

        void set_as_enabled(string id)
        {
            m_settings_controller.SetIsEnabledById(id, true);
            m_settings_controller.SetIsSelectableById(id, true);
        }

        void set_as_visible(string id)
        {
            // Made visible before it is re-enabled; set_as_hidden does the reverse order,
            // disabling first and then hiding.
            m_settings_controller.SetIsVisibleById (id, true);

            set_as_enabled (id);
        }
        void set_as_hidden(string id)
        {
            set_as_disabled (id);
            m_settings_controller.SetIsVisibleById (id, false);
        }
        #endregion SetStatus
        #endregion WAB Handlers

        #region Unity Messages

        /// <summary>
        /// The string names here are the ones the handler passes to DoImmediateAction, DoAction and
        /// GetValue, so a rename on either side breaks the link with no compile error.
        /// </summary>
        protected override void mach_init()
        {
            // Setters and getters search rows by id, so they find nothing until this message has
            // built the list.
            m_msg_handler_registry.RegisterImmediateAction <PartialTrackSettings> ("InitializeButtons", init_settings_controller);
            m_msg_handler_registry.RegisterImmediateAction <string> ("SetTitle", set_title_name);

            m_msg_handler_registry.RegisterAction ("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction ("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction ("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction ("SelectRight", select_right);

            m_msg_handler_registry.RegisterAction ("ShowMenu", show_menu);
            m_msg_handler_registry.RegisterAction ("HideMenu", hide_menu);

            m_msg_handler_registry.RegisterImmediateAction <TrackSettingsConfig.WearFactorType> ("SetTireWear", set_tire_wear);
            m_msg_handler_registry.RegisterImmediateAction <TrackSettingsConfig.RaceLengthType> ("SetRaceLength", set_race_length);

            m_msg_handler_registry.RegisterImmediateAction <bool>   ("SetFlagOption", set_flag_option);
            m_msg_handler_registry.RegisterImmediateAction <bool>   ("SetStageOption", set_stage_option);

            m_msg_handler_registry.RegisterImmediateAction <string> ("SetOptionAsDisabled", set_as_disabled);
            m_msg_handler_registry.RegisterImmediateAction <string> ("SetOptionAsEnabled", set_as_enabled);

            m_msg_handler_registry.RegisterImmediateAction <string> ("SetOptionAsVisible", set_as_visible);
            m_msg_handler_registry.RegisterImmediateAction <string> ("SetOptionAsHidden", set_as_hidden);

            m_msg_handler_registry.RegisterRequest <string, bool> ("IsOptionSelectable", is_option_selectable);

            // gets
            m_msg_handler_registry.RegisterRequest <string, TrackSettingsConfig.RaceLengthType> ("GetRacePayloadById", get_race_length);
            m_msg_handler_registry.RegisterRequest <string, TrackSettingsConfig.WearFactorType> ("GetWearPayloadById", get_tire_wear);

            m_msg_handler_registry.RegisterRequest <string, bool> ("GetBoolPayloadById", get_bool_option_by_id);

        }

        // INTERNAL EFFECTS
        IEnumerator show_menu() { yield return mach_transition_on(); m_needs_to_transition_out = true;  yield break; }
        /// <summary>
        /// After show_menu, m_needs_to_transition_out is true again. After hide_menu it is false,
        /// so a later mach_transition_off skips the controller's TransitionOff while the list is
        /// already off.
        /// </summary>
        IEnumerator hide_menu() { yield return mach_transition_off(); m_needs_to_transition_out = false; yield break; }

        #endregion Unity Messages

        #region AMachScreenImplemenation

        /// <summary>
        /// Only the settings list animates; the header has no transition here.
        /// </summary>
        protected override System.Collections.IEnumerator mach_transition_on()
        {
            yield return m_settings_controller.TransitionOn();
        }

        /// <summary>
        /// Does nothing while hide_menu has left the list off.
        /// </summary>
        protected override System.Collections.IEnumerator mach_transition_off()
        {
            if (m_needs_to_transition_out)
            {
                yield return m_settings_controller.TransitionOff();
            }

            yield break;
        }

        #endregion AMachScreenImplemenation    

        #region Statics
        /// <summary>
        /// The id is t.ToString() and the payload is the value, so within one enum type each value
        /// gets its own id. For example, a race length value and the node built for it by the
        /// overloads below always share the same id.
        /// </summary>
        public static MachVListBasicControlNode make_control_node<T>(TrackSettingsConfig.EnumStringPair<T> p)
        {
            T t = p.t;
            return new MachVListBasicControlNode(t.ToString(), p.displayText, p.t);
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.WearFactorType wear_factor)
        {
            // Looks up the wear factor's display pair first, so the node's text matches the one
            // built in init_settings_controller.
            return make_control_node (TrackSettingsConfig.GetWearFactorInfo (wear_factor));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.RaceLengthType race_length)
        {
            return make_control_node (TrackSettingsConfig.GetRaceLengthInfo (race_length));
        }
        #endregion Statics
    }
}
