using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.FileIO;
using DORNEMEX.Debug;
using UnityEngine;

namespace DORNEMEX.Utility.MemCard
{
	/// <summary>
	/// Singleton.
	/// A System which allows Savable objects to be serialized to a memory card.
	/// There are a few caveats:
	/// 1) Registering a Savable with a certain type <T>(where <T> is a class that implements IMemCardSavable), is NOT guaranteed to work if
	///    some calls to <T>.Serialize and <T>.Deserialize aren't backwards compatible with earlier implementations!
	/// 2) For similar reasons, when Loads happen, Savables that are loaded must be of a compatible type as the one that created it.
	///    If it is not(every version of T.Serialize and T.Deserialize must be compatible with the first version), the load process will
	///    revert the state of all Registered IMemCardSavable objects to default values.
	/// </summary>
	public class MemCardSystem : DORNEMEX.Types.Singleton<MemCardSystem>
	{
		// ------------------------------------------------------------------------------
		// public interface
		// ------------------------------------------------------------------------------
		public static void RegisterSavable(string name, int version, int blob_idx, IMemCardSavable savable)
		{
			// A blob_idx outside 0 to 5 makes the array index throw.
			Instance.register_savable_impl(name, version, blob_idx, savable);
		}

		public static Coroutine Save()
		{
			if (error_state_disallows_memcard_sys())
				return null;

			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal> crt = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("MemCardSystem.Save", Instance.save_impl());
			return crt.theCoroutine;
		}

		public static Coroutine Load()
		{
			if (error_state_disallows_memcard_sys())
				return null;

			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal> crt = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("MemCardSystem.Load", Instance.load_impl());
			return crt.theCoroutine;
		}

		public static void ResetSaveData()
		{
			Instance.reset_all_save_data();
		}

		// ------------------------------------------------------------------------------
		// private
		// ------------------------------------------------------------------------------
		private const int MEMCARD_SYS_VERSION       = 13;   // bump this every time you modify what you hold onto in this singleton!
		/// <summary>
		/// A save with a higher patch version than this one triggers the mismatch UI; a lower or
		/// equal patch version still loads.
		/// </summary>
		private const int MEMCARD_SYS_PATCH_VERSION = 6;
		/// <summary>
		/// Not used for sizing; m_blobs uses its own length of 6.
		/// </summary>
		private const int NUM_BLOBS                 = 6;

		private IStreamSerializer m_serializer = new JsonStreamSerializer();

		/// <summary>
		/// These are stored here because you can't statically store an instance of T that inherits from IMemCardSavable in a MonoBehavior
		/// that ends up being serialized onto the memory card. It fails at compile time I think because IMemCardSavable (aka any crazy T class in C#)
		/// is basically polymorphic. Here, it's serialized properly since they all throw away their type in this static array.
		/// </summary>
		private MemCardBlobContents[] m_blobs = new MemCardBlobContents[6]; // See PlatformManager.MAX_CONTROLLERS to reconcile this number with the number of possible controllers

		[Serializable]
		private class MemCardSaveBlob
		{
			//DORNEMEX policy dictates that when we deserialize or serialize things in additive mode, that the first element is to be considered a header.
			//This is used to identify the patch version and serialization version number for backward compatibility later.
			public List<object> objs = new List<object>();
		}

		[Serializable]
		protected class MemCardSystemHeader
		{
			public int  version       { get; set; }
			public int  patch_version { get; set; }
			public string name        { get; set; }
			/// <summary>
			/// All blobs written by one save share this serial, and load compares every blob
			/// against blob 0.
			/// </summary>
			public long serial        { get; set; }
			public uint checksum      { get; set; }

			public static string GetCurName(int blob_idx)
			{
				// Blob 0 is named "MemCardSystemHeader", and blob 2 becomes
				// "MemCardSystemHeader_2".
				string suffix = blob_idx == 0 ? string.Empty : "_"+blob_idx;
				return "MemCardSystemHeader"+suffix;
			}

			public static int GetCurVersion()
			{
				return MEMCARD_SYS_VERSION;
			}

			public static int GetCurPatchVersion()
			{
				return MEMCARD_SYS_PATCH_VERSION;
			}

			public MemCardSystemHeader(int blob_idx)
			{
				version       = GetCurVersion();
				patch_version = GetCurPatchVersion();
				name          = GetCurName(blob_idx);
			}
		}

		[Serializable]
		protected class MemCardDataHeader
		{
			public MemCardDataHeader()
			{}

			public int    version { get; set; }
			public string name    { get; set; }
			public object data    { get; set; }
			public override string ToString()
			{
				return "MemCardSavableNode ("+name+" v"+version+")";
			}
		}

		private class MemCardSavableNode
		{
			public MemCardSavableNode()
			{}
			public IMemCardSavable savable { get; set; }
			public MemCardDataHeader hdr   = new MemCardDataHeader();
		}

		private class MemCardBlobContents
		{
			public List<MemCardSavableNode> chunk_list = new List<MemCardSavableNode>();
		}

		private enum HeaderStatusType
		{
			VALID               = 0,
			INVALID             = 1,
			PATCH_VER_MISMATCH  = 2,
			WRONG_SERIAL        = 3
		}

		public MemCardSystem()
		{
			for (int i=0; i < m_blobs.Length; ++i)
			{
				m_blobs[i] = new MemCardBlobContents();
			}
		}

		private List<MemCardSavableNode> get_blob_chunk_list(int blob_idx)
		{
			MemCardBlobContents contents = m_blobs[blob_idx];
			return contents.chunk_list;
		}

		[System.Diagnostics.Conditional("VERBOSE")]
		private void verbose_log(string msg)
		{}

		[System.Diagnostics.Conditional("VERBOSE")]
		private void verbose_log(string fmt, params object[] obj) 
		{}
		/// <summary>
		/// The MemCardSystem itself is an IMemCardSavable object and uses serialization to store it's contents in the memory card.
		/// As a result, it must respect backwards compatibility in this call that all children(which are T classes)
		/// must respect: calls to <T>.Serialize and <T>.Deserialize since all version thereof must be backwards compatible!
		/// </summary>
		/// 

		private string serialize_blob_to_string(MemCardSaveBlob blob)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				m_serializer.Serialize(ms, blob);
				ms.Position = 0;
				StreamReader streamReader = new StreamReader(ms, Encoding.ASCII);
				return streamReader.ReadToEnd();
			}
		}

		private MemCardSaveBlob deserialize_string_to_blob(string data)
		{
			if (data == null)
				return null;

			using (MemoryStream ms = new MemoryStream())
			{
				StreamWriter streamWriter = new StreamWriter(ms, Encoding.ASCII);
				streamWriter.Write(data);
				streamWriter.Flush();
				ms.Position = 0;
				return m_serializer.Deserialize<MemCardSaveBlob>(ms);
			}
		}

		private uint calculate_checksum_for_blob(MemCardSaveBlob blob)
		{
			string blob_str = serialize_blob_to_string(blob);
			Crc32 crc32 = new Crc32();
			return crc32.ComputeChecksum(Encoding.ASCII.GetBytes(blob_str));
		}

		private IEnumerator handle_patch_version_mismatch()
		{
			DORNEMEXCoroutine<MemCardUIUtil.SaveMismatchUIReturnType> crt_a = DORNEMEXCoroutine<MemCardUIUtil.SaveMismatchUIReturnType>.Start("handle_patch_version_mismatch", MemCardUIUtil.DoSaveMismatchUI());
			yield return crt_a.theCoroutine;

			if (crt_a.returnValue == MemCardUIUtil.SaveMismatchUIReturnType.BACK)
			{
				ApplicationState.SetErrorState(ApplicationState.ErrorState.SAVE_VERSION_MISMATCH);
			}
		}

		// reset save data of one blob
		private void reset_save_data(int blob_idx)
		{
			List<MemCardSavableNode> chunk_list = get_blob_chunk_list(blob_idx);
			for (int i=0; i < chunk_list.Count; ++i)
				chunk_list[i].savable.ResetSaveData();
		}

		private void reset_all_save_data()
		{
			for (int i=0; i < m_blobs.Length; ++i)
				reset_save_data(i);
		}

		private HeaderStatusType check_memcard_hdr(MemCardSystemHeader hdr, MemCardSaveBlob blob, int blob_idx, ref long serial)
		{
			// Blob 0 sets the serial for the whole load, so it must be checked first.
			if (blob_idx == 0)
				serial = hdr.serial;
			else if (hdr.serial != serial)
				return HeaderStatusType.WRONG_SERIAL; // return early!
			// The stored checksum is zeroed before recomputing, to match how save_impl computed it
			// with the field at 0.
			uint prev_checksum   = hdr.checksum; hdr.checksum = 0;
			uint calc_checksum   = calculate_checksum_for_blob(blob);
			bool is_checksum_mismatch = prev_checksum != calc_checksum;
			if (is_checksum_mismatch)
				return HeaderStatusType.INVALID;
			if (hdr.name != MemCardSystemHeader.GetCurName(blob_idx))
				return HeaderStatusType.INVALID;
			// Any difference in the major version makes the blob invalid, whether the save is
			// older or newer.
			if (hdr.version != MemCardSystemHeader.GetCurVersion())
				return HeaderStatusType.INVALID;
			if (hdr.patch_version > MemCardSystemHeader.GetCurPatchVersion())
				return HeaderStatusType.PATCH_VER_MISMATCH;
			return HeaderStatusType.VALID;
		}

		private bool validate_and_load_new_list(int blob_idx, object[] loaded_list)
		{
			List<MemCardSavableNode> chunk_list = get_blob_chunk_list(blob_idx);

			// check if the lists are identical first. if not, exit early
			if (loaded_list.Length - 1 > chunk_list.Count)
			{
				// The flag is never reset per item, so after the first match every later item
				// passes as well.
				bool is_list_compatible = false;
				for (int i=1; i < loaded_list.Length; ++i)
				{
					object new_obj = loaded_list[i];
					MemCardDataHeader new_node = (MemCardDataHeader)new_obj;
					for (int j = 0; j < chunk_list.Count; ++j)
					{
						MemCardDataHeader node = chunk_list[j].hdr;
						if (new_node.name == node.name)
						{
							is_list_compatible = true;
							break;
						}
					}
					if (!is_list_compatible)
						return false; // unable to find a match for this member? then fail validation
				}
			}
			else if (chunk_list.Count > loaded_list.Length - 1)
			{
				bool is_list_compatible = false;
				for (int i=0; i < chunk_list.Count; ++i)
				{
					MemCardDataHeader node = chunk_list[i].hdr;
					for (int j = 1; j < loaded_list.Length; ++j)
					{
						object new_obj = loaded_list[j];
						MemCardDataHeader new_node = (MemCardDataHeader)new_obj;
						if (node.name == new_node.name)
						{
							is_list_compatible= true;
							break;
						}
					}
					if (!is_list_compatible)
						return false; // unable to find a match for this member? then fail validation
				}
			}
			// load every savable that has a match in the loaded list
			{
				for (int i=0; i < chunk_list.Count; ++i)
				{
					MemCardSavableNode node = chunk_list[i];
					bool stop_searching = false;
					for (int j=1; j < loaded_list.Length && !stop_searching; ++j) 
					{
						object new_obj = loaded_list[j];
						MemCardDataHeader new_node = (MemCardDataHeader)new_obj;
						if (node.hdr.name == new_node.name)
						{
							// we found a match!
							if (node.hdr.version == new_node.version)
							{
								// A savable that rejects its data fails the whole blob, which
								// leads to a reset of all blobs.
								if (!node.savable.NotifyLoad(new_node.data))
								{
									return false;
								}
								stop_searching = true;
							}
							else // only allow savables to be loaded if version-wise they match...
							{
								Log.LogWarningFormat("MemCardSystem: version mismatch on {0}: {1} != {2}. Load failed!", new_node.name, new_node.version, node.hdr.version);
								return false;
							}
						}
					}
					if (!stop_searching && loaded_list.Length - 1 == chunk_list.Count)
						return false; // unable to find a match for this member? then fail validation
				}
			}

			return true;
		}

		protected virtual void register_savable_impl(string name, int version, int blob_idx, IMemCardSavable savable)
		{
			MemCardSavableNode new_node = new MemCardSavableNode();
			new_node.savable     = savable;
			new_node.hdr.name    = name;
			new_node.hdr.version = version;
			new_node.hdr.data    = null;//no data at first, will be updated in save_impl

			List<MemCardSavableNode> chunk_list = get_blob_chunk_list(blob_idx);

			chunk_list.Add(new_node);
		}

		protected virtual System.Collections.IEnumerator save_impl()
		{
			// The current time in ticks serves as the serial that ties all blobs of this save
			// together.
			long serial = System.DateTime.Now.Ticks;
			PlatformProxy.platformUserFeatures.GetMemCardTransport().Init();
			for (int i=0; i < m_blobs.Length; ++i)
			{
				var chunk_list = get_blob_chunk_list(i);
				MemCardSaveBlob blob = new MemCardSaveBlob();
				MemCardSystemHeader hdr = new MemCardSystemHeader(i);
				hdr.serial = serial;
				blob.objs.Add(hdr); //1st entry is the system header. this is very important!
				foreach (var node in chunk_list)
				{
					// Data is attached only for serialization and is released again after the
					// write.
					node.hdr.data = node.savable.GetSaveData();
					blob.objs.Add(node.hdr);
				}


				// finally, calculate the checksum just before we save.
				hdr.checksum = 0;
				// The checksum is computed over the blob while hdr.checksum is 0, then stored in
				// the same header object inside the blob.
				hdr.checksum = calculate_checksum_for_blob(blob);

				// now actually serialize to the card and wipe the blob ONLY after that's successful
				var blob_str = serialize_blob_to_string(blob);
				// Blobs are written one at a time, and FlushSave runs only after all of them.
				yield return PlatformProxy.platformUserFeatures.GetMemCardTransport().Save(i, blob_str);
				foreach (var node in chunk_list)
				{
					node.hdr.data = null;
				}
			}
			yield return PlatformProxy.platformUserFeatures.GetMemCardTransport().FlushSave();
		}

		protected virtual System.Collections.IEnumerator load_impl()
		{
			long serial  = -1;

			for (int i=0; i < m_blobs.Length; ++i)
			{
				bool is_valid_file = true;
				bool skip_this_file = false;
				// Each blob is reset before loading, so a missing or skipped blob keeps its
				// defaults.
				reset_save_data(i);
				var mc_transport = PlatformProxy.platformUserFeatures.GetMemCardTransport();
				// A missing save file is skipped without treating the load as failed.
				if (!mc_transport.SaveExists(i))
					continue;
				var load_cort = DORNEMEXCoroutine<string>.Start("MemCardSystem.load_impl", mc_transport.Load(i));
				yield return load_cort.theCoroutine;
				string str_data = null;
				if (load_cort.hasReturnValue)
				{
					str_data = load_cort.returnValue;
				}
				else
				{
					continue;
				}
				MemCardSaveBlob blob = deserialize_string_to_blob(str_data);
				object[] loaded_list = null;
				if (blob != null)
				{	
					loaded_list = blob.objs.ToArray();
				}
				if (loaded_list == null)
					is_valid_file = false; // failed deserialization means the list is busted

				//validate the loaded list if not already invalid
				if (is_valid_file)
				{ 
					//first, check to see if the system header is valid
					if (loaded_list[0] is MemCardSystemHeader) // the system header must ALWAYS be first
					{
						var hdr = (MemCardSystemHeader)loaded_list[0];
						HeaderStatusType hdr_status = check_memcard_hdr(hdr, blob, i, ref serial);
						switch (hdr_status)
						{
							case HeaderStatusType.VALID: /* no-op */                 break;
							case HeaderStatusType.INVALID:
								is_valid_file = false;
								break;
							case HeaderStatusType.PATCH_VER_MISMATCH:
								// The blob is always treated as invalid after the prompt. If the
								// user chose BACK, the error state also blocks later saves and
								// loads.
								yield return handle_patch_version_mismatch();
								is_valid_file = false;
								break;
							case HeaderStatusType.WRONG_SERIAL:
								// A blob from a different save is ignored on its own and keeps its
								// reset defaults.
								skip_this_file = true;
								break;
						}
					}
					else
					{
						is_valid_file = false;
					}
				}

				if (skip_this_file)
					continue;

				if (is_valid_file)
					is_valid_file = validate_and_load_new_list(i, loaded_list);

				if (!is_valid_file)
				{
					// A single bad blob resets all blobs, including ones already loaded, and stops
					// the load.
					reset_all_save_data();
					break;
				}
			} // end blob-iteration for loop
		}

		private static bool error_state_disallows_memcard_sys()
		{
			switch (ApplicationState.GetErrorState())
			{
				case ApplicationState.ErrorState.NO_USER:
				case ApplicationState.ErrorState.SAVE_VERSION_MISMATCH:
					return true;
				default:
					return false;
			}
		}
	}
}
