/*
 * Declares a calendar day record, the career progress states and a days-of-week enum. CalendarDay
 * ties a day to its event, that event's league and logo, and a hot seat flag. DayOfWeek runs from
 * MONDAY at 0 to SUNDAY at 6, with LENGTH at 7.
 */
using System;
using UnityEngine;

namespace DORNEMEX.GameState
{
    public struct CalendarDay
    {
        /// <summary>
        /// Resolves to this namespace's DayOfWeek below, not System.DayOfWeek, because members of
        /// the namespace are found before the using directive.
        /// </summary>
        public DayOfWeek dayOfWeek;
        public IEventInfo todaysEvent;
        public LeagueType eventsLeague;
        public Sprite leagueLogo;
        public bool isHotSeat;
    };

    public enum CareerProgressState
    {
        DEACTIVATED,
        PRE_SEASON,
        READY_TO_RACE,
        POST_RACE,
        POST_EVENT,
        PRE_EVENT,
        POST_SEASON,
        POST_CAREER,
        RETIRED
    };

    public enum DayOfWeek
    {
        MONDAY,
        TUESDAY,
        WEDNESDAY,
        THURSDAY,
        FRIDAY,
        SATURDAY,
        SUNDAY,
        LENGTH
    }
}
