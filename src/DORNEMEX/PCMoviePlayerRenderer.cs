using System.Collections;
using UnityEngine;
using UnityEngine.Video;

namespace DORNEMEX
{
	/// <summary>
	/// Sits in the PC movie scene and draws a movie file through the VideoPlayer on its object.
	/// Playback lasts until the movie ends or Stop is called.
	/// </summary>
	public class PCMoviePlayerRenderer : MonoBehaviour
	{
		private bool m_stop_requested;

		public IEnumerator PlayMovie(string path, MoviePlaybackFlags flags)
		{
			VideoPlayer video = GetComponent<VideoPlayer>();
			m_stop_requested = false;
			video.url = path;
			video.Play();
			while (!m_stop_requested && video.isPlaying)
			{
				yield return null;
			}
			video.Stop();
		}

		public void Stop()
		{
			m_stop_requested = true;
		}
	}
}
