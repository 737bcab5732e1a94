/*
 * Keeps save blobs as files in a SaveData folder under the user directory, one file per blob
 * index. Their ASCII bytes are XOR-masked with a repeating key on save and unmasked on load, and
 * Load yields the restored string as its only value.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using DORNEMEX.Utility.FileIO;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// This class is intended to function in place of the memory card transport on a real PlayStation gate system
	/// </summary>
	public class PCMemCardTransport : IMemCardTransport
	{
		private const string XOR_KEY = "PLACEHOLDER_XOR_KEY";

		private string get_dirname()
		{
			string path = DORNEMEX.Globals.AppManager.GetApplicationUserDirectoryPath();
			return path + "/SaveData";
		}

		private string get_filename(int blob_idx)
		{
			string dir = get_dirname();
			// Index 0 maps to savedata.dat and any other index gets a suffix, so index 2 becomes
			// savedata_2.dat.
			string idx = (blob_idx == 0) ? string.Empty : ("_" + blob_idx);
			return dir + "/savedata" + idx + ".dat";
		}

		bool IMemCardTransport.SaveExists(int blob_idx)
		{
			return System.IO.File.Exists(get_filename(blob_idx));
		}

		void IMemCardTransport.Init() { }

		IEnumerator IMemCardTransport.Save(int blob_idx, string data)
		{
			if (!System.IO.Directory.Exists(get_dirname()))
			{
				System.IO.Directory.CreateDirectory(get_dirname());
			}

			IFileWriter file = new FileWriter();
			file.Create(get_filename(blob_idx));

			// ASCII encoding turns any character outside its range into '?', so only ASCII text
			// survives a save and load round trip.
			byte[] data_bytes = Encoding.ASCII.GetBytes(data);

			// Encrypt the cur_mem_card_blob
			for (int i = 0; i < data_bytes.Length; ++i)
			{
				byte b = data_bytes[i];
				// XOR with the same key undoes itself, so Load's identical loop restores these
				// bytes; byte i uses key character i modulo the key length.
				data_bytes[i] = (byte)(b ^ XOR_KEY[i % XOR_KEY.Length]);
			}

			file.WriteBytes(data_bytes);
			file.Close();

			yield break;
		}

		IEnumerator IMemCardTransport.FlushSave()
		{
			yield break;
		}

		IEnumerator IMemCardTransport.Load(int blob_idx)
		{
			IFileReader file = new FileReader();
			file.Open(get_filename(blob_idx));
			byte[] data_bytes = file.GetBytes();
			file.Close();

			// Decrypt the cur_mem_card_blob
			for (int i = 0; i < data_bytes.Length; ++i)
			{
				byte b = data_bytes[i];
				data_bytes[i] = (byte)(b ^ XOR_KEY[i % XOR_KEY.Length]);
			}

			yield return Encoding.ASCII.GetString(data_bytes);
		}
	}
}
