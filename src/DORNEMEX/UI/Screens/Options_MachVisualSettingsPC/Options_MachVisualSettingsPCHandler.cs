/*
 * Runs the PC visual settings screen. On each input frame it forwards navigation to the screen,
 * and after any move that can change Screen Adjustment it writes the matching scale factor
 * straight into the in-memory settings data without saving. Accepting with changes asks for
 * confirmation, then applies resolution and fullscreen through Unity, stores the monitor choice in
 * PlayerPrefs, copies the quality options into the settings data and saves. Discarding writes back
 * the scale factor captured when the screen opened and saves it, because navigation has already
 * overwritten that value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Options_MachVisualSettingsPC
{
    public class Options_MachVisualSettingsPCHandler : AMachScreenHandler<Options_MachVisualSettingsPCReturn>
    {
        /// <summary>
        /// Scale factor captured in mach_transition_on so that a discard can restore it; it stays
        /// 1.0 if the settings data was null at that moment.
        /// </summary>
        float original_ui_screen_size = 1.0f;

        public Options_MachVisualSettingsPCHandler() : base(typeof(Options_MachVisualSettingsPC).ToString(), HandlerAction.HA_PRESENT) { }

        /// <summary>
        /// Passes the integer Screen Adjustment position to DORNEMEXMath.Map together with the
        /// bounds 0 and 60 and the bounds 0.85 and 1.0; set_changes stores the float it returns as
        /// screenScaleFactor.
        /// </summary>
        private float convert_screenScaleFactor_to_slider(int sliderValue)
        {
            return DORNEMEXMath.Map(0, 60, 0.85f, 1.0f, sliderValue);
        }

        protected override IEnumerator mach_transition_on()
        {
            // The snapshot is taken before the base transition, so it holds the stored value
            // before any navigation on this screen can change it.
            Data data = GSProxy.playerState.GetSettingsData();
            if(data != null){
                original_ui_screen_size = data.screenScaleFactor;
            }

            yield return base.mach_transition_on();

            // Runs only after the base transition has finished, and runs again after every up,
            // down, left and right move.
            adjust_options();
        }

        private void adjust_options()
        {
            m_screen.DoImmediateAction("SetupDefaultOptions");
        }

        protected override IEnumerator mach_update()
        {
            // Each pass handles at most one input, checked in the order accept, cancel, reset, up,
            // down, right, left, and then waits one frame.
            bool should_exit = false;
            while (false == should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    // Input is cleared before any popup opens so that the same press is not read
                    // again on the next pass.
                    ClearInput();

                    // With nothing changed, accept exits at once with HA_ACCEPT; if the confirm
                    // popup is declined, the loop just continues.
                    if (changes_were_made())
                    {
                        MachPopupHandler popupHandler = new MachPopupHandler(
                                                        HandlerAction.HA_ACCEPT);
                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().accept)
                        {
                            float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", "Screen Adjustment"));
                            // Width, height and the fullscreen flag are applied immediately
                            // through Unity rather than being stored in the settings data.
                            Screen.SetResolution(m_screen.GetValue<int>("GetResolutionX"), m_screen.GetValue<int>("GetResolutionY"), m_screen.GetValue<string, bool>("GetBoolPayloadById", "Fullscreen"));

                            // The monitor choice goes to PlayerPrefs under its own key, outside
                            // the settings data that set_changes saves.
                            PlayerPrefs.SetInt("UnitySelectMonitor", m_screen.GetValue<string, int>("GetPayloadById", "Screen Number"));
                            Data data = GSProxy.playerState.GetSettingsData();
                            // If the settings data is null, the quality fields are skipped, but
                            // resolution and monitor are already applied and the screen still
                            // exits.
                            if(data != null){
                            data.VSync = m_screen.GetValue<string, int>("GetPayloadById", "VSync");
                            data.graphicQuality = m_screen.GetValue<string, DORNEMEXQualityLevel>("GetQualityLevelPayloadById", "Quality");
                            // Boolean rows are stored as 0 or 1 through Convert.ToInt32; ids with
                            // leading spaces must match the screen's option ids exactly.
                            data.antialiasing = System.Convert.ToInt32(m_screen.GetValue<string, bool>("GetBoolPayloadById", "   Antialiasing"));
                            data.bloom = m_screen.GetValue<string, int>("GetPayloadById", "   Bloom");
                            data.lensFlare = System.Convert.ToInt32(m_screen.GetValue<string, bool>("GetBoolPayloadById", "   Lens Flare"));
                            data.replayDepthOfFieldEnabled = System.Convert.ToInt32(m_screen.GetValue<string, bool>("GetBoolPayloadById", "   Replay Depth of Field"));
                            data.shadowQuality = m_screen.GetValue<string, DORNEMEXShadowQuality>("GetShadowQualityPayloadById", "   Shadow Quality");
                            }
                            // The return value is set before the save, but the loop only ends
                            // after this pass, so the save below still completes.
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);

                            yield return set_changes(screen_size, true);
                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_ACCEPT);
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    if (changes_were_made())
                    {
                        MachPopupHandler popupHandler = new MachPopupHandler(
                                                        HandlerAction.HA_BACK,
                                                        "Discard Changes",
                                                        "Are you sure you would like to discard your changes?",
                                                        "Discard",
                                                        "Cancel",
                                                        true);
                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().accept)
                        {
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM);
                            // Restores the scale factor captured on entry and saves it, undoing
                            // the unsaved writes made by left and right moves.
                            yield return set_changes(original_ui_screen_size, true);
                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_BACK);
                    }
                }
                else if (m_input_state.ALT2_BTN)
                {
                    ClearInput();
                    play_sound(HandlerAction.HA_OPTION);
                    // Resets to defaults and then writes the resulting scale factor without
                    // saving, the same way left and right do.
                    yield return m_screen.DoAction("SetDefaults");
                    float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", "Screen Adjustment"));
                    yield return set_changes(screen_size, false);

                }
                else if (m_input_state.UP)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectUp");
                    adjust_options();
                }
                else if (m_input_state.DOWN)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectDown");
                    adjust_options();
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                    // Any horizontal move may have changed Screen Adjustment, so the scale factor
                    // is rewritten, unsaved, after every left or right move, whatever row is
                    // selected.
                    float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", "Screen Adjustment"));
                    yield return set_changes(screen_size, false);
                    adjust_options();
                }
                else if (m_input_state.LEFT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                    float screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", "Screen Adjustment"));
                    yield return set_changes(screen_size, false);
                    adjust_options();
                }
                yield return null;
            }
        }

        public override Options_MachVisualSettingsPCReturn GetExitValue()
        {
            return new Options_MachVisualSettingsPCReturn(HandlerAction.HA_EXIT);
        }

        private bool changes_were_made()
        {
            return m_screen.GetValue<bool>("HaveMadeChanges");
        }

        /// <summary>
        /// Always returns true so that callers can assign the result to should_exit; the selection
        /// is EXIT for every exit action.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit)
        {
            Options_MachVisualSettingsPCReturn ret = new Options_MachVisualSettingsPCReturn(action_to_exit);
            ret.selection = Options_MachVisualSettingsPCReturn.ReturnValue.EXIT;
            SetReturnValue(ret);
            return true;
        }

        /// <summary>
        /// A null settings data skips the write but still saves when save is true; with save false
        /// nothing is persisted, and the value lives only in memory until a later save.
        /// </summary>
        private IEnumerator set_changes(float screen_size, bool save)
        {
            Data sda = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
            if(sda != null){
                sda.screenScaleFactor = screen_size;
            }
            if (save)
            {
                yield return MemCardSystem.Save();
            }
        }

    }

    /// <summary>
    /// Option ids for this screen; each must equal the literal the handler passes to
    /// GetPayloadById, including the three leading spaces on the indented quality rows.
    /// </summary>
    class Options_MachVisualSettingsPCConstants
    {
        public const string RESOLUTION = "Resolution";
        public const string FULLSCREEN = "Fullscreen";
        public const string VSYNC      = "VSync";

        public const string SCREEN_NUMBER     = "Screen Number";
        public const string SCREEN_ADJ  = "Screen Adjustment";
        
        public const string QUALITY           = "Quality";
        public const string ANTIALIASING      = "   Antialiasing";
        public const string BLOOM             = "   Bloom";
        public const string LENS_FLARE        = "   Lens Flare";
        public const string REPLAY_DEPTH_OF_FIELD = "   Replay Depth of Field";
        public const string SHADOW_QUALITY    = "   Shadow Quality";
    }
}
