using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORNEMEX.UI
{
	/// <summary>
	/// Raises e_onLoadingComplete each time a scene finishes loading, for components that must wait
	/// for loaded data before they look for it.
	/// </summary>
	public class LoadingListener : MonoBehaviour
	{
		public event System.Action e_onLoadingComplete;

		void OnEnable()
		{
			SceneManager.sceneLoaded += on_scene_loaded;
		}

		void OnDisable()
		{
			SceneManager.sceneLoaded -= on_scene_loaded;
		}

		private void on_scene_loaded(Scene scene, LoadSceneMode mode)
		{
			if (e_onLoadingComplete != null)
			{
				e_onLoadingComplete();
			}
		}
	}
}
