/*
 * Loads sponsor sprites from asset bundles, one bundle per distinct level for the primary sponsors
 * and one per distinct level for the secondary sponsors, and serves them later by name and level.
 * Load starts a coroutine that loads each bundle in turn, copies its sprites into a static list
 * and releases the bundle. m_bundles_loaded turns true only after every bundle has finished.
 * Lookups build a name from the usage plus the locator's base name and search each stored bundle
 * of the matching level. Unload empties the list, frees unused assets, then clears the flag. All
 * state is static, so it is shared program-wide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Globals;
using DORNEMEX.Utility;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.SponsorAssets
{
    public static class SponsorAssetLoader
    {
        private static readonly string BUNDLE_PREFIX  = "sponsors\\";
        private static readonly string BUNDLE_INFIX   = "sponsor_l";
        private static readonly string BUNDLE_POSTFIX = ".rab";

        private static bool m_bundles_loaded = false;
        /// <summary>
        /// One loaded bundle's sprites, kept in memory after the bundle itself has been released.
        /// </summary>
        private struct LOADED_BUNDLE
        {
            public string    name;
            public int       level;
            public Sprite[]  assets;

            public LOADED_BUNDLE(string name, int level, Sprite[] assets)
            {
                this.name   = name;
                this.level  = level;
                this.assets = assets;
            }
        };

        private enum ASSET_USAGE
        {
            UI,
            SKIN
        };

        /// <summary>
        /// Appended to by each load_bundle_impl call and emptied only by Unload.
        /// </summary>
        private static List<LOADED_BUNDLE> m_loaded_bundles = new List<LOADED_BUNDLE>();

        //=====================================================================

        // public

        public static Coroutine Load(SponsorAssetLocator[] primary_sponsors, SponsorAssetLocator[] secondary_sponsors)
        {
            DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal> loader_coroutine = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("SponsorAssetLoader.Load",
                load_impl(primary_sponsors, secondary_sponsors)
            );

            return loader_coroutine.theCoroutine;
        }

        public static IEnumerator Unload()
        {
            m_loaded_bundles.Clear();
            // Once the list is cleared the sprites are unreferenced, so UnloadUnusedAssets can
            // free them. The flag drops only after that finishes.
            yield return Resources.UnloadUnusedAssets();

            m_bundles_loaded = false;
        }

        public static bool BundlesAreLoaded()
        {
            return m_bundles_loaded;
        }

        public static Sprite GetUIAsset(SponsorAssetLocator loc)
        {
            string name = make_asset_name(loc, ASSET_USAGE.UI);
            return find_asset(name, loc.level);
        }

        public static Sprite GetSkinAsset(SponsorAssetLocator loc)
        {
            string name = make_asset_name(loc, ASSET_USAGE.SKIN);
            return find_asset(name, loc.level);
        }

        private static Sprite find_asset(string name, int level)
        {
            // Bundles are searched in load order: all primary levels first, then secondary. The
            // first sprite with a matching name and level wins, so a primary sprite hides a
            // secondary one of the same name.
            for (int i = 0;  i < m_loaded_bundles.Count;  i++)
            {
                if (m_loaded_bundles[i].level == level)
                {
                    Sprite[] sprites = m_loaded_bundles[i].assets;
                    foreach (Sprite sprite in sprites)
                    {
                        if (sprite.name == name)   return sprite;
                    }
                }
            }

            return null;
        }

        private static string make_bundle_name(string base_name, int level)
        {
            // The level is written one-based. For example, base "primary" at level 0 gives
            // sponsors\primarysponsor_l1.rab.
            return BUNDLE_PREFIX + base_name + BUNDLE_INFIX + (level + 1) + BUNDLE_POSTFIX;
        }

        private static string make_asset_name(SponsorAssetLocator loc, ASSET_USAGE usage)
        {
            // UI gives "ui_" and SKIN gives "skin_", so the UI sprite for base name "acme" must be
            // named "ui_acme".
            string ret_val = usage.ToString().ToLower() + "_";
            return ret_val + loc.base_name;
        }

        //---------------------------------------------------------------------

        // private

        private static Coroutine load_bundle(string base_name, int level)
        {
            DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal> loader_coroutine = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("SponsorAssetLoader.load_bundle",
                load_bundle_impl(base_name, level)
            );

            return loader_coroutine.theCoroutine;
        }

        //---------------------------------------------------------------------

        // impl

        private static IEnumerator load_impl(SponsorAssetLocator[] primary, SponsorAssetLocator[] secondary)
        {
            // get_levels removes duplicate levels, so each bundle is loaded once even when several
            // sponsors share a level.
            int[] p_levels = get_levels(primary);
            int[] s_levels = get_levels(secondary);

            if (p_levels != null)
            {
                foreach (int level in p_levels)
                {
                    // Yielding the returned Coroutine waits for each bundle to finish before the
                    // next one starts.
                    yield return load_bundle("primary", level);
                }
            }

            if (s_levels != null)
            {
                foreach (int level in s_levels)
                {
                    yield return load_bundle("secondary", level);
                }
            }

            m_bundles_loaded = true;

            yield break;
        }

        private static IEnumerator load_bundle_impl(string base_name, int level)
        {
            string name = make_bundle_name(base_name, level);            
            yield return AssetBundleManager.LoadBundleAsync(name);

            AssetBundleRequest abr = AssetBundleManager.GetAssetsFromBundleAsync<Sprite>(name);
            yield return abr;

            // The request was typed to Sprite, so each element is cast into a Sprite array for
            // storage.
            Sprite[] assets = new Sprite[abr.allAssets.Length];
            for (int i = 0;  i < assets.Length;  i++)
            {
                assets[i] = (Sprite)abr.allAssets[i];
            }

            m_loaded_bundles.Add(new LOADED_BUNDLE(name, level, assets));

            // The bundle is released once its sprites have been copied into the list.
            AssetBundleManager.UnloadBundle(name);
        }

        // helper

        private static int[] get_levels(SponsorAssetLocator[] sal)
        {
            // A null array gives null, which makes load_impl skip that sponsor group. Null entries
            // are skipped, and levels are kept once each in first-seen order, so levels 2, 0, 2
            // give [2, 0].
            if (sal == null)  return null;

            List<int> level_list = new List<int>();
            for (int i = 0;  i < sal.Length;  i++)
            {
                if (sal[i] == null)  continue;

                int level = sal[i].level;
                if (level_list.Contains(level)) continue;

                level_list.Add(level);
            }

            return level_list.ToArray();
        }
    }
}
