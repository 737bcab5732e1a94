/*
 * Welcome popup. mach_init writes a greeting that includes the first player's name into the
 * message text. Each transition builds an animator wrapper with the named on or off clip and waits
 * for it to play.
 */
namespace DORNEMEX.UI.Screens.Intro_MachWelcome
{
    using DORNEMEX.GameState;
    using DORNEMEX.UI.MachUI;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class Intro_MachWelcome : AMachScreen
    {
        [SerializeField]
        private Animator m_welcome_popup;
        [SerializeField]
        private Text m_welcome_message;
        private const string ANIM_TRANSITION_ON = "IntroPopupTransitionOn";
        private const string ANIM_TRANSITION_OFF = "IntroPopupTransitionOff";

        protected override void mach_init()
        {
            // The name for player index 0 is read once at init, so the message does not follow
            // later name changes.
            string player_name = GSProxy.GetPlayerName(0);
            this.m_welcome_message.text = "Welcome " + player_name + "! To get started, let's set up your NASCAR Heat player profile.";
        }

        protected override IEnumerator mach_transition_off()
        {
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(this.m_welcome_popup, ANIM_TRANSITION_OFF, false);
            yield return this.m_anim_system.PlayTransition(transition_off, false);
        }

        protected override IEnumerator mach_transition_on()
        {
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(this.m_welcome_popup, ANIM_TRANSITION_ON, false);
            yield return this.m_anim_system.PlayTransition(transition_on, false);
        }
    }

}
