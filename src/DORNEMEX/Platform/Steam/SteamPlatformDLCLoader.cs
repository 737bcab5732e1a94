/*
 * Finds which files in the game's install DLC folder the user may load. Owning an installed DLC
 * whose name equals a fixed season-pass name unlocks every file; otherwise each installed DLC's
 * name is split into parenthesised tokens, and each token selects the first file whose path
 * contains it. GetAllDLCPaths stores the sorted result, and IsNewDLCAvailable compares a fresh
 * scan against that stored list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Steamworks;

namespace DORNEMEX.Platform.Steam
{
    public class SteamPlatformDLCLoader : IPlatformDLCLoader
    {
        /// <summary>
        /// Last list produced by GetAllDLCPaths; it stays empty until that runs, so
        /// IsNewDLCAvailable reports true for any DLC found before then.
        /// </summary>
        List<string> files = new List<string>();

        public SteamPlatformDLCLoader()
        {

        }

        public IEnumerator MountAllDLC()
        {
            yield break;
        }


        /// <summary>
        /// Only installed DLC count; 1024 is the name buffer size, and the name comparison ignores
        /// case under the current culture.
        /// </summary>
        bool do_they_own_the_season_pass()
        {
            for (int i = 0; i < SteamApps.GetDLCCount(); ++i)
            {
                bool available;
                string name;
                AppId_t dlc_appid;
                if (SteamApps.BGetDLCDataByIndex(i, out dlc_appid, out available, out name, 1024 ) == true &&
                    SteamApps.BIsDlcInstalled(dlc_appid) == true)
                {
                    if (name.Equals("NASCAR Heat 2 - Season Pass", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


		/// <summary>
		/// Counts '(' characters: "Pack (a) (b)" gives 2, and a name without parentheses gives 0.
		/// </summary>
		int get_dlc_count_in_string(string dlc_to_parse)
		{
			int count = 0;

			int index = 0;
			int end_paren1 = 0;
			for (; index < dlc_to_parse.Length && end_paren1 > -1; )
			{
				end_paren1 = dlc_to_parse.IndexOf('(', index);
				if (end_paren1 == -1)
					break;

				++count;
				index = end_paren1 + 1;
			}

			return count;
		}


		/// <summary>
		/// Returns the position of the zero-based asset_idx-th '(' or -1: for "Pack (a) (b)", index
		/// 0 gives 5 and index 1 gives 9.
		/// </summary>
		int find_dlc_asset_offset_in_string(string dlc_to_parse, int asset_idx)
		{
			int count = 0;

			int index = 0;
			int end_paren1 = 0;
			for (; index < dlc_to_parse.Length && end_paren1 > -1; )
			{
				end_paren1 = dlc_to_parse.IndexOf('(', index);
				if (end_paren1 == -1)
					break;

				if (count == asset_idx)
					return end_paren1;

				++count;
				index = end_paren1 + 1;
			}

			return -1;
		}


		/// <summary>
		/// Returns the text between the chosen '(' and the next ')': index 1 of "Pack (a) (b)"
		/// gives "b". Needs an asset_idx below the count and a ')' after that '(', otherwise
		/// Substring or IndexOf throws.
		/// </summary>
		string get_dlc_string(string dlc_to_parse, int asset_idx)
		{
			int beg_paren = find_dlc_asset_offset_in_string(dlc_to_parse, asset_idx);
			int end_paren = dlc_to_parse.IndexOf(")", beg_paren);

			string dlc = dlc_to_parse.Substring(beg_paren + 1, end_paren - beg_paren - 1);

			return dlc;
		}

		void find_all_dlc_available(List<string> fill_in_files)
		{
            // Clearing first lets callers pass a list that already holds earlier results.
            fill_in_files.Clear();

            //get all the dlc assets installed
            List<string> all_games_dlc_list = new List<string>();
            {
                AppId_t appID = Steamworks.SteamUtils.GetAppID();
                uint folder_sz = 1024;
                string InDir;
                SteamApps.GetAppInstallDir(appID, out InDir, folder_sz);
                // AltDirectorySeparatorChar is '/', so the path is the install dir followed by
                // /DLC/; a missing folder leaves the candidate list empty and nothing is added in
                // either branch.
                string dlc_dir = InDir + System.IO.Path.AltDirectorySeparatorChar + "DLC" + System.IO.Path.AltDirectorySeparatorChar;

                if (System.IO.Directory.Exists(dlc_dir) == true)
                    all_games_dlc_list = new List<string>(System.IO.Directory.GetFiles(dlc_dir));
            }

			//they own the season pass - if so don't bother doing the rest.
			bool own_the_season_pass = do_they_own_the_season_pass();

            if (own_the_season_pass == true)
            {
				for (int i = 0; i < all_games_dlc_list.Count; ++i)
				{
					fill_in_files.Add(all_games_dlc_list[i]);
				}
			}
            else
            { 
			    for (int i = 0; i < SteamApps.GetDLCCount(); ++i)
			    {
				    bool available;
				    string name;
				    AppId_t dlc_appid;
				    if (SteamApps.BGetDLCDataByIndex(i, out dlc_appid, out available, out name, 1024 ) == true &&
                        SteamApps.BIsDlcInstalled(dlc_appid) == true)
				    {
					    //find all the possible assets we may want to load
					    int dlc_count = get_dlc_count_in_string(name);

					    for (int k = 0; k < dlc_count; ++k)
					    {
						    //get the name we want to search for
						    string dlc_game = get_dlc_string(name, k);
						    dlc_game = dlc_game.ToLower();

						    //search through possible files and find the ones we want.
						    for (int j = 0; j < all_games_dlc_list.Count; ++j)
						    {
								// The match is a substring test on the full path, ignoring case,
								// and the break keeps only the first matching file per token; two
								// tokens matching one file add it twice.
								if (all_games_dlc_list[j].IndexOf(dlc_game, StringComparison.OrdinalIgnoreCase) >= 0)
								{
									fill_in_files.Add(all_games_dlc_list[j]);
									break;
								}
						    }
					    }
				    }
			    }
            }
		}


        /// <summary>
        /// Rescans and keeps the sorted result as the baseline that IsNewDLCAvailable compares
        /// against.
        /// </summary>
        public string[] GetAllDLCPaths()
        {
            find_all_dlc_available(files);
            files.Sort();

            return files.ToArray();
        }


        /// <summary>
        /// Sorting both lists makes the element-by-element compare independent of scan order; a
        /// different count or any differing path means new DLC. The stored baseline is not updated
        /// here.
        /// </summary>
        public bool IsNewDLCAvailable()
        {
            List<string> new_files = new List<string>();
            find_all_dlc_available(new_files);
            new_files.Sort();

            if (new_files.Count != files.Count)
            {
                return true;
            }

            for (int i = 0; i < new_files.Count; ++i)
            {
                if (new_files[i] != files[i])
                {
                    return true;
                }
            }

            return false;
        }
    }
}
