/*
 * Start instantiates the PC movie background prefab and parents it under the video canvas from
 * UI_Attach. It then gives that object's IUIMoviePlayer to the controller and starts playback.
 */
using UnityEngine;

namespace DORNEMEX
{
	public class UILoaderMovieBackground : MonoBehaviour 
	{
		[SerializeField] private GameObject PC_movie_background;
		[SerializeField] private GameObject XBox_movie_background;
		[SerializeField] private GameObject PS4_movie_background;

		private IUIMoviePlayer m_player;

		
		UnityEngine.GameObject create_player()
		{
			UnityEngine.GameObject rv = null;
			
			rv = UnityEngine.Object.Instantiate(PC_movie_background) as UnityEngine.GameObject;

			return rv;
		}
		
		void Start() 
		{
			GameObject mp_go = create_player();
			
			DORNEMEX.UI.UIMovieController movieControl = UI.Attach.UI_Attach.Instance.GetVideoCanvasObject();
			
			mp_go.transform.SetParent( movieControl.transform ) ;
			
			// GetComponent returns null if the prefab has no IUIMoviePlayer, and that null is then
			// passed to SetPlayer.
			m_player = mp_go.GetComponent<IUIMoviePlayer>() ;
			
			movieControl.SetPlayer( m_player ) ;
			
			movieControl.PlayMovie();
		}
	}
}
