/*
 * Plays an intro movie named after the current event id and raises a flag once playback ends, so a
 * caller polling IsTimeToStartEvent knows when to begin the event. StartPlaying clears the flag
 * and starts the coroutine. The BlackScreen child is shown on enable and again when the movie
 * unloads.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX;
using Overlay;
using DORNEMEX.Utility.Coroutines;

public class VSMoviePlayer : MonoBehaviour
{
    bool m_is_time_to_start_event = false;

    IEnumerator play_movie()
    {
        string event_id = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().id.ToString();
        // For example, an event id of 12 gives the path Intros/12.
        string movie_name = string.Format("Intros/{0}", event_id);

        yield return MoviePlayer.PlayMovieInGame(movie_name, MoviePlaybackFlags.ALLOW_SKIP, new System.Action(OnUnloadMovie));        

        // This is set only after the playback yield returns, so the flag stays false for the whole
        // movie.
        m_is_time_to_start_event = true;
    }

    void init()
    {
        m_is_time_to_start_event = false;
        DORNEMEXCoroutine.StartCoroutine(play_movie());
    }


    void reset()
    {
        m_is_time_to_start_event = false;
    }

    GameObject m_black_screen;

    void find_black_screen()
    {
        m_black_screen = VSUtil.FindChildComponent<Transform>(gameObject, "BlackScreen").gameObject;
    }

    public void OnUnloadMovie()
    {
        m_black_screen.SetActive(true);
    }

    public bool IsTimeToStartEvent() { return m_is_time_to_start_event; }
    public void Reset() { reset(); }

    void Awake()
    {
        if (m_black_screen == null) {
            find_black_screen();
        }
    }

    void OnEnable()
    {
        m_black_screen.SetActive(true);
    }
    
    public bool IsMoviePlayingOK()
    {
        return MoviePlayer.IsInGameMovieLoaded();
    }

    public void StartPlaying()
    {
        // Looks the black screen up again in case Awake has not run yet.
        if (m_black_screen == null) {
             find_black_screen();
        }
        init();
    }
}
