using System.Collections;
using DORNEMEX.Globals;
using DORNEMEX.Platform.Null;
#if UNITY_PS4
using DORNEMEX.Platform.PS4;
#elif UNITY_STANDALONE_WIN
using DORNEMEX.Platform.Steam;
#elif UNITY_XBOXONE
using DORNEMEX.Platform.XboxOne;
#endif
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;

namespace DORNEMEX
{
    public class PlatformProxy : Singleton< PlatformProxy >
    {
        readonly IPlatformFeatures m_plat_features;
        readonly IPlatformUserFeatures m_plat_user_features;
        bool m_user_begun;

        public static IPlatformUserFeatures platformUserFeatures
        {
            get
            {
                if(AppManager.AppRunModeIsGameProject())
                {
                }

                return Instance.m_plat_user_features;
            }
        }

        public static IPlatformFeatures platformFeatures
        {
            get
            {
                return Instance.m_plat_features;
            }
        }

        public static bool hasUserBegun
        {
            get
            {
                return Instance.m_user_begun;
            }
        }

        public PlatformProxy()
        {
#if UNITY_PS4
            m_plat_features = new PS4PlatformFeatures();
            m_plat_user_features = new PS4PlatformUserFeatures();
#elif UNITY_STANDALONE_WIN
            m_plat_features = new SteamPlatformFeatures();
            m_plat_user_features = new SteamPlatformUserFeatures();
#elif UNITY_XBOXONE
			m_plat_features = new XB1PlatformFeatures();
			m_plat_user_features = new XB1PlatformUserFeatures();
#else
            m_plat_features = new NullPlatformFeatures();
            m_plat_user_features = new NullPlatformUserFeatures();
#endif
        }

        public static Coroutine UserBegin()
        {
            Instance.m_user_begun = true;

            Util.Ignore(Instance.m_user_begun);

            var co = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("PlatformProxy.Begin", Instance.m_plat_user_features.UserBegin());

            return co.theCoroutine;
        }

        public static Coroutine UserEnd()
        {
            Instance.m_user_begun = false;

            var co = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("PlatformProxy.End", Instance.m_plat_user_features.UserEnd());

            return co.theCoroutine;
        }

        public static Coroutine PlatformInit()
        {
			IEnumerator cor = Instance.m_plat_features.PlatformInit();
			return DORNEMEXCoroutine.StartCoroutine(cor);
        }
    }
}
