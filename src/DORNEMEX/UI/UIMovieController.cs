using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI
{
	/// <summary>
	/// The front end's background video: loops the movie named in the inspector on the player it is
	/// given. Stopping waits for the player to finish its playback.
	/// </summary>
	public class UIMovieController : MonoBehaviour
	{
		[SerializeField] private string m_movie_name;
		private IUIMoviePlayer m_player;
		private Coroutine m_playback;
		private bool m_playing;

		public void SetPlayer(IUIMoviePlayer player)
		{
			m_player = player;
		}

		public void PlayMovie()
		{
			if (m_player != null && !m_playing)
			{
				m_playing = true;
				m_playback = StartCoroutine(loop_movie());
			}
		}

		private IEnumerator loop_movie()
		{
			while (m_playing)
			{
				yield return m_player.PlayMovie(m_movie_name, MoviePlaybackFlags.NONE);
				yield return null;
			}
		}

		public IEnumerator StopMovie()
		{
			if (!m_playing)
			{
				yield break;
			}
			m_playing = false;
			StopCoroutine(m_playback);
			yield return m_player.KillPlayback();
		}
	}
}
