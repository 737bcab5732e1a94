using UnityEngine;

namespace DORNEMEX.Types
{
	/// <summary>
	/// Keeps a root GameObject (and its children) alive across scene loads and unloads.
	/// </summary>
	public static class MonoPersister
	{
		public static void MakePersistent(this GameObject go)
		{
			Object.DontDestroyOnLoad(go);
		}
	}
}
