/*
 * Persistent singleton that loads car graphics for three leagues and hands them out. Awake builds
 * one CarLoader per league plus a tire loader and a pace-car loader and starts their loading
 * coroutines, and IsReady reports when all five have finished. Static entry points forward to the
 * single instance. For each request it picks the loader for the current league from LeagueManager,
 * builds a car shell, and attaches tires, paint, an index or a cockpit with an optional dashboard.
 * Leagues not in use can be unloaded for a race and reloaded for the front end, and the dashboard
 * is loaded and released separately.
 */
using UnityEngine;
using DORNEMEX.Types;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility.AssetBundles;


namespace DORNEMEX.CarManager
{
    public class CarManager : MonoPersistentSingleton<CarManager>
    {
        /// <summary>
        /// Local tire offsets for a UI car, and create_ui_car gives entry i to tire i. Entries 0
        /// and 1 sit at positive z and 2 and 3 at negative z; even entries sit at negative x and
        /// odd entries at positive x. Cup cars sit at x = ±0.77 and Xfinity cars at ±0.74, both
        /// with z = ±1.397.
        /// </summary>
        private static Vector3[] CupTirePositions =
            new Vector3[] { new Vector3(-0.77f, -0.05f, 1.397f),
                new Vector3(0.77f, -0.05f, 1.397f),
                new Vector3(-0.77f, -0.05f, -1.397f),
                new Vector3(0.77f, -0.05f, -1.397f) };
        private static Vector3[] XfinityTirePositions =
            new Vector3[] { new Vector3(-0.74f, -0.05f, 1.397f),
                new Vector3(0.74f, -0.05f, 1.397f),
                new Vector3(-0.74f, -0.05f, -1.397f),
                new Vector3(0.74f, -0.05f, -1.397f) };

        /// <summary>
        /// Trucks use the Xfinity track width of ±0.74 but a longer z offset of ±1.43.
        /// </summary>
        private static Vector3[] TruckTirePositions =
            new Vector3[] { new Vector3(-0.74f, -0.05f, 1.43f),
                new Vector3(0.74f, -0.05f, 1.43f),
                new Vector3(-0.74f, -0.05f, -1.43f),
                new Vector3(0.74f, -0.05f, -1.43f) };
        /// <summary>
        /// Euler rotations applied after each tire is placed; the odd entries (the positive-x
        /// tires) are turned 180° about Y relative to the negative-x ones.
        /// </summary>
        private static Vector3[] TireRotations =
            new Vector3[] { new Vector3(0.0f, 0.0f, 0.0f),
                new Vector3(0.0f, 180.0f, 0.0f),
                new Vector3(0.0f, 0.0f, 0.0f),
                new Vector3(0.0f, 180.0f, 0.0f) };
        /// <summary>
        /// Used instead of the league tables whenever a DORNEMEXGameMaster is present; it puts
        /// tires at y = 0 and x = ±0.7905, and in that case the body is not lowered.
        /// </summary>
        static Vector3[] OldTirePositions =
            new Vector3[] { new Vector3(-0.7905f, 0.0f, 1.397f),
                new Vector3(0.7905f, 0.0f, 1.397f),
                new Vector3(-0.7905f, 0.0f, -1.397f),
                new Vector3(0.7905f, 0.0f, -1.397f) };

        [SerializeField]
        private GameObject m_cockpit;

        [SerializeField]
        private GameObject m_truck_cockpit;

        /// <summary>
        /// Dashboard prefab set by LoadDash and cleared by UnloadDash; CreateCockpit attaches a
        /// copy only while this is non-null.
        /// </summary>
        private GameObject m_dashboard;

        private CarLoader m_cup_loader;
        private CarLoader m_truck_loader;
        private CarLoader m_xfinity_loader;
        private TireLoader m_tire_loader;
        private PacecarLoader m_pacecar_loader;

        /// <summary>
        /// Factory handed to DORNEMEXProviderManager in Start so other code can build car graphics
        /// without referencing this class.
        /// </summary>
        static ICarGraphicalObjectCreator make_car_goc()
        {
            return new CarGraphicalObjectCreator();
        }

        /// <summary>
        /// Start runs after Awake, so the factory is registered once the loaders already exist.
        /// </summary>
        protected void Start()
        {
            DORNEMEXProviderManager.make_car_goc = make_car_goc;
        }

        protected override void Awake()
        {
            base.Awake();

            // The league loaders are created here, before any coroutine can reach them through
            // get_loader or IsReady.
            m_cup_loader = new CarLoader("cup", "2017");
            m_truck_loader = new CarLoader("truck", "2017");
            m_xfinity_loader = new CarLoader("xfinity", "2017");

            m_tire_loader = new TireLoader();
            m_pacecar_loader = new PacecarLoader();

            // League assets load one after another inside this coroutine, while tire and pace-car
            // assets load alongside it in their own coroutines.
            StartCoroutine(load_league_assets());

            StartCoroutine(m_tire_loader.LoadAssets());

            StartCoroutine(m_pacecar_loader.LoadAssets());
        }

        protected override void OnDestroy()
        {
            // Casts 0, 1 and 2 to LeagueType and unloads the loader that get_loader returns for
            // each.
            for (int i = 0; i < 3; ++i)
            {
                LeagueType ltype = (LeagueType)i;
                CarLoader loader = CarManager.Instance.get_loader(ltype);
                loader.UnloadAssets();
            }

            base.OnDestroy();
        }

        private IEnumerator load_league_assets()
        {
            // Each league is awaited before the next one starts, and a loader that is already
            // loaded is skipped, so a second run only reloads leagues unloaded since the first.
            if (!m_cup_loader.IsLoaded())
            {
                yield return m_cup_loader.LoadAssets();
            }

            if (!m_truck_loader.IsLoaded())
            {
                yield return m_truck_loader.LoadAssets();
            }

            if (!m_xfinity_loader.IsLoaded())
            {
                yield return m_xfinity_loader.LoadAssets();
            }
        }

        /// <summary>
        /// True only when all three league loaders report loaded and both the tire and pace-car
        /// loaders are done; callers can poll this once Awake has started the coroutines.
        /// </summary>
        public static bool IsReady()
        {
            return CarManager.Instance.m_cup_loader.IsLoaded()
                && CarManager.Instance.m_truck_loader.IsLoaded()
                && CarManager.Instance.m_xfinity_loader.IsLoaded()
                && CarManager.Instance.m_tire_loader.isDoneLoading()
                && CarManager.Instance.m_pacecar_loader.isDoneLoading();
        }

        public static GameObject CreateSimCar(CarAppearanceId id, int idx)
        {
            GameObject car = CarManager.Instance.create_sim_car(id, idx);
            return car;
        }

        public static CarInstanceUI CreateUICar(CarModel model)
        {
            CarInstanceUI car = CarManager.Instance.create_ui_car(model);
            return car;
        }

        public static CarInstanceUI CreateUICar(CarModel model, LeagueType league)
        {
            CarInstanceUI car = CarManager.Instance.create_ui_car(model, league);
            return car;
        }

        public static GameObject CreateTireUsingCarAppearance(CarAppearanceId id)
        {
            GameObject tire = CarManager.Instance.m_tire_loader.MakeUITireUsingCarAppearance(id);
            return tire;
        }

        public static GameObject CreateTire(TireLoader.RIM_MAT_NAMES name)
        {
            return CarManager.Instance.m_tire_loader.MakeUITire(name);
        }

        public static GameObject CreateCockpit(CarModel model)
        {
            LeagueType league_type = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            // Trucks get the truck cockpit prefab; every other league uses m_cockpit.
            GameObject cockpit_instance = (GameObject)GameObject.Instantiate((league_type != LeagueType.TRUCK ? CarManager.Instance.m_cockpit : CarManager.Instance.m_truck_cockpit));
            // A dashboard appears only if LoadDash has completed before this call; it is parented
            // to the new cockpit, so it moves and is destroyed with it.
            if (CarManager.Instance.m_dashboard != null)
            {
                GameObject dash = (GameObject)GameObject.Instantiate(CarManager.Instance.m_dashboard);
                dash.transform.SetParent(cockpit_instance.transform);
            }
            return cockpit_instance;
        }

        public static WheelGraphics GetWheelGraphicsUsingCarAppearance(CarAppearanceId id)
        {
            WheelGraphics wheel_graphics = CarManager.Instance.m_tire_loader.GetWheelGraphics(id);
            return wheel_graphics;
        }

        public static Material GetRimPaintjob(TireLoader.RIM_MAT_NAMES name)
        {
            return CarManager.Instance.m_tire_loader.GetRimMat(name);
        }

        public static Material GetRimPaintjob(ICarAppearance appearance)
        {
            return CarManager.Instance.m_tire_loader.GetRimMatUsingCarAppearance(appearance);
        }

        /// <summary>
        /// Unloads the car assets of every league except the current one;
        /// ReloadAllLeaguesForFrontEnd brings them back.
        /// </summary>
        public static void UnloadUnusedLeaguesForRace()
        {
            LeagueType cur_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            for (int i = 0; i < 3; ++i)
            {
                LeagueType ltype = (LeagueType)i;
                if (ltype != cur_league)
                {
                    CarLoader loader = CarManager.Instance.get_loader(ltype);
                    loader.UnloadAssets();
                }
            }
        }

        public static IEnumerator LoadDash(CarModel m)
        {
            // The bundle is loaded before the asset request and unloaded again at the end, after
            // the prefab reference has been stored.
            yield return AssetBundleManager.LoadBundleAsync("dash_2017.rab");

            LeagueType cur_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            // The asset name is the league enum name, then _Dash_0, then the model's value plus
            // one; for example, model value 0 in league CUP gives CUP_Dash_01.
            string dash = cur_league + "_Dash_0" + (1 + (int)m);
            AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>("dash_2017.rab", dash);
            yield return ab_req;
            CarManager.Instance.m_dashboard = (GameObject)ab_req.asset;
            AssetBundleManager.UnloadBundle("dash_2017.rab");
        }

        public static void UnloadDash()
        {
            if (CarManager.Instance.m_dashboard != null)
            {
                // allowDestroyinorriLio is true because the dashboard is a loaded asset, not a
                // scene instance.
                DestroyImmediate(CarManager.Instance.m_dashboard, true);
                CarManager.Instance.m_dashboard = null;
            }
        }

        public static IEnumerator ReloadAllLeaguesForFrontEnd()
        {
            // Reuses load_league_assets, which skips leagues that are still loaded.
            yield return CarManager.Instance.load_league_assets();
        }

        private CarInstanceUI create_ui_car(CarModel model)
        {
            ILeagueInfo league_info = LeagueManager.Instance.GetCurrentLeagueInfo();

            return create_ui_car(model, league_info.leagueType);
        }

        private CarInstanceUI create_ui_car(CarModel model, LeagueType league)
        {
            CarLoader loader = get_loader(league);
            GameObject go = loader.MakeShell(model);
            CarInstanceUI car_instance = go.AddComponent<CarInstanceUI>();

            Vector3[] tire_pos = null;

            // Without a DORNEMEXGameMaster, the LODGroup body is lowered by 0.1 and the league's
            // own tire table is used; with one, OldTirePositions is used for every league.
            if(DORNEMEXGameMaster.TryGlobal() == null)
            {
                GameObject body = go.GetComponentInChildren<LODGroup>().gameObject;
                body.transform.localPosition = new Vector3(0.0f, -0.1f, 0.0f);
                tire_pos = league == LeagueType.CUP ? CupTirePositions :
                                    league == LeagueType.XFINITY ? XfinityTirePositions : 
                                            league == LeagueType.TRUCK ? TruckTirePositions : null;
            }
            else
            {
                tire_pos = OldTirePositions;
            }

            // Builds exactly four tires, so m_tires must hold at least four slots and tire_pos at
            // least four entries. Each tire is parented to the shell, placed at its table offset,
            // then rotated by TireRotations[i].
            for (int i = 0; i < 4; ++i)
            {
                car_instance.m_tires[i] = m_tire_loader.MakeUITire();
                car_instance.m_tires[i].transform.SetParent(go.transform);
                car_instance.m_tires[i].transform.localPosition = tire_pos[i];
                car_instance.m_tires[i].transform.Rotate(TireRotations[i]);
            }
            return car_instance;
        }

        private GameObject create_sim_car(CarAppearanceId id, int idx)
        {
            ICarAppearance appear = CarAppearanceManager.GetCarAppearance(id);
            // CarModel.MAX selects the pace car, which gets a pace-car shell with no CarInstance,
            // paint or index.
            if (appear.model == CarModel.MAX)
            {
                return m_pacecar_loader.MakeShell();
            }
            ILeagueInfo league_info = LeagueManager.Instance.GetCurrentLeagueInfo();
            // The league is always the current one; the id supplies only the model and the
            // paintjob.
            CarLoader loader = get_loader(league_info.leagueType);
            GameObject go = loader.MakeShell(appear.model);
            CarInstance car_instance = go.AddComponent<CarInstance>();
            car_instance.SetPaintjob(appear);
            car_instance.SetIndex(idx);
            return go;
        }

        /// <summary>
        /// Maps a league to its loader; any value other than CUP, TRUCK or XFINITY yields null.
        /// </summary>
        private CarLoader get_loader(LeagueType ltype)
        {
            CarLoader loader = null;
            switch (ltype)
            {
                case LeagueType.CUP:
                    loader = m_cup_loader;
                    break;
                case LeagueType.TRUCK:
                    loader = m_truck_loader;
                    break;
                case LeagueType.XFINITY:
                    loader = m_xfinity_loader;
                    break;
            }
            return loader;
        }        

        /// <summary>
        /// Only FORD, CHEVY and TOYOTA count as racing models.
        /// </summary>
        public static bool IsValidRacingCarModel(CarModel cm)
        {
            return cm == CarModel.FORD || cm == CarModel.CHEVY || cm == CarModel.TOYOTA;
        }
    }
}
