/*
 * Trophy sizes, from TS_X_SMALL at 0 up to TS_LARGE at 3.
 */
namespace DORNEMEX.TrophyData
{
    public enum TrophySize
    {
        TS_X_SMALL = 0,
        TS_SMALL,       
        TS_MEDIUM,      
        TS_LARGE        
    }
}
