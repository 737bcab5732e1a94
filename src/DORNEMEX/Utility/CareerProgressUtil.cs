/*
 * Finds which series the career player may move to next, cycling from cup to truck to xfinity and
 * back to cup. A series counts as valid when the player has joined a team in it or, if requested,
 * holds a hot seat there. LeagueType.MAX signals that no series is valid.
 */
using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.Utility
{
    public static class CareerProgressUtil
    {
        public static LeagueType GetNextValidSeries(LeagueType series, bool includeHotSeat = false)
        {
            switch (series)
            {
                case LeagueType.CUP:
                    return ValidateSeries(LeagueType.TRUCK, includeHotSeat);
                case LeagueType.XFINITY:
                    return ValidateSeries(LeagueType.CUP, includeHotSeat);
                case LeagueType.TRUCK:
                    return ValidateSeries(LeagueType.XFINITY, includeHotSeat);
                default:
                    return LeagueType.MAX;
            }
        }

        /// <summary>
        /// Returns series itself if it is valid, otherwise tries the next one in the cycle. The
        /// HasAnyValidSeries check stops the recursion when none of the three qualify. For example,
        /// with only an xfinity team, GetNextValidSeries(CUP) checks truck, fails, then checks
        /// xfinity and returns it.
        /// </summary>
        public static LeagueType ValidateSeries(LeagueType series, bool includeHotSeat = false)
        {
            var state = career_progress.GetCareerPlayerState();
            bool valid = state.GetJoinedTeamByLeague(series) != null;
            if (includeHotSeat)
            {
                // && binds tighter than ||, so the hot seat counts only when it is in this exact
                // series.
                valid = valid || state.PlayerIsInHotSeatLeague() && state.GetHotSeatLeague() == series;
            }
            if (!valid && !HasAnyValidSeries(includeHotSeat))
                return LeagueType.MAX;
            return valid ? series : GetNextValidSeries(series, includeHotSeat);
        }

        private static bool HasAnyValidSeries(bool includeHotSeat)
        {
            var state = career_progress.GetCareerPlayerState();
            if (includeHotSeat && state.PlayerIsInHotSeatLeague())
            {
                var hot = state.GetHotSeatLeague();
                if (hot == LeagueType.CUP || hot == LeagueType.TRUCK || hot == LeagueType.XFINITY)
                    return true;
            }
            return state.GetJoinedTeamByLeague(LeagueType.CUP) != null
                || state.GetJoinedTeamByLeague(LeagueType.TRUCK) != null
                || state.GetJoinedTeamByLeague(LeagueType.XFINITY) != null;
        }

        static ICareerProgress career_progress { get
            {
                var cp = GSProxy.gameState.GetCareerProgress();
                return cp;
            }
        }
    }
}
