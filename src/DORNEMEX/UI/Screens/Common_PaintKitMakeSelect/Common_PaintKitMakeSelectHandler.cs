/*
 * Runs the make-selection screen and turns the player's choice into a car model. The handler seeds
 * the screen with the current model, then loops on input until accept or cancel. Accept reads the
 * highlighted make into the return value; cancel returns HA_BACK without setting a selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Common_PaintKitMakeSelect
{
  public class Common_PaintKitMakeSelectReturn : HandlerReturn
  {
    public Common_PaintKitMakeSelectReturnValue selection;

    public Common_PaintKitMakeSelectReturn(HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }

    /// <summary>
    /// Maps the chosen make to a CarModel; any value other than the three listed falls back to
    /// FORD.
    /// </summary>
    public CarManager.CarModel GetMake()
    {
      switch (selection)
      {
        case Common_PaintKitMakeSelectReturnValue.FORD:
          return CarManager.CarModel.FORD;
        case Common_PaintKitMakeSelectReturnValue.CHEVY:
          return CarManager.CarModel.CHEVY;
        case Common_PaintKitMakeSelectReturnValue.TOYOTA:
          return CarManager.CarModel.TOYOTA;
      }

      return CarManager.CarModel.FORD;
    }
  }

  public class Common_PaintKitMakeSelectHandler : AMachScreenHandler<Common_PaintKitMakeSelectReturn>
  {
    CarManager.CarModel m_model;
    public Common_PaintKitMakeSelectHandler(CarManager.CarModel model)
      : base(typeof(Common_PaintKitMakeSelect).ToString(), HandlerAction.HA_PRESENT)
    {
      m_model = model;
    }

    protected override IEnumerator mach_transition_on()
    {
      // SetMake builds the list before the base transition shows the screen.
      m_screen.DoImmediateAction<CarManager.CarModel>("SetMake", m_model);

      yield return base.mach_transition_on();
    }
    protected override IEnumerator mach_update()
    {
      bool should_exit = false;
      // A frame is yielded only when no button was handled; left and right wait on the scroll
      // action instead.
      while( !should_exit )
      {
        if (m_input_state.ACCEPT_BTN)
        {
          ClearInput();

          var exit_return = new Common_PaintKitMakeSelectReturn(HandlerAction.HA_ACCEPT);
          exit_return.selection = m_screen.GetValue<Common_PaintKitMakeSelectReturnValue>("GetSelectedPayload");

          SetReturnValue(exit_return);

          should_exit = true;
        }
        else if (m_input_state.CANCEL_BTN)
        {
          ClearInput();
          SetReturnValue(new Common_PaintKitMakeSelectReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }
        else if (m_input_state.LEFT)
        {
          // Input is cleared before the awaited scroll, so the next pass does not handle the same
          // press again.
          ClearInput();
          yield return m_screen.DoAction("SelectLeft");
        }
        else if (m_input_state.RIGHT)
        {
          ClearInput();
          yield return m_screen.DoAction("SelectRight");
        }
        else
          yield return null;
      }
      yield break;

    }
    public override Common_PaintKitMakeSelectReturn GetExitValue()
    {
      return new Common_PaintKitMakeSelectReturn(HandlerAction.HA_EXIT);
    }
  }
}
