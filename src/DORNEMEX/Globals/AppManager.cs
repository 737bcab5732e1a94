/*
 * Boots the application. Logging begins before the first scene loads, and after it loads one
 * AppManager is constructed, which creates a persistent root object, adds the core manager objects
 * and starts init_game as a coroutine. init_game builds the remaining singletons in a fixed order
 * and waits for asset setup. It then loads prefabs from Resources one by one as children of the
 * root and runs platform setup. Last, it moves the core manager objects under the root and sets
 * m_is_inited, which IsInited reports to pollers. GetManager looks up the core managers by
 * component type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.Debug;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Utility.FileIO;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.GameState;

using DORNEMEX.Types;

namespace DORNEMEX.Globals
{
    // /////////////////////////////////////////////////////////////////
    /// <summary>
    /// Load all prefabs that don't depend on each other
    /// </summary>
    public class AppManager : LazySingleton<AppManager>
    {
        public enum AppRunModeType 
        { 
            INVALID,
            TRACK_PROJECT,
            GAME_PROJECT,
        }

        // /////////////////////////////////////////////////////////////////
        public static void SetAppRunMode( AppRunModeType m ) 
        {
            // A mode set here before AppBegin runs is kept; if none is set by then, AppBegin
            // defaults it to TRACK_PROJECT.
            s_run_mode = m;
        }

        // /////////////////////////////////////////////////////////////////
        public static bool AppRunModeIsGameProject() 
        { 
            return s_run_mode == AppRunModeType.GAME_PROJECT;
        }
        private static AppRunModeType s_run_mode = AppRunModeType.INVALID;

        /// <summary>
        /// Maps each component type created by instantiate_go to its GameObject; registering the
        /// same type a second time overwrites the first entry.
        /// </summary>
        private Dictionary<Type, GameObject> m_dict;
        private GameObject m_appManager_go ;
        
        /// <summary>
        /// This is not the best, but it works for now
        /// I should use an "Event" class based system where
        /// systems are interested in events instead of depending
        /// on AppManager for final lifetime
        /// </summary>
        private bool m_is_inited ;

        public AppManager() : base(Types.BaseSingleton<AppManager>.BaseSingletonFlags.NONE)
        {
            Application.backgroundLoadingPriority = ThreadPriority.High ;
            Cursor.visible = false; // always hide opening cursor
            m_appManager_go = new GameObject(GetAppManagerObjectName());
            
            // making the manager persist will have the added effect of keeping
            // all of its children persistent
            GameObject.DontDestroyOnLoad(m_appManager_go);
            m_dict = new Dictionary<Type, GameObject>();
            
            // MessageRelay is created first so the quit handler can be hooked to it straight away;
            // quitting then destroys this manager.
            instantiate_go<MessageRelay>("MessageRelay");
            MessageRelay.Instance.e_OnTrueApplicationQuit += on_quit ;
            instantiate_go<ErrorHandler>("ErrorHandler");
            instantiate_go<DORNEMEXCoroutineMaster>("DORNEMEXCoroutineMaster");
            instantiate_go<AssetBundleManager>("AssetBundleManager");
            
            // Starts init_game on the coroutine master, which needs DORNEMEXCoroutineMaster to
            // exist first.
            DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(init_game());
        }

        private void on_quit()
        {
            this.Destroy();
        }

        /// <summary>
        /// BeforeSceneLoad runs this before the first scene loads, so logging has begun before
        /// AppBegin, whose plain attribute runs it after the scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void AppPreBegin()
        {
            Debug.Log.Instance.LogBegin();
        }

        // /////////////////////////////////////////////////////////////////
        [RuntimeInitializeOnLoadMethod]
        private static void AppBegin()
        {
            if (s_run_mode == AppRunModeType.INVALID) 
            {
                // Default start mode
                s_run_mode = AppRunModeType.TRACK_PROJECT;
            }
            
            // The reference is discarded; the constructor does all the setup, including starting
            // init_game.
            var app_mgr_ = new AppManager();
        }

        // /////////////////////////////////////////////////////////////////
        private static string GetAppManagerObjectName()
        {
            return "DORNEMEX System Objects";
        }

        /// <summary>
        /// File extension is dropped
        /// File should be located in /Resources/ to make this work
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        // /////////////////////////////////////////////////////////////////
        private IEnumerator instantiate_initable_as_child(string name, GameObject parent)
        {
            // Loads the named asset from a Resources folder without blocking; the coroutine
            // resumes when the request completes.
            ResourceRequest req = Resources.LoadAsync(name);
            yield return req;
            
            var prefab = req.asset;
            // A missing asset is logged and skipped, so init continues without it.
            if (prefab == null)
            {
                DORNEMEX.Debug.Log.LogReportFormat("AppManager: {0} is null", name);
            }
            else
            {
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                go.transform.SetParent( parent.transform );
                IInitable [] initables = go.GetComponents<IInitable>() ;

                // Waits one frame at a time until every IInitable component on the new object
                // reports inited, in component order; a component that never does stalls this
                // coroutine and therefore init_game.
                for( int i = 0; i < initables.Length; ++i)
                {
                    while(!initables[i].IsInited())
                    {
                        yield return null;
                    }
                }
            }
        }

        // /////////////////////////////////////////////////////////////////
        private IEnumerator instantiate_prefab_as_child(string name, GameObject parent)
        {
            ResourceRequest req = Resources.LoadAsync(name);
            yield return req;

            UnityEngine.Object prefab = req.asset;
            if (prefab == null)
            {
                DORNEMEX.Debug.Log.LogReportFormat("AppManager: {0} is null", name);
            }
            else
            {
                // Unlike the initable variant, this returns right after parenting without waiting
                // for any component.
                GameObject go = GameObject.Instantiate(prefab) as GameObject;
                go.transform.SetParent(parent.transform);
            }
        }

        // /////////////////////////////////////////////////////////////////
        private void instantiate_go<T>(string name)
        {
            // The object is created at scene root with T added as a component; it is moved under
            // the manager root only at the end of init_game.
            var go = new GameObject(name, typeof(T));
            m_dict[typeof(T)] = go;
        }

        // /////////////////////////////////////////////////////////////////
        private IEnumerator load_prefabs()
        {
            // Each yield waits for the previous prefab to finish, so the league manager prefab is
            // fully inited before the others load.
            yield return instantiate_initable_as_child("LeagueManagerPrefab", m_appManager_go);
            yield return instantiate_prefab_as_child("GameDataManagerPrefab", m_appManager_go);
            yield return instantiate_prefab_as_child("GameStateProxyPrefab", m_appManager_go);
            yield return instantiate_prefab_as_child("DORNEMEXFontProvider", m_appManager_go );
            yield return instantiate_prefab_as_child("AudioMixerManager", m_appManager_go );
            yield return instantiate_prefab_as_child("PlatformCriticalMessages", m_appManager_go );
        }

        // /////////////////////////////////////////////////////////////////
        private IEnumerator load_late_prefabs()
        {
            yield break ;
        }

        // /////////////////////////////////////////////////////////////////
        private IEnumerator init_game()
        {
            // Everything up to the first yield runs in one step, constructing these objects in the
            // order listed.
            new TimeConfigurator();
            // Ordered by use first
            var file_mgr = new FileManager(); // Object Creation: (initial file IO stuff) 
            var mem_card_sys = new MemCardSystem(); // Object Creation: Memory Card System
            var app_state = new ApplicationState(); // Object Creation: Application State
            var load_ind = new LoadingIndicator();
            var input_sys = new InputSys();
            var platform_proxy = new PlatformProxy();

            var warehouse_obj = new PersonaAssetWarehouse();
            // Asset setup must finish before prefabs load, and the objects below are created only
            // after both are done.
            yield return PersonaAssetWarehouse.Setup();

            yield return load_prefabs();
            
            var car_char_state = new CareerCharacterState(); // Object Creation: Career Character State (CCS)
            var movie_player = new MoviePlayer();
            // late setup stuff
            yield return PlatformProxy.PlatformInit();

            // Moving the core manager objects under the persistent root keeps them alive across
            // scene loads, since DontDestroyOnLoad on the root applies to its children.
            foreach (GameObject prefab in m_dict.Values)
            {
                prefab.transform.SetParent(m_appManager_go.transform);
            }
            // Set last, so IsInited turns true only after every step above has completed.
            this.m_is_inited = true ;
        }

        // /////////////////////////////////////////////////////////////////
        public T GetManager<T>()
        {
            // Throws KeyNotFoundException for a type never passed to instantiate_go; otherwise
            // returns the T component on that object.
            return m_dict[typeof(T)].GetComponent<T>();
        }

        // /////////////////////////////////////////////////////////////////
        public static GameObject GetAppManagerGameObject()
        {
            return AppManager.Instance.m_appManager_go;
        }

        // ///////////////////////////////////////////////////////////////////
        /// <summary>
        /// Create an immediate child game object of AppManager's object
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static GameObject CreateSysGameObject( string name ) 
        {
            // The new object is parented immediately under the persistent root, so it survives
            // scene loads like the other system objects.
            var go = new GameObject( name ) ;
            go.transform.SetParent( AppManager.Instance.m_appManager_go.transform ) ;
            return go ;
        }


        // ///////////////////////////////////////////////////////////////////
        public static bool IsInited() 
        {
            // Stays false until init_game reaches its end; callers poll this to wait for startup.
            return AppManager.Instance.m_is_inited;
        }

        /// <summary>
        /// Returns application user directory on all platforms 
        /// relative to current user
        /// </summary>
        /// <returns></returns>
        // /////////////////////////////////////////////////////////////////
        public static string GetApplicationUserDirectoryPath()
        {
            // For example, a USERPROFILE of C:\Users\player and a productName of Game give
            // C:\Users\player/Game; if the variable is unset, null concatenates as empty and the
            // result is /Game.
            string user_dir = Environment.GetEnvironmentVariable( "USERPROFILE" );
            string first_slash_string_value = "/";
            string app_name = Application.productName;

            // Construct path string
            string app_dir = user_dir + first_slash_string_value + app_name ;

            return app_dir ;
        }

    }
}
