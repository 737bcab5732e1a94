using System.Collections;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;

namespace DORNEMEX.UI
{
	/// <summary>
	/// Sits in the scene that holds UIInit: once the UI is inited it runs the main runner, which
	/// every other runner hangs from, on the coroutine master, where it outlives scene changes.
	/// </summary>
	public class MainRunnerStarter : MonoBehaviour
	{
		private IEnumerator Start()
		{
			UIInit ui_init = FindObjectOfType<UIInit>();
			while (!ui_init.IsInited())
			{
				yield return null;
			}
			DORNEMEXCoroutine.StartCoroutine(new MainRunner().Run());
		}
	}
}
