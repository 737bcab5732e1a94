/*
 * Drives the single-player paint kit editor. On entry it enables the car texture builder for one
 * league and car model inside a loading screen, has the screen load the kit, then runs a per-frame
 * input loop. That loop is a four-state machine (main option list, colour pick, shade pick, decal
 * pick) that turns button presses into named screen actions and moves between the states. Edits
 * that change the car's look set a flag, so the next loop pass copies the render texture onto the
 * live car texture. Leaving disables the texture builder, and exit_screen sets the value handed
 * back to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_LoadinorriLio;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Common_PaintKit
{
  /// <summary>
  /// Payload sent with the screen's LoadPaintKit action so the screen knows which league and car
  /// model to load.
  /// </summary>
  public struct CommonPaintKitParams
  {
    public LeagueType league_type;
    public CarManager.CarModel car_model;
    public CommonPaintKitParams(LeagueType league, CarManager.CarModel car)
    {
      league_type = league;
      car_model = car;
    }
  }

  /// <summary>
  /// Result handed back to the caller. The HandlerAction tells the outcomes apart: HA_CONFIRM after
  /// discarding changes, HA_BACK when there was nothing to discard, HA_EXIT from GetExitValue.
  /// selection can only be EXIT.
  /// </summary>
  public class Common_PaintKitReturn : HandlerReturn
  {
    public enum ReturnValue
    {
      EXIT,
    }
    public ReturnValue selection;

    public Common_PaintKitReturn( HandlerAction action_to_exit)
      : base(action_to_exit)
    {
    }
  }

  public class Common_PaintKitHandler : AMachScreenHandler<Common_PaintKitReturn>
  {
    /// <summary>
    /// Selects which input mapping mach_update applies. m_state is never set in the constructor, so
    /// it starts at MAIN_MODE, the first enum value.
    /// </summary>
    public enum PaintKitState
    {
      MAIN_MODE,
      PICK_COLOR,
      PICK_SHADE,
      PICK_DECAL,
    }
    PaintKitState m_state;

    private LeagueType m_league_type;
    private CarManager.CarModel m_car_model;

    public Common_PaintKitHandler(LeagueType league, CarManager.CarModel car_model)
      : base(typeof(Common_PaintKit).ToString(), HandlerAction.HA_PRESENT)
    {
      m_league_type = league;
      m_car_model = car_model;
    }

    /// <summary>
    /// Runs inside the loading screen. The builder is enabled before LoadPaintKit, and the options
    /// are shown only after loading, so show_appropriate_options reads the loaded selection.
    /// </summary>
    private IEnumerator get_screen_ready()
    {
      yield return PaintKitCarTextureBuilder.Instance
                                    .EnablePaintKit( new LeagueType[] {m_league_type},
                                                     new CarManager.CarModel[]{m_car_model},
                                                     PaintKitCarTextureBuilder.PaintkitMode.Singleplayer);

      yield return m_screen.DoAction<CommonPaintKitParams>("LoadPaintKit", new CommonPaintKitParams(m_league_type,
                                                                                                    m_car_model));
      yield return show_appropriate_options();
    }

    protected override IEnumerator mach_transition_on()
    {
      // Hands get_screen_ready and the label to the loading handler; the base transition waits
      // until that screen has finished.
      var loading_assets_handler = new Common_LoadinorriLioHandler(get_screen_ready(), "LOADING ASSETS . . .");

      yield return MachUIWindowManager.DoScreen(loading_assets_handler);
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_transition_off()
    {
      // Releases the builder enabled in get_screen_ready. This call runs synchronously, before the
      // base transition's enumerator is returned.
      PaintKitCarTextureBuilder.Instance.DisablePaintKit();
      return base.mach_transition_off();
    }

    /// <summary>
    /// Set by show_appropriate_options from the current selection. In MAIN_MODE, accept opens the
    /// colour picker when the colour flag is set, otherwise the decal picker when the sprite flag
    /// is set, otherwise it does nothing.
    /// </summary>
    bool a_button_selects_color;
    bool a_button_selects_sprite;
    /// <summary>
    /// Deferred refresh flag. Edits set it, and the top of the next loop pass consumes it, after
    /// the frame yield, so the texture copy happens on the following frame.
    /// </summary>
    bool m_update_car_on_next_update;
    protected override IEnumerator mach_update ()
    {
      bool should_exit = false;

      while( !should_exit )
      {
        if (m_update_car_on_next_update)
        {
          PaintKitCarTextureBuilder.Instance.CopyRenderTextureToLiveCarTexture();
          m_update_car_on_next_update = false;
        }

        if (m_state == PaintKitState.MAIN_MODE)
        {
          if (m_input_state.ACCEPT_BTN)
          {
            if (a_button_selects_color)
            {
              ClearInput();
              // Colour picking is entered from the main list with true; cancelling in PICK_SHADE
              // re-enters it with false.
              yield return m_screen.DoAction<bool>("ModifyPaintColor", true);
              m_state = PaintKitState.PICK_COLOR;
            }
            else if (a_button_selects_sprite)
            {
              yield return m_screen.DoAction("ModifyDecal");
              m_state = PaintKitState.PICK_DECAL;
            }
          }
          else if (m_input_state.CANCEL_BTN)
          {
            // With no changes, cancel leaves at once with HA_BACK. With changes, a popup asks
            // first; its accept button is Discard, and choosing it exits with HA_CONFIRM.
            // Declining keeps the editor in MAIN_MODE.
            if (m_screen.GetValue<bool>("HaveMadeChanges"))
            {
              var popupHandler = new MachPopupHandler( HandlerAction.HA_BACK,
                                          "Discard Changes",
                                          "Are you sure you would like to discard your changes?",
                                          "Discard",
                                          "Cancel",
                                          true);
              yield return MachUIWindowManager.DoScreen(popupHandler);
              if (popupHandler.GetReturnValue().accept)
              {
                should_exit = exit_screen(HandlerAction.HA_CONFIRM, Common_PaintKitReturn.ReturnValue.EXIT);
              }
            }
            else
            {
              should_exit = exit_screen(HandlerAction.HA_BACK, Common_PaintKitReturn.ReturnValue.EXIT);
            }
          }
          else if (m_input_state.ALT1_BTN)
          {
            // Saving asks first. On Yes the screen stores the paint kit, then the memory card save
            // is awaited. In both cases the editor stays open.
            var popupHandler = new MachPopupHandler( HandlerAction.HA_OPTION,
                                        "SAVE PAINT JOB",
                                        "Do you want to save this paint job?",
                                        "Yes",
                                        "No",
                                        true);
            yield return MachUIWindowManager.DoScreen(popupHandler);
            if (popupHandler.GetReturnValue().accept)
            {
              yield return m_screen.DoAction("SavePaintKit");
              yield return MemCardSystem.Save();
            }
          }
          else if (m_input_state.UP)
          {
            // Up and down only move the highlighted option, so the options are refreshed but no
            // car refresh is flagged.
            yield return m_screen.DoAction("SelectUp");
            yield return show_appropriate_options();
          }
          else if (m_input_state.DOWN)
          {
            yield return m_screen.DoAction("SelectDown");
            yield return show_appropriate_options();
          }
          else if (m_input_state.RIGHT)
          {
            // Left and right change the highlighted option's value, which can alter the car or the
            // pinstripe mode. So the options are re-synced and the car is flagged for a copy.
            yield return m_screen.DoAction("SelectRight");
            yield return show_appropriate_options();
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.LEFT)
          {
            yield return m_screen.DoAction("SelectLeft");
            yield return show_appropriate_options();
            m_update_car_on_next_update = true;
          }
        }
        else if (m_state == PaintKitState.PICK_COLOR)
        {
          if (m_input_state.ACCEPT_BTN)
          {
            ClearInput();
            // Accepting a colour moves on to shade picking and flags the car for a refresh.
            yield return m_screen.DoAction("ModifyPaintShade");
            m_state = PaintKitState.PICK_SHADE;
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.CANCEL_BTN)
          {
            ClearInput();
            // Cancelling the colour goes back to the main list after the screen's
            // CancelModifyingPaintColor action, then re-syncs the options and flags a car refresh.
            yield return m_screen.DoAction("CancelModifyingPaintColor");
            yield return show_appropriate_options();
            m_state = PaintKitState.MAIN_MODE;
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.RIGHT)
          {
            yield return m_screen.DoAction("PickColorRight");
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.LEFT)
          {
            yield return m_screen.DoAction("PickColorLeft");
            m_update_car_on_next_update = true;
          }
        }
        else if (m_state == PaintKitState.PICK_SHADE)
        {
          if (m_input_state.ACCEPT_BTN)
          {
            ClearInput();
            // Accepting the shade ends colour editing and returns to MAIN_MODE. No refresh is
            // flagged here, because each left/right shade change has already flagged one.
            yield return m_screen.DoAction("AcceptModifyingPaintColor");
            yield return show_appropriate_options();
            m_state = PaintKitState.MAIN_MODE;
          }
          else if (m_input_state.CANCEL_BTN)
          {
            ClearInput();
            yield return m_screen.DoAction<bool>("ModifyPaintColor", false);
            m_state = PaintKitState.PICK_COLOR;
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.RIGHT)
          {
            yield return m_screen.DoAction("PickShadeRight");
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.LEFT)
          {
            yield return m_screen.DoAction("PickShadeLeft");
            m_update_car_on_next_update = true;
          }
        }
        else if (m_state == PaintKitState.PICK_DECAL)
        {
          if (m_input_state.ACCEPT_BTN)
          {
            ClearInput();
            // Decal accept and cancel use immediate actions rather than awaited ones; only cancel
            // flags a car refresh.
            m_screen.DoImmediateAction("AcceptDecalSelect");
            yield return show_appropriate_options();
            m_state = PaintKitState.MAIN_MODE;
          }
          else if (m_input_state.CANCEL_BTN)
          {
            ClearInput();
            m_screen.DoImmediateAction("CancelDecalSelect");
            yield return show_appropriate_options();
            m_state = PaintKitState.MAIN_MODE;
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.RIGHT)
          {
            yield return m_screen.DoAction("PickDecalRight");
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.LEFT)
          {
            yield return m_screen.DoAction("PickDecalLeft");
            m_update_car_on_next_update = true;
          }
          else if (m_input_state.RIGHT_BUMPER)
          {
            // The bumpers page through decal sets without flagging a car refresh.
            m_screen.DoImmediateAction("NextDecalSet");
          }
          else if (m_input_state.LEFT_BUMPER)
          {
            m_screen.DoImmediateAction("PrevDecalSet");
          }
        }
        // Input is cleared on every pass, so any press not handled above is dropped before the
        // next frame.
        ClearInput();

        yield return null;
      }

      yield break;
    }

    /// <summary>
    /// Starts at -1, so a first call whose payload is -1 sends neither show nor hide. After that, a
    /// command is sent only when the value changes.
    /// </summary>
    int last_known_pinstripe_mode = -1;
    /// <summary>
    /// Re-syncs the screen's option widgets with the current selection: decal mode, the pinstripe
    /// colour rows, the A-button prompt, and the two accept flags read by mach_update. It runs
    /// after loading and after each move in, or return to, the main list.
    /// </summary>
    IEnumerator show_appropriate_options()
    {
      m_screen.DoImmediateAction("ShowDecalMode");
      
      int pinstripeid = m_screen.GetValue<string, int>("GetPayloadById", Common_PaintKitConstants.PINSTRIPE_ID);
      if (pinstripeid != last_known_pinstripe_mode)
      {
        // A payload of -1 hides the pinstripe colour rows and any other value shows them. For
        // example, -1 then 2 sends Show, while 2 then 3 sends nothing.
        if (pinstripeid == -1)
          m_screen.DoImmediateAction("HidePinstripeColors");
        else
          m_screen.DoImmediateAction("ShowPinstripeColors");
        last_known_pinstripe_mode = pinstripeid;
      }

      yield return m_screen.DoAction("HideShowAButtonPrompt");

      if (m_screen.GetValue<bool>("DoesCurrentSelectionHaveSpriteSelector"))
        a_button_selects_sprite = true;
      else
        a_button_selects_sprite = false;

      if (m_screen.GetValue<bool>("DoesCurrentSelectionHaveColorSwatch"))
        a_button_selects_color = true;
      else
        a_button_selects_color = false;
    }


    /// <summary>
    /// Returns HA_EXIT; selection keeps its default, EXIT.
    /// </summary>
    public override Common_PaintKitReturn GetExitValue()
    {
      return new Common_PaintKitReturn(HandlerAction.HA_EXIT );
    }

    /// <summary>
    /// Stores the return value and returns true, so callers can assign the result straight to
    /// should_exit and end the loop.
    /// </summary>
    bool exit_screen(HandlerAction action_to_exit,
                     Common_PaintKitReturn.ReturnValue return_value)
    {
      var handler_return = new Common_PaintKitReturn(action_to_exit);
      handler_return.selection = return_value;
      SetReturnValue(handler_return);

      return true;
    }
  }

}
