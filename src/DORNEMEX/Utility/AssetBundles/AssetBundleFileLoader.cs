using UnityEngine;
using System.Collections;
using System.Threading;
using DORNEMEX.Utility.FileIO;

namespace DORNEMEX.Utility.AssetBundles
{
	/// <summary>
	/// Loads a file from streaming assets using System.IO via a worker thread.
	/// </summary>
	public class AssetBundleFileLoader
	{
		public byte[] bytes { get; private set; }

		private bool m_file_is_loaded;
		private string m_filename;

		/// <summary>
		/// Runs on a worker thread, so this must not call the Unity API.
		/// </summary>
		private void load_file_thread()
		{
			string _filename = m_filename;

			FileReader fr = new FileReader();

			try
			{
				fr.Open( _filename );
				this.bytes = fr.GetBytes();
				fr.Close();
			}
			finally
			{
				// Set last, after bytes is assigned or the read fails; the loop in LoadBundle ends only on this flag.
				m_file_is_loaded = true;
			}
		}

		public IEnumerator LoadBundle( string name )
		{
			m_filename = name;
			
			var thread = new Thread( this.load_file_thread );
			thread.Priority = System.Threading.ThreadPriority.Highest;
			thread.Start();

			// Polled each frame on the main thread; the flag is never reset, so a second
			// LoadBundle on the same instance returns at once with the old bytes.
			while( !m_file_is_loaded )
			{
				yield return null;
			}
		}
	}
}
