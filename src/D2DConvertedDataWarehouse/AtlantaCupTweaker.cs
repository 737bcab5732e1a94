/*
 * Cup-league changes to Atlanta's data. It lowers the player's trim and recomputes the two AI
 * power values, and returns the AI setup, physics record and skill table as passed in.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
/* Tweaks */
public class AtlantaCupTweaker : ID2DTrackDataTweaker {
    public AtlantaCupTweaker ()
    {
    }

	/* ID2DTrackDataTweaker Implementation */
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s)
    {
        // Overwrites the 0.15 trim from Atlanta's player setup. The caller must use the returned
        // setup for the change to take effect.
        s.trim = 0.100000f;
        return s;
    }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s)
    {
        return s;
    }

    object ID2DTrackDataTweaker.TweakAI (object o)
    {
        Atlanta.AI ai = (Atlanta.AI)o;
        ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2.5f);
        // Only the PowerHelper argument differs from Atlanta.MakeAI (0.97 instead of 0.95). The
        // fade line repeats the base value.
        ai.start_power_factor = 0.94f * PowerHelper.GetPowerMultiplier(0.97f);
        return (Object)ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics (object o)
    {
        Atlanta.Physics physics = (Atlanta.Physics)o;
        return (Object)physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
    {
        return st;
    }
}
}
