/*
 * Loads the victory scene from an asset bundle once, at Start, and then exposes static controls
 * over it through the singleton Instance. Loading adds the scene additively, resolves named
 * objects through AssetBundleObjectImporter into cached handles, configures the trophy stand for
 * the current league and leaves everything hidden. Callers then show or hide the scene, which
 * hands the race camera rig to the scene camera and back. They can also place the scene in the
 * world and snap cars, drivers and trophies onto named locators. Race messages are allowed only
 * once loading has marked the scene loaded.
 */
using System;
using System.Collections;
using DORNEMEX.Utility;
using DORNEMEX.Utility.AssetBundles;
using RaceCameras;
using UnityEngine;
using UnityEngine.SceneManagement;
using DORNEMEX.TrackSupport;

namespace DORNEMEX.VictorySequenceManager
{
    /// <summary>
    /// Handles loading of scene bundle from disk and managing visibility
    /// </summary>
    public class VictorySequenceManager : Types.MonoSingleton<VictorySequenceManager>, IMGIRaceMessageRelayRestrictor
    {
        // Only use reflection probe if perf optimization of
        // using one probe for each victory sequence doesn't regress
        // the Android version to terrible performance
        private const bool USE_SCENE_REFLECTION_PROBE = false;
        /// <summary>
        /// Set during loading just before the handles below are resolved; IsSane and
        /// MessagesAreAllowed report it, and the handle-based methods rely on handles that exist
        /// only after loading.
        /// </summary>
        private bool m_is_loaded = false;
        /// <summary>
        /// Tracks whether the scene camera currently overrides the race camera rig, so the override
        /// is begun and ended only on a real change.
        /// </summary>
        private bool m_is_visible = false;

        private GameObject m_victory_sequence_root = null;
        private GameObject m_camera = null;
        private GameObject m_night_lights;
        private GameObject m_locator_driver;
        private GameObject m_locator_star_driver;
        private GameObject m_locator_car;
        private GameObject m_trophy_stand;
        private GameObject m_locator_trophy_on_stand;
        private GameObject m_locator_trophy_on_ground;
        private GameObject m_prerace_objects;
        private ReflectionProbe m_victory_sequence_probe = null;
        public enum VSLocatorType
        {
            VSL_DRIVER,
            VSL_STAR_DRIVER,
            VSL_CAR,
            VSL_TROPHY_ON_STAND,
            VSL_TROPHY_ON_GROUND
        };

        /// <summary>
        /// This is the bundle holding the scene named by SCENE_NAME; it is loaded before the scene
        /// and unloaded once the scene is in.
        /// </summary>
        private const string SCENE_BUNDLE = "victorysequence.sab";
        private const string SCENE_NAME = "VictorySequence_Concept_06_EXPORT";
        private const string VICTORY_SEQUENCE_ROOT_NAME = "VictorySequence_Concept02";
        private const string VICTORY_SEQUENCE_REFLECTION_PROBE_NAME = "Reflection_Probe";
        private const string VICTORY_SEQUENCE_NIGHT_LIGHTS_NAME = "Lights";
        private const string VICTORY_SEQUENCE_TROPHY_STAND_CUP = "Cup_TrophyStand";
        private const string VICTORY_SEQUENCE_TROPHY_STAND_XFINITY = "Xfinity_TrophyStand";
        private const string VICTORY_SEQUENCE_TROPHY_STAND_TRUCK = "Truck_TrophyStand";
        // container
        private const string VICTORY_SEQUENCE_CAMERA_NAME = "Camera_VictorySequence";
        private const string VICTORY_SEQUENCE_CONTAINER_NAME = "VictorySequence";
        private const string VICTORY_SEQUENCE_CREW_NAME = "Mechanic_01";
        private const string VICTORY_SEQUENCE_CREW_UNIFORM_MAT = "L_Body";
        private const string VICTORY_SEQUENCE_CREW_HAT_MAT = "Pitcrew_Cap";
        private const string PRERACE_OBJECTS = "PreRaceObjects";
        private const string MONSTER_GIRL = "MonsterEnergyGirl";
        private const string EXTRA_MECHANIC = "Mechanic_Extra";
        // snap points
        private const string LOCATOR_DRIVER_NAME = "DUMMY_Driver";
        private const string LOCATOR_STAR_DRIVER_NAME = "DUMMY_StarDriver";
        private const string LOCATOR_CAR_NAME = "DUMMY_Car";
        private const string LOCATOR_TROPHY_ON_STAND_NAME = "DUMMY_Trophy";
        private const string LOCATOR_TROPHY_ON_GROUND_NAME = "DUMMY_Trophy_NoStand";

        private const float REFLECTION_PROBE_INTENSITY_DAY = 1f;
        private const float REFLECTION_PROBE_INTENSITY_NIGHT = 1f;

        /// <summary>
        /// Returns true only when USE_SCENE_REFLECTION_PROBE is set and the platform is not
        /// Android; each probe lookup, toggle and render below is guarded by this.
        /// </summary>
        private static bool use_scene_reflection_probe()
        {
            return (VictorySequenceManager.USE_SCENE_REFLECTION_PROBE && (Application.platform != RuntimePlatform.Android));
        }
        
        private IEnumerator load_victory_sequence_asset_bundle()
        {
            // The load is pushed here and popped after the handles are set up, so the loading
            // indicator covers the bundle and scene load.
            Globals.LoadingIndicator.PushLoad("Victory Sequence Loader");

            if (AssetBundleManager.IsVerboseToLog())
            {
            }

            yield return AssetBundleManager.LoadBundleAsync(SCENE_BUNDLE);

            // Additive mode keeps the current scene loaded alongside the victory scene.
            yield return SceneManager.LoadSceneAsync(SCENE_NAME, LoadSceneMode.Additive);

            // One extra frame passes after the scene load before its objects are looked up.
            yield return null;
            
            m_is_loaded = true;

            AssetBundleManager.UnloadBundle(SCENE_BUNDLE);

            if (Types.BaseSingleton<AssetBundleObjectImporter>.isInstantiated)
            {
                // This runs only if the importer singleton already exists; get_object resolves
                // names through this same importer.
                Types.BaseSingleton<AssetBundleObjectImporter>.Instance.FindExportedObjs();
            }

            // All handles are set up before show_victory_sequence, which dereferences the root and
            // camera handles.
            init_object_handles();
            
            // The scene starts hidden; since m_is_visible is still false, this hide does not end
            // any camera override.
            show_victory_sequence(false);

            if (VictorySequenceManager.use_scene_reflection_probe())
            {
            }

            Globals.LoadingIndicator.PopLoad("Victory Sequence Loader");

            // Frees unreferenced assets as the last step of loading.
            yield return Resources.UnloadUnusedAssets();
        }

        private void init_object_handles()
        {
            // Stands are configured first, reading the current league from the LeagueManager
            // singleton.
            configure_trophy_stands_and_other_stuff();

            m_camera = get_object(VictorySequenceManager.VICTORY_SEQUENCE_CAMERA_NAME);
            m_victory_sequence_root = get_object(VictorySequenceManager.VICTORY_SEQUENCE_ROOT_NAME);
            m_night_lights = get_object(VICTORY_SEQUENCE_NIGHT_LIGHTS_NAME);
            m_prerace_objects = get_object(PRERACE_OBJECTS);

            m_locator_car = get_object(LOCATOR_CAR_NAME);
            m_locator_driver = get_object(LOCATOR_DRIVER_NAME);
            m_locator_star_driver = get_object(LOCATOR_STAR_DRIVER_NAME);
            m_locator_trophy_on_ground = get_object(LOCATOR_TROPHY_ON_GROUND_NAME);
            m_locator_trophy_on_stand = get_object(LOCATOR_TROPHY_ON_STAND_NAME);
            
            // The camera starts inactive; the root is activated here and then hidden again by the
            // show_victory_sequence(false) call that follows in loading.
            m_camera.SetActive(false);
            m_victory_sequence_root.SetActive(true);

            if (VictorySequenceManager.use_scene_reflection_probe())
            {
                // The probe is looked up by name only when the scene probe is in use, so
                // m_victory_sequence_probe stays null otherwise.
                GameObject o = get_object(VictorySequenceManager.VICTORY_SEQUENCE_REFLECTION_PROBE_NAME);
                m_victory_sequence_probe = o.GetComponent<ReflectionProbe>();
            }
        }
        
        private bool is_sane()
        {
            return m_is_loaded;
        }
        /// <summary>
        /// Callers use the result directly, so each name must resolve once the scene is loaded.
        /// </summary>
        private static GameObject get_object(string name)
        {
            var go = AssetBundleObjectImporter.GetObject<GameObject>(name);
            return go;
        }
        
        private void configure_trophy_stands_and_other_stuff()
        {

            // Each league case hides the other two stands, records its own as m_trophy_stand and
            // toggles two extra figure objects; the default case changes nothing, so
            // m_trophy_stand keeps its earlier value.
            switch ( Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType )
            {
                case LeagueType.CUP:
                    {
                        var truck_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY);
                        truck_stand.SetActive(false);
                        var monsterengery_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK);
                        monsterengery_stand.SetActive(false);
                        m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP);
                        // monster girl in cup league
                        var monster_girl = get_object(MONSTER_GIRL);
                        monster_girl.SetActive(true);
                        // we don't have a cup extra mechanic ? 
                        var mechanic_extra = get_object(EXTRA_MECHANIC);
                        mechanic_extra.SetActive(false);
                    }

                    break;
                case LeagueType.XFINITY:
                    {
                        var cup_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP);
                        cup_stand.SetActive(false);
                        var monsterengery_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK);
                        monsterengery_stand.SetActive(false);
                        m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY);
                        // monster girl not in xfinity league
                        var monster_girl = get_object(MONSTER_GIRL);
                        monster_girl.SetActive(false);

                        // we don't have an xfinity extra mechanic, but use generic one for now
                        var mechanic_extra = get_object(EXTRA_MECHANIC);
                        mechanic_extra.SetActive(true);
                    }

                    break;
                case LeagueType.TRUCK:
                    {
                        var cup_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP);
                        cup_stand.SetActive(false);
                        var xfinity_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY);
                        xfinity_stand.SetActive(false);
                        m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK);
                        // monster girl not in trucks league
                        var monster_girl = get_object(MONSTER_GIRL);
                        monster_girl.SetActive(false);

                        // we don't have an truck extra mechanic yet, still use generic one
                        var mechanic_extra = get_object(EXTRA_MECHANIC);
                        mechanic_extra.SetActive(true);
                    }

                    break;
                default:
                    break;
            }

            // Only the stand chosen above is activated here.
            m_trophy_stand.SetActive(true);
        }

        /// <summary>
        /// Toggles root, probe and camera together, then adjusts the camera override only on a
        /// state change: calling Show twice begins the override once, and calling Hide while
        /// already hidden ends nothing.
        /// </summary>
        private static void show_victory_sequence(bool is_active)
        {
            VictorySequenceManager.Instance.m_victory_sequence_root.SetActive(is_active);

            if (VictorySequenceManager.use_scene_reflection_probe())
            {
                VictorySequenceManager.Instance.m_victory_sequence_probe.gameObject.SetActive(is_active);
            }

            // The scene camera is activated before its Camera component is handed to the rig.
            VictorySequenceManager.Instance.m_camera.SetActive(is_active);

            var rig = RaceCameraPackage.Instance;
            var cam_component = VictorySequenceManager.Instance.m_camera.GetComponent<Camera>();

            if (is_active)
            {
                if (!VictorySequenceManager.Instance.m_is_visible)
                {
                    // Passes the scene camera to the race camera rig with first argument 0, which
                    // the EndOverride(0) call below mirrors.
                    rig.BeginOverride(0, cam_component, false, false);
                }
                VictorySequenceManager.Instance.m_is_visible = true;
            }
            else
            {
                if (VictorySequenceManager.Instance.m_is_visible)
                {
                    rig.EndOverride(0);
                }
                VictorySequenceManager.Instance.m_is_visible = false;
            }

        }

        /// <summary>
        /// Other static methods dereference handles that are set only when loading finishes, so
        /// this is the check to make before using them.
        /// </summary>
        public static bool IsSane()
        {
            return VictorySequenceManager.Instance.m_is_loaded;
        }

        public static void Hide()
        {
            show_victory_sequence(false);
        }
        
        public static void Show()
        {
            show_victory_sequence(true);
        }
        
        public static GameObject GetPreraceObjects()
        {
            // Returns the cached pre-race objects handle, which is null before loading finishes.
            return VictorySequenceManager.Instance.m_prerace_objects;
        }
        
        public static void SetActiveNight(bool is_active)
        {
            // Switches the night lights; the probe intensity picks the night or day constant only
            // when the scene probe is in use.
            VictorySequenceManager.Instance.m_night_lights.SetActive(is_active);

            if (VictorySequenceManager.use_scene_reflection_probe())
            {
                VictorySequenceManager.Instance.m_victory_sequence_probe.intensity =
                    is_active ? VictorySequenceManager.REFLECTION_PROBE_INTENSITY_NIGHT : REFLECTION_PROBE_INTENSITY_DAY;
            }
        }
        
        public static void ClearLocators()
        {
            // Object.Destroy is deferred until after the current update loop, so childCount and
            // the child indices stay valid while the loop destroys each child.
            Action<VSLocatorType> clear_action = delegate(VSLocatorType l)
            {
                var tr = get_snap_transform(l);
                var num_children = tr.childCount;
                for (int i = 0; i < num_children; i++)
                {
                    GameObject.Destroy(tr.GetChild(i).gameObject);
                }
            };

            // Empties all five locators, removing anything previously snapped to them.
            clear_action(VSLocatorType.VSL_CAR);
            clear_action(VSLocatorType.VSL_DRIVER);
            clear_action(VSLocatorType.VSL_STAR_DRIVER);
            clear_action(VSLocatorType.VSL_TROPHY_ON_GROUND);
            clear_action(VSLocatorType.VSL_TROPHY_ON_STAND);
        }

        private static Transform get_snap_transform(VSLocatorType l)
        {
            switch (l)
            {
                case VSLocatorType.VSL_CAR:
                    return VictorySequenceManager.Instance.m_locator_car.transform;
                case VSLocatorType.VSL_DRIVER:
                    return VictorySequenceManager.Instance.m_locator_driver.transform;
                case VSLocatorType.VSL_STAR_DRIVER:
                    return VictorySequenceManager.Instance.m_locator_star_driver.transform;
                case VSLocatorType.VSL_TROPHY_ON_GROUND:
                    return VictorySequenceManager.Instance.m_locator_trophy_on_ground.transform;
                case VSLocatorType.VSL_TROPHY_ON_STAND:
                    return VictorySequenceManager.Instance.m_locator_trophy_on_stand.transform;
                default:
                    // This is reached only for values outside the five named locators;
                    // SnapToLocator would then parent to null, placing the object at scene root.
                    return null;
            }
        }

        public static void SnapToLocator(VSLocatorType locator_type, GameObject obj_to_be_snapped)
        {
            var snap_t = get_snap_transform(locator_type);
            // With worldPositionStays false the local transform values are kept, then local
            // position and rotation are zeroed so the object sits exactly on the locator with its
            // own local scale.
            obj_to_be_snapped.transform.SetParent(snap_t, false);
            obj_to_be_snapped.transform.localPosition = Vector3.zero;
            obj_to_be_snapped.transform.localRotation = Quaternion.identity;
        }

        public static void SetPosition(Vector3 pos)
        {
            VictorySequenceManager.Instance.m_victory_sequence_root.transform.position = pos;

            if (VictorySequenceManager.use_scene_reflection_probe())
            {
                //reactivate probe for repositioning
                VictorySequenceManager.Instance.m_victory_sequence_probe.gameObject.SetActive(false);
                VictorySequenceManager.Instance.m_victory_sequence_probe.gameObject.SetActive(true);
            }
        }

        public static void SetLookAt(Vector3 look_at_pos)
        {
            // LookAt turns the whole scene root so its forward axis points at the given world
            // position.
            VictorySequenceManager.Instance.m_victory_sequence_root.transform.LookAt(look_at_pos);
        }

        public static void Rotate(Vector3 axis, float angle)
        {
            // Rotates by angle degrees about axis in the root's local space, the Transform.Rotate
            // default, adding to the current rotation.
            VictorySequenceManager.Instance.m_victory_sequence_root.transform.Rotate(axis, angle);
        }

        public static void SetEulerAngles(Vector3 euler_angles)
        {
            // Sets an absolute world rotation, unlike Rotate, which adds to the current one.
            VictorySequenceManager.Instance.m_victory_sequence_root.transform.transform.eulerAngles = euler_angles;
        }

        public static void SetStandActive(bool active)
        {
            // Overrides the stand activation that loading set for the current league.
            VictorySequenceManager.Instance.m_trophy_stand.SetActive(active);
        }

        public static void UpdateCrewUniforms(ICarAppearance ap)
        {
            Texture uniform = ap.uniform;
            // A null uniform texture leaves the crew unchanged.
            if (uniform != null) {
                Transform root = VictorySequenceManager.Instance.m_victory_sequence_root.transform;
                // FindChild looks only among the root's direct children, and the loop below scans
                // only the container's direct children.
                Transform container = VictorySequenceManager.Instance.m_victory_sequence_root.transform.FindChild(VICTORY_SEQUENCE_CONTAINER_NAME);
                int numKids = container.childCount;

                for (int i = 0; i < numKids; i++)
                {
                    Transform child = container.GetChild(i);
                    // Name matching uses Contains, so any child whose name includes Mechanic_01 is
                    // retextured, while Mechanic_Extra does not match.
                    if (child.name.Contains(VICTORY_SEQUENCE_CREW_NAME) == true)
                    {
                        TextureSwapper ts = child.gameObject.GetComponent<TextureSwapper>();
                        if (ts == null){
                            // The swapper is added on first use and reused afterwards, and the
                            // same texture goes onto both the uniform and hat materials.
                            ts = child.gameObject.AddComponent<TextureSwapper>();
                        }

                        ts.SetTexture(VictorySequenceManager.VICTORY_SEQUENCE_CREW_UNIFORM_MAT, uniform);
                        ts.SetTexture(VictorySequenceManager.VICTORY_SEQUENCE_CREW_HAT_MAT, uniform);
                    }
                }

            }
        }
        
        public static IEnumerator RefreshReflectionProbe()
        {
            if (!VictorySequenceManager.use_scene_reflection_probe())
            {
                yield break;
            }

            // Waits one frame before rendering, then polls each frame until the probe reports that
            // render as finished.
            yield return null;
            
            int rp_id = VictorySequenceManager.Instance.m_victory_sequence_probe.RenderProbe();
            while (!VictorySequenceManager.Instance.m_victory_sequence_probe.IsFinishedRendering(rp_id))
            {
                yield return null;
            }
        }

        protected override void OnDestroy()
        {
            // Handles are reached through Instance rather than this; the scene root is destroyed
            // only if it was set, and every cached handle is then cleared.
            if (VictorySequenceManager.Instance.m_victory_sequence_root != null)
            {
                GameObject.Destroy(VictorySequenceManager.Instance.m_victory_sequence_root);
            }
            
            VictorySequenceManager.Instance.m_victory_sequence_probe = null;
            VictorySequenceManager.Instance.m_victory_sequence_root = null;

            VictorySequenceManager.Instance.m_camera = null;
            VictorySequenceManager.Instance.m_trophy_stand = null;

            VictorySequenceManager.Instance.m_night_lights = null;

            VictorySequenceManager.Instance.m_locator_driver = null;
            VictorySequenceManager.Instance.m_locator_star_driver = null;
            VictorySequenceManager.Instance.m_locator_car = null;
            VictorySequenceManager.Instance.m_locator_trophy_on_stand = null;
            VictorySequenceManager.Instance.m_locator_trophy_on_ground = null;
            
            GameObject.Destroy(VictorySequenceManager.Instance.gameObject); // destroy self after all other objects are destroyed
            base.OnDestroy();
        }

        #region IMGIRaceMessageRelayRestrictor Methods

        bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
        {
            // Race messages are blocked until loading marks the scene loaded.
            return this.is_sane();
        }

        #endregion // IMGIRaceMessageRelayRestrictor Methods

        private IEnumerator Start()
        {
            // Registering before loading starts means messages are checked against m_is_loaded for
            // the whole load.
            DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);
            yield return load_victory_sequence_asset_bundle();
        }

    }
}
