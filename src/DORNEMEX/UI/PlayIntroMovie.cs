/*
 * Plays the front-end intro movie once with skipping allowed and exposes a done flag that
 * LoadUIScene polls. Update starts the coroutine on its first frame only, and the flag is set one
 * frame after playback returns.
 */
using System.Collections;
using UnityEngine;

using DORNEMEX.Types;

namespace DORNEMEX.UI {
    public class PlayIntroMovie : MonoBehaviour
    {
        private bool is_movie_done;
        private bool has_started_movie;
        private bool should_play_intro()
        {
            // Always true here, so the movie branch is always taken.
            return true;
        }

        private IEnumerator play_intro_movie() {
            if( should_play_intro() ) {
                yield return MoviePlayer.PlayMovieFrontEnd(
                    "Intros/GameIntro",
                    MoviePlaybackFlags.ALLOW_SKIP );
            }
            yield return null;
            is_movie_done = true;
        }

        void Update()
        {
            if(!has_started_movie) // In case this script stays alive between scene loads
            {
                has_started_movie = true;
                StartCoroutine(play_intro_movie());
            }
        }

        public bool IsMovieDone()
        {
            return is_movie_done;
        }
    } // end class PlayIntroMovie
} // end namespace DORNEMEX.UI
