/*
 * Screen for the event popup. Its one immediate action, SetDisplay, copies an event's logo sprite
 * into m_event_logo. In each direction it plays TransitionOn or TransitionOff on m_anim after the
 * base transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Popups.Career_EventHotSeat_Popup
{
    public class Career_EventHotSeat_Popup : DORNEMEX.UI.MachUI.AMachScreen
    {
        [SerializeField] private Image m_event_logo;
        [SerializeField] private Animator m_anim;

        private DORNEMEXAnimator m_waiting_animation;

        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        protected override void mach_init()
        {
            // Registered as immediate so the handler can call it from its own mach_init, before
            // any transition plays.
            m_msg_handler_registry.RegisterImmediateAction<IEventInfo>("SetDisplay", set_display);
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
        /// Forwards to set_event_display, which sets only the logo sprite.
        /// </summary>
        private void set_display(IEventInfo eventInfo)
        {
            set_event_display(eventInfo);
        }

        private void set_event_display(IEventInfo eventInfo)
        {
            m_event_logo.sprite = eventInfo.eventLogo;
        }
    }
}
