/*
 * Holds the popup screen and the parameters its "SetDisplay" action takes. set_display writes the
 * title and message and grows the message box to fit the text. It then sets the text and
 * visibility of both buttons. Transitions run the base transition first, then the screen's own
 * animator clip.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Popups.MachPopup {
  /// <summary>
  /// Carries all texts and button states so one action call sets the whole popup.
  /// </summary>
  public struct PopupDisplayParams {
    public string titleText;
    public string messageText;
    public PopupButtonState acceptState;
    public PopupButtonState cancelState;
    public string acceptText;
    public string cancelText;

    public PopupDisplayParams(string title_text, string message_text, PopupButtonState accept_state, string accept_text, PopupButtonState cancel_state, string cancel_text) {
      titleText = title_text;
      messageText = message_text;
      acceptState = accept_state;
      cancelState = cancel_state;
      acceptText = accept_text;
      cancelText = cancel_text;
    }
  }

  public class MachPopup : AMachScreen {
    [SerializeField] private Text titleObj;
    [SerializeField] private Text messageObj;
    [SerializeField] private MUI_ButtonPrompt acceptButton;
    [SerializeField] private MUI_ButtonPrompt cancelButton;
    [SerializeField] private RectTransform messageStretcher;
    [SerializeField] private Animator m_anim;

    private const string ANIM_TRANSITION_ON = "TransitionOn";
    private const string ANIM_TRANSITION_OFF = "TransitionOff";
    private const bool IS_SKIPPABLE = false;
    private const bool IS_LOOPING = false;
    /// <summary>
    /// Extra height added on top of the text's preferred height when the message box grows.
    /// </summary>
    private const float SPACE_AROUND_MESSAGE = 26f;

    protected override void mach_init() {
      base.mach_init();

      m_msg_handler_registry.RegisterAction<PopupDisplayParams>("SetDisplay", set_display);
    }

    /// <summary>
    /// The base transition finishes before the screen's own animator clip plays.
    /// </summary>
    protected override IEnumerator mach_transition_on() {
      yield return base.mach_transition_on();

      DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_LOOPING);
      yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
    }

    protected override IEnumerator mach_transition_off() {
      yield return base.mach_transition_off();

      DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_LOOPING);
      yield return m_anim_system.PlayTransition(transition_off, IS_SKIPPABLE);
    }
    private IEnumerator set_display(PopupDisplayParams displayParam) {
      titleObj.text = displayParam.titleText;
      messageObj.text = displayParam.messageText;

      // Grows and never shrinks. If preferredHeight is 120 and the box is 100 tall, the box
      // becomes 146; with a height of 80 it stays at 100.
      if (messageObj.preferredHeight >= messageStretcher.sizeDelta.y) {
        Vector2 curSize = messageStretcher.sizeDelta;
        curSize.y = messageObj.preferredHeight + SPACE_AROUND_MESSAGE;
        messageStretcher.sizeDelta = curSize;
      }

      // Both buttons are always updated, even with empty or null text; a button is hidden only
      // when its state is HIDE.
      acceptButton.SetButtonPromptText(displayParam.acceptText);
      acceptButton.SetHidden(displayParam.acceptState == PopupButtonState.HIDE);
      acceptButton.UpdateData();

      cancelButton.SetButtonPromptText(displayParam.cancelText);
      cancelButton.SetHidden(displayParam.cancelState == PopupButtonState.HIDE);
      cancelButton.UpdateData();

      yield break;
    }
  }
}
