/*
 * Plays full-screen movies, either from the front end or during a race. Each path loads the
 * platform movie player's scene additively, runs playback, then unloads that scene and any unused
 * assets. The front-end path also stops the UI background movie and the music, and restores both
 * afterwards. The in-game path hides race camera 0 and records when its scene has finished
 * loading. Both share playback_update, which drives the platform player's coroutine frame by frame
 * and stops it on a return-to-screen request or a skip press. The public static entry points start
 * these routines as named coroutines and return the Coroutine so callers can yield on it.
 */
using System;
using System.Collections;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.Utility.Coroutines;
using RaceCameras;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace DORNEMEX
{
	public class MoviePlayer : Singleton<MoviePlayer>
	{
		public event Action e_onFrontEndPreMovie;
		public event Action e_onFrontEndPostMovie;
		public const string CAREER_DIRECTORY = "Career/";
		public const string CHALLENGE_DIRECTORY = "Challenges/";
		public const string TWEET_DIRECTORY = "Tweets/";
		public const string SEASON_DIRECTORY = "Season/";

		/// <summary>
		/// Movie names are paths built from a directory prefix and a file name, for example
		/// "Season/" + "Season_SizzlerVideo_MadePlayoffs".
		/// </summary>
		public const string ENTERED_PLAYOFFS = SEASON_DIRECTORY + "Season_SizzlerVideo_MadePlayoffs";
		public const string ENTERED_ROUND_OF_12 = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToRoundOf12";
		public const string ENTERED_ROUND_OF_8 = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToRoundOf8";
		public const string ENTERED_ROUND_OF_6 = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToRoundOf6";
		public const string ENTERED_CHAMPIONSHIP_RACE = SEASON_DIRECTORY + "Season_SizzlerVideo_AdvancedToChampionship";
		public const string WON_CUP_CHAMPIONSHIP = SEASON_DIRECTORY + "Season_SizzlerVideo_MonsterChampionCongrats";
		public const string WON_XFINITY_CHAMPIONSHIP = SEASON_DIRECTORY + "Season_SizzlerVideo_NXSChampionCongrats";
		public const string WON_TRUCK_CHAMPIONSHIP = SEASON_DIRECTORY + "Season_SizzlerVideo_TruckChampionCongrats";

		public const string CAREER_INTRO = CAREER_DIRECTORY + "CareerMode_Intro";

		/// <summary>
		/// Reset to false at the start of play_movie_ingame and set to true once its scene is
		/// loaded or it decides there is nothing to play. Read through IsInGameMovieLoaded.
		/// </summary>
		private bool m_ingame_scene_is_loaded = false;
		
		private Camera find_camera()
		{
			return RaceCameraPackage.Instance.GetCamera( 0 );
		}

		private bool plat_has_movie_player()
		{
			// A platform whose movie player has no scene name counts as having no movie player.
			// Both play routines exit early in that case.
			return !( PlatformProxy.platformFeatures.GetMoviePlayer().GetSceneName() == null );
		}

		private IEnumerator playback_ienum( string name, MoviePlaybackFlags flags )
		{
			yield return PlatformProxy.platformFeatures.GetMoviePlayer().PlayMovie( name, flags );
		}

		private IEnumerator playback_update( string name, MoviePlaybackFlags flags )
		{
			IPlatMoviePlayer player = PlatformProxy.platformFeatures.GetMoviePlayer();

			IPlayerControls pc = InputSys.Global().GetPlayerControls( 0 );

			// Button hits for player 0 are cleared before playback starts, so the skip check reads
			// only hits made after this point.
			pc.ClearButtonHits();

			// The platform's PlayMovie routine is stepped manually, one Update per frame, so the
			// skip and return-to-screen checks can run between its steps. The loop ends when that
			// routine finishes, including after StopMovie.
			NestedCoroutineIterator play_iter = new NestedCoroutineIterator( playback_ienum( name, flags ) );
			while ( play_iter.Update() )
			{
				if ( ApplicationState.ShouldReturnToScreen() )
				{
					player.StopMovie();
				}
				else if ( ( flags & MoviePlaybackFlags.ALLOW_SKIP ) != 0 )
				{
					// If player 0 has a primary device, only that player's skip-animation control
					// can skip, and it works even while UI input is disabled. Otherwise, pressing
					// SOUTH on any registered device skips.
					if ( pc.HasPrimaryDevice() )
					{
						if ( pc.ButtonHitIgnoringUIEnabled( GameDigitalControlType.UI_SKIP_ANIMATION ) )
						{
							player.StopMovie();
						}
					}
					else if ( InputSys.Global().FindDevicePressingButton( ControllerDigitalControlType.SOUTH ) != null )
					{
						player.StopMovie();
					}
				}

				yield return null;
			}
		}
		
		private IEnumerator play_movie_common( string name, MoviePlaybackFlags flags )
		{
			IPlatMoviePlayer player = PlatformProxy.platformFeatures.GetMoviePlayer();

			// A missing movie ends the routine before the scene loads, so neither the pre-movie
			// nor the post-movie event fires.
			if ( !player.DoesMovieExist( name ) ) { yield break; }

			yield return SceneManager.LoadSceneAsync( player.GetSceneName(), LoadSceneMode.Additive );

			if ( e_onFrontEndPreMovie != null ) { e_onFrontEndPreMovie(); }

			// On PC, give the loaders a frame before kicking off the movie.
			if ( PlatformProxy.platformFeatures.GetPlatformType().isPC ) { yield return null; }

			yield return playback_update( name, flags );

			if ( e_onFrontEndPostMovie != null ) { e_onFrontEndPostMovie(); }

			// The movie scene is unloaded only after the post-movie event, so listeners run while
			// it is still loaded.
			yield return SceneManager.UnloadSceneAsync( player.GetSceneName() );

			yield return Resources.UnloadUnusedAssets();
		}

		private IEnumerator play_movie_frontend( string name, MoviePlaybackFlags flags )
		{
			UI.UIMovieController ui_movie = null;

			// The UI movie is fetched before the platform check, but it is only touched after that
			// check passes.
			if ( BaseMonoSingleton<UI_Attach, UI_Attach>.isInstantiated )
			{
				ui_movie = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetVideoCanvasObject();
			}

			if ( !plat_has_movie_player() ) { yield break; }

			// Wait a few ticks before stopping the UI movie.
			{
				int i = 0;
				// Waits exactly four frames before touching the UI movie.
				while ( i < 4 )
				{
					yield return null;
					i++;
				}
			}

			// Make sure the UI movie component is off while the movie plays.
			if ( ui_movie != null )
			{
				yield return ui_movie.StopMovie();

				// Extra yield. So the movie has a chance to completely stop.
				yield return null;

				ui_movie.gameObject.SetActive( false );
			}

			// Stop music during the movie.
			if ( BaseMonoSingleton<MusicPlayer, MusicPlayer>.isInstantiated )
			{
				// The music fades out over 1 second. StartMusic later fades it back in over the
				// default 6-second ramp.
				MusicPlayer.StopMusic( 1 );
			}

			// If the movie doesn't exist, this returns at once, but the music and UI movie below
			// are still restored.
			yield return play_movie_common( name, flags );

			// Extra yield before turning UI back on.
			yield return null;

			// Restart music after the movie.
			if ( BaseMonoSingleton<MusicPlayer, MusicPlayer>.isInstantiated )
			{
				MusicPlayer.StartMusic();
			}

			if ( ui_movie != null )
			{
				ui_movie.gameObject.SetActive( true );

				// Extra yield. To allow the game object to ready itself
				// fully before we issue a play request.
				yield return null;

				ui_movie.PlayMovie();
			}

			yield return null;
		}

		private IEnumerator play_movie_ingame( string name, MoviePlaybackFlags flags, Action f_on_unload )
		{
			m_ingame_scene_is_loaded = false;

			// On either early exit the flag is set to true, so IsInGameMovieLoaded never stays
			// false for a movie that will not play.
			if ( !plat_has_movie_player() ) { m_ingame_scene_is_loaded = true; yield break; }

			IPlatMoviePlayer mplayer = PlatformProxy.platformFeatures.GetMoviePlayer();
			if ( !mplayer.DoesMovieExist( name ) ) { m_ingame_scene_is_loaded = true; yield break; }

			// Deactivate the race camera while the movie plays.
			Camera phys_cam = find_camera();

			yield return SceneManager.LoadSceneAsync( mplayer.GetSceneName(), LoadSceneMode.Additive );

			phys_cam.gameObject.SetActive( false );

			m_ingame_scene_is_loaded = true;

			yield return playback_update( name, flags );

			// The unload callback runs before the camera comes back and before the movie scene is
			// unloaded.
			if ( f_on_unload != null ) { f_on_unload(); }

			phys_cam.gameObject.SetActive( true );

			yield return SceneManager.UnloadSceneAsync( mplayer.GetSceneName() );

			yield return Resources.UnloadUnusedAssets();

			// extra frame after unloading
			yield return null;
		}

		public static bool MovieExists( string name )
		{
			return PlatformProxy.platformFeatures.GetMoviePlayer().DoesMovieExist( name );
		}

		public static Coroutine PlayMovieFrontEnd( string name, MoviePlaybackFlags flags )
		{
			// The returned Coroutine lets a caller yield until the whole front-end sequence,
			// including the UI and music restore, has completed.
			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal> co = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start( "Movie", Instance.play_movie_frontend( name, flags ) );
			return co.theCoroutine;
		}

		public static Coroutine PlayMovieInGame( string name, MoviePlaybackFlags flags, Action f_on_unload = null )
		{
			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal> co = DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start( "MovieInGame", Instance.play_movie_ingame( name, flags, f_on_unload ) );
			return co.theCoroutine;
		}

		public static bool IsInGameMovieLoaded()
		{
			return Instance.m_ingame_scene_is_loaded;
		}
		
	} // end class MoviePlayer
	
} // end namespace DORNEMEX
