/*
 * Screen for the hot seat offer popup, filled in by one coroutine action, SetDisplay, which takes
 * a CareerHotSeatDisplayParams. It sets the league logo, team logo, star rating, and the body and
 * payout text built by the handler, then chooses the button prompts. On the offer's day, with the
 * offer still open, the prompts read Race Now and Race Later; otherwise only Accept shows and the
 * back prompt is hidden. Transitions play TransitionOn or TransitionOff on m_anim after the base
 * transition.
 */
using System.Collections;
using DORNEMEX.GameState;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup
{
    public class Career_HotSeatInfo_Popup : DORNEMEX.UI.MachUI.AMachScreen
    {
        [SerializeField] private Image m_title_image;
        [SerializeField] private Text m_body_text;
        [SerializeField] private Text m_incentive_text;
        [SerializeField] private Image m_team_logo;
        [SerializeField] private StarDisplay m_stars;
        [SerializeField] private MUI_ButtonPrompt m_accept_button;
        [SerializeField] private MUI_ButtonPrompt m_back_button;
        [SerializeField] private Animator m_anim;

        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

		protected override void mach_init()
		{
            m_msg_handler_registry.RegisterAction<CareerHotSeatDisplayParams>("SetDisplay", set_display);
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

        private IEnumerator set_display(CareerHotSeatDisplayParams display_params)
        {
            m_title_image.sprite = display_params.hotSeatDisplay.leagueInfo.logo;
            m_team_logo.sprite = display_params.hotSeatDisplay.teamLogo;
            m_stars.SetStars(display_params.hotSeatDisplay.teamRating);
            m_body_text.text = display_params.bodyText;
            m_incentive_text.text = display_params.payoutText;

            // Needs both an open offer and a weekDay equal to the career's current day. For
            // example, a matching day with isCompleted true gives false and falls to the
            // Accept-only branch.
            bool isCareerDay = !display_params.isCompleted && (display_params.hotSeatDisplay.weekDay == GSProxy.gameState.GetCareerProgress().GetCurrentDay());
            if (isCareerDay)
            {
                m_accept_button.SetButtonPromptText("Race Now");
                m_back_button.SetButtonPromptText("Race Later");
            }
            else
            {
                m_accept_button.SetButtonPromptText("Accept");
                // Nothing in this method unhides the back prompt again.
                m_back_button.SetHidden(true);
            }
            yield break;
        }
    }
}
