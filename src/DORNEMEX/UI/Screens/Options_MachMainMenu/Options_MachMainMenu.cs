/*
 * Builds the options main menu as a vertical list of seven entries. Each entry pairs a label with
 * the name of an Options_MachMainMenuReturn.ReturnValue member as its payload. mach_init registers
 * SelectUp, SelectDown and the GetSelectedPayload request, builds the list, and passes it to
 * MachBasicVerticalMenuController with the first entry selected. Which entries are enabled depends
 * on the platform: SCREEN is disabled on PS4, and AGE VERIFICATION is disabled where the platform
 * has its own age gate. The handler reads the selected payload string and parses it back into the
 * enum.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Options_MachMainMenu
{
  public class Options_MachMainMenu : AMachScreen
  {
    /***********************************************
     * Serialized Fields
     ***********************************************/
    [SerializeField] private MachBasicVerticalMenuController m_vertical_menu;
    [SerializeField] private MachVerticalMenuButtonVisualElement m_button_prefab;
    [SerializeField] private Transform m_button_attach_point;
    

    /***********************************************
     *  Private variables 
     ***********************************************/
    private const string SETTINGS_LABEL = "GAME SETTINGS";
    private const string CONTROLS_LABEL = "CONTROLS";
    private const string VISUALS_LABEL = "SCREEN";
    private const string SOUND_LABEL = "SOUND";
    private const string AGE_LABEL = "AGE VERIFICATION";
    private const string MUSIC_CREDITS = "MUSIC CREDITS";
    private const string LEGAL = "LEGAL";

    /***********************************************
     *  Private methods 
     ***********************************************/
    private bool should_enable_visual_options()
    {
        // Returns false only on PS4; on every other platform the SCREEN entry is enabled.
        if(PlatformProxy.platformFeatures.GetPlatformType().platform == PlatformType.Platform.PS4)
        {
            return false;
        }
        return true;
    }

    /***********************************************
     *  Gameloop methods 
     ***********************************************/
    private IEnumerator select_up()
    {
      yield return m_vertical_menu.SelectUp();
    }
    
    private IEnumerator select_down()
    {
      yield return m_vertical_menu.SelectDown();
    }

    /// <summary>
    /// Every entry is built with ReturnValue.ToString(), so the payload is always a member name
    /// such as "LEGAL".
    /// </summary>
    private string get_selected_payload()
    {
      return m_vertical_menu.GetSelectedPayload<string>();
    }

    /// <summary>
    /// Creates one button from the prefab under m_button_attach_point. Both make_data_element and
    /// make_disabled_data_element call this once, so the number of buttons equals the number of
    /// entries.
    /// </summary>
    private void instantiate_vertical_button()
    {
      MachVerticalMenuButtonVisualElement button = Instantiate(m_button_prefab);
      // SetParent keeps the world transform by default. The local position and scale are reset
      // afterwards so the button sits at the attach point at unit scale.
      button.transform.SetParent(m_button_attach_point);
      button.transform.localPosition = Vector3.zero;
      button.transform.localScale = Vector3.one;
    }

    private MachBasicMenuDataElement make_data_element(string label, string payload)
    {
      instantiate_vertical_button();
      MachBasicMenuDataElement result = new MachBasicMenuDataElement(label);
      result.SetPayload(payload);
      return result;
    }

    private MachBasicMenuDataElement make_disabled_data_element(string label, string payload)
    {
      instantiate_vertical_button();
      // Same as make_data_element, except the data element is built with three extra flags, all
      // false. The entry still carries its payload.
      MachBasicMenuDataElement result = new MachBasicMenuDataElement(label, false, false, false);
      result.SetPayload(payload);
      return result;
    }

    protected override IEnumerator mach_transition_on()
    {
      yield return m_vertical_menu.TransitionOn();
    }

    protected override IEnumerator mach_transition_off()
    {
      yield return m_vertical_menu.TransitionOff();
    }

    protected override void mach_init()
    {
      m_msg_handler_registry.RegisterAction("SelectDown", select_down);
      m_msg_handler_registry.RegisterAction("SelectUp", select_up);
      m_msg_handler_registry.RegisterRequest<string>("GetSelectedPayload", get_selected_payload);

      // The order in which entries are added is the order they appear on screen. The SCREEN and
      // age entries are added in both branches, so the list always has seven entries and no
      // position shifts between platforms.
      List<MachBasicMenuDataElement> data = new List<MachBasicMenuDataElement>();
      data.Add(make_data_element(SETTINGS_LABEL, Options_MachMainMenuReturn.ReturnValue.RACE_SETTINGS.ToString()));
      data.Add(make_data_element(CONTROLS_LABEL, Options_MachMainMenuReturn.ReturnValue.CONTROLLER.ToString()));
      if (should_enable_visual_options())
      {
          data.Add(make_data_element(VISUALS_LABEL, Options_MachMainMenuReturn.ReturnValue.VISUALS.ToString()));
      }
      else
      {
          data.Add(make_disabled_data_element(VISUALS_LABEL, Options_MachMainMenuReturn.ReturnValue.VISUALS.ToString()));
      }
      data.Add(make_data_element(SOUND_LABEL, Options_MachMainMenuReturn.ReturnValue.SOUND.ToString()));

      // The age entry is enabled only when the platform has no age gate of its own.
      if (!PlatformProxy.platformUserFeatures.GetAgeGate().PlatformHasAgeGate())
      {
        data.Add(make_data_element(AGE_LABEL, Options_MachMainMenuReturn.ReturnValue.BIRTH_DATE.ToString()));
      }
      else
      {
        data.Add(make_disabled_data_element(AGE_LABEL, Options_MachMainMenuReturn.ReturnValue.BIRTH_DATE.ToString()));
      }
      data.Add(make_data_element(MUSIC_CREDITS, Options_MachMainMenuReturn.ReturnValue.MUSIC_CREDITS.ToString()));
      data.Add(make_data_element(LEGAL, Options_MachMainMenuReturn.ReturnValue.LEGAL.ToString()));
      // data always holds seven entries, so index 0 exists; GAME SETTINGS starts selected.
      string selected_id = data[0].GetId();
      m_vertical_menu.Initialize(data, selected_id, m_anim_system);
    }
  }
}
