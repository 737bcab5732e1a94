using System;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.RaceUI
{
    // View whose animations control the letterbox on the racing screen.
    // Literally just handles the open/close animation on Enter()/Exit().
    public class DORNEMEXLetterbox : VisualComponent
    {
        public Animator animator;

        /// <summary>
        /// Listeners are told before anything changes. The object is activated before waiting,
        /// since an inactive Animator doesn't advance, and it is deactivated only after the closing
        /// state is reached.
        /// </summary>
        public override IEnumerator StartTransition (Overlay.Vis v, Overlay.TransitionType tt) {
            bool should_open = (v == Overlay.Vis.On);
            bool is_instantaneous = (tt == Overlay.TransitionType.Instant);

            if (ActiveEvent != null)
                ActiveEvent(should_open); // notify listeners i am about to be activated

            if (is_instantaneous) {
                gameObject.SetActive(should_open);
                // Waits one frame after activation so the Animator is running before "On" is
                // forced.
                yield return this;
                if (should_open)
                    animator.Play("On");
                yield break;
            }

            if (should_open)
                gameObject.SetActive(true);

            yield return this;

            string desired_state_name = should_open ? "On" : "Idle";

            // Triggers fire only from the resting state on the other side. This avoids queuing
            // repeat triggers while a transition plays. The loop never ends if the target state is
            // never reached.
            while (!is_current_state(desired_state_name)) {
                if (should_open) {
                    if (is_current_state("Idle"))
                        animator.SetTrigger("transitionOn");
                } else {
                    if (is_current_state("On"))
                        animator.SetTrigger("transitionOff");
                }
                yield return this;
            }

            if (!should_open)
                gameObject.SetActive(false);
        }

        private bool is_current_state (string name) {
            return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
        }

        // allow listeners to do shit when i am about to activate/deactivate
        public event Action<bool> ActiveEvent;
    }
}
