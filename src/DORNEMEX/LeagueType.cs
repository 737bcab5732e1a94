/*
 * Numbers three leagues 0 to 2; MAX is 3, and LEAGUE_CARTER, at 4, lies past MAX.
 */
namespace DORNEMEX
{
    public enum LeagueType
    {
        CUP      = 0,
        XFINITY  = 1,
        TRUCK    = 2,
        MAX      = 3,
        LEAGUE_CARTER = 4,
    }
}
