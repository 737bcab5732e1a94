/*
 * Gathers unlock ids from every UNLOCK DLC file, one id per line, into a sorted lowercase list,
 * and answers queries by binary search for "category:id". The manager registers itself with
 * DLCManager when constructed, and each LoadDLC rebuilds the list from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using DORNEMEX.Types;
using DORNEMEX.Utility;

namespace DORNEMEX
{
	public class DLCUnlockManager : Singleton< DLCUnlockManager >, IDLCLoadable
	{
		private List< string > m_ids;

		public DLCUnlockManager()
		{
			m_ids = new List< string >();
			DLCManager.AddDLCLoadable(this);
		}

		private void clear_ids()
		{
			m_ids.Clear ();
		}

		private void add_ids_from_dlc()
		{
			string[] files = DLCManager.GetAllFiles(DLCType.UNLOCK);
			for (int i = 0; i < files.Length; i++)
			{
				string[] id_list = System.IO.File.ReadAllLines(files[i]);
				for (int j = 0; j < id_list.Length; j++)
				{
					m_ids.Add (id_list[j].ToLower ());
				}
			}
			// Sorting is required for the BinarySearch in IsUnlocked; duplicates do no harm.
			m_ids.Sort ();
		}

		public bool IsUnlocked(string category, string id)
		{
			var key = String.Format("{0}:{1}", category, id);
			// Both sides are lowercased, so ("Cars", "X12") matches a line reading cars:x12.
			bool is_unlocked = m_ids.BinarySearch(key.ToLower()) >= 0;
			return is_unlocked;
		}

		IEnumerator IDLCLoadable.LoadDLC()
		{
			clear_ids();
			add_ids_from_dlc();
			yield break;
		}
	}
}
