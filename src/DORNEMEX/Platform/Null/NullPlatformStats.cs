
/*
 * Stats reporter that discards race counts, wins and miles.
 */
namespace DORNEMEX.Platform.Null
{
    public class NullPlatformStats : IPlatformStats
    {
        public void UpdateStats(int races, int wins, float miles) {}
    }
}
