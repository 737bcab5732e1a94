/*
 * Runs the race-settings screen that is shared by the quick race, championship, career, intro and
 * options flows, and stores the chosen values back into game state. On entry it picks the title
 * and which rows to hide from `m_source`. The update loop then polls input once per frame. Left
 * and right change values, so after each one `run_tests_and_adjustments` reapplies the rules that
 * tie rows to each other. Accept or cancel compares the rows against stored data through
 * `were_changes_made`, may ask for confirmation in a popup, and then writes the values through
 * `set_new_settings` and `set_track_settings`, which ends with a memory-card save. The NONE and
 * OPTIONS sources switch the game mode to QUICK_RACE in the constructor and back to MAIN_MENU when
 * the screen transitions off.
 */
using System.Collections;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using MachPopup = DORNEMEX.UI.Screens.Popups.MachPopup;

using DORNEMEX.GameState;
using static DORNEMEX.GameState.TrackSettings;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Utility.MemCard;
using Settings = DORNEMEX.GameState.Settings;
using TrackSettings = DORNEMEX.GameState.TrackSettings;

using System;

namespace DORNEMEX.UI.Screens.Common_MachAdjustSettings
{
  //========================= return value
  public class Common_MachAdjustSettingsReturn : HandlerReturn
  {
    public Common_MachAdjustSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit)
    {
    }
    
    /// <summary>
    /// Starts true. Only a cancel from the NONE source sets it to false, which tells the caller not
    /// to go on.
    /// </summary>
    public bool proceed = true;
  }

  public class Common_MachAdjustSettingsHandler : AMachScreenHandler<Common_MachAdjustSettingsReturn>
  {
    /// <summary>
    /// Chooses the title, the hidden rows, whether accept and cancel ask for confirmation, and
    /// whether track settings are written for every game mode or only the current one.
    /// </summary>
    private ScreenSource m_source;

    /// <summary>
    /// For NONE and OPTIONS the game mode becomes QUICK_RACE while the screen is open, and
    /// mach_transition_off puts it back to MAIN_MENU.
    /// </summary>
    public Common_MachAdjustSettingsHandler(ScreenSource source, string screen, HandlerAction action_to_enter) : base(screen, action_to_enter)
    {
      m_source = source;

      if ((m_source == ScreenSource.NONE) || (m_source == ScreenSource.OPTIONS))
      {
        //Set game mode to correct setting screen
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
      }
    }

    /// <summary>
    /// The order matters. Buttons are initialized first, then rows are hidden for the source, and
    /// only then does run_tests_and_adjustments fix the dependent rows to match the loaded values,
    /// before the base transition plays.
    /// </summary>
    protected override IEnumerator mach_transition_on()
    {
      //Initialize based on game state
      m_screen.DoImmediateAction("InitializeButtons", GSProxy.gameState.GetGameStatePolicy().shouldAllowStageQualifying);

      // Exactly one of the two AI rows stays visible: career shows the career AI factor and every
      // other source shows the standard AI factor. were_changes_made compares the same row for
      // each source.
      if (m_source != ScreenSource.CAREER)
      {
        //If not career, hide career ai
        m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CAREER_AI_FACTOR_ID);
      }
      else
      {
        //set only ai factor
        m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.AI_FACTOR_ID);
      }

      //Configure screen based on source - cornertitle, backbutton, title, setting stuff
      switch (m_source)
      {
        // NONE has no case here, so that source sets no title and hides no mode rows beyond the AI
        // row chosen above.
        case ScreenSource.INTRO:
          m_screen.DoImmediateAction("HideCornerTitle");
          m_screen.DoImmediateAction("ShowBackButton", true);
          m_screen.DoImmediateAction("SetTitle", "QUICK RACE SETTINGS");
          m_screen.DoImmediateAction("ShowBigHeader", true);
          break;
        case ScreenSource.OPTIONS:
          m_screen.DoImmediateAction("SetTitle", "QUICK RACE SETTINGS");
          m_screen.DoImmediateAction("ShowBigHeader", true);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CAREER_MODE_ID);
          break;
        // When the policy disallows stage qualifying the title switches to split screen, and the
        // race session value is read from SPLIT_SCREEN_ID instead of RACE_MODE_ID both when saving
        // and when comparing.
        case ScreenSource.RACE:
          m_screen.DoImmediateAction("HideCornerTitle");
          string title = "QUICK RACE SETTINGS";
          if(GSProxy.gameState.GetGameStatePolicy().shouldAllowStageQualifying == false)
          {
            title = "SPLIT SCREEN SETTINGS";
          }
          m_screen.DoImmediateAction("SetTitle", title);
          m_screen.DoImmediateAction("ShowBigHeader", true);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CAREER_MODE_ID);
          break;
        case ScreenSource.CHAMPIONSHIP:
          m_screen.DoImmediateAction("HideCornerTitle");
          m_screen.DoImmediateAction("SetTitle", "CHAMPIONSHIP MODE SETTINGS");
          m_screen.DoImmediateAction("ShowBigHeader", true);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.RACE_MODE_ID);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CAREER_MODE_ID);
          break;
        case ScreenSource.CAREER:
          m_screen.DoImmediateAction("HideCornerTitle");
          m_screen.DoImmediateAction("SetTitle", "CAREER MODE SETTINGS");
          m_screen.DoImmediateAction("ShowBigHeader", true);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.RACE_MODE_ID);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
          break;
      }

      // Brings the AI custom, length-dependent and custom-setup rows in line with the values just
      // loaded, before the screen is shown.
      run_tests_and_adjustments();

      yield return base.mach_transition_on();
    }

    /// <summary>
    /// Each loop pass handles at most one input and yields an action or a frame. The loop ends as
    /// soon as a branch sets a return value.
    /// </summary>
    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      // Read once for the whole time the screen is open. It decides whether the race session value
      // comes from the quick race row or the split screen row.
      bool allow_full_qualify = GSProxy.gameState.GetGameStatePolicy().shouldAllowStageQualifying;

      while (should_exit == false)
      {
        if (m_input_state.ACCEPT_BTN == true)
        {
          // The NONE source saves on every accept with no comparison and no popup. Other sources
          // only offer to save when at least one row differs from stored data; with nothing
          // changed they exit with HA_ACCEPT and write nothing.
          if ((m_source == ScreenSource.NONE) || were_changes_made(allow_full_qualify))
          {
            bool save_changes = true;
            if (m_source != ScreenSource.NONE)
            {
              // The menu is hidden behind the popup for every source except OPTIONS, and is shown
              // again further down if the player declines.
              if (m_source != ScreenSource.OPTIONS)
              {
                yield return m_screen.DoAction("HideMenu");
              }

              MachPopup.MachPopupHandler popupHandler = new MachPopup.MachPopupHandler(HandlerAction.HA_ACCEPT);
              yield return MachUIWindowManager.DoScreen(popupHandler);
              // The popup's accept flag decides whether the edits are written.
              save_changes = popupHandler.GetReturnValue().accept;
            }

            if ((m_source == ScreenSource.NONE) || save_changes)
            {
              //Set settings
              PartialSettings partial_settings = new PartialSettings();
              // Every row is read, including hidden ones, so a hidden row stores whatever value it
              // currently holds.
              partial_settings.damage_setting = m_screen.GetValue<string, Settings.DamageSettings>("GetDamagePayloadById", Common_MachAdjustSettingsConstants.DAMAGE_ID);
              partial_settings.stability_help = m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.PHYSICS_ID);
              partial_settings.use_custom_setups = m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.CUSTOM_SETUP_ID);
              partial_settings.auto_transmission = m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.TRANSMISSION_ID);
              partial_settings.race_mode = m_screen.GetValue<string, PQRSetting>("GetModeSetting", allow_full_qualify ? Common_MachAdjustSettingsConstants.RACE_MODE_ID : Common_MachAdjustSettingsConstants.SPLIT_SCREEN_ID);
              partial_settings.championship_mode = m_screen.GetValue<string, PQRSetting>("GetModeSetting", Common_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID);
              partial_settings.career_mode = m_screen.GetValue<string, PQRSetting>("GetModeSetting", Common_MachAdjustSettingsConstants.CAREER_MODE_ID);
              // set_new_settings runs first, so both settings objects are already updated when the
              // MemCardSystem.Save at the end of set_track_settings runs.
              yield return set_new_settings(partial_settings);

              //Set track settings
              PartialTrackSettings partial_track_settings = new PartialTrackSettings();
              partial_track_settings.career_ai = m_screen.GetValue<string, TrackSettingsConfig.CareerDifficultyType>("GetCareerAIFactor", Common_MachAdjustSettingsConstants.CAREER_AI_FACTOR_ID);
              partial_track_settings.ai_factor = m_screen.GetValue<string, TrackSettingsConfig.AIFactorType>("GetAIFactor", Common_MachAdjustSettingsConstants.AI_FACTOR_ID);
              partial_track_settings.ai_level = m_screen.GetValue<string, int>("GetPayloadById", Common_MachAdjustSettingsConstants.AI_CUSTOM_ID);
              partial_track_settings.length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Common_MachAdjustSettingsConstants.RACE_LENGTH_ID);
              partial_track_settings.wear = m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", Common_MachAdjustSettingsConstants.TIRE_WEAR_ID);
              partial_track_settings.flags = m_screen.GetValue<string, TrackSettingsConfig.FlagSettingsType>("GetFlagPayloadById", Common_MachAdjustSettingsConstants.FLAG_ID);
              partial_track_settings.enable_stages = m_screen.GetValue<string, TrackSettingsConfig.EnableStagesType>("GetEnableStages", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID);

              // NONE writes the same track values into QUICK_RACE, CHAMPIONSHIP and CAREER in
              // turn. Other sources write only the current mode, and CAREER passes true as the
              // second argument.
              if (m_source == ScreenSource.NONE)
              {
                yield return set_all_track_settings(partial_track_settings);
              }
              else
              {
                yield return set_track_settings(partial_track_settings, (m_source == ScreenSource.CAREER));
              }

              // The exit action tells the caller where the save came from: HA_SELECT for NONE and
              // HA_ACCEPT for every other source.
              Common_MachAdjustSettingsReturn return_value = new Common_MachAdjustSettingsReturn((m_source != ScreenSource.NONE) ? HandlerAction.HA_ACCEPT : HandlerAction.HA_SELECT);
              SetReturnValue(return_value);
              should_exit = true;
            }
            else if (m_source != ScreenSource.OPTIONS)
            {
              // The save was declined, so the menu hidden before the popup comes back and the loop
              // keeps running with the edits still on screen.
              yield return m_screen.DoAction("ShowMenu");
            }
          }
          else
          {
            SetReturnValue(new Common_MachAdjustSettingsReturn(HandlerAction.HA_ACCEPT));
            should_exit = true;
          }
        }
        else if (m_input_state.CANCEL_BTN == true)
        {
          //Do a yes/no confirm
          if (m_source != ScreenSource.NONE)
          {
            // Input is cleared before the discard popup or the exit.
            ClearInput();

            if (were_changes_made(allow_full_qualify))
            {
              if (m_source != ScreenSource.OPTIONS)
              {
                yield return m_screen.DoAction("HideMenu");
              }

              // Accepting this popup means discarding: the handler exits with HA_CONFIRM and
              // writes nothing. Declining keeps the player on the screen.
              MachPopup.MachPopupHandler popupHandler = new MachPopup.MachPopupHandler(HandlerAction.HA_BACK, "Discard Changes", "Are you sure you would like to discard your changes?", "Discard", "Cancel", true);
              yield return MachUIWindowManager.DoScreen(popupHandler);
              bool discard_changes = popupHandler.GetReturnValue().accept;
              if (discard_changes == true)
              {
                SetReturnValue(new Common_MachAdjustSettingsReturn(HandlerAction.HA_CONFIRM));
                should_exit = true;
              }
              else if (m_source != ScreenSource.OPTIONS)
              {
                yield return m_screen.DoAction("ShowMenu");
              }
            }
            else
            {
              // With nothing changed, cancel leaves straight away with HA_BACK.
              SetReturnValue(new Common_MachAdjustSettingsReturn(HandlerAction.HA_BACK));
              should_exit = true;
            }
          }
          else
          {
            // The NONE source never confirms on cancel. It exits with HA_BACK and sets proceed to
            // false.
            Common_MachAdjustSettingsReturn return_value = new Common_MachAdjustSettingsReturn(HandlerAction.HA_BACK);
            return_value.proceed = false;
            SetReturnValue(return_value);
            should_exit = true;
          }
        }
        else if (m_input_state.ALT2_BTN == true)
        {
          //Restore defaults
          play_sound(HandlerAction.HA_OPTION);
          // Defaults come from the player's experience setting and are only pushed into the screen
          // rows. Nothing is stored until the player accepts, and the dependency rules run again
          // because length and stability help may have changed.
          set_defaults(GSProxy.playerState.GetSettingsData().experience);
          run_tests_and_adjustments();

          yield return null;
        }
        else if (m_input_state.UP == true)
        {
          yield return m_screen.DoAction("SelectUp");
        }
        else if (m_input_state.DOWN == true)
        {
          yield return m_screen.DoAction("SelectDown");
        }
        else if (m_input_state.RIGHT == true)
        {
          // Left and right change the selected value, so the dependency rules run again. Up and
          // down only move the selection and skip them.
          yield return m_screen.DoAction("SelectRight");
          run_tests_and_adjustments();
        }
        else if (m_input_state.LEFT == true)
        {
          yield return m_screen.DoAction("SelectLeft");
          run_tests_and_adjustments();
        }
        else
        {
          yield return null;
        }
      }
    }
    
    /// <summary>
    /// Undoes the QUICK_RACE mode set in the constructor, for the same two sources.
    /// </summary>
    protected override IEnumerator mach_transition_off()
    {
      //Set game mode to main menu
      if ((m_source == ScreenSource.NONE) || (m_source == ScreenSource.OPTIONS))
      {
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
      }

      yield return base.mach_transition_off();
    }

    /// <summary>
    /// A fresh HA_EXIT value whose proceed flag stays at its default of true.
    /// </summary>
    public override Common_MachAdjustSettingsReturn GetExitValue()
    {
      return new Common_MachAdjustSettingsReturn(HandlerAction.HA_EXIT);
    }

    /// <summary>
    /// The three rules each read the screen on their own and run in a fixed order: custom AI, then
    /// race-length dependents, then custom setup.
    /// </summary>
    private void run_tests_and_adjustments()
    {
      test_and_adjust_custom();
      test_and_adjust_length_dependents();
      test_and_adjust_custom_setup();
    }

    /// <summary>
    /// Shows the AI custom row only for non-career sources whose AI factor is CUSTOM. Career always
    /// hides it, because ai keeps its AUTO default there. Checking IsOptionSelectable first means a
    /// show or hide is only sent when the row's state would change.
    /// </summary>
    private void test_and_adjust_custom()
    {
      TrackSettingsConfig.AIFactorType ai = TrackSettingsConfig.AIFactorType.AUTO;
      bool is_career = (m_source == ScreenSource.CAREER);

      //Non career modes
      if (is_career == false)
      {
        ai = m_screen.GetValue<string, TrackSettingsConfig.AIFactorType>("GetAIFactor", Common_MachAdjustSettingsConstants.AI_FACTOR_ID);
      }

      if (is_career == false && ai == TrackSettingsConfig.AIFactorType.CUSTOM)
      {
        if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.AI_CUSTOM_ID) == false)
        {
          m_screen.DoImmediateAction("SetOptionAsVisible", Common_MachAdjustSettingsConstants.AI_CUSTOM_ID);
        }
      }
      else
      {
        if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.AI_CUSTOM_ID) == true)
        {
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.AI_CUSTOM_ID);
        }
      }
    }

    /// <summary>
    /// Locks rows according to race length. For 2%, 3% and 4% it forces tire wear to 1X, flags to
    /// NO_FLAGS and stages to DISABLED, and disables all three rows. For 7% it re-enables tire wear
    /// and flags but keeps stages forced off. For 13% it re-enables stages. For 25%, 50% and 100%
    /// the rows are left as they are. For example, 3% with tire wear selectable gets WEAR_1X,
    /// NO_FLAGS and both rows disabled.
    /// </summary>
    private void test_and_adjust_length_dependents()
    {
      TrackSettingsConfig.RaceLengthType length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Common_MachAdjustSettingsConstants.RACE_LENGTH_ID);

      switch (length)
      {
        case TrackSettingsConfig.RaceLengthType.PERCENT_2:
        case TrackSettingsConfig.RaceLengthType.PERCENT_3:
        case TrackSettingsConfig.RaceLengthType.PERCENT_4:
          // Flags are set and disabled together with tire wear, using only the tire wear row's
          // state as the guard.
          if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.TIRE_WEAR_ID) == true)
          {
            m_screen.DoImmediateAction("SetTireWear", TrackSettingsConfig.WearFactorType.WEAR_1X);
            m_screen.DoImmediateAction("SetFlags", TrackSettingsConfig.FlagSettingsType.NO_FLAGS);
            m_screen.DoImmediateAction("SetOptionAsDisabled", Common_MachAdjustSettingsConstants.TIRE_WEAR_ID);
            m_screen.DoImmediateAction("SetOptionAsDisabled", Common_MachAdjustSettingsConstants.FLAG_ID);
          }

          if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID) == true)
          {
            m_screen.DoImmediateAction("SetEnableStages", TrackSettingsConfig.EnableStagesType.DISABLED);
            m_screen.DoImmediateAction("SetOptionAsDisabled", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID);
          }
          break;
        // The stages row stays forced off at 7% even after tire wear and flags are unlocked.
        case TrackSettingsConfig.RaceLengthType.PERCENT_7:
          if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.TIRE_WEAR_ID) == false)
          {
            m_screen.DoImmediateAction("SetOptionAsEnabled", Common_MachAdjustSettingsConstants.TIRE_WEAR_ID);
            m_screen.DoImmediateAction("SetOptionAsEnabled", Common_MachAdjustSettingsConstants.FLAG_ID);
          }

          if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID) == true)
          {
            m_screen.DoImmediateAction("SetEnableStages", TrackSettingsConfig.EnableStagesType.DISABLED);
            m_screen.DoImmediateAction("SetOptionAsDisabled", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID);
          }
          break;
        case TrackSettingsConfig.RaceLengthType.PERCENT_13:
          if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID) == false)
          {
            m_screen.DoImmediateAction("SetOptionAsEnabled", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID);
          }
          break;
        case TrackSettingsConfig.RaceLengthType.PERCENT_25:
          break;
        case TrackSettingsConfig.RaceLengthType.PERCENT_50:
          break;
        case TrackSettingsConfig.RaceLengthType.PERCENT_100:
          break;
      }
    }

    /// <summary>
    /// Turning stability help on forces "always use custom setups" to false and hides that row.
    /// Turning it off shows the row again.
    /// </summary>
    private void test_and_adjust_custom_setup()
    {
      if (m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.PHYSICS_ID) == false)
      {
        if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.CUSTOM_SETUP_ID) == false)
        {
          m_screen.DoImmediateAction("SetOptionAsVisible", Common_MachAdjustSettingsConstants.CUSTOM_SETUP_ID);
        }
      }
      else
      {
        if (m_screen.GetValue<string, bool>("IsOptionSelectable", Common_MachAdjustSettingsConstants.CUSTOM_SETUP_ID) == true)
        {
          m_screen.DoImmediateAction("SetCustomUse", false);
          m_screen.DoImmediateAction("SetOptionAsHidden", Common_MachAdjustSettingsConstants.CUSTOM_SETUP_ID);
        }
      }
    }

    /// <summary>
    /// Builds default track and general settings for the given experience and pushes each value
    /// into its screen row. Nothing is stored in game state here.
    /// </summary>
    private void set_defaults(Experience exp)
    {
      TrackSettings.Data default_track_data = TrackSettingsDefaults.MakeDefaults(exp);
      m_screen.DoImmediateAction("SetCareerAI", default_track_data.careerDifficulty);
      m_screen.DoImmediateAction("SetAIFactor", default_track_data.aiFactor);
      m_screen.DoImmediateAction("SetAILevel", default_track_data.custom_ai);
      m_screen.DoImmediateAction("SetRaceLength", default_track_data.raceLength);
      m_screen.DoImmediateAction("SetTireWear", default_track_data.wearFactor);
      m_screen.DoImmediateAction("SetFlags", default_track_data.flag);
      m_screen.DoImmediateAction("SetEnableStages", default_track_data.enableStages);

      Settings.Data default_data = GameState.Settings.Defaults.MakeDefaults(exp);
      m_screen.DoImmediateAction("SetDamage", default_data.damage);
      m_screen.DoImmediateAction("SetPhysics", default_data.stabilityHelp);
      m_screen.DoImmediateAction("SetCustomUse", default_data.useCustomRaceSetup);
      m_screen.DoImmediateAction("SetTransmission", default_data.automaticTransmission);
      m_screen.DoImmediateAction("SetRaceMode", default_data.racePracticeQualify);
      m_screen.DoImmediateAction("SetChampionshipMode", default_data.championshipPracticeQualify);
      m_screen.DoImmediateAction("SetCareerMode", default_data.careerPracticeQualify);
    }

    /// <summary>
    /// Returns true if any row differs from stored data, checking player settings first and then
    /// track settings. The AI row compared depends on the source, and the race session row depends
    /// on allow_full_qualify, matching what the save reads.
    /// </summary>
    private bool were_changes_made(bool allow_full_qualify)
    {
      Settings.Data settings = GSProxy.playerState.GetSettingsData();
      TrackSettings.Data track_settings = GSProxy.gameState.GetTrackSettingsData();

      bool changed_ai_factor = false;
      if (m_source == ScreenSource.CAREER)
      {
        changed_ai_factor = (m_screen.GetValue<string, TrackSettingsConfig.CareerDifficultyType>("GetCareerAIFactor", Common_MachAdjustSettingsConstants.CAREER_AI_FACTOR_ID) != track_settings.careerDifficulty);
      }
      else
      {
        changed_ai_factor = (m_screen.GetValue<string, TrackSettingsConfig.AIFactorType>("GetAIFactor", Common_MachAdjustSettingsConstants.AI_FACTOR_ID) != track_settings.aiFactor);
      }

      return ((m_screen.GetValue<string, Settings.DamageSettings>("GetDamagePayloadById", Common_MachAdjustSettingsConstants.DAMAGE_ID) != settings.damage)
              || (m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.PHYSICS_ID) != settings.stabilityHelp)
              || (m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.CUSTOM_SETUP_ID) != settings.useCustomRaceSetup)
              || (m_screen.GetValue<string, bool>("GetBoolPayloadById", Common_MachAdjustSettingsConstants.TRANSMISSION_ID) != settings.automaticTransmission)
              || (m_screen.GetValue<string, PQRSetting>("GetModeSetting", allow_full_qualify ? Common_MachAdjustSettingsConstants.RACE_MODE_ID : Common_MachAdjustSettingsConstants.SPLIT_SCREEN_ID) != settings.racePracticeQualify)
              || (m_screen.GetValue<string, PQRSetting>("GetModeSetting", Common_MachAdjustSettingsConstants.CHAMPIONSHIP_MODE_ID) != settings.championshipPracticeQualify)
              || (m_screen.GetValue<string, PQRSetting>("GetModeSetting", Common_MachAdjustSettingsConstants.CAREER_MODE_ID) != settings.careerPracticeQualify)

              || changed_ai_factor
              || (m_screen.GetValue<string, int>("GetPayloadById", Common_MachAdjustSettingsConstants.AI_CUSTOM_ID) != track_settings.custom_ai)
              || (m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>("GetRacePayloadById", Common_MachAdjustSettingsConstants.RACE_LENGTH_ID) != track_settings.raceLength)
              || (m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>("GetWearPayloadById", Common_MachAdjustSettingsConstants.TIRE_WEAR_ID) != track_settings.wearFactor)
              || (m_screen.GetValue<string, TrackSettingsConfig.FlagSettingsType>("GetFlagPayloadById", Common_MachAdjustSettingsConstants.FLAG_ID) != track_settings.flag)
              || (m_screen.GetValue<string, TrackSettingsConfig.EnableStagesType>("GetEnableStages", Common_MachAdjustSettingsConstants.ENABLE_STAGES_ID) != track_settings.enableStages)
              );
    }

    /// <summary>
    /// Assigns the seven general fields onto the object returned by GetSettingsData. It yields
    /// nothing, so it finishes on its first step.
    /// </summary>
    private IEnumerator set_new_settings(PartialSettings settings)
    {
      Settings.Data data = GSProxy.playerState.GetSettingsData();
      data.damage = settings.damage_setting;
      data.stabilityHelp = settings.stability_help;
      data.automaticTransmission = settings.auto_transmission;
      data.useCustomRaceSetup = settings.use_custom_setups;
      data.racePracticeQualify = settings.race_mode;
      data.championshipPracticeQualify = settings.championship_mode;
      data.careerPracticeQualify = settings.career_mode;

      yield break;
    }

    /// <summary>
    /// The game mode is switched before each call, so each write happens under that mode. The mode
    /// is left at CAREER, and for the NONE source mach_transition_off later sets MAIN_MENU.
    /// </summary>
    private IEnumerator set_all_track_settings(PartialTrackSettings track_settings)
    {
      GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
      yield return set_track_settings(track_settings, false);
      GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
      yield return set_track_settings(track_settings, false);
      GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
      yield return set_track_settings(track_settings, true);

      yield break;
    }

    /// <summary>
    /// Copies the track values onto the object returned by GetTrackSettingsData, then waits for
    /// MemCardSystem.Save.
    /// </summary>
    private IEnumerator set_track_settings(PartialTrackSettings track_settings, bool career_save)
    {
      TrackSettings.Data tsd = GSProxy.gameState.GetTrackSettingsData();
      tsd.careerDifficulty = track_settings.career_ai;
      tsd.aiFactor = track_settings.ai_factor;
      tsd.custom_ai = track_settings.ai_level;
      tsd.wearFactor = track_settings.wear;

      // Under career mode, lengths of 2% and 3% are stored as 4%. For example, 3% saved with the
      // mode set to CAREER becomes PERCENT_4, while 4% and longer pass through unchanged.
      if (GSProxy.IsCareerMode() == true)
      {
        if ((track_settings.length == TrackSettingsConfig.RaceLengthType.PERCENT_2) || (track_settings.length == TrackSettingsConfig.RaceLengthType.PERCENT_3))
        {
          track_settings.length = TrackSettingsConfig.RaceLengthType.PERCENT_4;
        }
      }
      tsd.raceLength = track_settings.length;
      tsd.flag = track_settings.flags;
      tsd.enableStages = track_settings.enable_stages;

      yield return MemCardSystem.Save();
    }
  }

  //========================= constants
  class Common_MachAdjustSettingsConstants
  {
    public const string EXPERIENCE_ID = "Default Settings";

    /// <summary>
    /// Row identifiers passed as the key to the screen's actions. The career and standard AI rows
    /// are alternatives, and only one is visible for a given source.
    /// </summary>
    public const string AI_FACTOR_ID = "AI Factor";
    public const string CAREER_AI_FACTOR_ID = "Career AI Factor";
    public const string AI_CUSTOM_ID = "AI Difficulty";

    public const string PHYSICS_ID = "Stability Help";
    public const string DAMAGE_ID = "Damage";
    public const string TIRE_WEAR_ID = "Tire Wear / Fuel Consumption";
    public const string RACE_LENGTH_ID = "Race Length";
    public const string FLAG_ID = "Flags";

    public const string TRANSMISSION_ID = "Transmission";
    public const string CUSTOM_SETUP_ID = "Always Use Custom Setups";

    /// <summary>
    /// RACE_MODE_ID and SPLIT_SCREEN_ID are two rows for the same race session value, chosen by the
    /// stage qualifying policy.
    /// </summary>
    public const string RACE_MODE_ID = "Quick Race Sessions";
    public const string SPLIT_SCREEN_ID = "Split Screen Sessions";
    public const string CHAMPIONSHIP_MODE_ID = "Championship Mode Sessions";
    public const string CAREER_MODE_ID = "Career Mode Sessions";

    public const string MODE_SETTINGS_TITLE = "TRACK SETTINGS";
    public const string GAME_MODE_SETTINGS_TITLE = "ALL MODES";

    public const string ENABLE_STAGES_ID = "Stages";
  }
}
