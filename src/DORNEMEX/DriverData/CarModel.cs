/*
 * Numbers the three car makes 0 to 2 with the same values as CarManager.CarModel, but has no MAX.
 */
namespace DORNEMEX.DriverData
{
    public enum CarModel
    {
        FORD   = 0,
        CHEVY  = 1,
        TOYOTA = 2
    }
}
