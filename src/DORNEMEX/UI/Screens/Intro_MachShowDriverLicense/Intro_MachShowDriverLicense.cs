/*
 * Plays a popup's transition clips as the screen enters and leaves. Each transition builds a fresh
 * animator wrapper for the popup with the named clip and waits for the animation system to finish
 * playing it.
 */
namespace DORNEMEX.UI.Screens.Intro_MachShowDriverLicense
{
    using DORNEMEX.UI.MachUI;
    using System.Collections;
    using UnityEngine;

    public class Intro_MachShowDriverLicense : AMachScreen
    {
        [SerializeField]
        private Animator m_driver_license_popup;
        private const string ANIM_TRANSITION_ON = "IntroPopupTransitionOn";
        private const string ANIM_TRANSITION_OFF = "IntroPopupTransitionOff";

        protected override IEnumerator mach_transition_on()
        {
            // The wrapper is built on each call, so nothing is held between transitions.
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(this.m_driver_license_popup, ANIM_TRANSITION_ON, false);
            yield return this.m_anim_system.PlayTransition(transition_on, false);
        }

        protected override IEnumerator mach_transition_off()
        {
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(this.m_driver_license_popup, ANIM_TRANSITION_OFF, false);
            yield return this.m_anim_system.PlayTransition(transition_off, false);
        }
    }

}
