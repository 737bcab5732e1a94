/*
 * Cup-league changes to Bristol's data. It recomputes only the AI record's two power values and
 * returns the setups, the physics record and the skill table as passed in.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
/* Tweaks */
public class BristolCupTweaker : ID2DTrackDataTweaker {
    public BristolCupTweaker ()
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
        // Keeps Bristol.MakeAI's base constants and changes only the PowerHelper arguments: fade
        // from 1 to 2, and start power from 1.04 to 0.97.
        ai.power_fade_interval = 10f * PowerHelper.GetPowerFadeMultiplier(2f);
        ai.start_power_factor = 0.95f * PowerHelper.GetPowerMultiplier(0.97f);
        return (Object)ai;
    }

    object ID2DTrackDataTweaker.TweakPhysics (object o)
    {
        Bristol.Physics physics = (Bristol.Physics)o;
        return (Object)physics;
    }

    SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
    {
        return st;
    }
}
}
