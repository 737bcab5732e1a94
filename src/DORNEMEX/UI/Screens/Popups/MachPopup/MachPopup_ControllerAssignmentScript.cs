using DORNEMEX.Input;
using DORNEMEX.UI.MachUI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Popups.MachPopup {
  public class MachPopup_ControllerAssignmentReturn : HandlerReturn {
    // note: if this is false, it's because the user pushed back
    public bool accept;

    public MachPopup_ControllerAssignmentReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
  }

  /// <summary>
  /// Asks one player to press accept on a controller and binds that device to the player.
  /// </summary>
  public class MachPopup_ControllerAssignmentHandler : AMachScreenHandler<MachPopup_ControllerAssignmentReturn> {
    // button config setting
    private PopupButtonState m_accept_state;
    private PopupButtonState m_cancel_state;

    private int m_player_idx;

    // Default string values for construction
    private string m_title = "Save Changes";
    private string m_message = "Would you like to save your changes?";
    private string m_accept_text = "Accept";
    private string m_cancel_text = "Cancel";

    public MachPopup_ControllerAssignmentHandler(HandlerAction action_to_enter, int player_idx)
      : base(typeof(MachPopup).ToString(), action_to_enter) {
      m_player_idx = player_idx;
      // Player numbers shown start at 1, e.g. index 0 shows "PLAYER 1".
      m_title = "PLAYER " + (player_idx + 1);
      m_message = "Press the \"Accept\" button on your controller.";
    }

    /// <summary>
    /// On PC a device already owned by another player can still be taken; elsewhere only unowned
    /// devices qualify.
    /// </summary>
    private bool is_device_available(IMGIInputDevice d) {
      return !InputSys.Global().AnyPlayerOwnsDevice(d)
        || PlatformProxy.platformFeatures.GetPlatformType().isPC;
    }

    protected override IEnumerator mach_transition_on() {
      yield return refresh_screen(true);
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update() {
      bool cancel_requested = false;
      IPlayerControls pc = InputSys.Global().GetPlayerControls(m_player_idx);
      // Waits until this player has a primary device or cancel is pressed.
      while (!pc.HasPrimaryDevice()) {

        if (m_input_state.CANCEL_BTN) {
          cancel_requested = true;
          break;
        }

        // this call checks our engine-level device swap monitor for a reliable signal that device X is the one to reassign to us so that we have a record of it happening through any native or engine methods
        IDisconnectedControllerMonitor dcm = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor();
        int player_idx_controller_assigned_to = dcm.GetDisconnectedControllerPlayerIdx();
        // A value of -1 means no reassignment signal, so a device pressing the south button is
        // looked for.
        if (player_idx_controller_assigned_to == -1) {
          // find a controller to assign that's pressing the accept button
          IMGIInputDevice devAccept = InputSys.Global().FindDevicePressingButton(ControllerDigitalControlType.SOUTH);
          if (devAccept != null) {
            if (is_device_available(devAccept)) {
              // Clears the device's other associations first so it belongs to only this player.
              InputSys.Global().ClearDeviceAssociations(devAccept);
              pc.AssociateDevice(devAccept);
            }
          }
        }

        yield return null;
      }
      
      // Handle the re-entry of the new player to the game.  This is where we goose the input system to leap frog into the state it would already be in to pretend like we're gonna re-enter the game.
      // primary device confirmed
      pc.ClearButtonHits();
      
      // The indexing matches up wrong, but we are doing it on purpose to make the software handle plugged in controllers better; we now want to decommission ourselves
      IDisconnectedControllerMonitor controller_mon = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor();
      // Player count becomes this index plus one, e.g. index 1 sets 2.
      controller_mon.SetNumberPlayers(m_player_idx + 1);

      MachPopup_ControllerAssignmentReturn ret_val = new MachPopup_ControllerAssignmentReturn(cancel_requested ? HandlerAction.HA_BACK : HandlerAction.HA_ACCEPT);
      ret_val.accept = !cancel_requested;

      // cancel requested, take it back to the last player (skips this count to determine where to set the number of players, meaning start with 1 instead of 0)
      if (cancel_requested) {
        // On cancel the count drops back to the index, at least 1, e.g. index 2 sets 2 and index 0
        // sets 1.
        controller_mon.SetNumberPlayers(Mathf.Max(1, m_player_idx));
        // Player 0's devices are kept; other players lose any associations made during the prompt.
        if (m_player_idx != 0) {
          InputSys.Global().GetPlayerControls(m_player_idx).ClearAssociatedDevices(true);
        }
      }

      SetReturnValue(ret_val);
      yield break;
    }

    protected override IEnumerator mach_transition_off() {
      yield return base.mach_transition_off();
    }

    public override MachPopup_ControllerAssignmentReturn GetExitValue() {
      return new MachPopup_ControllerAssignmentReturn(HandlerAction.HA_EXIT);
    }

    private IEnumerator refresh_screen(bool show_accept) {
      m_accept_state = show_accept ? PopupButtonState.SHOW : PopupButtonState.HIDE;
      PopupDisplayParams displayInfo = new PopupDisplayParams(m_title, m_message, m_accept_state, m_accept_text, m_cancel_state, m_cancel_text);
      yield return m_screen.DoAction("SetDisplay", displayInfo);
    }
  }
}
