/*
 * Builds the PC visual settings list (resolution, fullscreen, VSync, monitor, screen adjustment,
 * quality preset and the indented per-feature options) from Unity's screen and display data and
 * the player's settings. Other code drives it only through the named messages registered in
 * mach_init. These move the selection, read typed payloads, restore defaults, toggle whether
 * entries can be selected, and report resolution size and whether anything changed. The quality
 * preset controls the sub-options: CUSTOM unlocks them, while any other preset locks them and
 * setup_default_options fills in fixed values. A snapshot taken at the end of init is the baseline
 * for HaveMadeChanges.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Options_MachVisualSettingsPC
{
    public class Options_MachVisualSettingsPC : AMachScreen
    {
        /// <summary>
        /// Label order sets each node's index, so index 0 is always "No" or "Off".
        /// </summary>
        private readonly string[] YESNO_LABELS = { "No", "Yes" };
        private readonly string[] ONOFF_LABELS = { "Off", "On" };
        /// <summary>
        /// The index of each label is the VSync setting value stored in player settings; "Every V
        /// Blank" is 1, the default chosen in restore_default_settings.
        /// </summary>
        private readonly string[] VSYNC_LABELS = { "Off", "Every V Blank", "Every Other V Blank" };

        //---------------------------------------------------------------------
        #region Private instance variables

        [SerializeField]
        MachBasicVerticalListController m_visual_settings_controller;

        // Used to display a mask of what the visible screen space will look like
        [SerializeField]
        GameObject m_screen_corners;

        /// <summary>
        /// Filled from Screen.resolutions in init. The Resolution entry's payload is an index into
        /// this array, and m_resolution_string_list holds the matching "WxH" labels.
        /// </summary>
        Resolution[] m_resolutions;
        string[] m_resolution_string_list;
        /// <summary>
        /// One display name per connected display, in Display.displays order.
        /// </summary>
        string[] m_display_list;
        #endregion


        //---------------------------------------------------------------------
        #region Message Handler functions

        IEnumerator select_up() { yield return m_visual_settings_controller.SelectUp(); }
        IEnumerator select_down() { yield return m_visual_settings_controller.SelectDown(); }
        IEnumerator select_left() { yield return m_visual_settings_controller.SelectLeft(); }
        IEnumerator select_right() { yield return m_visual_settings_controller.SelectRight(); }

        int get_payload_by_id(string id) { return m_visual_settings_controller.GetPayloadById<int>(id); }

        /// <summary>
        /// Typed versions of get_payload_by_id for the enum-valued entries, so callers can read
        /// Quality and Shadow Quality directly as enums.
        /// </summary>
        DORNEMEX.GameState.Settings.DORNEMEXQualityLevel get_quality_payload_by_id(string id)
        {
            return m_visual_settings_controller.GetPayloadById<DORNEMEX.GameState.Settings.DORNEMEXQualityLevel>(id);
        }

        DORNEMEX.GameState.Settings.DORNEMEXShadowQuality get_shadow_quality_payload_by_id(string id)
        {
            return m_visual_settings_controller.GetPayloadById<DORNEMEX.GameState.Settings.DORNEMEXShadowQuality>(id);
        }

        bool get_bool_payload_by_id(string id) { return m_visual_settings_controller.GetPayloadById<bool>(id); }

        /// <summary>
        /// Screen Adjustment goes back to 60, Quality to MEDIUM, selected by the enum name to match
        /// how init selects it, and VSync to index 1. setup_default_options then applies the MEDIUM
        /// sub-option values and locks them.
        /// </summary>
        IEnumerator restore_default_settings()
        {
            m_visual_settings_controller.SetSubControlSelectedById("Screen Adjustment",     "60");
            m_visual_settings_controller.SetSubControlSelectedById("Quality",      
                                                                   Enum.GetName(typeof(DORNEMEX.GameState.Settings.DORNEMEXQualityLevel), DORNEMEX.GameState.Settings.DORNEMEXQualityLevel.MEDIUM));
            m_visual_settings_controller.SetSubControlSelectedById("VSync", "1");     

            setup_default_options();

            yield break;
        }

        #endregion

        //---------------------------------------------------------------------
        #region Private helper functions

        List<MachVListBasicControlNode> create_control_nodes(string[] labels)
        {
            // Builds one node per label, using the label's array position as its index; an empty
            // array gives an empty list.
            List<MachVListBasicControlNode> ret = new List<MachVListBasicControlNode>();

            for(int i = 0; i < labels.Length; i++)
            {
                ret.Add(MachDataElementUtil.CreateControlNode(i, labels[i]));
            }

            return ret;
        }

        /// <summary>
        /// For (0, 60, 1) this makes 61 nodes with indices 0..60 and texts "0".."60". step_value
        /// must be positive for the loop to advance.
        /// </summary>
        List<MachVListBasicControlNode> create_slider_control_nodes(int min_value, int max_value, int step_value)
        {
            List<MachVListBasicControlNode> ret = new List<MachVListBasicControlNode>();
            int cur_index = 0;

            for(int i = min_value; i <= max_value; i += step_value)
            {
                ret.Add(MachDataElementUtil.CreateControlNode(cur_index, i.ToString()));
                cur_index++;
            }

            return ret;
        }

        /// <summary>
        /// Passes the title as both display title and id, so later lookups by id use the title
        /// text.
        /// </summary>
        MachVListSubDataElement make_data_element<TPayload>(string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            MachVListSubDataElement ret = new MachVListSubDataElement(title, title, values, selected_id);
            return ret;
        }

        MachVListCategory make_category(string title)
        {
            MachVListCategory ret = new MachVListCategory(title, title);
            return ret;
        }

        /// <summary>
        /// Maps a scale factor from the 0.85–1 range onto the 0–60 slider range, rounded to a whole
        /// slider position.
        /// </summary>
        int convert_screenScaleFactor_to_slider(float screenScaleFactor)
        {
            return Mathf.RoundToInt(DORNEMEXMath.Map(0.85f,
                                                1f,
                                                0,
                                                60,
                                                screenScaleFactor));
        }

        /// <summary>
        /// Enabling and making selectable are two separate controller calls, and both are needed to
        /// make an entry usable.
        /// </summary>
        void set_as_selectable(string id)
        {
            m_visual_settings_controller.SetIsEnabledById(id, true);
            m_visual_settings_controller.SetIsSelectableById(id, true);
        }

        void set_as_not_selectable(string id)
        {
            m_visual_settings_controller.SetIsEnabledById(id, false);
            m_visual_settings_controller.SetIsSelectableById(id, false);
        }

        /// <summary>
        /// Also clears visibility, on top of what set_as_not_selectable does.
        /// </summary>
        void set_hidden(string id)
        {
            m_visual_settings_controller.SetIsEnabledById(id, false);
            m_visual_settings_controller.SetIsSelectableById(id, false);
            m_visual_settings_controller.SetIsVisibleById(id, false);
        }

        int get_resolution_x()
        {
            // Reads the Resolution entry's selected index and looks it up in m_resolutions, so
            // init must have run first.
            int index = get_payload_by_id("Resolution");
            return m_resolutions[index].width;
        }

        int get_resolution_y()
        {
            int index = get_payload_by_id("Resolution");
            return m_resolutions[index].height;
        }

        void setup_default_options()
        {
            // The corner mask is shown only while Screen Adjustment is the selected entry.
            if (m_visual_settings_controller.GetCurrentSelectedID() == "Screen Adjustment") {
                m_screen_corners.SetActive(true);
            }
            else {
                m_screen_corners.SetActive(false);
            }

            DORNEMEX.GameState.Settings.DORNEMEXQualityLevel quality = get_quality_payload_by_id("Quality");

            // Sub-option ids include three leading spaces, matching the titles used in init
            // exactly.
            if (quality == DORNEMEX.GameState.Settings.DORNEMEXQualityLevel.CUSTOM) {
                // Custom
                set_as_selectable("   Antialiasing");
                set_as_selectable("   Bloom");
                set_as_selectable("   Lens Flare");
                set_as_selectable("   Replay Depth of Field");
                set_as_selectable("   Shadow Quality");
            }
            else {
                set_as_not_selectable("   Antialiasing");
                set_as_not_selectable("   Bloom");
                set_as_not_selectable("   Lens Flare");
                set_as_not_selectable("   Replay Depth of Field");
                set_as_not_selectable("   Shadow Quality");

                // Bloom uses "0"/"1" because its nodes come from CreateControlNodes and are
                // index-based. The other toggles use boolean nodes selected by "True"/"False". A
                // quality value without a case here keeps its current sub-values, but they stay
                // locked.
                switch(quality)
                {
                case DORNEMEX.GameState.Settings.DORNEMEXQualityLevel.LOW:
                    m_visual_settings_controller.SetSubControlSelectedById("   Antialiasing",     "False");
                    m_visual_settings_controller.SetSubControlSelectedById("   Bloom",             "0");
                    m_visual_settings_controller.SetSubControlSelectedById("   Lens Flare",         "False");
                    m_visual_settings_controller.SetSubControlSelectedById("   Replay Depth of Field",         "False");
                    m_visual_settings_controller.SetSubControlSelectedById("   Shadow Quality",     DORNEMEX.GameState.Settings.DORNEMEXShadowQuality.LOW.ToString());
                    break;
                case DORNEMEX.GameState.Settings.DORNEMEXQualityLevel.MEDIUM:
                    m_visual_settings_controller.SetSubControlSelectedById("   Antialiasing",     "False");
                    m_visual_settings_controller.SetSubControlSelectedById("   Bloom",             "1");
                    m_visual_settings_controller.SetSubControlSelectedById("   Lens Flare",         "False");
                    m_visual_settings_controller.SetSubControlSelectedById("   Replay Depth of Field",         "True");
                    m_visual_settings_controller.SetSubControlSelectedById("   Shadow Quality",     DORNEMEX.GameState.Settings.DORNEMEXShadowQuality.MEDIUM.ToString());
                    break;
                case DORNEMEX.GameState.Settings.DORNEMEXQualityLevel.HIGH:
                    m_visual_settings_controller.SetSubControlSelectedById("   Antialiasing",     "True");
                    m_visual_settings_controller.SetSubControlSelectedById("   Bloom",             "1");
                    m_visual_settings_controller.SetSubControlSelectedById("   Lens Flare",         "True");
                    m_visual_settings_controller.SetSubControlSelectedById("   Replay Depth of Field",         "True");
                    m_visual_settings_controller.SetSubControlSelectedById("   Shadow Quality",     DORNEMEX.GameState.Settings.DORNEMEXShadowQuality.HIGH.ToString());
                    break;
                }
            }
        }

        string convert_to_true_false_string(int val)
        {
            // Turns a stored int flag into the id of a boolean node: 0 becomes "False" and any
            // other value, for example 2, becomes "True".
            if (val == 0) {
                return "False";
            }

            return "True";
        }

        void init_settings_controller()
        {
            List<MachVListSubDataElement> settings = new List<MachVListSubDataElement>();

            // build list of resolutions
            m_resolutions = Screen.resolutions;
            // Array.Resize creates the array when the field is still null, so this works on the
            // first call.
            Array.Resize<string>(ref m_resolution_string_list, m_resolutions.Length);
            for (int i = 0; i < m_resolutions.Length; ++i) {
                Resolution res = m_resolutions[i];
                m_resolution_string_list[i] = res.width.ToString() + "x" + res.height;
            }

            // Find current display
            Array.Resize(ref m_display_list, Display.displays.Length);
            // Display 0 is "Primary" and display 1 is "Secondary". Later displays use the ordinal
            // of their 1-based number, for example index 2 passes 3.
            for (int i = 0; i < Display.displays.Length; ++i) {
                if (i == 0) {
                    m_display_list[i] = "Primary";
                }
                else if (i == 1) {
                    m_display_list[i] = "Secondary";
                }
                else {
                    m_display_list[i] = DORNEMEX.Utility.StringUtil.MakeOrdinalString(i + 1);
                }
            }

            // The monitor choice is only worth offering when more than one display exists.
            bool use_display_list = m_display_list.Length > 1;

            // build menu list
            var player_settings = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
            if (player_settings != null) {
                // Find current resolution by comparing width and height
                int current_resolution = 0;
                // Keeps the last resolution that matches the current screen size, or index 0 if
                // none match.
                for (int i = 0; i < m_resolutions.Length; ++i) {
                    Resolution res = m_resolutions[i];
                    if (res.width == Screen.width && res.height == Screen.height) {
                        current_resolution = i;
                    }
                }

                // PlayerPrefs.GetInt returns 0 for a missing key. Any stored index outside the
                // display list also falls back to the primary display.
                int current_display = PlayerPrefs.GetInt("UnitySelectMonitor");
                if (current_display < 0 || current_display >= m_display_list.Length) {
                    current_display = 0;
                }

                settings.Add(MachDataElementUtil.MakeVListSubDataElement("Resolution",
                        MachDataElementUtil.CreateControlNodes(m_resolution_string_list),
                        current_resolution.ToString()));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("Fullscreen",
                        MachDataElementUtil.CreateBoolControlNodes(YESNO_LABELS, false),
                        Screen.fullScreen.ToString()));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("VSync",
                        MachDataElementUtil.CreateControlNodes(VSYNC_LABELS), 
                        player_settings.VSync.ToString()));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("Screen Number",
                        MachDataElementUtil.CreateControlNodes(m_display_list), 
                        current_display.ToString()));
                settings.Add(make_data_element<int>("Screen Adjustment",     create_slider_control_nodes(0, 60, 1),    
                                                    convert_screenScaleFactor_to_slider(player_settings.screenScaleFactor).ToString()));
                // Quality nodes are built from the enum type, and the current level is selected by
                // its enum name. That is why restore_default_settings also selects by name.
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("Quality",
                        MachDataElementUtil.CreateControlNodes(typeof(DORNEMEX.GameState.Settings.DORNEMEXQualityLevel)), 
                        Enum.GetName(typeof(DORNEMEX.GameState.Settings.DORNEMEXQualityLevel), player_settings.graphicQuality)));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("   Antialiasing",
                        MachDataElementUtil.CreateBoolControlNodes(ONOFF_LABELS, false), 
                        convert_to_true_false_string(player_settings.antialiasing)));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("   Bloom",
                        MachDataElementUtil.CreateControlNodes(ONOFF_LABELS), 
                        player_settings.bloom.ToString()));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("   Lens Flare",
                        MachDataElementUtil.CreateBoolControlNodes(ONOFF_LABELS, false), 
                        convert_to_true_false_string(player_settings.lensFlare)));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("   Replay Depth of Field",
                        MachDataElementUtil.CreateBoolControlNodes(ONOFF_LABELS, false), 
                        convert_to_true_false_string(player_settings.replayDepthOfFieldEnabled)));
                settings.Add(MachDataElementUtil.MakeVListSubDataElement("   Shadow Quality",
                        MachDataElementUtil.CreateControlNodes(typeof(DORNEMEX.GameState.Settings.DORNEMEXShadowQuality)), 
                        player_settings.shadowQuality.ToString()));
            }

            // If player settings are missing, the list is initialized empty, and later id lookups
            // depend on how the controller handles a missing id.
            m_visual_settings_controller.Initialize(settings, "Resolution", m_anim_system);

            if (!use_display_list)
            {
                // With a single display, the monitor entry is shown but disabled.
                set_as_not_selectable("Screen Number");
            }

                set_hidden("Screen Adjustment");
            // The snapshot is taken after all the enabling and hiding above, so HaveMadeChanges
            // reports only edits made later.
            m_visual_settings_controller.SaveSnapshot();
        }

        bool have_made_changes()
        {
            return m_visual_settings_controller.ChangedFromSnapshot();
        }
        #endregion

        //---------------------------------------------------------------------
        #region Mach Hookins

        protected override void mach_init()
        {
            // The list is built before the message handlers are registered, so no handler can run
            // against an uninitialized controller.
            init_settings_controller();

            m_msg_handler_registry.RegisterAction("SelectUp",               select_up);
            m_msg_handler_registry.RegisterAction("SelectDown",             select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft",             select_left);
            m_msg_handler_registry.RegisterAction("SelectRight",            select_right);

            m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById",           get_payload_by_id);
            m_msg_handler_registry.RegisterRequest<string, DORNEMEX.GameState.Settings.DORNEMEXQualityLevel>("GetQualityLevelPayloadById",           get_quality_payload_by_id);
            m_msg_handler_registry.RegisterRequest<string, DORNEMEX.GameState.Settings.DORNEMEXShadowQuality>("GetShadowQualityPayloadById",         get_shadow_quality_payload_by_id);
            m_msg_handler_registry.RegisterRequest<string, bool>("GetBoolPayloadById",      get_bool_payload_by_id);

            m_msg_handler_registry.RegisterAction("SetDefaults",            restore_default_settings);

            // Immediate actions run synchronously, unlike the coroutine actions above. Callers
            // must use the message strings exactly as registered here.
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAsSeletable",        set_as_selectable);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAsNotSeletable",     set_as_not_selectable);
            m_msg_handler_registry.RegisterImmediateAction("SetupDefaultOptions",           setup_default_options);

            // These rely on m_resolutions, which is filled by init_settings_controller above.
            m_msg_handler_registry.RegisterRequest<int>("GetResolutionX",           get_resolution_x);
            m_msg_handler_registry.RegisterRequest<int>("GetResolutionY",           get_resolution_y);

            m_msg_handler_registry.RegisterRequest<bool>("HaveMadeChanges",   have_made_changes);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_visual_settings_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_visual_settings_controller.TransitionOff();
        }
        #endregion
    }

    /// <summary>
    /// Result handed back when the PC screen closes. The base stores the exit action, and selection
    /// says what was chosen.
    /// </summary>
    public class Options_MachVisualSettingsPCReturn : HandlerReturn {
        public enum ReturnValue {
            EXIT,
            NONE
        }

        public ReturnValue selection;

        public Options_MachVisualSettingsPCReturn(HandlerAction action_to_exit) : base(action_to_exit) {}
    }
}
