/*
 * Plays .mp4 movies from a Movies folder in the platform-specific streaming path by handing them
 * to a PCMoviePlayerRenderer found in the loaded scene named by GetSceneName. PlayMovie starts a
 * coroutine that keeps that renderer in m_player while the movie runs, and StopMovie acts on it.
 */
using System.Collections;
using System.IO;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORNEMEX.Platform.PC
{
	/// <brief> PC implementation of movie player </summary
	public class PCMoviePlayer : IPlatMoviePlayer
	{
		#region IPlatMoviePlayer (Methods)

		string IPlatMoviePlayer.GetSceneName()
		{
			return SCENE_NAME;
		}

		bool IPlatMoviePlayer.DoesMovieExist(string movieName)
		{
			return File.Exists(get_movie_path(movieName));
		}

		Coroutine IPlatMoviePlayer.PlayMovie(string name, MoviePlaybackFlags flags)
		{
			var procedure = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("PC_Movie", internal_play_movie_file(name, flags));

			return procedure.theCoroutine;
		}

		void IPlatMoviePlayer.StopMovie()
		{
			m_player.Stop();
		}

		#endregion

		#region IMoviePlayer (Methods)

		/// <summary>
		/// Only the first root object with a renderer in its children is used; if none has one, the
		/// coroutine ends without playing anything.
		/// </summary>
		private IEnumerator internal_play_movie_file(string name, MoviePlaybackFlags flags)
		{
			var movie_player_scene = SceneManager.GetSceneByName(SCENE_NAME);
			var movie_player_objects = movie_player_scene.GetRootGameObjects();

			for (int i = 0; i < movie_player_objects.Length; ++i)
			{
				var movie_texture_player = movie_player_objects[i].GetComponentInChildren<PCMoviePlayerRenderer>();

				if (movie_texture_player != null)
				{
					m_player = movie_texture_player;
					yield return movie_texture_player.PlayMovie(get_movie_path(name), flags);

					// Cleared once playback finishes so the reference does not outlive the movie.
					m_player = null;
					break;
				}
			}
		}

		#endregion

		#region Implementation

		public static string GetMoviePath(string name)
		{
			return get_movie_path(name);
		}

		private static string get_movie_path(string name)
		{
			// For name "intro" this gives <streaming path>/Movies/intro.mp4.
			return Path.Combine(PlatformStreaminorriLioHelper.GetPath(PlatformStreaminorriLioHelper.Location.PlatformSpecific), "Movies/" + name + ".mp4");
		}

		private PCMoviePlayerRenderer m_player;

		private const string SCENE_NAME = "PCMoviePlayer";
		#endregion
	}
}
