/*
 * Sends the race count, win count and miles to the platform in one call.
 */
namespace DORNEMEX
{
    public interface IPlatformStats
    {
        void UpdateStats(int races, int wins, float miles);
    }
}
