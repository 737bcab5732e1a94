/*
 * Runs a generic title/message popup with up to two buttons. The constructors decide the texts and
 * which buttons are shown. Transition-on sends those settings to the screen's "SetDisplay". The
 * update loop waits for accept or cancel and ignores any button that is hidden. ForceCancel makes
 * a shown cancel button fire without input.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.MachPopup {
  public class MachPopupReturn : HandlerReturn {
    // note: if this is false, it's because the user pushed back
    public bool accept;
    public MachPopupReturn(HandlerAction action_on_exit) : base(action_on_exit) { }
  }

  public class MachPopupHandler : AMachScreenHandler<MachPopupReturn> {
    /// <summary>
    /// The last result, kept public so callers can also read it from here.
    /// </summary>
    public MachPopupReturn retval;

    // button config setting
    private PopupButtonState m_accept_state;
    private PopupButtonState m_cancel_state;
    /// <summary>
    /// Set by ForceCancel and checked every frame like a cancel press.
    /// </summary>
    private bool m_auto_cancel;

    // Default string values for construction
    private string m_title = "Save Changes";
    private string m_message = "Would you like to save your changes?";
    private string m_accept_text = "Accept";
    private string m_cancel_text = "Cancel";

    /// <summary>
    /// Copied into the base blocking flag on transition-off; the constructors set it from
    /// is_last_popup.
    /// </summary>
    private bool m_close_darkener = true;

    public MachPopupHandler(HandlerAction action_to_enter)
      : base(typeof(MachPopup).ToString(), action_to_enter) {
    }

    /// <summary>
    /// Message-only form: cancel is hidden and the accept state keeps its default.
    /// </summary>
    public MachPopupHandler(HandlerAction action_to_enter, string title, string message, bool is_last_popup = true)
      : base(typeof(MachPopup).ToString(), action_to_enter) {
      m_title = title;
      m_message = message;
      m_cancel_state = PopupButtonState.HIDE;
      m_close_darkener = is_last_popup;
    }
    
    public MachPopupHandler(HandlerAction action_to_enter, string title, string message, string accept_text, bool is_last_popup = true)
    : base(typeof(MachPopup).ToString(), action_to_enter) {
      m_title = title;
      m_message = message;
      m_accept_state = PopupButtonState.SHOW;
      m_accept_text = accept_text;
      m_cancel_state = PopupButtonState.HIDE;
      // Accept-only form: cancel is hidden and its text emptied.
      m_cancel_text = string.Empty;
      m_close_darkener = is_last_popup;
    }

    public MachPopupHandler(HandlerAction action_to_enter, string title, string message, string accept_text, string cancel_text, bool is_last_popup = true)
    : base(typeof(MachPopup).ToString(), action_to_enter) {
      m_title = title;
      m_message = message;
      // Only an exact empty string hides accept; a null text still counts as shown.
      if (accept_text == string.Empty) {
        m_accept_state = PopupButtonState.HIDE;
      } else {
        m_accept_state = PopupButtonState.SHOW;
      }
      m_accept_text = accept_text;
      m_cancel_state = PopupButtonState.SHOW;
      m_cancel_text = cancel_text;
      m_close_darkener = is_last_popup;
    }

    /// <summary>
    /// Has an effect only when cancel is shown; otherwise the loop keeps waiting.
    /// </summary>
    public void ForceCancel() {
      m_auto_cancel = true;
    }

    protected override IEnumerator mach_transition_on() {
      PopupDisplayParams displayInfo = new PopupDisplayParams(m_title, m_message, m_accept_state, m_accept_text, m_cancel_state, m_cancel_text);
      yield return m_screen.DoAction("SetDisplay", displayInfo);
      yield return base.mach_transition_on();
    }

    protected override IEnumerator mach_update() {
      bool should_exit = false;
      while (!should_exit) {
        // A hidden accept button ignores presses.
        if (m_input_state.ACCEPT_BTN && m_accept_state == PopupButtonState.SHOW) {
          ClearInput();
          retval = new MachPopupReturn(HandlerAction.HA_ACCEPT);
          retval.accept = true;
          should_exit = true;
          SetReturnValue(retval);
        } else {
          if (m_auto_cancel || m_input_state.CANCEL_BTN) {
            if (m_cancel_state == PopupButtonState.SHOW) {
              ClearInput();
              retval = new MachPopupReturn(HandlerAction.HA_BACK);
              retval.accept = false;
              should_exit = true;
              SetReturnValue(retval);
              // Skips the yield below, so the loop ends in the same frame.
              continue;
            }
          }
          yield return null;
        }
      }

      yield break;
    }

    protected override IEnumerator mach_transition_off() {
      // Must be set before the base transition runs, which reads it.
      m_should_block_on_transtion_off = m_close_darkener;
      yield return base.mach_transition_off();
    }

    public override MachPopupReturn GetExitValue() {
      return new MachPopupReturn(HandlerAction.HA_EXIT);
    }

  }
}
