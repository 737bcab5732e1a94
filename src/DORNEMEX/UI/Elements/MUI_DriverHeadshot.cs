/*
 * Shows a driver's headshot sprite for a persona and fades the image's canvas renderer alpha in or
 * out with coroutines. Each FadeOut or FadeIn first stops the stored coroutine, so only one fade
 * runs at a time. Each fade starts from the current alpha, so reversing in the middle of a fade
 * carries on from where it stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace DORNEMEX.UI.Elements
{
	public class MUI_DriverHeadshot : AValuelessElement
	{
		private IPersona m_persona = null;
        [HideInInspector]
        public UnityEngine.UI.Image driverImage;
        public float fadeFactor;
        public float fadeInDelay;

		private IEnumerator m_Fade;

		protected override void Element_Start()
		{
		}

		public void SetPersona(IPersona p)
		{
			m_persona = p;
			choose_image_from_driver_ID();
		}

        void choose_image_from_driver_ID()
		{
			driverImage.sprite = PersonaAssetWarehouse.GetHeadshot(m_persona);
		}

		public void FadeOut()
		{
            if (m_Fade != null)
                StopCoroutine(m_Fade);
                
			m_Fade = FadingOut();
			StartCoroutine(m_Fade);
		}

		IEnumerator FadingOut()
		{
            float fadeAlpha = driverImage.canvasRenderer.GetAlpha();

			while(fadeAlpha > 0.0f)
			{
				// Each frame takes away deltaTime / fadeFactor, so a full fade lasts about
				// fadeFactor seconds; with a fadeFactor of 0.5 at 60 fps, each step is about
				// 0.033.
				fadeAlpha -= Time.deltaTime / fadeFactor;
				if (fadeAlpha < 0.0f)
					fadeAlpha = 0.0f;

                driverImage.canvasRenderer.SetAlpha(fadeAlpha);
				yield return null;
			}
		}

		public void FadeIn()
		{
            if (m_Fade != null)
                StopCoroutine(m_Fade);

			m_Fade = FadingIn();
			StartCoroutine(m_Fade);
		}

		IEnumerator FadingIn()
		{
            float fadeAlpha = driverImage.canvasRenderer.GetAlpha();
            // The alpha is read before a fixed 0.05 s wait, and then it starts to rise.
            yield return new WaitForSeconds(0.05f);

			while(fadeAlpha < 1.0f)
			{
				fadeAlpha += Time.deltaTime / fadeFactor;
				if (fadeAlpha > 1.0f)
					fadeAlpha = 1.0f;

                driverImage.canvasRenderer.SetAlpha(fadeAlpha);
				yield return null;
			}   
		}

	}

}
