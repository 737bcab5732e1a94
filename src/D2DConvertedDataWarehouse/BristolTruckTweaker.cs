/*
 * Truck-league changes to Bristol's data. It raises the player's rear end ratio, lowers AI fuel
 * per lap, recomputes the AI power values and lowers the physics fuel factor.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
public class BristolTruckTweaker : ID2DTrackDataTweaker {
    public BristolTruckTweaker ()
    {
    }

	/* ID2DTrackDataTweaker Implementation */
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s)
    {
        s.gearbox_0 = 3.000000f;
        s.gearbox_1 = 2.400000f;
        s.gearbox_2 = 1.700000f;
        s.gearbox_3 = 1.000000f;
        s.gearbox_4 = 1.000000f;
        s.gearbox_5 = 0.750000f;
        s.gearbox_6 = 0.500000f;
        // This is the only value in this method that differs from Bristol's player setup (4.86);
        // the gear ratios above repeat that setup.
        s.rear_end_ratio = 5.000000f;
        return s;
    }
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s)
    {
        /* noop */
        return s;
    }
    object ID2DTrackDataTweaker.TweakAI (object o)
    {
        Bristol.AI ai = (Bristol.AI)o;
        // Slightly below the base value of 0.625374. The power values below use the same arguments
        // as BristolXfinityTweaker.
        ai.fuel_per_lap = 0.62135f;
        ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
        ai.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.96f);
        return (Object)ai;
    }
    object ID2DTrackDataTweaker.TweakPhysics (object o)
    {
        Bristol.Physics physics = (Bristol.Physics)o;
        physics.sim_lite_fuel_factor = 1.266923f;
        return (Object)physics;
    }
    SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
    {
        return st;
    }
}
}
