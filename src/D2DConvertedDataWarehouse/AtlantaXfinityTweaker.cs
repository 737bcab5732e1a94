/*
 * Xfinity-league changes to Atlanta's data. It sets the player's front spoiler and returns the AI
 * setup, both records and the skill table unchanged.
 */
using System;
using DORNEMEX;

namespace D2DConvertedDataWarehouse {
/* Tweaks */
public class AtlantaXfinityTweaker : ID2DTrackDataTweaker {
    public AtlantaXfinityTweaker ()
    {
    }

	/* ID2DTrackDataTweaker Implementation */
    NHostData.GarageSetup ID2DTrackDataTweaker.TweakPlayerSetup (NHostData.GarageSetup s)
    {
        // 0.35 is the value Atlanta.MakePlayerSetup already uses, so that setup comes back
        // unchanged.
        s.front.spoiler = 0.350000f;
        return s;
    }

    NHostData.GarageSetup ID2DTrackDataTweaker.TweakAISetup (NHostData.GarageSetup s)
    {
        return s;
    }

    object ID2DTrackDataTweaker.TweakAI (object o)
    {
        Atlanta.AI ai = (Atlanta.AI)o;
        // The cast still checks the type: an object that is not Atlanta.AI throws
        // InvalidCastException.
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
