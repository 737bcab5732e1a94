/*
 * Fades a screen by stepping a CanvasGroup's alpha each frame. Start uses the serialized override
 * group if one is set, else the group on this object, and starts it hidden.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI
{
	public class	FadeTransition: ATransition
	{
		[SerializeField]
		private CanvasGroup overrideCanvasGroup;

		CanvasGroup		myCanvasGroup;
		float			fadeFactor = 10.0f;		// fade out in 100 ms


		protected override void		Start()
		{
			base.Start();
			myCanvasGroup = GetComponent<CanvasGroup>();

			if (null != overrideCanvasGroup)
			{
				myCanvasGroup = overrideCanvasGroup;
			}

			myCanvasGroup.alpha = 0.0f;
		}


		protected override IEnumerator		KickoffTransitionOn()
		{
			while ( myCanvasGroup.alpha < 1.0f )
			{
				// At 60 fps deltaTime is about 0.0167, so alpha rises by about 0.167 per frame and
				// reaches 1 after six frames.
				myCanvasGroup.alpha += Time.deltaTime * fadeFactor;
				if ( myCanvasGroup.alpha > 1.0f )
					myCanvasGroup.alpha = 1.0f;
				yield return null;
			}
		}


		protected override IEnumerator		KickoffTransitionOff()
		{
			while ( myCanvasGroup.alpha > 0.0f )
			{
				myCanvasGroup.alpha -= Time.deltaTime * fadeFactor;
				yield return null;
			}
		}
	}
}
