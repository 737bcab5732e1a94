/*
 * Runs the adjust-settings popup for a lobby. It starts from a PartialTrackSettings snapshot and
 * returns the chosen values in a Multiplayer_AdjustSettingsReturn. On entry it fills the screen
 * from the snapshot, then the update coroutine polls input once per frame, sends navigation
 * messages, and reads the current choices back by row id. After every left/right change, and after
 * a reset, run_tests_and_adjustments re-applies the rules that tie the wear, flags and stages rows
 * to the race length. Accepting or cancelling with edits first opens a confirmation popup. The
 * loop also ends when the network connection is gone or it is time to go to the track.
 */
using System;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings
{
    using MachUI;                   // UI things
    using GameState;
    using Screens.Popups.MachPopup;
    using Elements.MachElements;    // UI things

    /// <summary>
    /// Result handed back to the caller. Only the save path sets accept to true; other paths leave
    /// the lobby fields at their defaults unless the preset value from mach_transition_on is still
    /// in place.
    /// </summary>
    public class Multiplayer_AdjustSettingsReturn : HandlerReturn
    {
        public bool accept;

        public TrackSettingsConfig.WearFactorType lobbyWear;
        public TrackSettingsConfig.RaceLengthType lobbyLength;
        public TrackSettingsConfig.FlagSettingsType lobbyFlag;
        public bool lobbyStage;

        public Multiplayer_AdjustSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Multiplayer_AdjustSettingsHandler : AMachScreenHandler<Multiplayer_AdjustSettingsReturn>
    {
        #region Member Fields


        /// <summary>
        /// Baseline used by set_defaults and were_changes_made; it is filled once in the
        /// constructor and never changed afterwards.
        /// </summary>
        PartialTrackSettings m_starting_settings;

        /// <summary>
        /// Ends the mach_update loop; set by either button path or by run_update.
        /// </summary>
        bool m_should_exit = false;

        // screen name, track (entry/exit handler)
        public Multiplayer_AdjustSettingsHandler(
            HandlerAction action_to_enter,
            TrackSettingsConfig.RaceLengthType length,
            TrackSettingsConfig.WearFactorType wear,
            TrackSettingsConfig.FlagSettingsType flags,
            bool stages) : base (typeof (Multiplayer_AdjustSettings).ToString (), action_to_enter)
        {
            // The struct field starts zero-initialized, so all four values are assigned here.
            m_starting_settings.length = length;
            m_starting_settings.wear = wear;
            m_starting_settings.flag = flags;
            m_starting_settings.stage = stages;
        }

        protected override bool m_uses_screen_history_system { get { return false; } }

        #endregion Constructors

        #region AMachScreenHandler

        protected override IEnumerator mach_transition_on() 
        {
            // The title is set before the rows are built, and "InitializeButtons" must come before
            // any other message that looks up a row.
            m_screen.DoImmediateAction <string> ("SetTitle", "ADJUST SETTINGS");
            m_screen.DoImmediateAction <PartialTrackSettings> ("InitializeButtons", m_starting_settings);

            // Locks are applied before the screen transitions on, so a short starting race appears
            // with its rows already disabled.
            yield return run_tests_and_adjustments ();
            yield return base.mach_transition_on ();

            // Preset result: HA_ERROR carrying the starting settings. The connection exits in
            // run_update and the cancel without edits set no value of their own.
            var ret = new Multiplayer_AdjustSettingsReturn (HandlerAction.HA_ERROR);

            ret.lobbyLength = m_starting_settings.length;
            ret.lobbyWear = m_starting_settings.wear;
            ret.lobbyFlag = m_starting_settings.flag;
            ret.lobbyStage = m_starting_settings.stage;
            
            SetReturnValue (ret);
        }

        protected override IEnumerator mach_update()
        {
            // Each frame handles at most one input, in priority order: accept, cancel, reset, then
            // up/down/right/left.
            while(!m_should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    // With no edits, accept closes at once. With edits, the list is hidden while a
                    // confirmation popup runs through the window manager.
                    if (were_changes_made ())
                    {
                        bool save_changes = true;

                        yield return m_screen.DoAction ("HideMenu");

                        var popupHandler = new DORNEMEX.UI.Screens.Popups.MachPopup.MachPopupHandler (HandlerAction.HA_ACCEPT);

                        yield return MachUIWindowManager.DoScreen (popupHandler);

                        // The popup's answer decides the path: if it declines, the menu is shown
                        // again and the loop keeps running.
                        save_changes = popupHandler.GetReturnValue ().accept;

                        if (save_changes)
                        {
                            var settings_make = new PartialTrackSettings();
                            // These reads use literal ids, which must match the labels in
                            // Multiplayer_AdjustSettingsConstants and the screen's rows.
                            settings_make.length = m_screen.GetValue <string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", "Race Length");
                            settings_make.wear = m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", "Tire Wear / Fuel Consumption");

                            bool flags_enabled = m_screen.GetValue<string, bool> ("GetBoolPayloadById", "Flags Enabled");
                            // Turns the on/off row back into a type: enabled always becomes
                            // CLASSIC, whatever non-NO_FLAGS type the lobby started with.
                            settings_make.flag = flags_enabled ? TrackSettingsConfig.FlagSettingsType.CLASSIC : TrackSettingsConfig.FlagSettingsType.NO_FLAGS;

                            settings_make.stage = m_screen.GetValue<string, bool> ("GetBoolPayloadById", "Stages Enabled");

                            var ret = new Multiplayer_AdjustSettingsReturn (HandlerAction.HA_CONFIRM);
                            ret.accept = true;

                            ret.lobbyLength = settings_make.length;
                            ret.lobbyWear = settings_make.wear;
                            ret.lobbyFlag = settings_make.flag;
                            ret.lobbyStage = settings_make.stage;

                            SetReturnValue (ret);

                            m_should_exit = true;
                        }
                        else
                        {
                            yield return m_screen.DoAction("ShowMenu");
                        }
                    }
                    else
                    {
                        // Accept without edits returns HA_ACCEPT with accept false and default
                        // lobby fields.
                        SetReturnValue (new Multiplayer_AdjustSettingsReturn (HandlerAction.HA_ACCEPT));
                        m_should_exit = true;
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Cancel with edits asks for confirmation first; cancel without edits exits
                    // directly.
                    if (were_changes_made ())
                    {
                        yield return m_screen.DoAction ("HideMenu");

                        // request if the player wants to discard settings
                        var popupHandler = new DORNEMEX.UI.Screens.Popups.MachPopup.MachPopupHandler (
                            HandlerAction.HA_BACK, "Discard Changes", "Are you sure you would like to discard your changes?",
                            "Discard", "Cancel", true);

                        yield return MachUIWindowManager.DoScreen (popupHandler);

                        var result = popupHandler.GetReturnValue ();

                        if (result.accept)
                        {
                            // Confirming the discard returns HA_CONFIRM with accept false and
                            // default lobby fields.
                            SetReturnValue (new Multiplayer_AdjustSettingsReturn (HandlerAction.HA_CONFIRM));
                            m_should_exit = true;
                        }
                        else
                        {
                            // Declining sets HA_BACK and returns to the menu; that value stays
                            // unless a later path replaces it.
                            SetReturnValue (new Multiplayer_AdjustSettingsReturn (HandlerAction.HA_BACK));
                            yield return m_screen.DoAction ("ShowMenu");
                        }
                    }
                    else
                    {
                        m_should_exit = true;
                    }
                }
                else if (m_input_state.ALT2_BTN)
                {
                    // Restores the starting values without touching locks; the adjustment pass
                    // then re-locks or unlocks rows to match the restored race length.
                    set_defaults ();

                    yield return run_tests_and_adjustments ();
                }
                else if (m_input_state.UP)
                    yield return m_screen.DoAction("SelectUp");
                else if (m_input_state.DOWN)
                    yield return m_screen.DoAction("SelectDown");
                else if (m_input_state.RIGHT)
                {
                    // Left/right can change the race length, so the locks are re-checked; up/down
                    // only change the row and skip this.
                    yield return m_screen.DoAction("SelectRight");

                    yield return run_tests_and_adjustments ();
                }
                else if (m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");

                    yield return run_tests_and_adjustments ();
                }

                // no need to see more than one frame of transition
                yield return null;

                // Runs once per loop pass, after the frame wait, so a lost connection or track
                // start ends the loop within a frame.
                run_update ();
            }
        }

        void run_update()
        {
            // A missing connection and the time to go to the track both end the loop the same way.
            INetGameConnection cxn = get_connection ();

            if (cxn == null)
            {
                m_should_exit = true;
            }
            else if (cxn.IsTimeToGoToTrack ())
            {
                m_should_exit = true;
            }
        }

        /// <summary>
        /// HA_EXIT with accept false and default lobby fields.
        /// </summary>
        public override Multiplayer_AdjustSettingsReturn GetExitValue()
        {
            return new Multiplayer_AdjustSettingsReturn(HandlerAction.HA_EXIT);
        }

        #endregion AMachScreenHandler

        #region DORNEMEX Corners

        /// <summary>
        /// Locks options by race length. For PERCENT_2 to PERCENT_4, wear is forced to 1X, flags
        /// off, and both are locked; stages are forced off and locked. PERCENT_7 unlocks wear and
        /// flags, but keeps stages off. PERCENT_13 unlocks wear, flags and stages, and 25, 50 and
        /// 100 do the same.
        /// </summary>
        IEnumerator run_tests_and_adjustments()
        {
            // Only race length drives the rules; lengths not listed in the switch leave every row
            // as it is.
            var race_length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Multiplayer_AdjustSettingsConstants.RACE_LENGTH_ID);

            switch (race_length)
            {
                case TrackSettingsConfig.RaceLengthType.PERCENT_2:
                case TrackSettingsConfig.RaceLengthType.PERCENT_3:
                case TrackSettingsConfig.RaceLengthType.PERCENT_4:
                    
                    // Only the wear row's selectability is tested; flags are locked and unlocked
                    // together with it, so they are taken to share its state.
                    if(m_screen.GetValue <string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        // reset them if they're enabled
                        m_screen.DoImmediateAction <TrackSettingsConfig.WearFactorType> ("SetTireWear", TrackSettingsConfig.WearFactorType.WEAR_1X);
                        m_screen.DoImmediateAction<bool> ("SetFlagOption", false);

                        m_screen.DoImmediateAction<string> ("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction<string> ("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                    }

                    // RACES LESS THAN 15% CANT DO STAGES
                    if (m_screen.GetValue<string,bool> ("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.STAGES_ID))
                    {
                        m_screen.DoImmediateAction<bool> ("SetStageOption", false);
                        m_screen.DoImmediateAction <string> ("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                    }

                    break;

                case TrackSettingsConfig.RaceLengthType.PERCENT_7:
                    
                    // Unlocking does not restore values. For example, PERCENT_3 sets wear to 1X
                    // and flags off, and moving to PERCENT_7 re-enables both rows but keeps 1X and
                    // off.
                    if(!m_screen.GetValue <string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        // RACES >= 7 laps allow wear, if it was disabled re-set it
                        m_screen.DoImmediateAction <string> ("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction <string> ("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                    }

                    // RACES LESS THAN 15% CANT DO STAGES
                    if (m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.STAGES_ID))
                    {
                        m_screen.DoImmediateAction <bool> ("SetStageOption", false);
                        m_screen.DoImmediateAction<string> ("SetOptionAsDisabled", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                    }

                    break;

                case TrackSettingsConfig.RaceLengthType.PERCENT_13:
                    // Each step checks the current state first, so running this repeatedly with
                    // the same length changes nothing.
                    if(!m_screen.GetValue <string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID))
                    {
                        m_screen.DoImmediateAction <string> ("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
                        m_screen.DoImmediateAction <string> ("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
                    }

                    // RACES MORE THAN 15% GET STAGES
                    if (!m_screen.GetValue<string, bool>("IsOptionSelectable", Multiplayer_AdjustSettingsConstants.STAGES_ID))
                    {
                        m_screen.DoImmediateAction <string> ("SetOptionAsEnabled", Multiplayer_AdjustSettingsConstants.STAGES_ID);
                    }

                    break;

                case TrackSettingsConfig.RaceLengthType.PERCENT_25:
                case TrackSettingsConfig.RaceLengthType.PERCENT_50:
                case TrackSettingsConfig.RaceLengthType.PERCENT_100:
                    // The longer lengths reuse the PERCENT_13 branch, so wear, flags and stages
                    // all become selectable.
                    goto case TrackSettingsConfig.RaceLengthType.PERCENT_13;
            }

            yield break;
        }

        void set_defaults()
        {
            // Writes the starting values back through the same messages the screen registers, with
            // race length first; callers must run run_tests_and_adjustments afterwards to fix the
            // locks.
            m_screen.DoImmediateAction<TrackSettingsConfig.RaceLengthType> ("SetRaceLength", m_starting_settings.length);
            m_screen.DoImmediateAction<TrackSettingsConfig.WearFactorType> ("SetTireWear", m_starting_settings.wear);

            bool flags_enabled = m_starting_settings.flag != TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
            m_screen.DoImmediateAction<bool> ("SetFlagOption", flags_enabled);

            m_screen.DoImmediateAction<bool> ("SetStageOption", m_starting_settings.stage);
        }

        bool were_changes_made()
        {
            // Reads all four rows back from the screen and compares them with the starting
            // snapshot.
            var t1 = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Multiplayer_AdjustSettingsConstants.RACE_LENGTH_ID);
            var t2 = m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", Multiplayer_AdjustSettingsConstants.TIRE_WEAR_ID);
            var t3 = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_AdjustSettingsConstants.FLAGS_ID);
            var t4 = m_screen.GetValue<string, bool>("GetBoolPayloadById", Multiplayer_AdjustSettingsConstants.STAGES_ID);

            // Flags are compared as on/off. For example, a starting type other than NO_FLAGS with
            // the row on counts as unchanged, because both sides are true.
            bool start_flags_enabled = t3 != (m_starting_settings.flag != TrackSettingsConfig.FlagSettingsType.NO_FLAGS);
            bool start_stages_enabled = t4 != m_starting_settings.stage;

            return (t1 != m_starting_settings.length ||
                   (t2 != m_starting_settings.wear) ||
                   start_flags_enabled ||
                   start_stages_enabled);
        }

        // in order to lock the PN to the track -> pull this off the game state object
        static INetGameConnection get_connection()
        {
            // Returns null when there is no net game model, and run_update treats that as a reason
            // to exit.
            var netGameModel = GSProxy.gameState.GetNetGameModel();

            if (netGameModel == null)
            {
                return null;
            }

            return netGameModel.Connection();
        }
        #endregion DORNEMEX Corners
    }

    /// <summary>
    /// Row ids; each must equal the label string the screen passes to MakeVListSubDataElement,
    /// because lookups match rows by that text.
    /// </summary>
    class Multiplayer_AdjustSettingsConstants
    {
        public const string TIRE_WEAR_ID = "Tire Wear / Fuel Consumption";
        public const string RACE_LENGTH_ID = "Race Length";
        public const string FLAGS_ID = "Flags Enabled";
        public const string STAGES_ID = "Stages Enabled";
    }

    /// <summary>
    /// Value type, so assigning it to the handler field or passing it in a message copies the four
    /// fields.
    /// </summary>
    public struct PartialTrackSettings
    {
        public TrackSettingsConfig.WearFactorType wear;
        public TrackSettingsConfig.RaceLengthType length;
        public TrackSettingsConfig.FlagSettingsType flag;

        public bool stage;

        /// <summary>
        /// Private, so code outside the struct sets the fields directly, as the handler does.
        /// </summary>
        PartialTrackSettings(TrackSettingsConfig.RaceLengthType _length,
            TrackSettingsConfig.WearFactorType _wear, TrackSettingsConfig.FlagSettingsType _flag, bool _stage)
        {
            wear = _wear;
            length = _length;
            flag = _flag;

            stage = _stage;
        }
    }
}
