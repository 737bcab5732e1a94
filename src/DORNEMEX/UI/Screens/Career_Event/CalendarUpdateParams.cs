/*
 * Carries the day the calendar should move to and whether that day still falls in the week
 * recorded when the main display was last built.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Event {
    public struct CalendarUpdateParams {
        public DayOfWeek next_day;
        public bool is_current_week;

        public CalendarUpdateParams(DayOfWeek nextDay, bool isCurrentWeek = true) {
            next_day = nextDay;
            is_current_week = isCurrentWeek;
        }
    }
}//DORNEMEX.UI.Screens.Career_Event namespace
