/*
 * Lists files directly inside a DLC folder under the user directory. GetAllDLCPaths returns them
 * sorted and keeps the list, which IsNewDLCAvailable compares against a fresh listing.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace DORNEMEX.Platform
{
    /// <brief> PC implementation of IPlatformDLCLoader  </summary>
    public class PCPlatformDLCLoader : IPlatformDLCLoader
    {
		/// <summary>
		/// Snapshot from the last GetAllDLCPaths call; it stays empty until then, so any DLC file
		/// present counts as new.
		/// </summary>
		private List<string> files = new List<string>();

		private static string get_dlc_dir()
		{
			string userPath = DORNEMEX.Globals.AppManager.GetApplicationUserDirectoryPath();
			return Path.Combine(userPath, "DLC");
		}

		private static string[] get_dlc_files()
		{
			string dir = get_dlc_dir();

			if (Directory.Exists(dir))
			{
				return Directory.GetFiles(dir);
			}
			else
			{
				return new string[0];
			}
		}
		
		System.Collections.IEnumerator IPlatformDLCLoader.MountAllDLC()
		{
			// do nothing here on PC
			yield break;
		}

		string[] IPlatformDLCLoader.GetAllDLCPaths()
		{
			files.Clear();
			string[] files_from_dir = get_dlc_files();
			files.AddRange(files_from_dir);
			files.Sort();
			return files.ToArray();
		}

		bool IPlatformDLCLoader.IsNewDLCAvailable()
		{
			// Any added, removed or renamed file changes the count or a sorted position and
			// reports true.
			List<string> cur_files = new List<string>(get_dlc_files());
			cur_files.Sort();

			if (cur_files.Count != files.Count)
			{
				return true;
			}

			for (int i = 0; i < cur_files.Count; ++i)
			{
				if (cur_files[i] != files[i])
				{
					return true;
				}
			}

			return false;
		}
	}
}
