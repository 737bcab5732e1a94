/*
 * Screen whose transitions play the VerticalMenuMoveOn and VerticalMenuMoveOff states on its
 * Animator through the shared animation system, yielding on each.
 */
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using UnityEngine;


namespace DORNEMEX.UI.Screens.Challenge_MachZero
{
    public class Challenge_MachZero : AMachScreen
    {

        const string ANIM_STATE_TRANSITION_ON = "VerticalMenuMoveOn";
        const string ANIM_STATE_TRANSITION_OFF = "VerticalMenuMoveOff";

        /// <summary>
        /// Animator on which both transition states are played.
        /// </summary>
        [SerializeField]
        Animator m_anim;


        protected override void mach_init()
        {
            // Leave this function, even if empty
     

        }


        protected override IEnumerator mach_transition_on()
        {
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_STATE_TRANSITION_ON,false);

            yield return m_anim_system.PlayTransition(transition_on, false);

        }

        protected override IEnumerator mach_transition_off()
        {
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_STATE_TRANSITION_OFF,false);

            yield return m_anim_system.PlayTransition(transition_off, false);

        }
    }
}
