/*
 * Keeps a registry of spotter voice packs and tracks which one is current. Each pack is a display
 * name plus an asset bundle name and path. The constructor hooks quit and destroy cleanup and
 * registers with DLCManager, whose LoadDLC call runs LoadAllSpotters. LoadAllSpotters adds the
 * built-in pack, then opens each new DLC bundle just long enough to read its first GameObject's
 * name. SetCurrentSpotter unloads the current bundle, loads the chosen one and passes its prefab
 * to SpotterAudioProvider. The chosen bundle stays loaded until the next switch or until quit or
 * destroy.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Globals;
using DORNEMEX.Utility.AssetBundles;
using UnityEngine;
using UnityEngine.Audio;

public class SpotterManager : Singleton<SpotterManager>, IDLCLoadable
{

    //Variables
    //---------

    private class SpotterLocator : ISpotterInfo
    {
        /// <summary>
        /// The registry entry type. SetCurrentSpotter casts its ISpotterInfo argument back to this
        /// class, so only objects obtained from this manager can be passed in.
        /// </summary>
        public SpotterLocator(string name, AssetBundleLocator locator)
        {
            spotterName = name;
            Locator = locator;
        }

        public string          spotterName { get; private set; }
        public AssetBundleLocator    Locator { get; private set; }
    }

    //State
    private readonly List<SpotterLocator> m_spotters = new List<SpotterLocator>();

    /// <summary>
    /// Stays null until LoadAllSpotters first runs. SetCurrentSpotter dereferences it before doing
    /// anything else.
    /// </summary>
    private          SpotterLocator           m_current;

    /// <summary>
    /// The built-in bundle is matched by both name and path in GetDefaultSpotter. SetCurrentSpotter
    /// loads it by name alone.
    /// </summary>
    private const    string        DEFAULT_BUNDLE          = "vale_spotter_2017.rab";
    private const    string        DEFAULT_BUNDLE_PATH     = "vale";
    public  const    string        DEFAULT_SPOTTER_NAME    = "Jordan Vale";

    //Lifetime
    public SpotterManager()
    {
        // The same cleanup runs on quit and on destroy, so the current spotter's bundle is
        // released whichever event comes first.
        MessageRelay.Instance.e_OnApplicationQuit += on_application_quit;
        MessageRelay.Instance.e_OnDestroy         += on_destroy;

        // DLCManager later calls IDLCLoadable.LoadDLC on this instance, which is how
        // LoadAllSpotters normally gets run.
        DLCManager.AddDLCLoadable(this);
    }

    //Methods
    public static IEnumerator LoadAllSpotters()
    {   
        // A new default entry is built on every call. Duplicates are avoided by comparing bundle
        // name and path, not by reference.
        var loc_default = new SpotterLocator(DEFAULT_SPOTTER_NAME, new AssetBundleLocator(DEFAULT_BUNDLE, DEFAULT_BUNDLE_PATH));

        if(!locator_in_spotter_list(loc_default.Locator))
        { 
            Instance.m_spotters.Add(loc_default); 
        }
        
        //Add in the default spotter
        if(Instance.m_current == null)
        {
            // This runs only on the first load, so a later reload keeps whatever spotter was
            // already selected.
            Instance.m_current = loc_default;
        }

        //Add in all DLC spotters.
        var spotters = DLCManager.GetAllAssetBundleData(DLCType.SPOTTERS);
        for(var i = 0; i < spotters.Length; i++)
        {
            var locator = new AssetBundleLocator(spotters[i].bundle, spotters[i].path);

            // Bundles already registered are skipped, so repeated DLC loads neither duplicate
            // entries nor reload bundles.
            if(locator_in_spotter_list(locator)) { continue; }

            yield return AssetBundleManager.LoadBundleAsyncExplicitPath(locator.bundleName, locator.bundlePath);

            var aq = AssetBundleManager.GetAssetsFromBundleAsync<GameObject>(locator.bundleName);

            yield return aq;
            
            var assets = aq.allAssets;

            // The bundle is expected to hold at least one GameObject. That object's name becomes
            // the spotter name, and SetCurrentSpotter later uses it to look the asset up again.
            var o = ((GameObject)assets[0]);

            Instance.m_spotters.Add(new SpotterLocator(o.name, locator));

            // The bundle is opened only to read the name here; it is loaded again when this
            // spotter is selected.
            AssetBundleManager.UnloadBundle(locator.bundleName);
        }

        // Releases assets left without references by the bundle unloads above.
        yield return Resources.UnloadUnusedAssets();
    }

    public static ISpotterInfo[]     GetAllSpotters()
    {
        // Returns a new array, so callers cannot add or remove registry entries through it.
        return Instance.m_spotters.ToArray();
    }

    public static IEnumerator SetCurrentSpotter(ISpotterInfo spotter)
    {
        // The previous spotter's bundle is unloaded before the switch. This needs m_current set,
        // meaning LoadAllSpotters has already run.
        var bundle_name = Instance.m_current.Locator.bundleName;
        if(AssetBundleManager.IsBundleLoaded(bundle_name))
        {
            AssetBundleManager.UnloadBundle(bundle_name);
        }

        var s = (SpotterLocator)spotter;

        Instance.m_current = s;

        var spotter_bundle     = DEFAULT_BUNDLE;
        var spotter_name       = DEFAULT_SPOTTER_NAME;
        // The branch is chosen by display name. The built-in pack is loaded without an explicit
        // path, while DLC packs use their stored path.
        if(spotter.spotterName == DEFAULT_SPOTTER_NAME)
        {
            yield return AssetBundleManager.LoadBundleAsync(DEFAULT_BUNDLE);
        }
        else
        {
            yield return AssetBundleManager.LoadBundleAsyncExplicitPath(s.Locator.bundleName,
                                                                        s.Locator.bundlePath);
            spotter_bundle     = s.Locator.bundleName;
            spotter_name       = s.spotterName;
        }

        // Fetches the prefab whose name matches the spotter name. That name came from the bundle's
        // first GameObject in LoadAllSpotters.
        var req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(spotter_bundle, spotter_name);
        
        yield return req;

        var o = (GameObject)req.asset;

        // The bundle is not unloaded after this; it stays loaded as the current spotter's until
        // the next switch or cleanup.
        SpotterAudioProvider.SetSpotterDictionary(o);
        yield return Resources.UnloadUnusedAssets();
    }

    public static void             SetSpotterOverride(DORNEMEXSpotter.SpotterPhraseOverride spo)
    {
        SpotterAudioProvider.SetSpotterOverride(spo);
    }

    public static ISpotterInfo GetCurrentSpotter()
    {
        return Instance.m_current;
    }

    public static ISpotterInfo GetDefaultSpotter()
    {
        // Finds the built-in entry by bundle name and path. It returns null before LoadAllSpotters
        // has added it.
        var l = Instance.m_spotters.Find((q) => q.Locator.bundleName == DEFAULT_BUNDLE && q.Locator.bundlePath == DEFAULT_BUNDLE_PATH);
        return l;
    }

    private static bool locator_in_spotter_list(AssetBundleLocator abl)
    {
        // Linear search over the registry. Two locators match only when both bundle name and
        // bundle path are equal.
        return Instance.m_spotters.Find((spotter) => spotter.Locator.bundleName == abl.bundleName && 
                                                      spotter.Locator.bundlePath == abl.bundlePath) != null;
    }

    /// <summary>
    /// Each guard exits quietly: when AssetBundleManager no longer exists during shutdown, when no
    /// spotter was ever set, or when the entry has no locator.
    /// </summary>
    private void on_application_quit()
    {
        if(!AssetBundleManager.isInstantiated) { return; }

        if(Instance.m_current == null) { return; }

        if(Instance.m_current.Locator == null) { return; }

        if(AssetBundleManager.IsBundleLoaded(Instance.m_current.Locator.bundleName))
        {
            AssetBundleManager.UnloadBundle(Instance.m_current.Locator.bundleName);
        }
    }

    private void on_destroy()
    {
        on_application_quit();
    }

    /// <summary>
    /// The DLC hook simply delegates to LoadAllSpotters, so its de-duplication also applies to DLC
    /// reloads.
    /// </summary>
    IEnumerator IDLCLoadable.LoadDLC()
    {
        yield return LoadAllSpotters();
    }
}
