/*
 * Declares movie playback flags and a platform movie player that checks for, plays and stops
 * movies by name.
 */
using UnityEngine;

namespace DORNEMEX
{
    [System.Flags]
    public enum MoviePlaybackFlags
    {
        NONE       = 0,
        /// <summary>
        /// ALLOW_SKIP is bit 1, value 2; no flag has value 1.
        /// </summary>
        ALLOW_SKIP = 1 << 1
    }

    public interface IPlatMoviePlayer
    {

        string GetSceneName();
        bool DoesMovieExist(string name);
        Coroutine PlayMovie(string name, MoviePlaybackFlags flags);
        void StopMovie();
    }
}
