using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX.Utility.AssetBundles
{
	/// <summary>
	/// Finds the root objects of the scenes loaded from bundles, so code can reach them by name.
	/// </summary>
	public class AssetBundleObjectImporter : Singleton<AssetBundleObjectImporter>
	{
		private readonly Dictionary<string, GameObject> m_objs = new Dictionary<string, GameObject>();

		public void FindExportedObjs()
		{
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			{
				if (go.transform.parent == null)
					m_objs[go.name] = go;
			}
		}

		/// <summary>
		/// Null when no object of that name was found.
		/// </summary>
		public static T GetObject<T>(string name) where T : Object
		{
			GameObject go;
			Instance.m_objs.TryGetValue(name, out go);
			return go as T;
		}
	}
}
