/*
 * Screen that shows a horizontal list of car make logos and lets the player move the selection
 * left or right. The handler first sends SetMake, which builds one list card per logo and starts
 * the list on the card matching the given car model. After that, the left/right actions scroll and
 * GetSelectedPayload reports the highlighted card's make value. Transitions are delegated to the
 * list controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Common_PaintKitMakeSelect
{
  public class Common_PaintKitMakeSelect : AMachScreen
  {
    #region UNITY INSPECTOR
    [SerializeField] MachMakeSelectionHorizontalListController m_source_list = null;
    [SerializeField] Mach_MyDriver_MakeSelectButton m_button_prefab = null;
    [SerializeField] Transform m_button_attach_point = null;

    /// <summary>
    /// Order matters here: logo i is paired with the Common_PaintKitMakeSelectReturnValue whose
    /// numeric value is i+1.
    /// </summary>
    [SerializeField] Sprite[] make_logos = null;
    #endregion

    #region Coroutines

    private IEnumerator select_left()
    {
      yield return m_source_list.SelectLeft();
    }
    private IEnumerator select_right()
    {
      yield return m_source_list.SelectRight();
    }
    #endregion

    /// <summary>
    /// Builds the list data for one make. Its id is the payload's enum name, the three art keys are
    /// empty and the logo sprite is the image. The enum value is attached as the payload that
    /// GetSelectedPayload later returns.
    /// </summary>
    private MachBasicListDataElement make_card_data(Sprite make_logo, Common_PaintKitMakeSelectReturnValue payload)
    {
      var icon_card = new MachBasicListDataElement( payload.ToString(),//str_id,
                                                   string.Empty,//str_deviceindependent_artkey,
                                                   string.Empty,//xbox_artkey,
                                                   string.Empty,//ps3_artkey,
                                                   make_logo);

      icon_card.SetPayload<Common_PaintKitMakeSelectReturnValue>(payload);

      return icon_card;
    }

    /// <summary>
    /// Instantiates one button under the attach point and resets its local position and scale.
    /// </summary>
    private Mach_MyDriver_MakeSelectButton make_card_display()
    {
      var icon_card = GameObject.Instantiate<Mach_MyDriver_MakeSelectButton>(m_button_prefab,
                                                                           m_button_attach_point,
                                                                           false);
      icon_card.transform.SetParent(m_button_attach_point);
      icon_card.transform.localPosition = UnityEngine.Vector3.zero;
      icon_card.transform.localScale = UnityEngine.Vector3.one;

      return icon_card;
    }

    void set_make(DORNEMEX.CarManager.CarModel model)
    {
      var source_list_data = new List<MachBasicListDataElement>();
      var source_list_displays = new List<Mach_MyDriver_MakeSelectButton>();

      int selection_index = -1;

      for (int i = 0; i < make_logos.Length; ++i)
      {
        // Matches by name: the model's ToString must equal the name of enum value i+1. For
        // example, with model CHEVY, the card whose enum value prints CHEVY becomes the initial
        // selection.
        if(model.ToString() == ((Common_PaintKitMakeSelectReturnValue)(i+1)).ToString())
          selection_index = i;

        source_list_data.Add(make_card_data(make_logos[i], (Common_PaintKitMakeSelectReturnValue)(i+1)));
        source_list_displays.Add(make_card_display());
      }

      { 
        // The list starts on the matched card, located by that data element's id.
        IMachMenuButtonDisplayable selected_data = source_list_data[selection_index];
        var initial_data_element_id = selected_data.GetId();

        m_source_list.Initialize(source_list_data,
                                 initial_data_element_id,
                                 m_anim_system);
      }
    }

    private Common_PaintKitMakeSelectReturnValue get_selected_payload()
    {
      return m_source_list.GetSelectedPayload<Common_PaintKitMakeSelectReturnValue>();
    }

    /// <summary>
    /// Registers the messages the handler uses: two scroll actions, the payload request, and the
    /// immediate SetMake, which the handler sends before transitioning on.
    /// </summary>
    protected override void mach_init()
    {
      // add the action handler
      m_msg_handler_registry.RegisterAction( "SelectLeft", select_left);

      // add the action handler
      m_msg_handler_registry.RegisterAction("SelectRight", select_right);

      // register a request to get the selected value.  just a shortcut way of dealing with getting the value through responding to a
      //  button press
      m_msg_handler_registry.RegisterRequest<Common_PaintKitMakeSelectReturnValue>("GetSelectedPayload", get_selected_payload);

      m_msg_handler_registry.RegisterImmediateAction<DORNEMEX.CarManager.CarModel>("SetMake", set_make);
    }


    protected override IEnumerator mach_transition_on()
    {
      yield return m_source_list.TransitionOn();
    }

    protected override IEnumerator mach_transition_off()
    {
      yield return m_source_list.TransitionOff();
    }
  }
}
