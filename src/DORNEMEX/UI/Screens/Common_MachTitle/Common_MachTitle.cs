/*
 * Title screen that plays its on and off animations through the animation system. It shows either
 * the accept button or a no-controller message, depending on the "SetAllowEntry" message.
 * Non-release builds also show the build date and time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_MachTitle
{
	public class Common_MachTitle : AMachScreen
	{
		[SerializeField]
		private Animator    m_title_screen;
		[SerializeField]
		private GameObject  m_exit_button;
        [SerializeField]
		private GameObject  m_accept_button;
		[SerializeField]
		private GameObject  m_no_valid_controller_msg;
        [SerializeField]
        private Text        m_build_info;


		/// <summary>
		/// State names passed to the animator wrapper for the two transitions.
		/// </summary>
		private const string ANIM_TRANSITION_ON  = "On";
		private const string ANIM_TRANSITION_OFF = "Off";


		/// <summary>
		/// Allowing entry shows the accept button and hides the message, and disallowing does the
		/// reverse; whichever object is not assigned is skipped.
		/// </summary>
		private void set_allow_entry(bool can_enter)
		{
			//  Check to see if the variables are null, because we might use this screen without these buttons in the player search screen

			if( m_no_valid_controller_msg != null )
				m_no_valid_controller_msg.SetActive(!can_enter);

			if( m_accept_button != null )
				m_accept_button.SetActive(can_enter);
		}

		protected override IEnumerator mach_transition_on()
		{
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_title_screen, ANIM_TRANSITION_ON, false);
			yield return m_anim_system.PlayTransition(transition_on, false);
		}

		protected override IEnumerator mach_transition_off()
		{
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_title_screen, ANIM_TRANSITION_OFF, false);
			yield return m_anim_system.PlayTransition(transition_off, false);
		}

		protected override void mach_init()
		{
            // Release builds hide the build text when it is present; other builds fill it with the
            // build date and time in short formats.
            if (Policy.IsReleaseBuild())
            {
                if (m_build_info != null)
                    m_build_info.gameObject.SetActive(false);
            }
            else
            {
                System.DateTime buildDate = Version.GetBuildDateTime();
                m_build_info.text = string.Format("Built: {0}  {1}", buildDate.ToShortDateString(), buildDate.ToShortTimeString());
            }


			m_msg_handler_registry.RegisterImmediateAction<bool>("SetAllowEntry", set_allow_entry);
		}
	}
}
