/*
 * Numbers the dash gauges, one value each, from TACH at 0 to SPEED at 9.
 */
namespace DORNEMEX.Dash
{
    public enum GaugeType
    {
        TACH           = 0,
        WATER_TEMP     = 1,
        WATER_PRESSURE = 2,
        OIL_TEMP       = 3,
        OIL_PRESSURE   = 4,
        VOLTS          = 5,
        FUEL           = 6,
        FUEL_PRESSURE  = 7, 
        GEAR           = 8,
        SPEED          = 9
    }
}
