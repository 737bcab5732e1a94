using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using UnityEngine;

namespace DORNEMEX.UI
{
	/// <summary>
	/// Hides the front end's canvas (the object tree holding the UI attach points) while a race
	/// runs, and shows it again afterwards.
	/// </summary>
	public class UISceneWrangler : MonoLazySingleton<UISceneWrangler>
	{
		private GameObject m_hidden_root;

		public void DisableScene()
		{
			if (UI_Attach.isInstantiated)
			{
				m_hidden_root = UI_Attach.Instance.transform.root.gameObject;
				m_hidden_root.SetActive(false);
			}
		}

		public void EnableScene()
		{
			if (m_hidden_root != null)
			{
				m_hidden_root.SetActive(true);
				m_hidden_root = null;
			}
		}
	}
}
