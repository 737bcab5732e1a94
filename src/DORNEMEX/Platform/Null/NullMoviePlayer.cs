/*
 * Movie player for a platform with no movies: no movie exists, the scene name is null and stopping
 * does nothing.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.Platform.Null
{
    public class NullMoviePlayer : IPlatMoviePlayer
    {
        IEnumerator null_play()
        {
            yield break;
        }

        string                IPlatMoviePlayer.GetSceneName()                                       { return null; }
        bool                  IPlatMoviePlayer.DoesMovieExist(string movieName)                     { return false; }
        /// <summary>
        /// A real coroutine is still started around null_play, which ends on its first step, so
        /// callers that wait on the returned Coroutine resume with no special case.
        /// </summary>
        Coroutine             IPlatMoviePlayer.PlayMovie(string name, MoviePlaybackFlags flags)     { var c = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("NullMoviePlayer.PlayMovie", null_play()); return c.theCoroutine; }
        void                  IPlatMoviePlayer.StopMovie()                                          { }
    }
}
