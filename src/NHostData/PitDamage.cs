/*
 * Pit repair choice: repair is 0, no repair is 1.
 */
namespace NHostData
{
    public enum PitDamage
    {                        
        PIT_DAMAGE_REPAIR   = 0,
        PIT_DAMAGE_NOREPAIR = 1
    }
}
