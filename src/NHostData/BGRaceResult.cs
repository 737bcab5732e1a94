/*
 * A race outcome: total race time as a float and a count of laps down.
 */
namespace NHostData
{
    public struct BGRaceResult
    {
        public float racetime;
        public int laps_down;
    }
}
