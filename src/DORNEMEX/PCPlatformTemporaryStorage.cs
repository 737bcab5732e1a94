/*
 * Provides named scratch directories under an "mgitemp" folder in the system temp path, creating
 * the root when constructed and each subdirectory when requested.
 */
using UnityEngine;
using System.IO;

namespace DORNEMEX
{
	internal class PCPlatformTemporaryStorage : IPlatformTemporaryStorage
	{
		public PCPlatformTemporaryStorage()
		{
			m_root = Path.Combine(Path.GetTempPath(), "mgitemp");
			System.IO.Directory.CreateDirectory(m_root);
		}

		string IPlatformTemporaryStorage.GetSubdir(string name)
		{
			string path = Path.Combine(m_root, name);
			System.IO.Directory.CreateDirectory(path);

			return path;
		}

		private string m_root;
	}
}
