/*
 * Plays a shuffled-start, sequential playlist of serialized clips on one AudioSource, with volume
 * fades. The static Start, Stop and Pause calls only set a target mode and a ramp rate. Update
 * then acts on that mode every frame: it plays the next clip when the source goes silent and fades
 * in, or fades out and then stops or pauses the source. Every static call returns quietly until
 * the singleton exists. Whenever a new clip begins, SongStartedEvent is raised with its data.
 */
using DORNEMEX.Types;
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof( AudioSource ) )]
public class MusicPlayer : MonoPersistentSingleton<MusicPlayer>
{
    [SerializeField] private List<MusicData> m_music_data = null;
    [SerializeField] private AudioSource m_source = null;

	/// <summary>
	/// Ramp values are fade durations in seconds. set_ramp stores their inverse as the volume
	/// change per second, so 6 gives about 0.167 per second and a full fade takes 6 seconds.
	/// </summary>
	public const float DEFAULT_RAMP = 6f;
	public const float FAST_RAMP = 1f;
	private const int NO_SONG = -1;

    private PLAYMODE m_mode = PLAYMODE.STOP;
    /// <summary>
    /// NO_SONG (-1) until the first play picks a start. Until then, GetCurrentMusicData passes -1
    /// to the list indexer, which throws ArgumentOutOfRangeException.
    /// </summary>
    private int m_song_idx = NO_SONG;
	private float m_volume_level = 0f;
	private float m_ramp;

    public static event Action<MusicPlayer.MusicData> SongStartedEvent;

    private enum PLAYMODE
    {
        PLAY,
        PAUSE, 
        STOP    
    };

    [System.Serializable]
	public class MusicData
    {
        public AudioClip clip;
        public string artist;
        public string song_title;
        public string album_title;
        public string copywrite_holder;
    }

	public static void StartMusic( float ramp_time = DEFAULT_RAMP )
    {
        if ( !music_player_is_ready() ) { return; }

		// The ramp is set before the mode changes, so the next Update fades in at the new rate.
		Instance.set_ramp( ramp_time );

        // If paused, resume the source; otherwise start playing.
        if ( Instance.m_mode == PLAYMODE.PAUSE )
        {
			Instance.unpause();
        }
        else
        {
            Instance.m_mode = PLAYMODE.PLAY;
        }
    }

	public static void StopMusic( float ramp_time = DEFAULT_RAMP )
    {
        if ( !music_player_is_ready() ) { return; }

        // A paused source reports isPlaying as false. So a paused player switches to STOP here and
        // then returns at the next check, keeping its previous ramp rate for the fade-out.
        if ( Instance.m_mode == PLAYMODE.PAUSE )
        {
            Instance.m_mode = PLAYMODE.STOP;
        }

        // nothing to stop if not playing
        if ( !IsPlaying() ) { return; }

		Instance.set_ramp( ramp_time );

		// now set the PLAYMODE to stop.
		Instance.m_mode = PLAYMODE.STOP;
    }

	public static void UnPauseMusic( float ramp_time = FAST_RAMP )
    {
		StartMusic( ramp_time );
    }

	public static void PauseMusic( float ramp_time = FAST_RAMP )
    {
        if ( !music_player_is_ready() ) { return; }

		// nothing to pause if not playing
		if ( !IsPlaying() ) { return; }

		Instance.set_ramp( ramp_time );

		Instance.m_mode = PLAYMODE.PAUSE;
    }

	public static List<MusicData> GetMusicDataAlphaSortedBySongTitle()
	{
        return Instance.get_music_data_alpha_sorted_by_song_title();
	}

	public static MusicData GetCurrentMusicData()
	{
		return get_music_data( Instance.m_song_idx );
	}

	public static MusicData GetMusicData( int idx )
    {
		return get_music_data( idx );
    }

    public static int GetMusicCount()
    {
        return Instance.m_music_data.Count;
    }

	public static MusicData get_music_data( int idx )
	{
		return Instance.m_music_data[ idx ];
	}

    public static bool IsPlaying()
    {
        if ( !music_player_is_ready() ) { return false; }

        return Instance.m_source.isPlaying;
    }

    public static bool IsPaused()
    {
        if ( !music_player_is_ready() ) { return false; }

        return Instance.m_mode == PLAYMODE.PAUSE;
    }

    private static bool music_player_is_ready()
    {
        if ( !isInstantiated ) { return false; }

        return true;
    }

	/// <summary>
	/// Sorts a copy, so the playlist order used by play() is unchanged. String.Compare is
	/// culture-sensitive and orders null titles first.
	/// </summary>
	private List<MusicData> get_music_data_alpha_sorted_by_song_title()
    {
        // copy the data list.
        List<MusicData> md = new List<MusicData>( m_music_data );

        // sort it and return it
        md.Sort( ( MusicData md1, MusicData md2 ) => String.Compare( md1.song_title, md2.song_title ) );

        return md;
    }

	private void Update()
	{
		// Runs every frame. In STOP mode, stop() keeps ramping down and calling Stop even after
		// the music is silent.
		switch ( m_mode )
		{
			case PLAYMODE.PLAY:
				play();
				break;

			case PLAYMODE.STOP:
				stop();
				break;

			case PLAYMODE.PAUSE:
				pause();
				break;

			default:
				break;
		}
	}

	private void play()
	{
		// don't play any music tracks when the jingle is playing
		if ( JinglePlayer.IsPlayingJingle() ) { return; }

		// If no song has played yet, pick a random starting point.
		if ( m_song_idx == NO_SONG )
		{
			// The random start in [0, Count) is advanced by one before the first clip plays. For
			// example, with 5 songs and a roll of 4, the first song is (4 + 1) % 5 = 0.
			m_song_idx = UnityEngine.Random.Range( 0, BaseMonoSingleton<MusicPlayer, MusicPlayer>.Instance.m_music_data.Count );
		}

		// Load the next song if no song is playing.
		if ( !IsPlaying() )
		{
			// Moves the index to the next position.
			m_song_idx = ( m_song_idx + 1 ) % m_music_data.Count;
			MusicData data = m_music_data[ m_song_idx ];

			m_source.PlayOneShot( data.clip );

			if ( SongStartedEvent != null ) { SongStartedEvent( data ); }
		}

		// grow volume until at peak
		ramp_volume( m_ramp );
	}

	private void stop()
	{
		ramp_volume( -m_ramp );

		// The source is stopped only once the fade reaches zero. Until then the mode stays STOP
		// and the fade continues.
		if ( fequ( m_volume_level, 0 ) )
		{
			m_source.Stop();
		}
	}

	private void pause()
	{
		ramp_volume( -m_ramp );

		if ( fequ( m_volume_level, 0 ) )
		{
			m_source.Pause();
		}
	}

	
	private void unpause()
	{
		m_source.UnPause();
		m_mode = PLAYMODE.PLAY;
	}
	
	private void set_ramp( float r )
	{
		// Invert the ramp for 1/r
		m_ramp = 1f / r;
	}
	
	private void ramp_volume( float ramp_time )
	{
		const float min = 0f;
		const float max = 1f;

		// A negative rate fades toward 0 and a positive rate toward 1. With rate 1 and a 0.02 s
		// frame, the volume moves by 0.02 per frame, clamped to the range 0 to 1.
		float dir = ramp_time < 0 ? min : max;

		// The approximate comparison stops further changes once the target is reached, which lets
		// stop() and pause() detect silence through fequ.
		if ( !fequ( m_volume_level, dir ) )
		{
			m_volume_level = Mathf.Clamp01( m_volume_level + ramp_time * Time.deltaTime );
			m_source.volume = m_volume_level;
		}
	}
	
	private static bool fequ( float a, float b )
	{
		return Mathf.Approximately( a, b );
	}
	
}
