/*
 * Builds the catch-up settings collection "catchup.val". It holds three CatchupInfo presets, Easy,
 * Medium and Hard, each filled with fixed numbers and added under its own name.
 */
using NHostData;

internal class AIObjects
{
    /// <summary>
    /// Holds four tuning numbers. From Easy to Hard, compare_car_pct falls 0.75, 0.50, 0.0 while
    /// speed_factor rises 0.80, 0.85, 0.95. begin_t stays 0.1 and effect_t stays 15.0 in all three
    /// presets.
    /// </summary>
    class CatchupInfo
    {
        public float compare_car_pct;
        public float speed_factor;
        public float begin_t;
        public float effect_t;
    }
    public static IValueFileObjectCollection MakeCatchupVAL()
    {
        CValueFileObjectCollection cf = new CValueFileObjectCollection("catchup.val");

        CatchupInfo easy = new CatchupInfo();
        easy.compare_car_pct = 0.75f;
        easy.speed_factor = 0.80f;
        easy.begin_t = 0.1f;
        easy.effect_t = 15.0f;
        cf.AddObject("Easy", easy);

        CatchupInfo medium = new CatchupInfo();
        medium.compare_car_pct = 0.50f;
        medium.speed_factor = 0.85f;
        medium.begin_t = 0.1f;
        medium.effect_t = 15.0f;
        cf.AddObject("Medium", medium);

        CatchupInfo hard = new CatchupInfo();
        hard.compare_car_pct = 0.0f;
        hard.speed_factor = 0.95f;
        hard.begin_t = 0.10f;
        hard.effect_t = 15.0f;
        cf.AddObject("Hard", hard);

        return cf;
    }

}
