/*
 * Gauge maths: normalise a raw value into 0 to 1, then map that onto a needle angle.
 */
using UnityEngine;

public class VSGaugeHelper
{

    public static float GetRangedBoundVal(float min, float max, float raw_val)
    {
        // E.g. min 0, max 200, raw 50 gives 0.25; raw 250 is clamped to 1.
        float ratio = (raw_val - min) / (max - min);
        ratio = DORNEMEXMath.Max(ratio, 0f);
        ratio = DORNEMEXMath.Min(ratio, 1f);

        return ratio;
    }

    public static float GetNeedleAngle(float min_angle, float max_angle, float raw_val)
    {
        return min_angle + (max_angle - min_angle) * raw_val;
    }

}
