/*
 * Tires changed at a stop: four at 0, two at 1, none at 2.
 */
namespace NHostData
{
    public enum PitTires
    {       
        PIT_TIRES_FOUR = 0,           
        PIT_TIRES_TWO,            
        PIT_TIRES_NONE    
    }
}
