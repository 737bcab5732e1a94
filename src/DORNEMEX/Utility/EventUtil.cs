/*
 * Computes race rewards. Winnings are the event's base value, scaled up once historic seasons
 * exist. Fans earned are chosen by league and by the player's rank in that league. Each case gives
 * a pair of end values, a field size and a random fuzz range. The result is a linear blend by
 * finish place plus the fuzz. Both methods read live game state through GSProxy.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;

namespace DORNEMEX.Utility
{
    public static class EventUtil
    {
        public static int CalculateWinningsValue(IEventInfo event_info)
        {
            // Check for stat multiplier
            IHistoricSeasons season = GSProxy.gameState.GetHistoricSeasons();
            // The multiplier is 10 when historic seasons exist and are non-empty, otherwise 1. For
            // example, a winningsValue of 5000 becomes 50000 once any historic season is recorded.
            int statMultiplier = season != null && season.Count > 0 ? 10 : 1;

            return event_info.winningsValue * statMultiplier;
        }

        public static int CalculateFansEarned(LeagueType league, int place)
        {
            // The player's rank for this league picks the tier: 3 or below, exactly 4, or higher.
            int rankingLevel = GSProxy.gameState.GetCareerProgress().GetCareerPlayerState().GetPlayerRank(league);
            // These defaults apply only to leagues that match no case below.
            int fansFirstPlace = 10;
            int fansLastPlace = 261905; // This is just a guess, we'll have to see what the actual data is
            int raceFinishPlaceCount = 40; // Cup default
            // The integer Random.Range excludes its upper bound, so this default fuzz is -2 to 9.
            // Every case below follows the same rule.
            int fansFuzzValue = Random.Range(-2, 10);

            switch ((LeagueType)league)
            {
                case LeagueType.TRUCK:
                    raceFinishPlaceCount = 32;
                    if (rankingLevel <= 3)
                    {
                        fansFirstPlace = 10;
                        fansLastPlace = 31;
                        fansFuzzValue = Random.Range(-2, 2);
                    }
                    else if (rankingLevel <= 4)
                    {
                        fansFirstPlace = 33;
                        fansLastPlace = 78;
                        fansFuzzValue = Random.Range(-10, 10);
                    }
                    else
                    {
                        fansFirstPlace = 75;
                        fansLastPlace = 165;
                        fansFuzzValue = Random.Range(-15, 15);
                    }
                    break;
                case LeagueType.XFINITY:
                    raceFinishPlaceCount = 40;
                    if (rankingLevel <= 3)
                    {
                        fansFirstPlace = 383;
                        fansLastPlace = 1040;
                        fansFuzzValue = Random.Range(-25, 25);
                    }
                    else if (rankingLevel <= 4)
                    {
                        fansFirstPlace = 1219;
                        fansLastPlace = 2600;
                        fansFuzzValue = Random.Range(-50, 50);
                    }
                    else
                    {
                        fansFirstPlace = 2794;
                        fansLastPlace = 5500;
                        fansFuzzValue = Random.Range(-100, 100);
                    }
                    break;
                case LeagueType.CUP:
                    raceFinishPlaceCount = 40;
                    if (rankingLevel <= 3)
                    {
                        fansFirstPlace = 18214;
                        fansLastPlace = 49524;
                        fansFuzzValue = Random.Range(-500, 500);
                    }
                    else if (rankingLevel <= 4)
                    {
                        fansFirstPlace = 58036;
                        fansLastPlace = 123810;
                        fansFuzzValue = Random.Range(-800, 800);
                    }
                    else 
                    {
                        fansFirstPlace = 133036;
                        fansLastPlace = 261905;
                        fansFuzzValue = Random.Range(-1100, 1100);
                    }
                    break;
            }

            // t = 1 - place / raceFinishPlaceCount, and Mathf.Lerp clamps t to 0..1. So place 0
            // yields fansLastPlace, and place equal to the field size or more yields
            // fansFirstPlace. For example, Truck at rank 3 or below with place 8 gives t = 0.75,
            // and Lerp(10, 31, 0.75) = 25.75, which rounds to 26. The fuzz of -2 to 1 is then
            // added.
            return fansFuzzValue + Mathf.RoundToInt(Mathf.Lerp(fansFirstPlace, fansLastPlace, 1 - ((float)place / (float)raceFinishPlaceCount)));
        }
    }
}
