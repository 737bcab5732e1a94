/*
 * A persistent singleton that pops up a track and artist widget whenever a song starts. Start
 * subscribes to MusicPlayer.SongStartedEvent and shows the current song at once. Each event
 * cancels any pending popup and starts do_animation, which waits for jingles and m_wait_time,
 * shows the widget for m_display_time, then hides it. On PC, Update keeps resizing the widget's
 * child rect while music plays.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.Types;

public class MusicPlayerNotification : MonoPersistentSingleton<MusicPlayerNotification>
{
    [SerializeField] private GameObject m_frontend_ui = null;
    [SerializeField] private GameObject m_widget = null;

    [SerializeField] private Text m_track_name = null;
    [SerializeField] private Text m_artist_name = null;

    [SerializeField] private float m_display_time = 3.0f;
    [SerializeField] private float m_wait_time = 3.5f;

    private Animator m_anim = null;
    private float m_prev_screen_x;
    private float m_prev_screen_y;

    void Start()
    {
        m_anim = m_widget.GetComponentInChildren<Animator>();
        MusicPlayer.SongStartedEvent += cb_song_started_event;

        MusicPlayer.MusicData current_song = MusicPlayer.GetCurrentMusicData();
        cb_song_started_event(current_song);
    }

    void Update()
    {
        // always resetting the anchors because Unity is having trouble
        // resizing these elements on Windows 10 + fullscreen
        if (PlatformProxy.platformFeatures.GetPlatformType().isPC && MusicPlayer.IsPlaying())
        {
            set_rect_size();
        }
    }

    void cb_song_started_event(MusicPlayer.MusicData md)
    {
        // Coroutines cannot start on an inactive object, so songs that begin while this object is
        // hidden are skipped.
        if (!this.gameObject.activeInHierarchy)
            return;

        // Cancels a popup that is still waiting or showing, so a quick track change restarts the
        // timing with the new names.
        StopAllCoroutines();

        m_track_name.text = md.song_title;
        m_artist_name.text = md.artist;

        StartCoroutine(do_animation());
    }

    IEnumerator do_animation()
    {
        while (JinglePlayer.IsPlayingJingle())
        {
            yield return null;
        }

        yield return new WaitForSeconds(m_wait_time);

        // Skips the popup if the music stopped during the wait.
        if (!MusicPlayer.IsPlaying())
        {
            yield break;
        }

        UISoundPlayer.Play(UISound.Present);
        m_anim.Play("TransitionOn", 0);

        yield return new WaitForSeconds(m_display_time);

        UISoundPlayer.Play(UISound.Unpresent);
        m_anim.Play("TransitionOff", 0);
    }

    void set_rect_size()
    {
        RectTransform parent_rect = this.GetComponent<RectTransform>();
        RectTransform child_rect = this.transform.GetChild(0).GetComponent<RectTransform>();

        // The child gets a fixed 1920 by 1080 size while the frontend UI is active, and the
        // parent's size otherwise.
        float new_x = 1920f;
        float new_y = 1080f;

        if (!m_frontend_ui.activeInHierarchy)
        {
            new_x = parent_rect.sizeDelta.x;
            new_y = parent_rect.sizeDelta.y;
        }

        // Writes only when the target size changes. The previous size starts at zero, so the first
        // call writes unless the target is also zero.
        if (!Mathf.Approximately(new_x, m_prev_screen_x) ||
            !Mathf.Approximately(new_y, m_prev_screen_y))
        {
            m_prev_screen_x = new_x;
            m_prev_screen_y = new_y;

            // we only ever want to modify the child object
            // Animator will not be happy otherwise
            child_rect.sizeDelta = new Vector2(m_prev_screen_x, m_prev_screen_y);
        }
    }
}
