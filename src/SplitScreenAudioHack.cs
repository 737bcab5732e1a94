using UnityEngine;

using RaceCameras;

/// <summary>
/// Does the trick of killing hte audio based on your stance in the world, in the case of a split screen.
/// Should work regardless of screen split layout.
/// </summary>
public static class SplitScreenAudioHack
{
    /// <summary>
    /// Runs every viewport's camera distance through one manual falloff, since Unity's 3D falloff
    /// hears from one listener only. Scales a.volume in place, so repeated calls compound.
    /// </summary>
    public static void AdjustAudioSourceForSplitScreen(AudioSource a, float max_dist, float scale = 1.0f)
    {
        // We need to know how many viewports we're talking about.
        int vp_cnt = DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount();

        a.volume *= scale;
        a.volume = Mathf.Clamp01(a.volume);

        // Maximize 3d attenuation, since the auto-attenuation against a single camera isn't going to work.
        a.spatialBlend = 0.0f;

        // Squared distances are compared, so both min and max work in squared units.
        float min_dist = int.MaxValue;
        for (int i = 0; i < vp_cnt; ++i)
        {
            Camera cam = RaceCameraPackage.Instance.GetCamera(i);

            Vector3 dist_vctr = cam.transform.position - a.gameObject.transform.position;
            float dist = dist_vctr.sqrMagnitude;
            if (dist < min_dist)
            {
                min_dist = dist;
            }
        }

        max_dist *= max_dist; //< because we're sqr'ing.
        min_dist = Mathf.Clamp(min_dist, 0.0f, max_dist);
        // Linear falloff in squared distance: max_dist 10 gives 100; a nearest camera at 5 (25)
        // gives a scale of 0.75, and at 10 or more gives 0.
        float att_scale = DORNEMEXMath.Map(0.0f, max_dist, 1.0f, 0.0f, min_dist);
        a.volume *= att_scale;
    }

}
