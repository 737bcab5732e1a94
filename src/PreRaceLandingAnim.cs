/*
 * Loads and plays the per-track landing camera animation on viewport 0 and poses the player's
 * driver beside the car. Init must finish first: it loads the track's landing bundle, reads the
 * "LandingAnim" prefab, swaps in a multiplayer camera controller when the game state is
 * multiplayer, disables any CameraAutoOverride on the prefab, then unloads the bundle. Begin
 * zeroes the sun's shadow bias, instantiates the prefab, routes its camera through
 * RaceCameraPackage, moves matching prerace objects onto the prefab's locators and spawns the
 * driver. End restores the bias, ends the camera override, and destroys or hides what Begin
 * created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Globals;
using CarAppearanceManager = DORNEMEX.CarAppearanceManager;
using DORNEMEX.TrackSupport;
using RaceCameras;

using PhysType;

/// <summary>
/// Plays the animation associated with the pre-race landing screen. See TimeOfDayToggle for details on other daily changes.
/// Note: at present, we're only supporting one viewport.
/// </summary>
class PreRaceLandingAnim
{
    /// <summary>
    /// Instance of the landing prefab made in Begin; it holds the override camera and the
    /// "Locators" child.
    /// </summary>
    GameObject m_camera_anim;
    GameObject m_pit_relative_anim;
    /// <summary>
    /// Objects owned by the prerace root; End only deactivates them rather than destroying them.
    /// </summary>
    GameObject[] m_aux_anims;
    /// <summary>
    /// Driver character object; End destroys it, together with the character light parented under
    /// it.
    /// </summary>
    GameObject m_driver_anim;
    GameObject m_landing_prefab;
    GameObject m_character_light;
    Light m_sun_light;
    /// <summary>
    /// Sun shadow bias saved in Begin so End can restore it.
    /// </summary>
    float m_old_bias;

    /// <summary>
    /// Only the first viewport is overridden.
    /// </summary>
    const int VIEWPORT_IDX = 0;

    public IEnumerator Init()
    {
        IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        ITrackInfo track = event_info.track;

        // Example: an asset bundle "oval.sab" gives "Tracks/LandingAnimations/oval_landing.rab".
        string track_name = track.dayAssets.assetBundle;
        string bundle_name = "Tracks/LandingAnimations/" + track_name.Replace(".sab", "_landing.rab");
        // Popped by PreRaceAnimations.Start once it has the prerace objects.
        LoadingIndicator.PushLoad("PreRaceAnimations");
        yield return AssetBundleManager.LoadBundleAsync(bundle_name);
        
        AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(bundle_name, "LandingAnim");
        yield return ab_req;        
        m_landing_prefab = ab_req.asset as GameObject;

        // Example: "oval.sab" gives "LandingScreen_Oval_cam_mp.controller"; only the first letter
        // is capitalised and ".sab" is removed.
        if (DORNEMEX.GameState.GSProxy.gameState is DORNEMEX.GameState.MultiplayerGameState)
        {
            string mp_ctrl_name = "LandingScreen_" + char.ToUpper(track_name[0]) + track_name.Replace(".sab", string.Empty).Substring(1) + "_cam_mp.controller";
            ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>(bundle_name, mp_ctrl_name);
            yield return ab_req;

            RuntimeAnimatorController mp_controller = ab_req.asset as RuntimeAnimatorController;
            // The first Animator found in the prefab gets the controller, so instances made in
            // Begin carry it.
            Animator anim = m_landing_prefab.GetComponentInChildren<Animator>();
            anim.runtimeAnimatorController = mp_controller;
        }

        // A missing prefab leaves cao null, so nothing is disabled.
        CameraAutoOverride cao = m_landing_prefab != null ? m_landing_prefab.GetComponentInChildren<CameraAutoOverride>() : null;
        if (cao != null)
        {
            cao.enabled = false;
        }

        // Prefab and controller references are taken before the bundle is unloaded.
        AssetBundleManager.UnloadBundle(bundle_name);
        yield break;
    }

    public void Begin(GameObject prerace_objects)
    {
        // Looked up by name in the whole scene; when either the object or its Light is absent, the
        // bias is neither changed nor restored.
        GameObject sun_light = GameObject.Find("Sun Light");
        if (sun_light != null)
        {
            m_sun_light = sun_light.GetComponent<Light>();
            if (m_sun_light != null)
            {
                m_old_bias = m_sun_light.shadowBias;
                m_sun_light.shadowBias = 0.0f;
            }
        }

        GameObject prefab = m_landing_prefab;
        if (prefab != null)
        {
            m_camera_anim = GameObject.Instantiate(prefab) as GameObject;

            Camera cam = m_camera_anim.GetComponentInChildren<Camera>();
            // Distance fog and far-pixel fog are turned off on the landing camera only.
            UnityStandardAssets.ImageEffects.GlobalFog fog = cam.GetComponent<UnityStandardAssets.ImageEffects.GlobalFog>();
            if (fog != null)
            {
                fog.distanceFog = false;
                fog.excludeFarPixels = false;
            }
            // Routes viewport 0 to the landing camera; End undoes this with EndOverride.
            RaceCameraPackage.Instance.BeginOverride(VIEWPORT_IDX, cam, true, true);
            // Needs m_camera_anim for its locators, so it runs only when the prefab was
            // instantiated.
            hookup_auxillary_anims(prerace_objects);
        }

        // Runs even when no landing prefab exists.
        hookup_driver_anim();
    }

    public void End()
    {
        if (m_sun_light != null)
        {
            m_sun_light.shadowBias = m_old_bias;
        }

        if (m_camera_anim != null)
        {
            // The override is ended before its camera object is destroyed.
            RaceCameraPackage.Instance.EndOverride(VIEWPORT_IDX);
            GameObject.Destroy(m_camera_anim);
            m_camera_anim = null;
        }

        if (m_driver_anim != null)
        {
            GameObject.Destroy(m_driver_anim);
            m_driver_anim = null;
        }

        if (m_pit_relative_anim != null)
        {
            m_pit_relative_anim.SetActive(false);
        }

        if (m_aux_anims != null)
        {
            foreach (GameObject anim in m_aux_anims)
            {
                anim.SetActive(false);
            }
            // Cleared so a second End skips this loop.
            m_aux_anims = null;
        }

        // After End, a later Begin instantiates nothing because the prefab reference is gone.
        m_landing_prefab = null;
    }

    /// <summary>
    /// Hooks up the animation for the player's driver, using their race gear.
    /// </summary>
    void hookup_driver_anim()
    {
        // Bail if the player is not a star driver.
        if (!DORNEMEX.CharacterManager.CharacterManager.PlayerIsStarDriver(0))
        {
            return;
        }

		// the time of day of our event.
		IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
		
        // An animation-type character for player 0; its game object is the driver placed below.
        DORNEMEX.CharacterManager.ICharacterInstance driver_ci = DORNEMEX.CharacterManager.CharacterManager.CreateCharacter(DORNEMEX.CharacterManager.CharacterType.CT_ANIM, 0);

        // We're using the player's car to make calculations, simply because this a self-contained effort relative to the car
        // it will be leveraging.  Things like physics, interpolators, etc, are not set.  This is super easy, but doesn't scale across network.
        int physx_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(0);
        Rigidbody rb = DORNEMEXPhysXProvider.GetGlobal().GetRigidBody(physx_idx);

        Transform driver_transform = driver_ci.GetGameObject().transform;
        // The driver stays parented to the car rigidbody, so it follows the car at this local
        // offset.
        driver_transform.SetParent(rb.transform);
        driver_transform.localPosition = new Vector3(-1.516f, -0.376f, -0.047f);
        driver_transform.localRotation = Quaternion.identity;

        CarEntry ce = CarList.GetGlobal().GetPlayerCar(0);
        ICarAppearance ca = CarAppearanceManager.GetCarAppearance(ce.passport.appearance_id);
        Texture uniform_tex = ca.uniform;

        if (uniform_tex != null)
        {
            GameObject driver_body = driver_ci.GetGameObject();
            // Reuses a swapper already on the character, otherwise adds one.
            DORNEMEX.Utility.TextureSwapper swapper = driver_body.GetComponent<DORNEMEX.Utility.TextureSwapper>();
            if (swapper == null)
            {
                swapper = driver_body.AddComponent<DORNEMEX.Utility.TextureSwapper>();
            }
            swapper.SetTexture("L_Body", uniform_tex);
        }

        // Small shadowless point light (range 2) lighting the driver, intensity 1.0 for night
        // events and 0.65 otherwise.
        m_character_light = new GameObject("CharacterLight(TEMP)");
        Light l = m_character_light.AddComponent<Light>();
        l.range = 2.0f;
        l.type = LightType.Point;
        l.shadows = LightShadows.None;
        bool is_night = event_info.timeOfDay == DORNEMEX.EventData.TimeOfDay.NIGHT;
        l.intensity = is_night ? 1.0f : 0.65f;
        m_character_light.transform.SetParent(driver_transform);
        m_character_light.transform.localPosition = new Vector3(-0.144f, 1.535f, 2.18f);
        // World rotation, not local, is reset here.
        m_character_light.transform.rotation = Quaternion.identity;
        m_character_light.transform.localScale = Vector3.one;

        m_driver_anim = driver_ci.GetGameObject();
    }

    /// <summary>
    /// Hooks up any animations that may not be children of the camera animation.
    /// For example, the pit animation is currently outside the camera animation so that we're not using huge numbers for
    /// our world position corrdinates.
    /// </summary>
    void hookup_auxillary_anims( GameObject prerace_objects )
    {
        // Each child of "Locators" names an object somewhere under the prerace root; the match is
        // moved to the locator's world pose and activated, and names without a match are skipped.
        GameObject locators = DORNEMEXUtil.FindChildWithName(m_camera_anim, "Locators");

        List<GameObject> aux_anim_list = new List<GameObject>();
        for_each_child(locators, child =>
        {
            GameObject aux_anim = DORNEMEXUtil.FindChildWithName(prerace_objects, child.name);
            if (aux_anim != null)
            {
                aux_anim_list.Add(aux_anim);
                aux_anim.transform.position = child.transform.position;
                aux_anim.transform.rotation = child.transform.rotation;
                aux_anim.SetActive(true);
            }
        });

        m_aux_anims = aux_anim_list.ToArray();
    }

    static void for_each_child( GameObject target, Action<GameObject> fn )
    {
        // Visits direct children only, not grandchildren.
        for (int i = 0; i < target.transform.childCount; ++i)
        {
            fn(target.transform.GetChild(i).gameObject);
        }
    }
}
