/*
 * Declares the car manager's enums for car kind, level of detail, damage level and tire position.
 * Each one except the car kind ends in MAX, which equals its count of distinct values; NORMAL
 * shares LIGHT's value 0, so CarDamageLevel.MAX is 3.
 */
namespace DORNEMEX.CarManager
{
    public enum MngrCarType
    {
        UI_CAR,
        SIM_CAR
    }

    public enum CarLOD
    {
        LOD0,
        LOD1,
        LOD2,
        SHADOW,
        MAX,
    }

    public enum CarDamageLevel
    {
        LIGHT,
        /// <summary>The least damage level, as the blender names it.</summary>
        NORMAL = LIGHT,
        MEDIUM,
        HEAVY,
        MAX
    }

    public enum TireNames
    {
        FRONT_LEFT,
        FRONT_RIGHT,
        BACK_LEFT,
        BACK_RIGHT,
        MAX
    }
}
