/*
 * Truck-league changes to Atlanta's data. It raises AI fuel per lap, lowers the player's front
 * spoiler, and rewrites the gearing, the physics fuel factor and the skill table.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
public class AtlantaTruckTweaker : ID2DTrackDataTweaker {
    public AtlantaTruckTweaker ()
    {
    }

	/* ID2DTrackDataTweaker Implementation */
    object ID2DTrackDataTweaker.TweakAI (object o)
    {
        Atlanta.AI ai = (Atlanta.AI)o;
        // Replaces the base value of 1.448517 with 1.75. A null o passes the cast and then throws
        // NullReferenceException on this assignment.
        ai.fuel_per_lap = 1.75f;
        return (Object)ai;
    }
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s)
    {
        /* noop */
        return s;
    }
    object ID2DTrackDataTweaker.TweakPhysics (object o)
    {
        Atlanta.Physics physics = (Atlanta.Physics)o;
        // This is the same 1.13 that Atlanta.MakePhysics already sets, so a record built there
        // comes back unchanged.
        physics.sim_lite_fuel_factor = 1.13f;
        return (Object)physics;
    }
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s)
    {
        s.front.spoiler = 0.150f;

        // These ratios and the 3.4 rear end ratio repeat Atlanta's player setup.
        s.gearbox_0 = 3.000000f;
        s.gearbox_1 = 2.000000f;
        s.gearbox_2 = 1.400000f;
        s.gearbox_3 = 1.000000f;
        s.gearbox_4 = 0.600000f;
        s.gearbox_5 = 0.200000f;
        s.gearbox_6 = 0.500000f;
        s.rear_end_ratio = 3.400000f;
        return s;
    }
    SkillTable ID2DTrackDataTweaker.TweakSkillTable (Skill s, SkillTable st)
    {
        // Ignores st and rebuilds the same ranges as Atlanta.GetSkillTable. For any other Skill it
        // returns null, even when st is not null.
        switch (s) {
        case Skill.Easy: return SkillTable.MakeMinMax(0.802f, 0.900f);
        case Skill.Medium: return SkillTable.MakeMinMax(0.8815f, 0.955f);
        case Skill.Hard: return SkillTable.MakeMinMax(0.951f, 1.000f);
        default: return null;
        }
    }
}
}
