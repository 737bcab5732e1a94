/*
 * Drives the sound settings screen and applies its values. On entry it snapshots the stored music,
 * effects and spotter volumes and the current spotter. Left, right and ALT2 then push all four
 * screen values into the settings data and the audio mixers without saving, so the change is heard
 * at once. Accept with changes asks for confirmation and then applies and saves the screen values.
 * Cancel with changes asks whether to discard them, then writes back and saves the snapshot.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using static DORNEMEX.GameState.SettingsAddenda;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Options_MachSoundSettings
{
  public class Options_MachSoundSettingsReturn : HandlerReturn
  {
    /// <summary>
    /// EXIT is 0, so a result whose selection is never set, such as the one from GetExitValue, also
    /// reads EXIT.
    /// </summary>
    public enum ReturnValue
    {
      EXIT,
      NONE
    }

    public ReturnValue selection;
    public Options_MachSoundSettingsReturn(HandlerAction action_to_exit) : base(action_to_exit){}
  }

  public class Options_MachSoundSettingsHandler : AMachScreenHandler<Options_MachSoundSettingsReturn>
  {
    public Options_MachSoundSettingsHandler() : base(typeof(Options_MachSoundSettings).ToString(), HandlerAction.HA_PRESENT) {}

    /// <summary>
    /// Snapshot taken in mach_transition_on. changes_were_made compares the screen against these
    /// values, and a confirmed cancel writes them back.
    /// </summary>
    private int m_original_music;
    private int m_original_sfx;
    private int m_original_spotter_vol;
    private ISpotterInfo m_original_spotter;

    /// <summary>
    /// The snapshot is taken before the base transition runs, so it holds the stored settings from
    /// before any live edit made on this screen.
    /// </summary>
    protected override IEnumerator mach_transition_on()
    {
      Data original_settings = GSProxy.playerState.GetSettingsData();
      SettingsAddendum3.Data orig_sda3 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum3Data();
      m_original_music = original_settings.musicVolume;
      m_original_sfx = original_settings.sfxVolume;
      m_original_spotter_vol = orig_sda3.spotterVolume;
      m_original_spotter = SpotterManager.GetCurrentSpotter();
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      while(!should_exit)
      {
        if(m_input_state.ACCEPT_BTN)
        {
          ClearInput();
          if(changes_were_made())
          {
            // If the popup is declined, nothing is saved and the loop continues, with the edited
            // values still applied to the mixers.
            MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
            yield return MachUIWindowManager.DoScreen(popupHandler);
            if(popupHandler.GetReturnValue().accept)
            {
              // All four values are read from the screen first. exit_screen then sets the return
              // value, and the save runs before the loop ends.
              int music_volume = m_screen.GetValue<int>("GetMusicVolume");
              int effects_volume = m_screen.GetValue<int>("GetEffectsVolume");
              int spotter_volume = m_screen.GetValue<int>("GetSpotterVolume");
              ISpotterInfo spotter_value = m_screen.GetValue<ISpotterInfo>("GetSpotter");

              should_exit = exit_screen(HandlerAction.HA_CONFIRM);
              yield return set_changes(music_volume, effects_volume, spotter_volume, spotter_value, true);
            }
          }
          else
          {
            should_exit = exit_screen(HandlerAction.HA_ACCEPT);
          }
        }
        else if(m_input_state.CANCEL_BTN)
        {
          ClearInput();
          if(changes_were_made())
          {
            MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK, "Discard Changes",
                                                                                     "Are you sure you would like to discard your changes?",
                                                                                     "Discard", "Cancel", true);
            yield return MachUIWindowManager.DoScreen(popupHandler);
            // Accepting Discard writes the snapshot back with save true, which sets the mixers
            // back to the original volumes and saves them.
            if(popupHandler.GetReturnValue().accept)
            {
              should_exit = exit_screen(HandlerAction.HA_CONFIRM);
              yield return set_changes(m_original_music, m_original_sfx, m_original_spotter_vol, m_original_spotter, true);
            }
          }
          else
          {
            should_exit = exit_screen(HandlerAction.HA_BACK);
          }
        }
        else if(m_input_state.ALT2_BTN)
        {
          ClearInput();
          // SetDefaults only moves the on-screen rows. update_volume_from_screen then applies them
          // to the mixers without saving, so accept or cancel still decide whether they persist.
          play_sound(HandlerAction.HA_OPTION);
          yield return m_screen.DoAction("SetDefaults");
          yield return update_volume_from_screen();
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
          yield return m_screen.DoAction("SelectRight");
          yield return update_volume_from_screen();
        }
        else if(m_input_state.LEFT)
        {
          ClearInput();
          yield return m_screen.DoAction("SelectLeft");
          yield return update_volume_from_screen();
        }

        // Every pass ends with one frame yield, after whatever action ran.
        yield return null;
      }
    }

    public override Options_MachSoundSettingsReturn GetExitValue()
    {
      return new Options_MachSoundSettingsReturn(HandlerAction.HA_EXIT);
    }

    /// <summary>
    /// Returns true when any of the four screen values differs from the snapshot; the spotter is
    /// compared with != on the object. Moving the music row one step and then back returns false,
    /// so no popup appears.
    /// </summary>
    private bool changes_were_made()
    {
      int music_vol = m_screen.GetValue<int>("GetMusicVolume");
      int effects_vol = m_screen.GetValue<int>("GetEffectsVolume");
      int spotter_vol = m_screen.GetValue<int>("GetSpotterVolume");
      ISpotterInfo spotter_value = m_screen.GetValue<ISpotterInfo>("GetSpotter");
      return (music_vol != m_original_music ||
              effects_vol != m_original_sfx ||
              spotter_vol != m_original_spotter_vol ||
              spotter_value != m_original_spotter);
    }

    /// <summary>
    /// Always returns true, so callers can assign it straight to should_exit; the selection is
    /// always EXIT.
    /// </summary>
    private bool exit_screen(HandlerAction action_to_exit)
    {
      Options_MachSoundSettingsReturn ret = new Options_MachSoundSettingsReturn(action_to_exit);
      ret.selection = Options_MachSoundSettingsReturn.ReturnValue.EXIT;
      SetReturnValue(ret);
      return true;
    }

    /// <summary>
    /// Pushes the current screen values into the settings data and the mixers with save false.
    /// </summary>
    private IEnumerator update_volume_from_screen()
    {
      int music_volume = m_screen.GetValue<int>("GetMusicVolume");
      int effects_volume = m_screen.GetValue<int>("GetEffectsVolume");
      int spotter_volume = m_screen.GetValue<int>("GetSpotterVolume");
      ISpotterInfo spotter_value = m_screen.GetValue<ISpotterInfo>("GetSpotter");
      yield return set_changes(music_volume, effects_volume, spotter_volume, spotter_value, false);
    }

    /// <summary>
    /// Writes into the settings and addendum objects returned by GSProxy.playerState, then sets the
    /// three mixers from them through SetVolumeZeroToTen. spotter_value is dereferenced for its
    /// name, so it cannot be null. With save true, it then makes the spotter current and saves
    /// through MemCardSystem, in that order.
    /// </summary>
    private IEnumerator set_changes(int music_volume, int effects_volume, int spotter_volume, ISpotterInfo spotter_value, bool save)
    {
      Data settings = GSProxy.playerState.GetSettingsData();
      SettingsAddendum3.Data sda3 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum3Data();
      settings.musicVolume = music_volume;
      settings.sfxVolume = effects_volume;
      settings.spotter = spotter_value.spotterName;
      sda3.spotterVolume = spotter_volume;
      DORNEMEXAudioMixerManager.SetVolumeZeroToTen(DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_MUSIC, settings.musicVolume);
      DORNEMEXAudioMixerManager.SetVolumeZeroToTen(DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_EFFECTS, settings.sfxVolume);
      DORNEMEXAudioMixerManager.SetVolumeZeroToTen(DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_SPOTTER, sda3.spotterVolume);
      if(save)
      {
        yield return SpotterManager.SetCurrentSpotter(spotter_value);
        yield return MemCardSystem.Save();
      }
    }
  }
}
