/*
 * Loads the pacecar prefab from its asset bundle inside a coroutine, then clones it on request.
 * LoadAssets must run to completion before MakeShell is called, and isDoneLoading reports when it
 * has. The loading indicator stays pushed for the length of the load.
 */
using System.Collections;

using DORNEMEX.Globals;
using DORNEMEX.Utility.AssetBundles;

using UnityEngine;

namespace DORNEMEX.CarManager
{
    public class PacecarLoader
    {
        private const string PACECAR_BUNDLE = "pacecar.rab";
        private const string PACECAR_PREFAB = "Pacecar_Prefab";

        private GameObject m_shell;
        private bool m_done_loading = false;

        public PacecarLoader() 
        { }

        public IEnumerator LoadAssets()
        {
            LoadingIndicator.PushLoad("Pacecar Loader");             
            yield return AssetBundleManager.LoadBundleAsync(PACECAR_BUNDLE);
            var ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(PACECAR_BUNDLE, PACECAR_PREFAB);                               
            yield return ab_req;
            m_shell = (GameObject)ab_req.asset;
            AssetBundleManager.UnloadBundle(PACECAR_BUNDLE);
            m_done_loading = true;
            LoadingIndicator.PopLoad("Pacecar Loader");
        }

        public bool isDoneLoading()
        { return m_done_loading; }

        /// <summary>
        /// Each call makes a new clone named Pacecar. m_shell stays null until LoadAssets has set
        /// it, so check isDoneLoading first.
        /// </summary>
        public GameObject MakeShell()
        {
            GameObject ret = GameObject.Instantiate(m_shell);
            ret.name = "Pacecar";
            return ret;
        }
    }
}
