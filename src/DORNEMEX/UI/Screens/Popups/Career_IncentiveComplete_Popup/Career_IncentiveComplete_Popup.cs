/*
 * Screen for the incentive contract result popup. Its one coroutine action, SetDisplay, takes an
 * IncentiveCompleteDisplayParams and fills in the team logo, a contract card, the payout lines and
 * a success or failure blurb. The card is built from the result's race counts and up to three
 * goals. Goals beyond the length of the result's array are passed as null text with zero counts,
 * and the card then gets the result's id as its payload. Transitions play TransitionOn or
 * TransitionOff on m_anim after the base transition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup
{
    public class Career_IncentiveComplete_Popup : DORNEMEX.UI.MachUI.AMachScreen
    {
        [SerializeField] private Image m_title_image;

        [SerializeField] private Text m_body_text;
        [SerializeField] private Text m_incentive_text;
        [SerializeField] private Text m_payout_text;

        /// <summary>
        /// Filled through its IMachListable interface, which takes a MachIncentiveListDataElement.
        /// </summary>
        [SerializeField] private IncentiveContractButton m_incentive_display;

        [SerializeField] private Animator m_anim;
        
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        /// <summary>
        /// Shown when wasSuccessful is true; FAILURE_BLURB covers every other case.
        /// </summary>
        private const string SUCCESS_BLURB = "\"You have successfully completed all incentive contract goals. Keep up the good work out there!\"";
        private const string FAILURE_BLURB = "\"Unfortunately you didn't completed all incentive contract goals. Better luck next time.\"";

		protected override void mach_init()
		{
            m_msg_handler_registry.RegisterAction<IncentiveCompleteDisplayParams>("SetDisplay", set_display);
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

        private IEnumerator set_display(IncentiveCompleteDisplayParams display_params)
        {
            var incentive_result_display = display_params.incentiveResultDisplay;

            m_title_image.sprite = incentive_result_display.teamLogo;

            ((IMachListable<IMachMenuButtonDisplayable>)m_incentive_display).SetData(make_incentive_card(incentive_result_display));

            // The contract payout line shows the full payout only on success and 0 otherwise,
            // while m_payout_text always shows the full payout.
            m_incentive_text.text = "CONTRACT PAYOUT " + StringUtil.MakeCashString(display_params.wasSuccessful? incentive_result_display.payout: 0);
            m_payout_text.text = StringUtil.MakeCashString(incentive_result_display.payout);

            m_body_text.text = display_params.wasSuccessful? SUCCESS_BLURB: FAILURE_BLURB;

            yield break;
        }

        private MachIncentiveListDataElement make_incentive_card(IncentiveResultDisplay incentive_result)
        {
            // Guards indexes 1 and 2. Index 0 is read without a check, so the result must hold at
            // least one goal.
            int last_goal = incentive_result.goals.Length;

            // For example, with 5 races and two goals, the title is "5 Race Incentive Contract",
            // goal 2 comes from goals[1], and goal 3 gets null text with 0 tasks and 0
            // completions, since 2 < 2 is false.
            return make_incentive_card_data(
                incentive_result.numberOfRaces + " Race Incentive Contract", 
                "Payout " + StringUtil.MakeCashString(incentive_result.payout),
                "Races",
                incentive_result.goals[0].currentGoal.goalDescription,
                (1 < last_goal )? incentive_result.goals[1].currentGoal.goalDescription: null, 
                (2 < last_goal)? incentive_result.goals[2].currentGoal.goalDescription: null, 
                incentive_result.numberOfRaces,
                incentive_result.currentNumberOfRacesCompleted,
                incentive_result.goals[0].currentGoal.numberOfRaces,
                incentive_result.goals[0].currentGoal.successes,
                (1 < last_goal) ? incentive_result.goals[1].currentGoal.numberOfRaces : 0,
                (1 < last_goal) ? incentive_result.goals[1].currentGoal.successes : 0,
                (2 < last_goal) ? incentive_result.goals[2].currentGoal.numberOfRaces : 0,
                (2 < last_goal) ? incentive_result.goals[2].currentGoal.successes : 0,
                incentive_result.id
            );
        }

        /// <summary>
        /// Passes its fourteen values to MachIncentiveListDataElement in the same order, followed
        /// by four fixed flags, and then attaches the id payload.
        /// </summary>
        private MachIncentiveListDataElement make_incentive_card_data(string title, string payout_text, string race_text,
            string goal_1_text, string goal_2_text, string goal_3_text,
            int race_task, int race_completed,
            int goal_1_tasks, int goal_1_completed,
            int goal_2_tasks, int goal_2_completed,
            int goal_3_tasks, int goal_3_completed,
            IncentiveId payload)
        {
            var card = new MachIncentiveListDataElement(
                title, payout_text, race_text,
                goal_1_text, goal_2_text, goal_3_text,
                race_task, race_completed,
                goal_1_tasks, goal_1_completed,
                goal_2_tasks, goal_2_completed,
                goal_3_tasks, goal_3_completed,
                true, false, false, true);

            // The IncentiveId is attached under its generic type argument.
            card.SetPayload<IncentiveId>(payload);
            return card;
        }
    }
}
