/*
 * Popup screen that shows a message body and plays Animator transitions when it opens and closes.
 * The only message it handles sets the body text, and an empty message shows the play-video
 * graphic instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_BKMessage
{
	public class Career_BKMessage : AMachScreen
	{
		[SerializeField] private Text m_text_body_text = null;

		[SerializeField] private Animator m_anim = null;

        [SerializeField] private GameObject m_play_video_graphic = null;

		private const string ANIM_TRANSITION_ON           = "TransitionOn";
		private const string ANIM_TRANSITION_OFF          = "TransitionOff";
        
        private const bool IS_SKIPPABLE                   = false;
        private const bool IS_LOOPING                     = false;

        private const float SPACE_AROUND_MESSAGE = 26f;

		protected override void mach_init()
		{
			base.mach_init();

			m_msg_handler_registry.RegisterImmediateAction<string>("SetTextMessage", set_text_body);
		}

		protected override IEnumerator mach_transition_on()
		{
			// The base transition runs first, then the TransitionOn animation, which cannot be
			// skipped.
			yield return base.mach_transition_on();

			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_SKIPPABLE);
			yield return m_anim_system.PlayTransition(transition_on, false);
		}

		protected override IEnumerator mach_transition_off()
		{
			// Closing mirrors opening: the base transition first, then the TransitionOff
			// animation.
			yield return base.mach_transition_off();

			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_SKIPPABLE);
			yield return m_anim_system.PlayTransition(transition_off, false);
		}

        /// <summary>
        /// Only an exact empty string shows the graphic; any other text, null included, hides it.
        /// </summary>
        private void set_text_body(string text_message)
        {
			m_text_body_text.text = text_message;
            if(text_message == string.Empty){
                m_play_video_graphic.SetActive(true);
            }
            else{
                m_play_video_graphic.SetActive(false);
            }
        }
	}
}
