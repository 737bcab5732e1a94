/*
 * Two times of day: DAY is 0 and NIGHT is 1.
 */
namespace DORNEMEX.EventData
{
    public enum TimeOfDay
    {
        DAY = 0,
        NIGHT = 1
    }
}
