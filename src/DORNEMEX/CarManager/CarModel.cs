/*
 * Numbers the three car makes 0 to 2; MAX and PACE_CAR both equal 3.
 */
namespace DORNEMEX.CarManager
{
    public enum CarModel
    {
        FORD   = 0,
        CHEVY  = 1,
        TOYOTA = 2,
        MAX,
        PACE_CAR = MAX
    }
}
