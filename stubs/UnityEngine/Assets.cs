// Stands in for the Unity engine: Resources, AssetBundle, ScriptableObject, TextAsset (no assets exist here: loads find nothing).
using System;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// In this stub Load always returns null because no assets exist. Unity returns the asset
		/// found at the path under a Resources folder, or null.
		/// </summary>
		public static T Load<T>(string path) where T : Object => null;
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest();
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest();
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);
	}

	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest();
		public AssetBundleRequest LoadAssetAsync<T>(string name) => new AssetBundleRequest(true);
		public AssetBundleRequest LoadAllAssetsAsync<T>() => new AssetBundleRequest(true);
		public string[] GetAllAssetNames() => new string[0];
		public void Unload(bool unloadAllLoadedObjects) => DestroyNow();
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest() : base(null) { }
		/// <summary>
		/// In this stub assetBundle is always null. Unity gives the bundle that was loaded, or null
		/// when loading failed.
		/// </summary>
		public AssetBundle assetBundle => null;
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public AssetBundleRequest() : base(null, true) { }
		internal AssetBundleRequest(bool pending) : base(null, !pending) { }
		public Object asset => null;
		public Object[] allAssets => new Object[0];
	}

	public class ScriptableObject : Object
	{
		// As the engine does on creation: Awake, then OnEnable.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			foreach (string method in new[] { "Awake", "OnEnable" })
				MonoBehaviour.Find(type, method)?.Invoke(so, null);
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public override string ToString() => text;
	}
}
