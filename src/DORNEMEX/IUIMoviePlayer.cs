/*
 * Plays a named movie with playback flags and kills playback, both as IEnumerators.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX
{
    public interface IUIMoviePlayer
    {
        IEnumerator PlayMovie(String name, MoviePlaybackFlags flags);
        IEnumerator KillPlayback();
    }
} // End namespace DORNEMEX
