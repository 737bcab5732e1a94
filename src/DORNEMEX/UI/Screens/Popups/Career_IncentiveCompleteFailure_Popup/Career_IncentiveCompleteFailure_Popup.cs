/*
 * Screen for the incentive failure popup. Its one coroutine action, SetDisplay, puts a team logo
 * sprite into m_title_image. Each transition plays TransitionOn or TransitionOff on m_anim after
 * the base transition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveCompleteFailure_Popup
{
    public class Career_IncentiveCompleteFailure_Popup : DORNEMEX.UI.MachUI.AMachScreen
    {
        [SerializeField] private Image m_title_image;
        [SerializeField] private Animator m_anim;
        
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

		protected override void mach_init()
		{
            // Registered with a Sprite parameter; the handler passes the incentive result's
            // teamLogo.
            m_msg_handler_registry.RegisterAction<Sprite>("SetDisplay", set_display);
		}

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            var transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on, false);
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();

            var transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
            yield return m_anim_system.PlayTransition(transition_off, false);
        }

        /// <summary>
        /// Finishes in a single step, so a handler yielding on it waits no extra frames.
        /// </summary>
        private IEnumerator set_display(Sprite team_logo)
        {
            m_title_image.sprite = team_logo;
            yield break;
        }
    }
}
