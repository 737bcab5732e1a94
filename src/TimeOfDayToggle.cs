/*
 * Sets up the race scene's lighting for the event's time of day: sky controllers, fog, trilight
 * ambient colors, day and night light objects, event signage and which reflection probe is active.
 * Awake registers handlers with the race message relayer and collects signage objects among its
 * siblings; the relayer's awake hook gathers reflection probes, and its late-start hook hides
 * "TempSunLight" and wires up an existing "RaceSkyBox". Preload maps the race mode to a time slot
 * and instantiates the sky box for that slot's sky index. Initialize repeats the mapping, wires
 * the sky box, applies all settings through update_time_of_day, then raises Initialized. One
 * instance is reachable through GetGlobal.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.Types; ///< For Lazy Single
using DORNEMEX.TrackSupport;
using RaceCameras;

using PhysType;

public class TimeOfDayToggle : MonoBehaviour
{
    [System.Serializable]
    public struct ReflectionProbeDayNight
    {
        public ReflectionProbe probe;
        public float day_reflection;
        public float night_reflection;
    }

    /// <summary>
    /// Indexed by event sky index in update_render_settings and converted by
    /// DORNEMEXUtil.MakeOpaqueColor32; with seven entries, an index above 6 throws. Entries 4 to 6
    /// repeat entry 3.
    /// </summary>
    uint[] m_sky_colors = new uint[] { 0x555A62, // eSKY_PRACTICE
                                        0x8792AB, // eSKY_QUALIFY
                                        0x6B5E4C, // eSKY_RACE1
                                        0x444E60, // eSKY_NIGHT_FIRE,
                                        0x444E60,
                                        0x444E60,
                                        0x444E60,
                                        };

    /// <summary>
    /// Same indexing and size as m_sky_colors, used for the trilight equator color.
    /// </summary>
    uint[] m_equator_colors = new uint[] { 0x454F54, // eSKY_PRACTICE
                                            0x454F54, // eSKY_QUALIFY
                                            0x2C3A40, // eSKY_RACE1
                                            0x202426, // eSKY_NIGHT_FIRE
                                            0x202426,
                                            0x202426,
                                            0x202426,
                                            };

    /// <summary>
    /// Same indexing and size as m_sky_colors, used for the trilight ground color.
    /// </summary>
    uint[] m_ground_colors = new uint[] { 0x1D2126, // eSKY_PRACTICE
                                            0x3B4151, // eSKY_QUALIFY
                                            0x271E14, // eSKY_RACE1
                                            0x0E0F11, // eSKY_NIGHT_FIRE
                                            0x0E0F11,
                                            0x0E0F11,
                                            0x0E0F11,
                                            };
    /// <summary>
    /// Set in the inspector and filled further by the SetTimeOfDay*LightsObject methods; null
    /// entries are skipped when toggling.
    /// </summary>
    [SerializeField] GameObject[] m_nightLights;
    [SerializeField] GameObject[] m_dayLights;
    /// <summary>
    /// Either sky system may be missing, so each use is null-checked.
    /// </summary>
    AzureSky_Controller sky_controller;
    TOD_Sky TOD_sky_controller;

    /// <summary>
    /// Signage objects collected in Awake; enable_event_objects shows one list according to the
    /// event's signage index.
    /// </summary>
    List<GameObject> m_event01 = new List<GameObject>();
    List<GameObject> m_event02 = new List<GameObject>();

    /// <summary>
    /// Sky indexes 0 to 9 that have at least one probe carrying that digit, filled in ascending
    /// order.
    /// </summary>
    List<int> probe_times_available = new List<int>();

    /// <summary>
    /// Time slot from the race mode (0 practice, 1 qualify, 2 race), which picks the event's sky
    /// index and hour; update_time_of_day also writes the matching probe's array index here.
    /// </summary>
    public int m_time_of_day_idx = 0;
    /// <summary>
    /// Created in Preload; Initialize and IsReadyToInitialize need it to be non-null.
    /// </summary>
    GameObject m_sky_box;
    bool m_needs_to_update_sky = false;

    /// <summary>
    /// Passed to the TOD sky only; the Azure sky does not receive latitude.
    /// </summary>
    [Tooltip("Latitude of the current location in degrees.")]
    [Range(-90f, 90f)]
    public float TOD_Latitude = 0f;

    [Tooltip("Longitude of the current location in degrees.")]
    [Range(-180f, 180f)]
    public float TOD_Longitute = 0f;

    /// <summary>
    /// The Azure sky gets this truncated to int, so -5.5 becomes -5; the TOD sky gets the full
    /// value.
    /// </summary>
    [Tooltip("UTC/GMT time zone of the current location in hours.")]
    [Range(-14f, 14f)]
    public float TOD_UTC = -5f;

    /// <summary>
    /// Raised at the end of Initialize, after all settings have been applied.
    /// </summary>
    public event System.Action Initialized;

    /// <summary>
    /// Upper bound of the digit scan in find_all_reflection_probes.
    /// </summary>
    const int MAX_SKY_COUNT = 10;

    private ReflectionProbe[] m_probes;

    /// <summary>
    /// A probe counts for slot i when the character at index 3 of its name is the digit i, e.g.
    /// "Sky2RP" gives 2. Names of three characters or fewer are ignored, and break adds each slot
    /// at most once.
    /// </summary>
    void find_all_reflection_probes()
    {
        m_probes = FindObjectsOfType<ReflectionProbe>();
        probe_times_available.Clear();
        for (int i = 0; i < MAX_SKY_COUNT; ++i)
        {
            for (int j = 0; j < m_probes.Length; j++)
            {
                if (m_probes[j].name.Length > 3 && ((m_probes[j].name[3] - '0') == i))
                {
                    probe_times_available.Add(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// List 1 objects are active only for index 1, list 2 only for index 2; any other index hides
    /// both. Null entries are skipped.
    /// </summary>
    void enable_event_objects(int event_signage_idx)
    {
        if (m_event01 != null && m_event01.Count > 0)
        {
            for (int i = 0; i < m_event01.Count; i++)
            {
                if (m_event01[i] != null)
                {
                    m_event01[i].SetActive(event_signage_idx == 1);
                }
            }
        }
        
        if (m_event02 != null && m_event02.Count > 0)
        {
            for (int i = 0; i < m_event02.Count; i++)
            {
                if (m_event02[i] != null)
                {
                    m_event02[i].SetActive(event_signage_idx == 2);
                }
            }
        }
    }

    void update_render_settings(int month, int day, int year, float hour, int event_sky_idx, int event_signage_idx)
    {
        // The Azure sky gets only the hour and location; the TOD sky below gets the full date and
        // location.
        if (sky_controller)
        {
            sky_controller.SetTime(hour, 0f);
            sky_controller.Longitude = TOD_Longitute;
            sky_controller.UTC = (int)TOD_UTC;
        }

        if (TOD_sky_controller)
        {
            TOD_sky_controller.Cycle.Month = month;
            TOD_sky_controller.Cycle.Day = day;
            TOD_sky_controller.Cycle.Year = year;
            TOD_sky_controller.Cycle.Hour = hour;
            TOD_sky_controller.World.Latitude = TOD_Latitude;
            TOD_sky_controller.World.Longitude = TOD_Longitute;
            TOD_sky_controller.World.UTC = TOD_UTC;
            TOD_sky_controller.ColorOutput = TOD_ColorOutputType.Raw;
        }

        // The track supplies the day and night fog values used below.
        ITrackInfo cur_track = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
        enable_event_objects(event_signage_idx);

        // The night window is hour ≥ 23 or ≤ 5, so 22.5 counts as day and 4.0 as night.
        bool is_day = true;
        {
            // Super hack - we get flickering or banding on shadows during the transition, so just turn them off around then.
            // Note: this will need to change for different time options.
            if (hour >= 23.0f || hour <= 5.0f)
            {
                is_day = false;
                // Night fog from the track; the same sky index is passed in both branches.
                RaceCameraPackage.Instance.SetFog(cur_track.nightFogAmount, cur_track.nightFogDensity, cur_track.nightFogStartDistance);
                RaceCameraPackage.Instance.SetSkyIdx(event_sky_idx);
                
                if(m_nightLights.Length > 0)
                {
                    for(int i = 0; i < m_nightLights.Length; i++)
                    {
                        if(m_nightLights[i])
                            m_nightLights[i].SetActive(true);
                    }
                }

                if(m_dayLights.Length > 0)
                {
                    for (int i = 0; i < m_dayLights.Length; i++)
                    {
                        if (m_dayLights[i])
                            m_dayLights[i].SetActive(false);
                    }
                }

                // Shadow quality switches with the day/night choice.
                DORNEMEXShadowQualityManager.UseNightSettings(true);

                // At night the first Light under the sky box is disabled.
                if (m_sky_box != null)
                {
                    Light sun_light = m_sky_box.GetComponentInChildren<Light>();
                    sun_light.enabled = false;
                }
            }
            else
            {
                RaceCameraPackage.Instance.SetFog(cur_track.dayFogAmount, cur_track.dayFogDensity, cur_track.dayFogStartDistance);
                RaceCameraPackage.Instance.SetSkyIdx(event_sky_idx);

                if(m_nightLights.Length > 0)
                {
                    for(int i = 0; i < m_nightLights.Length; i++)
                    {
                        if(m_nightLights[i])
                            m_nightLights[i].SetActive(false);
                    }
                }

                if(m_dayLights.Length > 0)
                {
                    for (int i = 0; i < m_dayLights.Length; i++)
                    {
                        if (m_dayLights[i])
                            m_dayLights[i].SetActive(true);
                    }
                }

                DORNEMEXShadowQualityManager.UseNightSettings(false);
            }
        }

        // Viewport cameras are refreshed after the camera package fog and sky index change.
        DORNEMEXGameMaster.GetGlobal().UpdateViewportCameras();

        ///
        /// Setup render-related things.
        ///
        RenderSettings.fogColor = is_day ? cur_track.dayFogColor : cur_track.nightFogColor;
        // Unity's global fog is set separately from the camera package fog: its color follows
        // is_day, while mode, density and distances are fixed.
        RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fogDensity = 0.0005f;
        RenderSettings.fogStartDistance = 150.0f;
        RenderSettings.fogEndDistance = 1000.0f;

        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
        // All three ambient lookups use event_sky_idx, so it must stay within 0 to 6.
        RenderSettings.ambientSkyColor = DORNEMEXUtil.MakeOpaqueColor32(m_sky_colors[event_sky_idx]);
        RenderSettings.ambientEquatorColor = DORNEMEXUtil.MakeOpaqueColor32(m_equator_colors[event_sky_idx]);
        RenderSettings.ambientGroundColor = DORNEMEXUtil.MakeOpaqueColor32(m_ground_colors[event_sky_idx]);

        // The Azure sun follows is_day, and Update and SkyUpdate are then called directly.
        if (sky_controller)
        {
            sky_controller.DORNEMEX_EnableSun(is_day);
            sky_controller.Update();
            sky_controller.SkyUpdate();
        }
    }

    /// <summary>
    /// Applies the render settings, then activates only the probe named "Sky" + index + "RP"
    /// (case-insensitive; index 2 gives "Sky2RP") and deactivates every other probe. With no match,
    /// every probe is inactive and m_time_of_day_idx keeps its value. m_probes must already be
    /// filled by do_awake.
    /// </summary>
    void update_time_of_day(int month, int day, int year, float hour, int event_sky_idx, int event_signage_idx)
    {
        update_render_settings(month, day, year, hour, event_sky_idx, event_signage_idx);

        string sky_name = "Sky" + event_sky_idx + "RP";
        for (int i = 0; i < m_probes.Length; i++)
        {
            if (string.Compare(m_probes[i].name, sky_name, true) == 0)
            {
                m_probes[i].gameObject.SetActive(true);
                m_time_of_day_idx = i;
            }
            else
            {
                m_probes[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sleepy practice and practice map to 0, qualify to 1, race to 2, and any other mode to 0.
    /// </summary>
    static int get_time_slot_from_race_day_mode(PhysType.RaceMode rm)
    {
        switch(rm)
        {
            case RaceMode.VRM_SLEEPY_PRACTICE:
                return 0;
            case RaceMode.RM_PRACTICE:
                return 0;
            case RaceMode.RM_QUALIFY:
                return 1;
            case RaceMode.RM_RACE:
                return 2;
            default:
                return 0;
        }
    }


    /// <summary>
    /// Needs a parent transform: its children whose names end in "_Event01" or equal
    /// "event_01_combinations" go to list 1, and the same rule for "02" fills list 2.
    /// </summary>
    void Awake()
    {
        DORNEMEXRaceMessageRelayer rmr = DORNEMEXRaceMessageRelayer.Instance;
        rmr.e_OnAwake += do_awake;
        rmr.e_OnLateStart += do_start;
        rmr.e_OnUpdate += do_update;

        // Set in Awake, so GetGlobal returns null before then and after OnDestroy.
        g_global = this;

        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).name.EndsWith("_Event01") || transform.parent.GetChild(i).name == "event_01_combinations")
            {
                m_event01.Add(transform.parent.GetChild(i).gameObject);
            }

            if (transform.parent.GetChild(i).name.EndsWith("_Event02") || transform.parent.GetChild(i).name == "event_02_combinations")
            {
                m_event02.Add(transform.parent.GetChild(i).gameObject);
            }
        }

    }

    void do_awake()
    {
        find_all_reflection_probes();
    }

    void do_start()
    {
        // The temporary sun is hidden when present.
        GameObject sun_light = GameObject.Find("TempSunLight");
        if(sun_light)
        {
            sun_light.SetActive(false);
        }

        // Wires up a sky box already present in the scene; Initialize later wires m_sky_box the
        // same way.
        GameObject sky_box = GameObject.Find("RaceSkyBox");
        if (sky_box != null)
        {
            setup_skybox(sky_box);
        }
    }

    void setup_skybox(GameObject sky_box)
    {
        // Caches whichever sky controllers the box carries; a missing one stays null.
        sky_controller = sky_box.GetComponent<AzureSky_Controller>();
        TOD_sky_controller = sky_box.GetComponent<TOD_Sky>();

        // hook the sun light up to the beautify effects, if there is one.
        Transform sun = sky_box.transform.FindChild("Sun Light");
        // Only a direct "Sun Light" child is passed to every Beautify effect under the camera
        // package.
        if (sun != null)
        {
            BeautifyEffect.Beautify[] bfys = RaceCameraPackage.Instance.GetComponentsInChildren<BeautifyEffect.Beautify>();
            for (int i = 0; i < bfys.Length; ++i)
            {
                bfys[i].sun = sun;
            }
        }

        // hook up the TOD_Camera objects already hosted underneath the camera package in the hierarchy
        if (TOD_sky_controller != null)
        {
            // Every TOD_Camera under the camera package is pointed at this sky.
            TOD_Camera[] todc = RaceCameraPackage.Instance.GetComponentsInChildren<TOD_Camera>();
            for (int i = 0; i < todc.Length; ++i)
            {
                todc[i].sky = TOD_sky_controller;
            }
        }
    }

    /// <summary>
    /// Refreshes the cached controllers from m_sky_box. When an Azure controller exists its started
    /// state decides the result; otherwise the TOD sky's does. With no sky box or neither
    /// component, the result is false.
    /// </summary>
    public bool IsReadyToInitialize()
    {
        if(m_sky_box != null)
        {
            sky_controller = m_sky_box.GetComponent<AzureSky_Controller>();
            TOD_sky_controller = m_sky_box.GetComponent<TOD_Sky>();

            if (sky_controller != null)
            {
                return sky_controller.HasStarted();
            }
            if(TOD_sky_controller != null)
            {
                return TOD_sky_controller.HasStarted();
            }
        }

        return false;
    }

    void OnDestroy()
    {
        g_global = null;
    }

    void do_update()
    {
    }

    static TimeOfDayToggle g_global;
    public static TimeOfDayToggle GetGlobal()
    {
        return g_global;
    }

    /// <summary>
    /// Slot 0 uses the practice sky index, slot 1 the qualify one, and any other slot the stage 1
    /// value; get_hour_from_cur_event picks hours the same way.
    /// </summary>
    int get_sky_idx_from_cur_event()
    {
        IEventInfo cur_event = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();

        int sky_idx = cur_event.stage1SkyIdx;
        if (m_time_of_day_idx == 0) { sky_idx = cur_event.practiceSkyIdx; }
        else if (m_time_of_day_idx == 1) { sky_idx = cur_event.qualifySkyIdx; }

        return sky_idx;
    }

    float get_hour_from_cur_event()
    {
        IEventInfo cur_event = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();

        float hour = cur_event.stage1Hour;
        if (m_time_of_day_idx == 0) { hour = cur_event.practiceHour; }
        else if (m_time_of_day_idx == 1) { hour = cur_event.qualifyHour; }

        return hour;
    }

    /// <summary>
    /// Must run before Initialize so that m_sky_box exists; the box is created under the physics
    /// provider's root runtime tree.
    /// </summary>
    public void Preload( PhysType.RaceMode rm )
    {
        m_time_of_day_idx = get_time_slot_from_race_day_mode(rm);
        int sky_idx = get_sky_idx_from_cur_event();

        m_sky_box = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateRaceSkyBox(DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetRootRuntimeTree().transform, sky_idx);
    }

    public void Initialize(PhysType.RaceMode rm)
    {
        IEventInfo cur_event = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();

        m_time_of_day_idx = get_time_slot_from_race_day_mode(rm);
        int sky_idx = get_sky_idx_from_cur_event();
        float hour = get_hour_from_cur_event();

        if (m_sky_box != null)
        {
            setup_skybox(m_sky_box);
        }

        // Date and signage index come from the event, while the sky index and hour follow the time
        // slot.
        update_time_of_day(cur_event.month, cur_event.day, cur_event.year, hour, sky_idx, cur_event.eventSignageIdx);
        if (this.Initialized != null)
        {
            Initialized();
        }
    }

    /// <summary>
    /// Makes a specified object visible during day sequences.
    ///     * Puts it into the first free slot of the day lights array.
    /// </summary>
    public void SetTimeOfDayDayLightsObject(GameObject new_day_mesh)
    {
        // Fills the first null slot only; with no null slot the object is not added, since the
        // array does not grow.
        for (int idx = 0; idx < m_dayLights.Length; ++idx)
        {
            if (m_dayLights[idx] == null)
            {
                m_dayLights[idx] = new_day_mesh;
                break;
            }
        }
    }

    /// <summary>
    /// Makes a specified object visible during night sequences.
    ///     * Puts it into the first free slot of the night lights array.
    /// </summary>
    public void SetTimeOfDayNightLightsObject(GameObject new_night_mesh)
    {
        for (int idx = 0; idx < m_nightLights.Length; ++idx)
        {
            if (m_nightLights[idx] == null)
            {
                m_nightLights[idx] = new_night_mesh;
                break;
            }
        }
    }

    /// <summary>
    /// Only replaces a null entry; the lists grow only in Awake, so with no null entry the object
    /// is ignored.
    /// </summary>
    public void SetTimeOfDayEvent01Object(GameObject new_event01_mesh)
    {
        for (int idx = 0; idx < m_event01.Count; ++idx)
        {
            if (m_event01[idx] == null)
            {
                m_event01[idx] = new_event01_mesh;
                break;
            }
        }
    }

    /// <summary>
    /// Same rule as SetTimeOfDayEvent01Object, applied to the Event02 list.
    /// </summary>
    public void SetTimeOfDayEvent02Object(GameObject new_event02_mesh)
    {
        for (int idx = 0; idx < m_event02.Count; ++idx)
        {
            if (m_event02[idx] == null)
            {
                m_event02[idx] = new_event02_mesh;
                break;
            }
        }
    }

}
