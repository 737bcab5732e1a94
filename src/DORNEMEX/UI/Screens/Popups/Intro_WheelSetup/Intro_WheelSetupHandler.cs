/*
 * Runs the wheel-setup popup each frame. Left and right are forwarded to the screen's "Decrement"
 * and "Increment" actions. Accept writes the chosen degrees into the settings and saves before
 * returning HA_ACCEPT, and cancel returns HA_BACK without touching the settings.
 */
using DORNEMEX.UI.MachUI;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Intro_WheelSetup {
  public class Intro_WheelSetupReturn : HandlerReturn {
    // note: if this is false, it's because the user pushed back
    public bool accept;

    public Intro_WheelSetupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
  }

  public class Intro_WheelSetupHandler : AMachScreenHandler<Intro_WheelSetupReturn> {

    public Intro_WheelSetupHandler(HandlerAction action_to_enter) :
      base(typeof(Intro_WheelSetup).ToString(), action_to_enter) {
    }

    protected override void mach_init() {
      base.mach_init();
    }

    protected override IEnumerator mach_update() {
      bool should_exit = false;
      while (!should_exit) {
        // accept
        if (m_input_state.ACCEPT_BTN) {
          GameState.Settings.Data settings = GameState.GSProxy.playerState.GetSettingsData();
          // The value comes from the screen's "GetSteeringRange" request, so the string must match
          // the name the screen registers.
          settings.steeringRange = m_screen.GetValue<int>("GetSteeringRange");

          // The save finishes before the return value is set, so the caller only sees HA_ACCEPT
          // after saving.
          yield return Utility.MemCard.MemCardSystem.Save();

          Intro_WheelSetupReturn ret_val = new Intro_WheelSetupReturn(HandlerAction.HA_ACCEPT);
          ret_val.accept = true;
          SetReturnValue(ret_val);
          should_exit = true;
        }
        // cancel
        else if (m_input_state.CANCEL_BTN) {
          SetReturnValue(new Intro_WheelSetupReturn(HandlerAction.HA_BACK));
          should_exit = true;
        }
        // input
        else if (m_input_state.LEFT) {
          // Waiting on the action means no new input is read until the selector step is done.
          yield return m_screen.DoAction("Decrement");
        }
        else if (m_input_state.RIGHT) {
          yield return m_screen.DoAction("Increment");
        }

        // Checks input at most once a frame.
        yield return null;
      }

      yield break;
    }

    public override Intro_WheelSetupReturn GetExitValue() {
      return new Intro_WheelSetupReturn(HandlerAction.HA_EXIT);
    }
  }
}
