/*
 * Screen side of the offer check popup. It registers three message actions for its handler:
 * SetWeek writes the week label, PlayWaiting runs the waiting animation three times back to back,
 * and EndWaiting plays a sound and shows the result text. Each transition runs the base transition
 * first and then plays the matching Animator state through m_anim_system. m_offer_text starts
 * empty in mach_init, so no result shows until EndWaiting is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup
{
    public class Career_CheckingOffer_Popup : DORNEMEX.UI.MachUI.AMachScreen
	{
        [SerializeField] private Text m_week_text;
        [SerializeField] private Text m_offer_text;
        [SerializeField] private GameObject m_dots;
        [SerializeField] private Animator m_anim;
        
        /// <summary>
        /// Built once in mach_init and reused by every PlayWaiting call.
        /// </summary>
        private DORNEMEXAnimator m_waiting_animation;

        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";
        private const string ANIM_WAITING = "Waiting";

		protected override void mach_init()
		{
            m_offer_text.text = string.Empty;
            bool doesEaseOutAnims = false;
            m_waiting_animation = new DORNEMEXAnimator(m_anim, ANIM_WAITING, doesEaseOutAnims);

			// SetWeek is registered as immediate because it only sets text; the two coroutine
			// actions can be yielded on by the handler.
			m_msg_handler_registry.RegisterImmediateAction<int>("SetWeek", set_week);
            m_msg_handler_registry.RegisterAction("PlayWaiting", play_waiting_animation);
            m_msg_handler_registry.RegisterAction<bool>("EndWaiting", end_waiting_animation);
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

        private IEnumerator play_waiting_animation()
        {
            var trans_seq = new List<IAnimatableSequenceBlock>();
            var wait_anim = new DORNEMEXAnimSequenceAnimator(m_waiting_animation, true);

            // The same block is added three times, so the waiting animation plays three times in
            // sequence before the coroutine ends.
            for (int i = 0; i < 3; i++)
            {
                trans_seq.Add(wait_anim);
            }

            var wait_seq = new DORNEMEXAnimSequence(trans_seq, false);
            // The handler yields on this in its transition on, so its update step starts only
            // after the third pass.
            yield return m_anim_system.PlayTransition(wait_seq, false);
        }

        private IEnumerator end_waiting_animation(bool found)
        {
            // found chooses both the sound and the label, which is written with rich-text color
            // tags.
            UISoundPlayer.Play(found ? UISound.Popup_Checkbox : UISound.Popup_General);
            m_offer_text.text = found ? "<color=#79B80FFF>OFFER RECEIVED</color>" : "<color=#C8C8C8FF>NO OFFER</color>";
            yield break;
        }

        private void set_week(int week_number)
        {
            // For example, week_number 7 gives "Week 7".
            m_week_text.text = "Week " + week_number.ToString();
        }

        private void AnimTrigPlayTik()
        {
            UISoundPlayer.Play(UISound.PositionIncrease);
        }
    
    }
}
