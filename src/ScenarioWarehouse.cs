/*
 * A singleton that collects scenario packs: the default pack from a fixed bundle, then one pack
 * per challenges DLC bundle, each built from the ScenarioPackInfo asset inside. For each bundle it
 * loads the bundle, reads the info into a ScenarioPackConfiguration, lets the pack load its
 * scenarios, stores the pack and releases the bundle. Registering with DLCManager in the
 * constructor makes LoadDLC reachable, which rebuilds the whole list. The accessors index the list
 * directly, with the default pack expected at index 0.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX;

public class ScenarioWarehouse : DORNEMEX.Types.Singleton<ScenarioWarehouse>, IDLCLoadable
{
    const string DEFAULT_SCENARIO_PATH = "Scenarios/";
    const string DEFAULT_SCENARIO_PACK_BUNDLE = "Scenarios/DORNEMEXDefaultScenarioPack.rab";
    const string SCENARIO_PACK_ASSET = "ScenarioPackInfo";

    List<ScenarioPack> m_packs;
    
    public ScenarioWarehouse()
    {
        m_packs = new List<ScenarioPack>();

        // Registering here lets DLCManager call LoadDLC on this instance.
        DLCManager.AddDLCLoadable(this);
    }

    public static IEnumerator LoadAllScenarios()
    {
        
        {
            // The default pack is added only when its bundle exists. Without it, index 0 holds the
            // first DLC pack.
            if (DORNEMEX.Utility.AssetBundles.AssetBundleManager.AssetBundleExists(DEFAULT_SCENARIO_PACK_BUNDLE))
            {
                yield return DORNEMEX.Utility.AssetBundles.AssetBundleManager.LoadBundleAsync(DEFAULT_SCENARIO_PACK_BUNDLE);

                UnityEngine.AssetBundleRequest abr = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<ScenarioPackInfo>(DEFAULT_SCENARIO_PACK_BUNDLE, SCENARIO_PACK_ASSET);
                yield return abr;

                ScenarioPackInfo pack_info = abr.asset as ScenarioPackInfo;

                ScenarioPackConfiguration default_config = new ScenarioPackConfiguration();
                default_config.id = pack_info.id;
                // The default pack points at the Scenarios folder under the common streaming
                // location, while DLC packs use the path DLCManager reports.
                default_config.asset_bundle_path = Path.Combine(PlatformStreaminorriLioHelper.GetPath(PlatformStreaminorriLioHelper.Location.Common), "Scenarios");
                default_config.display_order = pack_info.displayOrder;
                default_config.icon = pack_info.icon;
                default_config.pack_name = pack_info.packName;
                default_config.set = ScenarioSet.Standard;
                default_config.is_sponsored = pack_info.isSponsored;
                default_config.scenario_paths = pack_info.scenarioPaths;

                ScenarioPack default_pack = new ScenarioPack(default_config);
                // The pack loads its scenarios while its bundle is still loaded; the bundle is
                // released afterward.
                yield return default_pack.LoadPackScenarios();

                Instance.m_packs.Add(default_pack);

                DORNEMEX.Utility.AssetBundles.AssetBundleManager.UnloadBundle(DEFAULT_SCENARIO_PACK_BUNDLE);
            }
        }

        DLCManager.AssetBundleData[] bundles = DLCManager.GetAllAssetBundleData(DLCType.CHALLENGES);

        for (int i = 0; i < bundles.Length; i++)
        {
            yield return DORNEMEX.Utility.AssetBundles.AssetBundleManager.LoadBundleAsyncExplicitPath(bundles[i].bundle, bundles[i].path);
            UnityEngine.AssetBundleRequest temp_abr = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<ScenarioPackInfo>(bundles[i].bundle, SCENARIO_PACK_ASSET);
            yield return temp_abr;

            ScenarioPackInfo temp_info = temp_abr.asset as ScenarioPackInfo;

            // A DLC pack whose id matches one already stored is skipped, so only the first pack
            // with a given id is kept.
            if (Instance.m_packs.FindIndex(x => x.id == temp_info.id) != -1) continue;
            
            ScenarioPackConfiguration temp_config = new ScenarioPackConfiguration();
            temp_config.id = temp_info.id;
            temp_config.asset_bundle_path = bundles[i].path;
            temp_config.display_order = temp_info.displayOrder;
            temp_config.icon = temp_info.icon;
            temp_config.pack_name = temp_info.packName;
            // Marks the pack as DLC, as opposed to the Standard set used for the default pack.
            temp_config.set = ScenarioSet.DLC;
            temp_config.is_sponsored = temp_info.isSponsored;
            temp_config.scenario_paths = temp_info.scenarioPaths;

            ScenarioPack temp_pack = new ScenarioPack(temp_config);
            yield return temp_pack.LoadPackScenarios();

            Instance.m_packs.Add(temp_pack);

            DORNEMEX.Utility.AssetBundles.AssetBundleManager.UnloadBundle(bundles[i].bundle);
        }
    
        // Frees assets left unreferenced after all the bundles have been released.
        yield return UnityEngine.Resources.UnloadUnusedAssets();
    }

    public static IEnumerator UnloadAllScenarios()
    {
        // Clearing first drops the pack references so UnloadUnusedAssets can free their assets.
        Instance.m_packs.Clear();
        yield return UnityEngine.Resources.UnloadUnusedAssets();
    }
    
    public IEnumerator LoadDLC()
    {
        // An empty list means nothing has been loaded, and nothing is loaded here. Otherwise the
        // list is emptied and fully rebuilt, default pack included.
        if (m_packs.Count > 0)
        {
            m_packs.Clear();
            yield return UnityEngine.Resources.UnloadUnusedAssets();
            yield return ScenarioWarehouse.LoadAllScenarios();
        }
    }

    public static int GetNumScenarioPacks()
    {
        return Instance.m_packs.Count;
    }

    public static IScenarioPack GetScenarioPack(int idx)
    {
        // idx must lie between 0 and GetNumScenarioPacks() minus one.
        return Instance.m_packs[idx];
    }

    public static IScenarioPack GetDefaultPack()
    {
        // Index 0 is the default pack only when the default bundle existed. An empty list makes
        // this throw.
        return Instance.m_packs[0];
    }
}
