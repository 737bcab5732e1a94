/*
 * Bundles the data passed to the event screen's "ShowMainDisplay" action. The default constructor
 * gives a hidden, empty display. Each of the other constructors sets show and fills the team, the
 * event and either an incentive or a hot seat display, leaving the other one null.
 */
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Event {
    public class BigDisplayParams {
        public bool show = false;
        public bool isUpdateState = false;
        public TeamDisplay team = null;
        public IncentiveDisplay incentive = null;
        public HotSeatDisplay hotSeat = null;
        public IEventInfo eventInfo = null;

        public BigDisplayParams() {}

        /// <summary>
        /// Used on regular race days. hotSeat is set to null so that only the incentive side is
        /// filled.
        /// </summary>
        public BigDisplayParams(TeamDisplay _team, IncentiveDisplay _incentive, IEventInfo _event, bool is_update_state) {
            show = true;
            team = _team;
            incentive = _incentive;
            hotSeat = null;
            eventInfo = _event;
            isUpdateState = is_update_state;
        }

        public BigDisplayParams(TeamDisplay _team, HotSeatDisplay hot_seat, IEventInfo _event, bool is_update_state) {
            show = true;
            team = _team;
            incentive = null;
            hotSeat = hot_seat;
            eventInfo = _event;
            isUpdateState = is_update_state;
        }
    }
}//DORNEMEX.UI.Screens.Career_Event namespace
