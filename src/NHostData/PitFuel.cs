/*
 * Fuel choice for a stop: FILL at 0, SPLASH at 1, then two cans down to half a can, and NONE last
 * at 6.
 */
namespace NHostData
{
    public enum PitFuel
    {                       
        PIT_FUEL_FILL = 0,               
        PIT_FUEL_SPLASH,                
        PIT_FUEL_TWO_CANS,               
        PIT_FUEL_ONE_AND_A_HALF_CANS,     
        PIT_FUEL_ONE_CAN,                
        PIT_FUEL_HALF_CAN,             
        PIT_FUEL_NONE                   
    }
}
