/*
 * Coordinates the pre-race landing-screen animation and the raceday pitcrew idle scene. Start
 * creates the landing animation and waits for its Init coroutine, which loads the track's landing
 * assets. It then waits until VictorySequenceManager reports sane, fetches the prerace object root
 * and pops the "PreRaceAnimations" loading entry, so both Activate methods depend on Start having
 * finished. ActivateLandingAnim hands the prerace root to the landing animation and starts music
 * once any current track ends; DeactivateLandingAnim reverses this. The pitcrew group is set up
 * once, dressed in the player's uniform and posed beside the player car.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CarAppearanceManager = DORNEMEX.CarAppearanceManager;
using DORNEMEX.Utility;
using DORNEMEX.Types;
using DORNEMEX.Globals;
using DORNEMEX.TrackSupport;
using PhysType;
using DORNEMEX.VictorySequenceManager;
using RaceCameras;

/// <summary>
/// Manages the various pre-race animations that take place.
/// Also does some of the track intro work.
/// </summary>
public class PreRaceAnimations : MonoSingleton<PreRaceAnimations>
{
    /// <summary>
    /// Assigned only at the end of Start; both Activate methods pass or search it.
    /// </summary>
    GameObject m_prerace_objects;
    PreRaceLandingAnim m_landing;
    GameObject m_idle_pitcrew;
    /// <summary>
    /// Checked by start_music after its wait, so music only starts while the landing is still
    /// active.
    /// </summary>
    bool m_landing_is_active = false;

    public void ActivateLandingAnim()
    {
        m_landing.Begin(m_prerace_objects);
        m_landing_is_active = true;

        // The music start waits in a coroutine; StopAllCoroutines in DeactivateLandingAnim cancels
        // it if it is still waiting.
        StartCoroutine(start_music());

        DORNEMEXShadowQualityManager.ForceUpdateSettings();
    }

    /// <summary>
    /// Polls once per frame until MusicPlayer reports nothing playing, then starts music with a 6.0
    /// argument.
    /// </summary>
    IEnumerator start_music()
    {
        while (MusicPlayer.IsPlaying())
        {
            yield return null;
        }

        if(m_landing_is_active)
        {
            MusicPlayer.StartMusic(6.0f);
        }
    }

    public void DeactivateLandingAnim()
    {
        // Cancels a still-waiting start_music so it cannot start music after the StopMusic below.
        StopAllCoroutines();

        m_landing.End();
        // Only Start assigns a landing instance, and this releases it after End.
        m_landing = null;

        MusicPlayer.StopMusic(6.0f);

        m_landing_is_active = false;

        DORNEMEXShadowQualityManager.ForceUpdateSettings();
    }

    public bool LandingAnimIsActive()
    {
        return m_landing_is_active;
    }

    /// <summary>
    /// Activates the team idle routine, currently the pitcrew human decal shuffle.
    /// </summary>
    public void ActivateRacedayAnim()
    {
        // Force into the player camera, because the arms go pretty crazy and we don't want the viewer seeing it.
        DORNEMEXGameMaster.GetGlobal().ForceAllCameras(CameraTypeEnum.CAMERA_FIRST);

        // Setup runs on the first activation only; later calls just re-enable the cached group.
        if ( m_idle_pitcrew == null )
        {
            m_idle_pitcrew = DORNEMEXUtil.FindChildWithName(m_prerace_objects, "Mechanics_Group01");
            TextureSwapper swapper = m_idle_pitcrew.AddComponent<TextureSwapper>();

            Texture tex = get_player_uniform();
            if (tex != null)
            {
                swapper.SetTexture("L_Body", tex);
                swapper.SetTexture("Pitcrew_Cap", tex);
            }

            // Player 0's car index is turned into its physics rigidbody, which serves as the
            // placement reference.
            int sim_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);
            Rigidbody rb = DORNEMEXPhysXProvider.GetGlobal().GetRigidBody(sim_idx);

            // Parenting to the car first makes the local pose below car-relative; the second
            // SetParent keeps that world pose, so the crew stays beside where the car was but does
            // not follow it afterwards.
            m_idle_pitcrew.transform.SetParent(rb.transform);
            m_idle_pitcrew.transform.localRotation = Quaternion.identity;
            m_idle_pitcrew.transform.localPosition = new Vector3(-1.64f, -0.38f, 1.515f);
            m_idle_pitcrew.transform.SetParent(m_prerace_objects.transform);

        }

        m_idle_pitcrew.SetActive(true);
    }

    public void DeactivateRacedayAnim()
    {
        // Releases the first-camera force set in ActivateRacedayAnim while keeping the camera now
        // in use.
        DORNEMEXGameMaster.GetGlobal().UnforceAllCameras(DORNEMEXGameMaster.UnforceType.RetainCurrentCamera);
        m_idle_pitcrew.SetActive(false);
    }

    /// <summary>
    /// Returns the uniform of the first player car in CarList, or null when there is none or its
    /// appearance has no uniform.
    /// </summary>
    Texture get_player_uniform()
    {
        CarList cl = CarList.GetGlobal();
        Texture uniform_tex = null;

        for (int i = 0; i < cl.Count(); ++i)
        {
            CarEntry ce = cl[i];
            if( ! ce.IsPlayerCar())
            {
                continue;
            }

            ICarAppearance ca = CarAppearanceManager.GetCarAppearance(ce.passport.appearance_id);
            uniform_tex = ca.uniform;

            break;
        }

        return uniform_tex;
    }

    IEnumerator Start()
    {
        /// handle the landing animation.
        {
            m_landing = new PreRaceLandingAnim();
            // Yielding on Init holds Start until the landing bundle is loaded and the prefab is
            // read.
            yield return m_landing.Init();
        }

        /// make sure we're sane.
        /// Note that GetPreraceObjects should never return incomplete data, we're just waiting on timing.
        while (!VictorySequenceManager.IsSane())
        {
            yield return null;
        }
        m_prerace_objects = VictorySequenceManager.GetPreraceObjects();

        // Pops the entry pushed by PreRaceLandingAnim.Init.
        LoadingIndicator.PopLoad("PreRaceAnimations");
    }

    override protected void OnDestroy()
    {
        m_prerace_objects = null;
        base.OnDestroy();
    }
};
