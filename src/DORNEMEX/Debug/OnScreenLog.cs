/*
 * Collects formatted debug lines in a static buffer during a frame, shows them in a UI text in
 * LateUpdate and then empties the buffer, so each frame shows only that frame's lines. Release
 * builds deactivate the object and ignore Display.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DORNEMEX.Debug
{
	public class OnScreenLog : Types.MonoSingleton<OnScreenLog>
	{
		[SerializeField] 
		private Text    m_text_ui;

		[SerializeField]
		private Image   m_bg;

		private static string m_text;
		
		protected override void Awake()
		{
			base.Awake();
			if (Policy.IsReleaseBuild())
				base.gameObject.SetActive(false);
		}

		// Use this for initialization
		void Start () 
		{
			m_text = string.Empty;
		}

		// Update is called once per frame
		void LateUpdate () 
		{
			m_text_ui.text    = m_text;
			// The background is shown only on frames where some line was written.
			m_bg.enabled = m_text != string.Empty;
			m_text            = string.Empty;
		}

		public static void Display(string fmt, params object[] args)
		{
			if (Policy.IsReleaseBuild())
				return;

			m_text += string.Format(fmt+"\n", args);
		}
	}
}
