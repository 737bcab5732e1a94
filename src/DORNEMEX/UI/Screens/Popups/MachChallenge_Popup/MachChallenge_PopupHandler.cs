/*
 * Drives the challenge popup. It packs the scenario and button settings into
 * ChallengePopupDisplayParams and sends them to the screen's "SetDisplay" before the base
 * transition-on. It then polls input each frame until accept or cancel, and reports which one
 * through MachChallenge_PopupReturn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.MachChallenge_Popup {

  /// <summary>
  /// A value type that carries everything set_display reads; a null text in it leaves the matching
  /// button untouched.
  /// </summary>
  public struct ChallengePopupDisplayParams {
    public Challenge_PopupButtonState acceptState;
    public Challenge_PopupButtonState cancelState;
    public string acceptText;
    public string cancelText;
    public DORNEMEXScenario scenario;

    public ChallengePopupDisplayParams(
      DORNEMEXScenario _scenario,
      Challenge_PopupButtonState accept_state,
      string accept_text,
      Challenge_PopupButtonState cancel_state,
      string cancel_text)
    {
      scenario = _scenario;
      acceptState = accept_state;
      cancelState = cancel_state;
      acceptText = accept_text;
      cancelText = cancel_text;
    }
  }

  public class MachChallenge_PopupReturn : HandlerReturn {
    public bool accept;
    public MachChallenge_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
  }

  //this is the script to be ran when tringger the popup. 
  public class MachChallenge_PopupHandler : AMachScreenHandler<MachChallenge_PopupReturn> {
    private enum UpdateState { UPDATE, EXIT };

    /// <summary>
    /// Starts at UPDATE, the first enum value, so the update loop runs until a button sets EXIT.
    /// </summary>
    private UpdateState m_update_state;
    //button config setting
    private Challenge_PopupButtonState m_accept_state;
    private Challenge_PopupButtonState m_cancel_state;

    //data to initalize the popup.
    private DORNEMEXScenario m_scenario;
    /// <summary>
    /// Default prompt labels, since the constructor takes only the scenario.
    /// </summary>
    private string m_accept_text = "Play Now";
    private string m_cancel_text = "Exit";

    public MachChallenge_PopupHandler(HandlerAction action_to_enter, DORNEMEXScenario _scenario)
      : base(typeof(MachChallenge_Popup).ToString(), action_to_enter) {
      m_scenario = _scenario;
    }

    protected override IEnumerator mach_transition_on() {
      // Built and applied before the base transition, so the texts and images are in place before
      // the popup animates in.
      ChallengePopupDisplayParams display_params = new ChallengePopupDisplayParams(m_scenario, m_accept_state, this.m_accept_text, m_cancel_state, this.m_cancel_text);
      yield return m_screen.DoAction("SetDisplay", display_params);
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update() {
      while (m_update_state != UpdateState.EXIT) {
        switch (m_update_state) {
          case UpdateState.UPDATE:
            if (m_input_state.ACCEPT_BTN) {
              MachChallenge_PopupReturn ret_val = new MachChallenge_PopupReturn(HandlerAction.HA_ACCEPT);
              ret_val.accept = true;
              m_update_state = UpdateState.EXIT;
              SetReturnValue(ret_val);
              // Only accept skips the screen's transition-off; cancel still plays it.
              m_screen.SetSkipTransitionOff(true);
            }
            else if (m_input_state.CANCEL_BTN) {
              MachChallenge_PopupReturn ret_val = new MachChallenge_PopupReturn(HandlerAction.HA_BACK);
              ret_val.accept = false;
              m_update_state = UpdateState.EXIT;
              SetReturnValue(ret_val);
            }
            else {
              // Yields only when no button was pressed; after a press the loop ends in the same
              // frame.
              yield return null;
            }
            break;

        }
      }
      yield break;
    }

    protected override IEnumerator mach_transition_off() {
      yield return base.mach_transition_off();
    }

    /// <summary>
    /// HA_EXIT with accept left false.
    /// </summary>
    public override MachChallenge_PopupReturn GetExitValue() {
      return new MachChallenge_PopupReturn(HandlerAction.HA_EXIT);
    }

  }
}
