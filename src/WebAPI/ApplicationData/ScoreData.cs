/*
 * Carries a single lap time value for score data.
 */
namespace WebAPI.ApplicationData
{
    public partial class ScoreData
    {
        public double laptime;
    }
}
