/*
 * Fills a challenge popup from a scenario passed through the "SetDisplay" action. It writes the
 * scenario's friendly name to every main title and "<DRIVER> CHALLENGES YOU" to every subtitle. It
 * puts the player's name into the intro message and sets the two button prompts. Finally it looks
 * up the challenger's headshot and the event's track logo.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.GameState;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Popups.MachChallenge_Popup {
  public class MachChallenge_Popup : AMachScreen {
    /// <summary>
    /// Arrays, so the same title can be written into several Text objects at once.
    /// </summary>
    [SerializeField] private Text[] mainTitle;
    [SerializeField] private Text[] subTitle;
    [SerializeField] private Image titleImage; //for content passing images
    [SerializeField] private GameObject titleDisplayWithImage;
    [SerializeField] private GameObject titleDisplalNoImage;
    [SerializeField] private Text bodyText;
    [SerializeField] private Image driverHeadshot;
    [SerializeField] private Image trackLogo;
    [SerializeField] private MUI_ButtonPrompt acceptButton;
    [SerializeField] private MUI_ButtonPrompt cancelButton;
    [SerializeField] private Animator m_anim;

    private const string ANIM_TRANSITION_ON = "TransitionOn";
    private const string ANIM_TRANSITION_OFF = "TransitionOff";

    protected override void mach_init() {
      // Registers only "SetDisplay", the single action the handler calls on this screen.
      m_msg_handler_registry.RegisterAction<ChallengePopupDisplayParams>("SetDisplay", set_display);
    }

    protected override IEnumerator mach_transition_on() {
      yield return base.mach_transition_on();

      DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
      yield return m_anim_system.PlayTransition(transition_on, false);
    }

    protected override IEnumerator mach_transition_off() {
      yield return base.mach_transition_off();

      DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
      yield return m_anim_system.PlayTransition(transition_off, false);
    }

    private IEnumerator set_display(ChallengePopupDisplayParams display_params) {
      DORNEMEXScenario dornemexScenario = display_params.scenario;

      for (int i = 0; i < mainTitle.Length; ++i) {
        mainTitle[i].text = dornemexScenario.m_display.friendlyName;
      }

      for (int i = 0; i < subTitle.Length; ++i) {
        // Looks up the challenger's persona by id across the leagues and upper-cases the driver
        // name, e.g. "SAM" becomes "SAM CHALLENGES YOU".
        subTitle[i].text =
          BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(dornemexScenario.m_challengingDriver).driverName.ToUpper()
          + " CHALLENGES YOU";
      }

      // Always switches to the layout without a title image.
      titleDisplayWithImage.SetActive(false);
      titleDisplalNoImage.SetActive(true);

      // get message
      string message = dornemexScenario.m_display.introductoryMessage;
      // Replaces every "Player_1" in the message with the name of player 0.
      message = message.Replace("Player_1", GameState.GSProxy.GetPlayerName(0));
      bodyText.text = message;

      //take care of button display.
      if (display_params.acceptText != null) {
        acceptButton.SetButtonPromptText(display_params.acceptText);
        acceptButton.SetHidden(display_params.acceptState == Challenge_PopupButtonState.HIDE);
        acceptButton.UpdateData();
      }

      if (display_params.cancelText != null) {
        // Same rule for the cancel button, checked separately from accept.
        cancelButton.SetButtonPromptText(display_params.cancelText);
        cancelButton.SetHidden(display_params.cancelState == Challenge_PopupButtonState.HIDE);
        cancelButton.UpdateData();
      }

      // Set appropriate headshot/logo images.
      driverHeadshot.sprite = PersonaAssetWarehouse.GetHeadshotImageByPersonaId(dornemexScenario.m_challengingDriver);
      // The track logo comes from the event found by the scenario's event id.
      trackLogo.sprite = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetEventInfoFromAnyLeagueByEventId(dornemexScenario.GetEventId()).track.logoTexture;

      yield break;
    }
  }
}
