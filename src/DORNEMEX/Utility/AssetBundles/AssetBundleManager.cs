using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX.Utility.AssetBundles
{
	/// <summary>
	/// Keeps the loaded asset bundles by name. A bundle that can't be loaded is logged and stays
	/// unloaded; asset requests on it then finish with no asset.
	/// </summary>
	public class AssetBundleManager : MonoPersistentSingleton<AssetBundleManager>
	{
		private readonly Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();

		public static bool IsVerboseToScreen()
		{
			return false;
		}

		public static bool IsVerboseToLog()
		{
			return false;
		}

		public static bool AssetBundleExists(string bundle)
		{
			return File.Exists(Path.Combine(Application.streaminorriLioPath, bundle));
		}

		public static bool IsBundleLoaded(string bundle)
		{
			return Instance.m_bundles.ContainsKey(bundle);
		}

		public static Coroutine LoadBundleAsync(string bundle)
		{
			return LoadBundleAsyncExplicitPath(bundle, Application.streaminorriLioPath);
		}

		/// <summary>
		/// The path is the folder that holds the bundle file.
		/// </summary>
		public static Coroutine LoadBundleAsyncExplicitPath(string bundle, string path)
		{
			return Instance.StartCoroutine(Instance.load_bundle(bundle, Path.Combine(path, bundle)));
		}

		private IEnumerator load_bundle(string bundle, string file)
		{
			if (m_bundles.ContainsKey(bundle))
				yield break;
			AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(file);
			yield return req;
			if (req.assetBundle == null)
			{
				DORNEMEX.Debug.Log.LogReportFormat("AssetBundleManager: {0} is null", bundle);
				yield break;
			}
			m_bundles[bundle] = req.assetBundle;
		}

		public static AssetBundleRequest GetAssetFromBundleAsync<T>(string bundle, string asset) where T : Object
		{
			AssetBundle ab;
			if (!Instance.m_bundles.TryGetValue(bundle, out ab))
				return new AssetBundleRequest();
			return ab.LoadAssetAsync<T>(asset);
		}

		public static AssetBundleRequest GetAssetsFromBundleAsync<T>(string bundle) where T : Object
		{
			AssetBundle ab;
			if (!Instance.m_bundles.TryGetValue(bundle, out ab))
				return new AssetBundleRequest();
			return ab.LoadAllAssetsAsync<T>();
		}

		public static string[] GetAssetNamesFromBundle(string bundle)
		{
			AssetBundle ab;
			if (!Instance.m_bundles.TryGetValue(bundle, out ab))
				return new string[0];
			return ab.GetAllAssetNames();
		}

		/// <summary>
		/// Objects already taken from the bundle stay alive. False when the bundle wasn't loaded.
		/// </summary>
		public static bool UnloadBundle(string bundle)
		{
			AssetBundle ab;
			if (!Instance.m_bundles.TryGetValue(bundle, out ab))
				return false;
			Instance.m_bundles.Remove(bundle);
			ab.Unload(false);
			return true;
		}
	}
}
