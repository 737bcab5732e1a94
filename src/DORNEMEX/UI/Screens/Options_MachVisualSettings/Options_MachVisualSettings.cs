/*
 * Drives the console-style visual settings screen, which has a single "Screen Adjustment" slider
 * that previews a UI scale change live and can either keep or discard it.
 * Options_MachVisualSettings builds the list from the player's saved screenScaleFactor and answers
 * named messages (SelectUp/Down/Left/Right, GetPayloadById, SetDefaults) registered in mach_init.
 * Options_MachVisualSettingsHandler polls input each frame, sends those messages, turns the slider
 * position back into a scale factor and writes it into the shared settings data. Confirm or
 * discard popups appear only when the slider differs from the value captured at transition-on. The
 * result goes back through Options_MachVisualSettingsReturn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Screens.Popups.MachPopup;

namespace DORNEMEX.UI.Screens.Options_MachVisualSettings
{
    public class Options_MachVisualSettings : AMachScreen
    {
        //---------------------------------------------------------------------
        #region Private instance variables

        [SerializeField]
        MachBasicVerticalListController m_visual_settings_controller;

        /// <summary>
        /// This string is both the title and the id of the only list entry. The handler declares
        /// the same text separately to query it, so the two strings must stay identical.
        /// </summary>
        const string SCREEN_ADJ =           "Screen Adjustment";
        #endregion


        //---------------------------------------------------------------------
        #region Message Handler functions

        IEnumerator select_up() { yield return m_visual_settings_controller.SelectUp(); }
        IEnumerator select_down() { yield return m_visual_settings_controller.SelectDown(); }
        IEnumerator select_left() { yield return m_visual_settings_controller.SelectLeft(); }
        IEnumerator select_right() { yield return m_visual_settings_controller.SelectRight(); }

        /// <summary>
        /// Returns the payload of the entry's selected node as an int. For the slider this is the
        /// node index, 0 through 60.
        /// </summary>
        int get_payload_by_id(string id) { return m_visual_settings_controller.GetPayloadById<int>(id); }

        /// <summary>
        /// Selects slider id "60", the end of the 0–60 range that the conversion pairs with scale
        /// 1f. Only the list selection changes here; the handler applies it to the settings
        /// afterwards.
        /// </summary>
        IEnumerator restore_default_settings()
        {
            m_visual_settings_controller.SetSubControlSelectedById(SCREEN_ADJ,     "60");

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
        /// Makes one node per step from min_value to max_value inclusive, with a running index and
        /// the value's text. For (0, 60, 1) that is 61 nodes, indices 0..60, texts "0".."60".
        /// step_value must be positive for the loop to advance.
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
        /// Passes the title as both the display title and the id, so later lookups by id use the
        /// title text.
        /// </summary>
        MachVListSubDataElement make_data_element<TPayload>(string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            MachVListSubDataElement ret = new MachVListSubDataElement(title, title, values, selected_id);
            return ret;
        }

        MachVListCategory make_category(string title)
        {
            // Like data elements, a category uses its title as its id.
            MachVListCategory ret = new MachVListCategory(title, title);
            return ret;
        }

        /// <summary>
        /// Maps a scale factor from the 0.85–1 range onto the 0–60 slider range and rounds it to a
        /// whole slider position. The handler's method of the same name calls Map with these ranges
        /// swapped to go back.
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
        /// When no settings data exists, the list is initialized empty. The screen then has no
        /// slider, and any lookup of SCREEN_ADJ depends on how the controller handles a missing id.
        /// </summary>
        void init_settings_controller()
        {
            List<MachVListSubDataElement> settings = new List<MachVListSubDataElement>();

            DORNEMEX.GameState.Settings.Data player_settings = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();

            if (player_settings != null) {
                // The selected id is the rounded slider position as text, which matches the texts
                // produced by create_slider_control_nodes(0, 60, 1).
                settings.Add(make_data_element<int>(SCREEN_ADJ,     create_slider_control_nodes(0, 60, 1),    
                    convert_screenScaleFactor_to_slider(player_settings.screenScaleFactor).ToString()));
            }


            m_visual_settings_controller.Initialize(settings, SCREEN_ADJ, m_anim_system);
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

            // The handler reads the slider through this request, keyed by SCREEN_ADJ.
            m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById",           get_payload_by_id);

            m_msg_handler_registry.RegisterAction("SetDefaults", restore_default_settings);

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
    /// Result handed back when the screen closes. The action passed to the base records how it was
    /// left, and selection says what was chosen.
    /// </summary>
    public class Options_MachVisualSettingsReturn : HandlerReturn {
        public enum ReturnValue {
            EXIT,
            NONE
        }

        public ReturnValue selection;

        public Options_MachVisualSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit) {}
    }

    /// <summary>
    /// Runs the input loop for Options_MachVisualSettings and owns applying and saving the scale
    /// factor.
    /// </summary>
    public class Options_MachVisualSettingsHandler : AMachScreenHandler<Options_MachVisualSettingsReturn>
    {
        //---------------------------------------------------------------------
        #region Constructor

        public Options_MachVisualSettingsHandler() : base(typeof(Options_MachVisualSettings).ToString(), HandlerAction.HA_PRESENT)
        {}

        #endregion

        //---------------------------------------------------------------------
        #region Private instance variables

        const string SCREEN_ADJ = "Screen Adjustment";

        /// <summary>
        /// Scale factor in effect when the screen opened. It is used to detect changes and to
        /// restore on discard, and stays 1f if no settings data exists.
        /// </summary>
        float original_ui_screen_size = 1f;

        #endregion

        //---------------------------------------------------------------------
        #region Private helper functions

        float convert_screenScaleFactor_to_slider(int sliderValue)
        {
            return DORNEMEXMath.Map(0,
                               60,
                               0.85f,
                               1f,
                               sliderValue);
        }
        #endregion

        //---------------------------------------------------------------------
        #region Mach Hookins

        protected override IEnumerator mach_transition_on()
        {
            // Captured before the base transition runs, so the value is in place before any input
            // is handled.
            DORNEMEX.GameState.Settings.Data player_settings = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
            if (player_settings != null) {
                original_ui_screen_size = player_settings.screenScaleFactor;
            }

            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            // Each pass handles at most one input, checked in a fixed priority: accept, cancel,
            // ALT2, up, down, right, left. Then it waits one frame.
            bool should_exit = false;

            while(!should_exit)
            {
                // ClearInput runs first in every branch so the same press is not handled again on
                // the next frame.
                if(m_input_state.ACCEPT_BTN)
                {
                    ClearInput();

                    // With no change, the screen exits with HA_ACCEPT without saving. With a
                    // change, the player must confirm through a popup first.
                    if (changes_were_made()) {
                        var popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);

                        yield return DORNEMEX.UI.MachUI.MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().accept) {
                            // The return value is set before the new scale is applied and saved to
                            // the memory card. The loop then stops after this pass. If the popup
                            // is declined, the screen stays open.
                            float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", SCREEN_ADJ));

                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);

                            yield return set_changes(screen_size, true);
                        }
                    }
                    else {
                        should_exit = exit_screen(HandlerAction.HA_ACCEPT);
                    }
                }
                else if(m_input_state.CANCEL_BTN)
                {
                    ClearInput();

                    // Left and right already wrote the previewed scale into the settings, so
                    // discarding has to put the original value back.
                    if (changes_were_made()) {
                        var popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "Discard Changes", "Are you sure you would like to discard your changes?",
                                                                                   "Discard", "Cancel", true);
                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().accept) {
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);

                            // Reset the original value in this case.
                            yield return set_changes(original_ui_screen_size, true);
                        }
                    }
                    else {
                        // Nothing changed, so the screen exits with HA_BACK without touching the
                        // settings.
                        should_exit = exit_screen(HandlerAction.HA_BACK);
                    }
                }
                else if(m_input_state.ALT2_BTN)
                {
                    ClearInput();

                    play_sound(HandlerAction.HA_OPTION);

                    // Defaults go through the screen first, and then the resulting slider value is
                    // applied as a live preview. It is not saved until the player accepts.
                    yield return m_screen.DoAction("SetDefaults");

                    float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", SCREEN_ADJ));

                    yield return set_changes(screen_size);
                }
                else if(m_input_state.UP)
                {
                    ClearInput();

                    yield return m_screen.DoAction("SelectUp");
                }
                else if(m_input_state.DOWN)
                {
                    ClearInput();

                    yield return m_screen.DoAction("SelectDown");
                }
                else if(m_input_state.RIGHT)
                {
                    ClearInput();

                    // After the selection moves, the new slider value is applied right away
                    // without saving, so the player sees the scale while adjusting it. Up and down
                    // only move the selection.
                    yield return m_screen.DoAction("SelectRight");

                    float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", SCREEN_ADJ));

                    yield return set_changes(screen_size);
                }
                else if(m_input_state.LEFT)
                {
                    ClearInput();

                    yield return m_screen.DoAction("SelectLeft");

                    float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", SCREEN_ADJ));

                    yield return set_changes(screen_size);
                }

                // Yields one frame per pass so the loop polls input once per frame.
                yield return null;
            }
        }

        public override Options_MachVisualSettingsReturn GetExitValue()
        {
            // This exit value carries HA_EXIT and leaves selection at its default, the first enum
            // member EXIT.
            return new Options_MachVisualSettingsReturn(HandlerAction.HA_EXIT);
        }
        #endregion

        //---------------------------------------------------------------------
        #region Private helper functions

        bool changes_were_made()
        {
            // Converts the current slider position to a scale and compares it with the scale
            // captured at transition-on.
            float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", SCREEN_ADJ));
            return screen_size != original_ui_screen_size;
        }

        /// <summary>
        /// Records an EXIT selection with the given action as the screen's return value. It always
        /// returns true, so callers can assign the result straight to should_exit.
        /// </summary>
        bool exit_screen(HandlerAction action_to_exit)
        {
            Options_MachVisualSettingsReturn ret = new Options_MachVisualSettingsReturn(action_to_exit);

            ret.selection = Options_MachVisualSettingsReturn.ReturnValue.EXIT;

            SetReturnValue(ret);

            return true;
        }

        /// <summary>
        /// Writes the scale into the shared settings data if it exists, and saves to the memory
        /// card only when save is true. Unsaved writes still affect the live settings.
        /// </summary>
        IEnumerator set_changes(float screen_size, bool save = false)
        {
            DORNEMEX.GameState.Settings.Data player_settings = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
            if (player_settings != null) {
                player_settings.screenScaleFactor = screen_size;
            }

            if (save) {
                yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
            }
        }
        #endregion
    }
}
