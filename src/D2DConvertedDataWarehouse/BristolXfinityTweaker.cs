/*
 * Xfinity-league changes to Bristol's data. It recomputes the AI record's two power values and
 * returns the setups, the physics record and the skill table unchanged.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
/* Tweaks */
public class BristolXfinityTweaker : ID2DTrackDataTweaker {
    public BristolXfinityTweaker ()
    {
    }

	/* ID2DTrackDataTweaker Implementation */
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s)
    {
        return s;
    }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s)
    {
        return s;
    }

    object ID2DTrackDataTweaker.TweakAI (object o)
    {
        Bristol.AI ai = (Bristol.AI)o;
        // Uses the same arguments as BristolTruckTweaker (fade 2, start power 0.96), so Xfinity
        // and Truck AI power match at Bristol, while Cup uses a start argument of 0.97.
        ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
        ai.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.96f);
        return (Object)ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics (object o)
    {
        Bristol.Physics physics = (Bristol.Physics)o;
        return (Object)physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
    {
        // Returns the given table as it is, so the ranges from Bristol.GetSkillTable apply,
        // including null for an unknown Skill.
        return st;
    }
}
}
