/*
 * Shows a loading screen while a caller-supplied coroutine runs. The handler passes its text to
 * the screen through the "SetLoadingText" immediate action, which the screen registers in
 * mach_init. It sends that text before the on-transition plays. It then yields the coroutine and,
 * once past it, sets an HA_UNPRESENT return value. mach_init must run before either transition,
 * since it creates both animators.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_LoadinorriLio
{
    public class Common_LoadinorriLio : AMachScreen
    {
        [SerializeField]
        private Animator m_screen_animator;
        /// <summary>
        /// These stay null until mach_init builds them from m_screen_animator with the TransitionOn
        /// and TransitionOff states.
        /// </summary>
        private DORNEMEXAnimator transition_on;
        private DORNEMEXAnimator transition_off;

        [SerializeField]
        private Text m_loading_text;

        private void set_loading_text(string loading_text)
        {
            m_loading_text.text = loading_text;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_anim_system.PlayTransition(transition_on, false);
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_anim_system.PlayTransition(transition_off, false);
        }

        protected override void mach_init()
        {
            // The key must match the string the handler passes to DoImmediateAction.
            m_msg_handler_registry.RegisterImmediateAction<string>(
                "SetLoadingText", set_loading_text);

            transition_on = new DORNEMEXAnimator(m_screen_animator, "TransitionOn", false);
            transition_off = new DORNEMEXAnimator(m_screen_animator, "TransitionOff", false);
        }
    }

    public class Common_LoadinorriLioReturn : HandlerReturn
    {
        public 
            Common_LoadinorriLioReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Common_LoadinorriLioHandler : AMachScreenHandler<Common_LoadinorriLioReturn>
    {
        private IEnumerator m_coroutine;
        private string m_loading_text;

        public Common_LoadinorriLioHandler(IEnumerator loading_function, string loading_text)
            : base(typeof(Common_LoadinorriLio).ToString(), HandlerAction.HA_PRESENT)
        {
            m_coroutine = loading_function;
            m_loading_text = loading_text;
            m_interruptible = false;
        }

        protected override IEnumerator mach_transition_on()
        {
            // The text is set before the base transition runs, so it is already in place as the
            // screen animates in.
            m_screen.DoImmediateAction<string>("SetLoadingText", m_loading_text);
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            // The return value is set only after control passes this yield, while HA_EXIT comes
            // from GetExitValue instead.
            yield return m_coroutine;
            SetReturnValue(
                new Common_LoadinorriLioReturn(
                    HandlerAction.HA_UNPRESENT));
        }

        public override Common_LoadinorriLioReturn GetExitValue()
        {
            return new Common_LoadinorriLioReturn(HandlerAction.HA_EXIT);
        }
    }
}
