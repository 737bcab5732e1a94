/*
 * Builds the sound settings list and answers the handler's requests about it.
 * init_settings_controller fills a MachBasicVerticalListController with four rows: music, effects
 * and spotter volume sliders built from 0 to 100 in steps of ten, plus a spotter chooser listing
 * every spotter from SpotterManager. The rows start on the values stored in the player's settings
 * data and settings addendum data. Registered actions move the selection, the Get requests read
 * each row's payload by its id, and SetDefaults moves the three volume rows to their default
 * entries without writing any stored settings.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Utility.MemCard;
using static DORNEMEX.GameState.SettingsAddenda;

namespace DORNEMEX.UI.Screens.Options_MachSoundSettings
{
  public class Options_MachSoundSettings : AMachScreen
  {
    /***********************************************
     * Serialized Fields
     ***********************************************/
    [SerializeField] private MachBasicVerticalListController m_sound_settings_controller;

    /***********************************************
    * Private variables
    ***********************************************/
    private const string MUSIC_ID = "Music Volume";
    /// <summary>
    /// These strings serve both as the visible row titles and as the ids that requests look rows up
    /// by, so renaming a title also changes its lookup key.
    /// </summary>
    private const string EFFECTS_ID = "Effects Volume";
    private const string SPOTTER_VOL_ID = "Spotter Volume";
    private const string SPOTTER_ID = "Spotter";
    /// <summary>
    /// Step given to create_slider_control_nodes for all three volume rows.
    /// </summary>
    private int COUNT_BY_TENS = 10;

    /***********************************************
     *  Gameloop methods 
     ***********************************************/
    private IEnumerator select_up()
    {
      yield return m_sound_settings_controller.SelectUp();
    }

    private IEnumerator select_down()
    {
      yield return m_sound_settings_controller.SelectDown();
    }

    private IEnumerator select_left()
    {
      yield return m_sound_settings_controller.SelectLeft();
      
    }

    private IEnumerator select_right()
    {
      yield return m_sound_settings_controller.SelectRight();
    }

    /// <summary>
    /// GetPayloadById finds the row by MUSIC_ID, so it relies on that id matching the title given
    /// in init_settings_controller.
    /// </summary>
    private int get_music_volume()
    {
      return m_sound_settings_controller.GetPayloadById<int>(MUSIC_ID);
    }

    private int get_effects_volume()
    {
      return m_sound_settings_controller.GetPayloadById<int>(EFFECTS_ID);
    }

    private int get_spotter_volume()
    {
      return m_sound_settings_controller.GetPayloadById<int>(SPOTTER_VOL_ID);
    }
    private ISpotterInfo get_spotter()
    {
      return m_sound_settings_controller.GetPayloadById<ISpotterInfo>(SPOTTER_ID);
    }

    /// <summary>
    /// Moves only the three volume rows; the spotter row and the stored settings are left as they
    /// are. Music and effects defaults come from Defaults.MakeDefaults for the player's current
    /// experience setting, and the spotter volume default comes from SettingsAddendum3. Each
    /// default is selected by the sub-control whose id equals the default's text.
    /// </summary>
    private IEnumerator restore_default_settings()
    {
      Data defaultSettings = Defaults.MakeDefaults(GSProxy.playerState.GetSettingsData().experience);
      SettingsAddendum3.Data data3 = SettingsAddendum3.GetDefaultData();
      m_sound_settings_controller.SetSubControlSelectedById(MUSIC_ID, defaultSettings.musicVolume.ToString());
      m_sound_settings_controller.SetSubControlSelectedById(EFFECTS_ID, defaultSettings.sfxVolume.ToString());
      m_sound_settings_controller.SetSubControlSelectedById(SPOTTER_VOL_ID, data3.spotterVolume.ToString());
      yield break;
    }


    /// <summary>
    /// Builds one node per spotter, using the spotter name for both strings and the spotter object
    /// as the payload. An empty array gives an empty row.
    /// </summary>
    private List<MachVListBasicControlNode> create_control_nodes(ISpotterInfo[] spotter_infos)
    {
        List<MachVListBasicControlNode> result = new List<MachVListBasicControlNode>();
        for(int i = 0; i < spotter_infos.Length; ++i)
        {
            result.Add(new MachVListBasicControlNode(spotter_infos[i].spotterName,
                                                     spotter_infos[i].spotterName,
                                                     spotter_infos[i]));
        }
        return result;
    }


    /// <summary>
    /// Walks from min_value to max_value inclusive in steps of step_value, passing a running index
    /// and the step's text to CreateControlNode. Example: 0, 100, 10 gives eleven nodes with
    /// indexes 0 to 10 and texts "0" to "100". step_value must be positive for the loop to end.
    /// </summary>
    private List<MachVListBasicControlNode> create_slider_control_nodes(int min_value, int max_value, int step_value )
    {
        List<MachVListBasicControlNode> result = new List<MachVListBasicControlNode>();
        int current_node_value = 0;
        for(int i = min_value; i <= max_value; i += step_value)
        {
            result.Add(MachDataElementUtil.CreateControlNode<int>(current_node_value, i.ToString()));
            ++current_node_value;
        }
        return result;
    }

    private MachVListSubDataElement make_data_element(string title, List<MachVListBasicControlNode> values, string selected_id)
    {
      MachVListSubDataElement result = new MachVListSubDataElement(title, title, values, selected_id);
      return result;
    }

    private MachVListCategory make_category(string title)
    {
      return new MachVListCategory(title, title);
    }

    /// <summary>
    /// Rows appear in the order they are added, and MUSIC_ID starts highlighted. Each volume row's
    /// selected id is the stored value as text, and the spotter row selects the current spotter by
    /// name.
    /// </summary>
    private void init_settings_controller()
    {
      Data settings_data = GSProxy.playerState.GetSettingsData();
      SettingsAddendum3.Data sda3_data = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum3Data();
      List<MachVListSubDataElement> data = new List<MachVListSubDataElement>();

      data.Add(make_data_element(MUSIC_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), settings_data.musicVolume.ToString()));
      data.Add(make_data_element(EFFECTS_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), settings_data.sfxVolume.ToString()));
      data.Add(make_data_element(SPOTTER_VOL_ID, create_slider_control_nodes(0, 100, COUNT_BY_TENS), sda3_data.spotterVolume.ToString()));
      data.Add(make_data_element(SPOTTER_ID, create_control_nodes(SpotterManager.GetAllSpotters()), SpotterManager.GetCurrentSpotter().spotterName));
      m_sound_settings_controller.Initialize(data, MUSIC_ID, m_anim_system);
    }

    protected override void mach_init()
    {
      init_settings_controller();

      m_msg_handler_registry.RegisterAction("SelectUp", select_up);
      m_msg_handler_registry.RegisterAction("SelectDown", select_down);
      m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
      m_msg_handler_registry.RegisterAction("SelectRight", select_right);
      m_msg_handler_registry.RegisterRequest<int>("GetMusicVolume", get_music_volume);
      m_msg_handler_registry.RegisterRequest<int>("GetEffectsVolume", get_effects_volume);
      m_msg_handler_registry.RegisterRequest<int>("GetSpotterVolume", get_spotter_volume);
      m_msg_handler_registry.RegisterRequest<ISpotterInfo>("GetSpotter", get_spotter);
      m_msg_handler_registry.RegisterAction("SetDefaults", restore_default_settings);
    }

    /// <summary>
    /// Transitions are delegated entirely to the list controller; no base transition runs here.
    /// </summary>
    protected override IEnumerator mach_transition_on()
    {
      yield return m_sound_settings_controller.TransitionOn();
    }
    protected override IEnumerator mach_transition_off()
    {
      yield return m_sound_settings_controller.TransitionOff();
    }
  }
}
