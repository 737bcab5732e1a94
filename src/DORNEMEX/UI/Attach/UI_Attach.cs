using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using UnityEngine;

namespace DORNEMEX.UI.Attach
{
	/// <summary>
	/// The front end's canvas: the objects screens, popups, the darkener, the fader and the video
	/// sit under. Once the window manager and the screen factory exist it hands itself to both as
	/// their attach point.
	/// </summary>
	public class UI_Attach : MonoSingleton<UI_Attach>, IUIAttachPoint
	{
		[SerializeField] private GameObject m_screen_attach_point;
		[SerializeField] private GameObject m_popup_attach_point;
		[SerializeField] private GameObject m_screen_darkener_attach_point;
		[SerializeField] private GameObject m_screen_fader_attach_point;
		[SerializeField] private UIMovieController m_video_canvas;

		private IEnumerator Start()
		{
			while (!MachUIWindowManager.isInstantiated || !ScreenFactory.isInstantiated)
			{
				yield return null;
			}
			MachUIWindowManager.SetUIAttachPoint(this);
			ScreenFactory.SetUIAttachPoint(this);
		}

		public GameObject GetScreenAttachPoint() { return m_screen_attach_point; }
		public GameObject GetPopupAttachPoint() { return m_popup_attach_point; }
		public GameObject GetScreenDarkenerAttachPoint() { return m_screen_darkener_attach_point; }
		public GameObject GetScreenFaderAttachPoint() { return m_screen_fader_attach_point; }
		public UIMovieController GetVideoCanvasObject() { return m_video_canvas; }
	}
}
