/*
 * Builds the hot seat popup's text and reads the player's choice. Before the base transition on,
 * it turns the HotSeatOfferDisplay into a quoted body message and a payout line, wraps them with
 * the offer in CareerHotSeatDisplayParams, and waits for the screen's SetDisplay. An open offer
 * describes the car, track, day and goal; a result praises or consoles depending on success and
 * shows either the payout or zero. Accept returns HA_ACCEPT with accept set to true and makes the
 * screen skip its transition off; cancel returns HA_BACK with accept set to false.
 */
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using System.Collections;

namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup
{
    public class Career_HotSeatInfo_PopupReturn : HandlerReturn
    {
        /// <summary>
        /// True only when the popup closed through accept; the HA_EXIT value from GetExitValue
        /// leaves it at the default false.
        /// </summary>
        public bool accept;

        public Career_HotSeatInfo_PopupReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        { }
    }

    public class Career_HotSeatInfo_PopupHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_HotSeatInfo_PopupReturn>
    {
        private HotSeatOfferDisplay m_hot_seat_display;

        public Career_HotSeatInfo_PopupHandler(HandlerAction action_to_enter, HotSeatOfferDisplay displayParams)
            : base(typeof(Career_HotSeatInfo_Popup).ToString(), action_to_enter)
        {
            m_hot_seat_display = displayParams;
        }

        protected override IEnumerator mach_transition_on()
        {
            var car_number = m_hot_seat_display.carNumber;
            var track_name = m_hot_seat_display.trackName;
            // The goal phrase appears in every body text and in the open offer's payout line.
            var goal = StringUtil.MakeGoalDescription(m_hot_seat_display.finishPosGoal, true);

            // Only HST_RESULT counts as completed; any other offer type is treated as an open
            // offer.
            bool completed = m_hot_seat_display.offerType == HotSeatOfferType.HST_RESULT;

            string body;
            string incentive_string;

            if (!completed)
            {
                var day = StringUtil.ConvertWeekdayToString(m_hot_seat_display.weekDay);
                // The leading space belongs to the string, so car number 12 in a TRUCK league
                // reads "the #12 truck at".
                var league_text = m_hot_seat_display.leagueInfo.leagueType == LeagueType.TRUCK ? " truck" : " car";

                // For example: "We could use your help driving the #12 car at <track> this <day>.
                // Get a <goal> and we might consider...", with the whole text wrapped in literal
                // quote marks.
                body = "\"We could use your help driving the #" + car_number + league_text + " at " +
                       track_name + " this " + day + ". Get a " + goal +
                       " and we might consider working with you in the future." +
                       "\"";

                // The offered payout, followed by " for a " and the goal phrase.
                incentive_string = StringUtil.MakeCashString(m_hot_seat_display.payout) + " for a " + goal;
            }
            else
            {
                incentive_string = "Payout: ";
                if (m_hot_seat_display.success)
                {
                    body = "\"Nice job with that " + goal + " today. We'll keep you in mind for a ride next season.\"";
                    incentive_string += StringUtil.MakeCashString(m_hot_seat_display.payout);
                }
                else
                {
                    body = "\"You missed out getting that " + goal + ", but don't feel bad, " + track_name + "'s a tough track. Keep working hard and you'll get there.\"";

                    // A missed goal shows a payout of zero instead of the offered amount.
                    incentive_string += StringUtil.MakeCashString(0);
                }
            }
            // Yielded before base.mach_transition_on, so all text and button prompts are set
            // before the popup appears.
            yield return m_screen.DoAction<CareerHotSeatDisplayParams>("SetDisplay", new CareerHotSeatDisplayParams(m_hot_seat_display, body, incentive_string, completed));
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool exit = false;

            while (!exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    Career_HotSeatInfo_PopupReturn return_val = new Career_HotSeatInfo_PopupReturn(HandlerAction.HA_ACCEPT);
                    return_val.accept = true;
                    exit = true;
                    SetReturnValue(return_val);
                    
                    // Only the accept path skips the screen's transition off; cancel lets it play.
                    m_screen.SetSkipTransitionOff(true);
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    Career_HotSeatInfo_PopupReturn return_val = new Career_HotSeatInfo_PopupReturn(HandlerAction.HA_BACK);
                    return_val.accept = false;
                    exit = true;
                    SetReturnValue(return_val);
                }

                yield return null;
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
        }

        public override Career_HotSeatInfo_PopupReturn GetExitValue()
        {
            return new Career_HotSeatInfo_PopupReturn(HandlerAction.HA_EXIT);
        }
    }
    /// <summary>
    /// Carries the offer, together with the handler-built text, to the screen. isCompleted works
    /// with the offer's weekDay to decide the screen's button prompts.
    /// </summary>
    public struct CareerHotSeatDisplayParams
    {
        public HotSeatOfferDisplay hotSeatDisplay;
        public string bodyText;
        public string payoutText;
        public bool isCompleted;

        public CareerHotSeatDisplayParams(HotSeatOfferDisplay hot_seat_display, string body_text, string payout_text, bool completed)
        {
            hotSeatDisplay = hot_seat_display;
            bodyText = body_text;
            payoutText = payout_text;
            isCompleted = completed;
        }
    }
}
