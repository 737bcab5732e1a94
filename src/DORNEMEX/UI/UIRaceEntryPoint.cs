/*
 * Runs one race from the menus and returns to them. DoRace starts do_race_impl, which tears down
 * menu screens, shows a loading screen and swaps to an empty scene. It then builds the car list,
 * loads car appearances and trophies, and loads the race loader scene. It waits on the shared
 * m_pause_ui flag until raceday_exit_handler, installed as the overlay's leave-contest handler,
 * clears it. leave_raceday then hides and unloads the track, and the rest restores input mode,
 * lighting, audio, leagues and the menu movie before passing race results to the caller's handler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

using System.Collections;

using DORNEMEX.CarManager;
using DORNEMEX.CharacterManager;
using DORNEMEX.GameState;
using DORNEMEX.TrackSupport;
using DORNEMEX.TrophyManager;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.AssetBundles;

namespace DORNEMEX.UI
{
	public static class UIRaceEntryPoint
	{
		const string RACE_LOADER_SCENE 		 = "RaceLoader";
		const string EMPTY_LOADER_SCENE 	 = "EmptyScene";

		const string ret_to_ui_level		 = "UILoaderReturnToUI";

		/// <summary>
		/// Set just before do_race_impl waits on the race and cleared by raceday_exit_handler;
		/// while it is true that coroutine yields every frame, so nothing after the wait runs until
		/// the leave handler fires.
		/// </summary>
		static bool m_pause_ui				 = false;
		
		/// <summary>
		/// Restrictor whose MessagesAreAllowed reports false, so once it is added to the race
		/// message relayer, messages are refused.
		/// </summary>
		class RaceMessageHalt : IMGIRaceMessageRelayRestrictor
		{
			bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed() { return false; }
		}
		
		static bool force_default_loading_screen() { return false; }
		
		/// <summary>
		/// Returns the season info only when the current event is the last one in the season's
		/// list, otherwise null; with five events, index 4 gives the info and index 3 gives null.
		/// The result goes to trophy loading.
		/// </summary>
		static ISeasonInfo get_current_season_info()
		{
			ISeasonProgress spro = GSProxy.gameState.GetSeasonProgress();
			ISeasonInfo sinfo = null;
			if( spro != null && ( ( spro.GetSeasonInfo().seasonEventList.Count - 1 ) == spro.GetCurrentEventIdx() ) )
				sinfo = spro.GetSeasonInfo();
			return sinfo;
		}
		
		
		/// <summary>
		/// Acts only while the race wait is active, so a repeat call does nothing. Clearing the
		/// flag lets do_race_impl continue on its next frame, and the added restrictor stops race
		/// messages from being relayed on the way out.
		/// </summary>
		static void raceday_exit_handler() 
		{
			if( m_pause_ui )
			{
				m_pause_ui = false;
				DORNEMEXRaceMessageRelayer.TryAddRestrictor( new RaceMessageHalt() );
			}
		}
		
		static void unload_mp_car_appearances()
		{
			INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
			if( ngm != null ) ngm.UnloadCustomCarAppearances();
		}
		
		/// <summary>
		/// Finishes at once when there is no net game model.
		/// </summary>
		static IEnumerator load_mp_car_appearances()
		{
			INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
			
			if( ngm != null ) yield return ngm.LoadCustomCarAppearances( LeagueManager.Instance.GetCurrentLeagueInfo().leagueType );
		}
		
		/// <summary>
		/// Net game appearances load first, then each player car's appearance with the true flag,
		/// keeping the model of the last player car seen for the dash. Non-player cars load
		/// afterwards with false, and pace cars are skipped in that pass.
		/// </summary>
		static IEnumerator load_car_appearances()
		{
			var car_list = CarList.GetGlobal();
			
			yield return load_mp_car_appearances();
			
			int player_cnt = 0;
			CarModel model = CarModel.MAX;
			
			for (int i = 0; i < car_list.Count(); i++)
			{
				if (car_list[i].IsPlayerCar())
				{
					player_cnt++;
					
					CarAppearanceId aid = car_list[i].passport.appearance_id;
					
					yield return CarAppearanceManager.LoadCarAppearance(aid, true);
					
					ICarAppearance apr = CarAppearanceManager.GetCarAppearance(aid);
					model = apr.model;
				}
			}
			
			// The dash loads only for exactly one player car; with zero, two or more player cars
			// none loads, so the CarModel.MAX starting value never reaches LoadDash.
			if (player_cnt == 1)
				yield return CarManager.CarManager.LoadDash(model);

			for (int i = 0; i < car_list.Count(); i++)
			{
				if (car_list[i].car_type == PhysType.CarType.PACE_CAR)
					continue;
				if (car_list[i].IsPlayerCar())
					continue;

				var appearance_id = car_list[i].passport.appearance_id;
				yield return CarAppearanceManager.LoadCarAppearance(appearance_id, false);
			}
		}

		/// <summary>
		/// Pushes the reentry load before anything is torn down so a loading screen covers the
		/// switch; UIReentryLoadScreenReleaser pops that same name later. The track root and every
		/// TrackSupport-tagged object are hidden before the empty scene replaces the race, then
		/// unused assets are freed.
		/// </summary>
		static IEnumerator leave_raceday()
		{
			Globals.LoadingIndicator.SetLoadingIndicator( LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator>(LoadingIndicatorFactory.IndicatorType.GENERIC) );
			Globals.LoadingIndicator.PushLoad( Globals.LoadingIndicator.UIReentryName );
			
			GameObject track_go = AssetBundleObjectImporter.GetObject<GameObject>("TrackMain");
			track_go.SetActive( false );
			
			GameObject[] track_supt_gos = GameObject.FindGameObjectsWithTag("TrackSupport");
			for (int i = 0; i < track_supt_gos.Length; i++) 
				track_supt_gos[i].SetActive( false );

			yield return SceneManager.LoadSceneAsync(EMPTY_LOADER_SCENE);
			yield return Resources.UnloadUnusedAssets();
		}
		
		static IEnumerator do_race_impl(IUIRaceEntryHandler rh, IEventInfo eventInfo)
		{
			MachUIWindowManager.StartTransitionOffs();

			MUI_ScreenFader mui_fader = UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();

			UIMovieController ui_movie_controller = UI_Attach.Instance.GetVideoCanvasObject();
			if( ui_movie_controller != null )
			{
				yield return ui_movie_controller.StopMovie();
				ui_movie_controller.gameObject.SetActive(false);
			}

			// Ambient lighting is captured here and written back after the race, so the menus get
			// their own lighting again whatever the race scenes set.
			AmbientMode ambient_mode 		  = RenderSettings.ambientMode;
			Color		ambient_light_color	  = RenderSettings.ambientLight;
			Color		ambient_equator_color = RenderSettings.ambientEquatorColor;
			Color		ambient_ground_color  = RenderSettings.ambientGroundColor;
			
			// force_default_loading_screen returns false, so the game state policy alone picks the
			// generic screen; both paths push RaceRunnerPreLoad, which is popped once the race
			// loader scene is in.
			if( force_default_loading_screen() || GSProxy.gameState.GetGameStatePolicy().shouldUseDefaultLoadingScreen )
			{
				Globals.LoadingIndicator.SetLoadingIndicator( LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator>(LoadingIndicatorFactory.IndicatorType.GENERIC));
				Globals.LoadingIndicator.PushLoad( "RaceRunnerPreLoad" );
			}
			else 
			{
				LevelLoadingIndicator_Track track_loading_screen = LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator_Track>(LoadingIndicatorFactory.IndicatorType.TRACK_LOADING);
				Globals.LoadingIndicator.SetLoadingIndicator( track_loading_screen );
				DORNEMEXCoroutine<TrackLoadingScreenResults> track_loading_coroutine = TrackLoadingScreenProvider.LoadRandomLoadingScreenForTrack( eventInfo.track.id );
				Globals.LoadingIndicator.PushLoad( "RaceRunnerPreLoad" );

				// The track screen waits for a random loading screen for this track, then fills in
				// its information from the result.
				yield return track_loading_coroutine.theCoroutine;

				track_loading_screen.SetInformation( track_loading_coroutine.returnValue );
			}
			// Undone by ReloadAllLeaguesForFrontEnd after the race.
			CarManager.CarManager.UnloadUnusedLeaguesForRace();
			mui_fader.PopFader("PreRace_Fade");
			
			// Pop the 'PreRace_Fade' fader and wait for the end of the frame
			// to give the other pending screen destroy delays a chance to be
			// pushed on.
			yield return null;

			Settings.Data sd = GSProxy.playerState.GetSettingsData();

			PlatformProxy.platformUserFeatures.GetPresenceFeatures().SetUsersPresenceToRacing( eventInfo.track );
			
			// Pop off all of the pending delays. They're all terminated by the end of the frame
			// advance.
			ScreenFactory.PopFromAllDestructionDelays();
			// Waits a frame at a time until every screen queued for destruction is gone, so the
			// scene swap below never runs with menu screens still alive.
			int loop_ctr = 0;
			while( ScreenFactory.ScreensArePendingDestruction() ) 
			{
				yield return null;
				loop_ctr++;
			}

			Overlay.OverlayHelper.LeaveContestHandler = raceday_exit_handler;

			// The options hub carries event and league into the race; its results handler is read
			// after the wait, and only then is the hub destroyed.
			DORNEMEXOptionsHub.Create();
			DORNEMEXOptionsHub.GetGlobal().SetEventInfo( eventInfo );
			DORNEMEXOptionsHub.GetGlobal().SetLeague( LeagueManager.Instance.GetCurrentLeagueInfo().leagueType );
			
			// Single mode unloads every open scene, the menus included, before DLC and cars load.
			yield return SceneManager.LoadSceneAsync(EMPTY_LOADER_SCENE, LoadSceneMode.Single);

			yield return DLCManager.UpdateDLC();

			// Participants must be set before load_car_appearances walks this global car list; all
			// earlier appearances are unloaded between the two.
			CarList.GetGlobal().SetParticipants( GSProxy.gameState.MakeCarList() );
			
			yield return CarAppearanceManager.UnloadAllCarAppearances();
			
			// A character manager is created only if none exists, and only one created here is
			// cleaned up after the race.
			CharacterManager.CharacterManager character_manager = null;
			if( !CharacterManager.CharacterManager.isInstantiated )
			{
				character_manager = new CharacterManager.CharacterManager();
				yield return CharacterManager.CharacterManager.SetupForDriverDisplay();
			}
			
			yield return load_car_appearances();
			
			SpotterAudioProvider.LoadAllSpotterAudioClips();
			
			// The trophy manager is constructed before LoadTrophies and destroyed through its
			// singleton once results are handled.
			TrophyManager.TrophyManager tm = new TrophyManager.TrophyManager();
			yield return TrophyManager.TrophyManager.LoadTrophies( eventInfo, get_current_season_info() );
			yield return SceneManager.LoadSceneAsync(RACE_LOADER_SCENE);
			yield return null;
			
			Globals.LoadingIndicator.PopLoad( "RaceRunnerPreLoad" );

			yield return Resources.UnloadUnusedAssets();
			
			// Input stays in track mode for the race and returns to UI mode after leave_raceday.
			InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.AT_TRACK);
			
			m_pause_ui = true;
			while( m_pause_ui ) yield return null;
			
			yield return leave_raceday();

			InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.UI);

			RenderSettings.ambientMode 			= ambient_mode;
			RenderSettings.ambientLight			= ambient_light_color;
			RenderSettings.ambientEquatorColor 	= ambient_equator_color;
			RenderSettings.ambientGroundColor	= ambient_ground_color;
			
			PlatformProxy.platformUserFeatures.GetPresenceFeatures().SetUsersPresenceToInMenus( true );

			Settings.Data settings = GSProxy.playerState.GetSettingsData();
			DORNEMEXAudioMixerManager.SetVolumeZeroToTen( DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_EFFECTS, settings.sfxVolume );
			MusicPlayer.StartMusic(6f);

			yield return Resources.UnloadUnusedAssets();
			
			// Results go to the caller before the options hub that owns the results handler is
			// destroyed.
			rh.HandleResults(DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler());
			BaseSingleton<TrophyManager.TrophyManager>.Instance.Destroy();
			DORNEMEXOptionsHub.GetGlobal().Destroy();
			
			if( character_manager != null )
			{
				yield return character_manager.CleanUp();
				character_manager = null;
			}
			
			unload_mp_car_appearances();
			CarManager.CarManager.UnloadDash();
			yield return CarManager.CarManager.ReloadAllLeaguesForFrontEnd();
			
			MonoLazySingleton<UISceneWrangler>.Instance.EnableScene();
			
			// The movie stopped at the start is reactivated, given one frame, then played again.
			if( ui_movie_controller != null )
			{
				ui_movie_controller.gameObject.SetActive(true);
				yield return null;
				ui_movie_controller.PlayMovie();
			}
			
		}


		/// <summary>
		/// Runs the race through DORNEMEXCoroutine and yields until that coroutine completes.
		/// </summary>
		public static IEnumerator DoRace(IUIRaceEntryHandler rh, IEventInfo eventInfo)
		{
			yield return DORNEMEXCoroutine.StartCoroutine(do_race_impl(rh, eventInfo));
		}
	}

	/// <summary>
	/// Pops the UIReentryName loading entry pushed by leave_raceday, using TryPopLoad, when this
	/// component starts.
	/// </summary>
	public class UIReentryLoadScreenReleaser : MonoBehaviour
	{
		IEnumerator Start() 
		{
			// Do this after the frame advances so more than one entity can
			// claim this indicator.
			yield return null;

			string name = Globals.LoadingIndicator.UIReentryName;
			Globals.LoadingIndicator.TryPopLoad( name );
		}
	}
}
