/*
 * Finds mounted DLC files by name prefix and drives the reload of registered loaders. GetAllFiles
 * filters the platform loader's mounted paths by a prefix chosen per type, and
 * GetAllAssetBundleData splits each match into file name and directory. Consumers register through
 * AddDLCLoadable into a shared static list. UpdateDLC or ForceUpdateDLC mounts all DLC first, then
 * calls LoadDLC on each registered entry in registration order.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DORNEMEX
{
	public static class DLCManager
	{
		/// <summary>
		/// A package name and file path to the libraries contents
		/// </summary>
		public struct AssetBundleData
		{
			private string m_bundle;
			private string m_path;

			public AssetBundleData(string b, string p)
			{
				m_bundle = b;
				m_path = p;
			}

			public string bundle { get { return m_bundle; } }
			public string path { get { return m_path;} }
		};

		private class DLCLoadableNode
		{
			public readonly IDLCLoadable loadable;

			public DLCLoadableNode (IDLCLoadable _loadable) {
				loadable = _loadable;
			}
		};

		/// <summary>
		/// Shared by every caller; AddDLCLoadable keeps each loadable in it at most once, compared
		/// by reference, and its order sets the order in which LoadDLC runs.
		/// </summary>
		private static List<DLCLoadableNode> m_dlc_loadables = new List<DLCLoadableNode>();

		private static int find_loadable_idx(IDLCLoadable l)
		{
			return m_dlc_loadables.FindIndex(delegate(DLCLoadableNode x)
									{
										return x.loadable == l;
									});
		}

		private static bool file_matches(string filename, string key)
		{
			// Only the file name is lowercased and the keys are lowercase, so the prefix test
			// ignores case; e.g. "Spotter_Pack" matches "spotter_", while "spotter_pack.manifest"
			// is rejected.
			return filename.ToLower().StartsWith(key) && Path.GetExtension(filename).ToLower() != ".manifest";
		}

		private static bool file_is_type(string filename, DLCType type)
		{
			switch(type)
			{
			case DLCType.CHALLENGES:	return file_matches(filename, "challenge_");
			case DLCType.SPOTTERS:		return file_matches(filename, "spotter_");
			case DLCType.UNLOCK:		return file_matches(filename, "unlock_");
			// Types without a prefix here match nothing, so GetAllFiles returns an empty array for
			// them.
			default:					return false;
			}
		}

		public static AssetBundleData[] GetAllAssetBundleData(DLCType type)
		{
			List<AssetBundleData> bundles = new List<AssetBundleData>();

			string[] paths = GetAllFiles(type);

			// get all the files for a given directory
			for (int i = 0; i < paths.Length; ++i)
			{
				// E.g. "/dlc/unlock_a" becomes bundle "unlock_a" and path "/dlc/", with the
				// directory always ending in Path.AltDirectorySeparatorChar.
				bundles.Add(new AssetBundleData(Path.GetFileName(paths[i]), Path.GetDirectoryName(paths[i]) + Path.AltDirectorySeparatorChar));
			}
			return bundles.ToArray();
		}

		public static string[] GetAllFiles(DLCType type)
		{
			List<string> paths = new List<string>();

			string[] mounted_dirs = PlatformProxy.platformFeatures.GetDLCLoader().GetAllDLCPaths();

			for (int i = 0; i < mounted_dirs.Length; ++i)
			{
				string filename = Path.GetFileName(mounted_dirs[i]);
				if (file_is_type(filename, type))
				{
					paths.Add(mounted_dirs[i]);
				}
			}

			return paths.ToArray();
		}

		public static void AddDLCLoadable(IDLCLoadable dlc_loadable)
		{
			int idx = find_loadable_idx(dlc_loadable);
			if (idx < 0)
			{
				m_dlc_loadables.Add(new DLCLoadableNode(dlc_loadable));
			}
		}

		public static void RemoveDLCLoadable(IDLCLoadable dlc_loadable)
		{
			int idx = find_loadable_idx(dlc_loadable);
			if (idx >= 0)
			{
				m_dlc_loadables.RemoveAt(idx);
			}
		}

		public static IEnumerator UpdateDLC()
		{
			IPlatformDLCLoader dlc_loader = PlatformProxy.platformFeatures.GetDLCLoader();
			if (dlc_loader.IsNewDLCAvailable())
			{
				// Mounting comes before any loadable runs, so each LoadDLC call follows the mount
				// step.
				yield return dlc_loader.MountAllDLC();

				for (int i = 0; i < m_dlc_loadables.Count; i++)
				{
					yield return m_dlc_loadables[i].loadable.LoadDLC();
				}
			}
		}

		/// <summary>
		/// Same sequence as UpdateDLC but without the new-content check, so it remounts and reloads
		/// on every call.
		/// </summary>
		public static IEnumerator ForceUpdateDLC()
		{
			IPlatformDLCLoader dlc_loader = PlatformProxy.platformFeatures.GetDLCLoader();

			yield return dlc_loader.MountAllDLC();

			for (int i = 0; i < m_dlc_loadables.Count; i++)
			{
				yield return m_dlc_loadables[i].loadable.LoadDLC();
			}
		}
	}
}
