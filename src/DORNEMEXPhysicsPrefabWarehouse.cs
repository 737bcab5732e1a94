/*
 * Loads a fixed set of race prefabs from Resources one after another in a coroutine started in
 * Awake, caching each under its short name, and hands out instances of them on request. It
 * registers itself as a message-relay restrictor, so the race relayer holds its start sequence
 * until every load has finished and m_is_loaded is set. A static reference to the live instance
 * lets the static helpers reach the cache, including InstantiateBlackScreen, which the relayer
 * calls. The race camera package is the one prefab instantiated from a fresh synchronous load
 * rather than from the cache.
 */
using RaceCameras;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DORNEMEXPhysicsPrefabWarehouse : MonoBehaviour, DORNEMEX.TrackSupport.IMGIRaceMessageRelayRestrictor {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; GetGlobal and the static helpers read the cache
	/// through it.
	/// </summary>
	private static DORNEMEXPhysicsPrefabWarehouse g_global;
	/// <summary>
	/// Keyed by the name without PATH_PREFIX; each value is the asset loaded with the type that
	/// get_loaded_resource later casts it to.
	/// </summary>
	private Dictionary<string, UnityEngine.Object> m_loaded_resources;
	private bool m_is_loaded;

	// The strings are immutable, do not modify them!
	private const string RES_PATH_CAR_SHELL = "CarShell";
	private const string RES_PATH_CAR_WHEEL = "CarWheel";
	private const string RES_PATH_WHEEL_ROOT = "WheelRoot";
	private const string RES_PATH_CAR_RIGID_BODY = "CarRigidBody";
	private const string RES_PATH_IN_GAME_OVERLAYS = "InGameOverlays";
	private const string RES_PATH_RACE_SKY_BOX = "RaceSkyBox";
	private const string RES_PATH_TOD_RACE_SKY_BOX = "RaceSkyBoxTOD"; // 'TOD' = 'Time Of Day'
	/// <summary>
	/// Sky prefabs are loaded as RaceSkyBoxTOD0 through RaceSkyBoxTOD6.
	/// </summary>
	private const int TOTAL_SKYBOXES = 7;
	private const string RES_PATH_RACE_DAY_SOUNDS = "RaceDaySounds";
	private const string RES_PATH_BLACK_SCREEN = "BlackScreen";
	private const string RES_PATH_TIRE_SMOKE_CONTROLLER = "TireSmokeController";
	private const string RES_PATH_WALL_SCRAPE_CONTROLLER = "WallScrapeController";
	private const string RES_PATH_GHOST_DATA_RECORDER = "GhostDataRecorder";
	private const string RES_PATH_PITBOX_CONTROLLER = "PitboxController";
	private const string RES_PATH_COLLISION_SPARK_CONTROLLER = "CollisionSparkController";
	private const string RES_PATH_COLLISION_DEBRIS_CONTROLLER = "CollisionDebrisController";
	private const string RES_PATH_GRASS_THROWER_CONTROLLER = "GrassThrowerController";
	private const string RES_PATH_SPOTTER = "Spotter";
	private const string RES_PATH_CROWD_NOISE = "CrowdNoise";
	private const string RES_PATH_RACE_CAMERA_PACKAGE = "RaceCameraPackage";
	private const string RES_PATH_RACE_CAMERA_PACKAGE_XBOX = "RaceCameraPackageXBox";
	private const string RES_PATH_RACE_CAMERA_PACKAGE_PS4 = "RaceCameraPackagePS4";
	/// <summary>
	/// Prepended only when asking Resources for an asset; cache keys leave it off.
	/// </summary>
	private const string PATH_PREFIX = "PhysicsPrefabs/";

	/// <summary>
	/// The one live skybox instance, replaced on each InstantiateRaceSkyBox call.
	/// </summary>
	private GameObject m_skybox;

	private static T get_loaded_resource<T>(string path) where T : UnityEngine.Object {
		// The dictionary indexer throws if the key has not been cached yet, and the cast fails if
		// T differs from the type the asset was loaded as.
		return (T)GetGlobal().m_loaded_resources[path];
	}

	private static GameObject load_and_instantiate<T>(string path) where T : UnityEngine.Component {
		T prefab = get_loaded_resource<T>(path);
		// Instantiating a component clones its whole GameObject, and that clone's GameObject is
		// returned.
		return GameObject.Instantiate(prefab).gameObject;
	}

	private static GameObject load_and_instantiate_child<T>(string path, Transform parent_xform) where T : UnityEngine.Component {
		T prefab = get_loaded_resource<T>(path);
		return instantiate_child(prefab, parent_xform);
	}

	// If we want to call this stand-alone (not the load_and_instantiate_child call)
	// then we could have this be public, and the code that gets the resource from
	// resources and resource name mapping code we have can be optionally brought in.
	private static GameObject instantiate_child<T>(T prefab_component, Transform parent_xform) where T : UnityEngine.Component {
		GameObject go = GameObject.Instantiate(prefab_component).gameObject;
		// SetParent with its default argument keeps the clone's world position, rotation and scale
		// rather than its local ones.
		go.transform.SetParent(parent_xform);
		return go;
	}

	private bool is_sane() {
		// someone else will check the restrictor is valid.
		return m_is_loaded;
	}

	// BEGIN: load into memory resource handler
	private IEnumerator load_resource<T>(string path) where T : UnityEngine.Object {
		ResourceRequest req = Resources.LoadAsync<T>(PATH_PREFIX + path);
		// Yielding the request suspends this coroutine until the asynchronous load completes, so
		// req.asset is ready on the next line.
		yield return req;
		// Add throws on a duplicate key, so each name may be loaded only once per dictionary.
		m_loaded_resources.Add(path, req.asset);
	}

	private string get_camera_package_name() {
		return RES_PATH_RACE_CAMERA_PACKAGE;
	}

	private string get_sky_package_name(int sky_idx) {
		// For example, sky_idx 3 gives RaceSkyBoxTOD3; only indices 0 to TOTAL_SKYBOXES - 1 are
		// cached.
		return RES_PATH_TOD_RACE_SKY_BOX + sky_idx.ToString();
	}

	private IEnumerator load_resources() {
		// The dictionary is created before the first yield, so it already exists when Awake's
		// StartCoroutine call returns.
		m_loaded_resources = new Dictionary<string, UnityEngine.Object>();
		// Yielding a nested enumerator makes Unity run it to completion before continuing, so the
		// loads happen strictly in sequence.
		yield return load_resource<Transform>(RES_PATH_CAR_SHELL);
		yield return load_resource<Transform>(RES_PATH_CAR_WHEEL);
		yield return load_resource<Transform>(RES_PATH_WHEEL_ROOT);
		yield return load_resource<Rigidbody>(RES_PATH_CAR_RIGID_BODY);
		yield return load_resource<Transform>(RES_PATH_IN_GAME_OVERLAYS);
		for (int i = 0; i < TOTAL_SKYBOXES; i++) {
			yield return load_resource<Transform>(get_sky_package_name(i));
		}
		yield return load_resource<Transform>(RES_PATH_RACE_DAY_SOUNDS);
		yield return load_resource<Transform>(RES_PATH_BLACK_SCREEN);
		yield return load_resource<DORNEMEXTireSmokeController>(RES_PATH_TIRE_SMOKE_CONTROLLER);
		yield return load_resource<DORNEMEXWallScrapeController>(RES_PATH_WALL_SCRAPE_CONTROLLER);
		yield return load_resource<DORNEMEXGhostDataRecorder>(RES_PATH_GHOST_DATA_RECORDER);
		yield return load_resource<DORNEMEXPitboxController>(RES_PATH_PITBOX_CONTROLLER);
		yield return load_resource<DORNEMEXCollisionSparkController>(RES_PATH_COLLISION_SPARK_CONTROLLER);
		yield return load_resource<DORNEMEXCollisionDebrisController>(RES_PATH_COLLISION_DEBRIS_CONTROLLER);
		yield return load_resource<DORNEMEXGrassThrowerController>(RES_PATH_GRASS_THROWER_CONTROLLER);
		yield return load_resource<DORNEMEXSpotter>(RES_PATH_SPOTTER);
		yield return load_resource<DORNEMEXCrowdNoise>(RES_PATH_CROWD_NOISE);
		yield return load_resource<RaceCameraPackage>(get_camera_package_name());
		// Set only after the last load; from this point the restrictor reports that messages are
		// allowed.
		m_is_loaded = true;
	}
	// END: load into memory resource handler

	public GameObject InstantiateCarShell() {
		return load_and_instantiate<Transform>(RES_PATH_CAR_SHELL);
	}

	public GameObject InstantiateCarWheel() {
		return load_and_instantiate<Transform>(RES_PATH_CAR_WHEEL);
	}

	public GameObject InstantiateWheelRoot() {
		return load_and_instantiate<Transform>(RES_PATH_WHEEL_ROOT);
	}

	public GameObject InstantiateCarRigidBody() {
		return load_and_instantiate<Rigidbody>(RES_PATH_CAR_RIGID_BODY);
	}

	public void InstantiateInGameOverlays(Transform parent_xform) {
		load_and_instantiate_child<Transform>(RES_PATH_IN_GAME_OVERLAYS, parent_xform);
	}

	public GameObject InstantiateRaceSkyBox(Transform parent_xform, int sky_idx) {
		// Destroy takes effect at the end of the frame, so the old and new skybox briefly coexist.
		if (m_skybox != null) {
			GameObject.Destroy(m_skybox);
		}
		m_skybox = load_and_instantiate_child<Transform>(get_sky_package_name(sky_idx), parent_xform);
		// The clone is renamed to the common sky name, whichever variant index was chosen.
		m_skybox.name = RES_PATH_RACE_SKY_BOX;
		return m_skybox;
	}

	public RaceCameraPackage InstantiateRaceCameraPackage() {
		// Loads synchronously from Resources instead of reading the cache, although the same
		// prefab was also cached as a RaceCameraPackage.
		GameObject go = GameObject.Instantiate(Resources.Load<GameObject>(PATH_PREFIX + get_camera_package_name())).gameObject;
		go.name = RES_PATH_RACE_CAMERA_PACKAGE;
		RaceCameraPackage rcp = go.GetComponent<RaceCameraPackage>();
		return rcp;
	}

	public DORNEMEXRaceDaySounds InstantiateRaceDaySounds(Transform parent_xform) {
		GameObject go = load_and_instantiate_child<Transform>(RES_PATH_RACE_DAY_SOUNDS, parent_xform);
		return go.GetComponent<DORNEMEXRaceDaySounds>();
	}

	/// <summary>
	/// Static so the relayer can call it without an instance; it still needs g_global and the
	/// cached BlackScreen prefab.
	/// </summary>
	public static GameObject InstantiateBlackScreen() {
		return load_and_instantiate<Transform>(RES_PATH_BLACK_SCREEN);
	}

	public DORNEMEXTireSmokeController InstantiateTireSmokeController(Transform parent_xform) {
		GameObject go = load_and_instantiate_child<DORNEMEXTireSmokeController>(RES_PATH_TIRE_SMOKE_CONTROLLER, parent_xform);
		return go.GetComponent<DORNEMEXTireSmokeController>();
	}

	public DORNEMEXWallScrapeController InstantiateWallScrapeController() {
		GameObject go = load_and_instantiate<DORNEMEXWallScrapeController>(RES_PATH_WALL_SCRAPE_CONTROLLER);
		return go.GetComponent<DORNEMEXWallScrapeController>();
	}

	public DORNEMEXGhostDataRecorder InstantiateGhostDataRecorder(Transform parent_xform) {
		GameObject go = load_and_instantiate_child<DORNEMEXGhostDataRecorder>(RES_PATH_GHOST_DATA_RECORDER, parent_xform);
		return go.GetComponent<DORNEMEXGhostDataRecorder>();
	}

	public DORNEMEXPitboxController InstantiatePitBoxController(DORNEMEX.Pitboxes.IPitboxGraphicalObjectCreator goc, NHostData.IPitStallProvider psp, Transform parent_xform) {
		GameObject go = load_and_instantiate_child<DORNEMEXPitboxController>(RES_PATH_PITBOX_CONTROLLER, parent_xform);
		DORNEMEXPitboxController pc = go.GetComponent<DORNEMEXPitboxController>();
		// Init runs immediately, before the caller receives the controller.
		pc.Init(goc, psp);
		return pc;
	}

	public void CreateVariousRuntimeSupportObjects(Transform parent_xform) {
		// Collision Spark Controller
		load_and_instantiate_child<DORNEMEXCollisionSparkController>(RES_PATH_COLLISION_SPARK_CONTROLLER, parent_xform);
		// Collision Debris Controller
		load_and_instantiate_child<DORNEMEXCollisionDebrisController>(RES_PATH_COLLISION_DEBRIS_CONTROLLER, parent_xform);
		// Grass thrower controller
		load_and_instantiate_child<DORNEMEXGrassThrowerController>(RES_PATH_GRASS_THROWER_CONTROLLER, parent_xform);
		// Spotter
		if (DORNEMEXSpotter.ShouldCreateSpotter()) {
			// Created only when ShouldCreateSpotter allows it; the other support objects are
			// always created.
			load_and_instantiate_child<DORNEMEXSpotter>(RES_PATH_SPOTTER, parent_xform);
		}
		// Crowd Noise
		load_and_instantiate_child<DORNEMEXCrowdNoise>(RES_PATH_CROWD_NOISE, parent_xform);
	}

	public static DORNEMEXPhysicsPrefabWarehouse GetGlobal() {
		// Returns g_global, which is null before Awake and after OnDestroy.
		DORNEMEXDebug.Assert(g_global != null);
		return g_global;
	}

    bool DORNEMEX.TrackSupport.IMGIRaceMessageRelayRestrictor.MessagesAreAllowed() {
		// Explicit interface implementation: the relayer polls this while it is restricted, and it
		// turns true once all loads finish.
		return is_sane();
    }

	private void Awake() {
		g_global = this;

		// Registration only happens if the relayer already exists; otherwise this warehouse does
		// not hold back messages.
		DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

		StartCoroutine(load_resources());
	}

	private void OnDestroy() {
		g_global = null;
	}
}
