/*
 * Maps a name to a folder under Unity's temporary cache path and creates it, with any missing
 * parents, on each call; an existing folder is left as it is.
 */
using System.IO;
using UnityEngine;


namespace DORNEMEX
{
	public class UnityPlatformTemporaryStorage : IPlatformTemporaryStorage
	{
		public UnityPlatformTemporaryStorage()
		{
		}

		string IPlatformTemporaryStorage.GetSubdir( string name )
		{
			string path = Path.Combine( Application.temporaryCachePath, name );

			Directory.CreateDirectory( path );

			return path;
		}
	}
}
