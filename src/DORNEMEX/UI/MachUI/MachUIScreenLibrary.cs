/*
 * Loads and unloads UI screens as additive Unity scenes, mapping a screen type name to a scene
 * name. CheckOutScreen starts a coroutine that loads the scene and then polls until the loaded
 * screen reports itself through NotifyScreenLoaded. That handoff passes through the single field
 * m_newly_loaded_screen, which the coroutine clears once it takes the screen. NotifyScreenLoaded
 * also reparents the screen under the popup or screen attach point, so SetUIAttachPoint has to be
 * called before any screen loads. CheckInScreen destroys the screen's object and unloads the scene
 * found by the same name lookup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;
using UnityEngine.SceneManagement;

namespace DORNEMEX.UI.MachUI
{
	public class MachUIScreenLibrary
	{
		public MachUIScreenLibrary()
		{

		}
		
		/// <summary>
		/// Because of the Conditional attribute, calls to this are dropped unless VERBOSE is
		/// defined where they are made, and the body is empty in any case.
		/// </summary>
		[System.Diagnostics.Conditional("VERBOSE")]
		void verbose_log(string fmt, params object[] args)
		{
		}

		/// <summary>
		/// Fallback scene: any screen type missing from m_screen_map loads TestScreen, and
		/// TEST_SCREEN_TYPE also maps to it explicitly.
		/// </summary>
		const string TEST_SCREEN_PATH = "TestScreen";
		const string TEST_SCREEN_TYPE = "DORNEMEX.UI.TestScreen";
		
		/// <summary>
		/// Gives the parents that loaded screens are attached under; set through SetUIAttachPoint.
		/// </summary>
		IUIAttachPoint m_ui_attach_point;
		/// <summary>
		/// One-slot handoff between NotifyScreenLoaded and do_get_screen, holding a screen only
		/// from its registration until a polling loop picks it up.
		/// </summary>
		IMachScreen m_newly_loaded_screen;

		
		/// <summary>
		/// Unknown types fall back to TEST_SCREEN_PATH instead of throwing. For example, "Foo"
		/// gives "TestScreen", while a mapped key gives its scene name, which is also the name
		/// CheckInScreen later unloads.
		/// </summary>
		private string get_path_for_screen(string screen_type)
		{
			string ret = TEST_SCREEN_PATH;
			if (m_screen_map.ContainsKey(screen_type))
			{
				ret = m_screen_map[screen_type];
			}
			else
			{
			}

			return ret;
		}
		
		private IEnumerator do_get_screen(string screen_type)
		{
			string path = get_path_for_screen(screen_type);
			// Yielding the AsyncOperation waits for the additive load to finish; scenes that are
			// already loaded stay loaded.
			yield return SceneManager.LoadSceneAsync(path, LoadSceneMode.Additive);

			// A finished load does not mean the screen has registered, so this polls once per
			// frame until NotifyScreenLoaded fills the slot. The slot holds one screen, and the
			// first polling loop that sees it takes and clears it.
			while (m_newly_loaded_screen == null)
			{
				yield return null;
			}
			
			IMachScreen ret = m_newly_loaded_screen;
			// Clearing the slot makes the next checkout wait for its own screen instead of picking
			// up this one again.
			m_newly_loaded_screen = null;
			// The last yielded value is taken as the coroutine's result by
			// DORNEMEXCoroutine<IMachScreen>.
			yield return ret;
		}
		
		/// <summary>
		/// Returns the running wrapper. Callers yield on its theCoroutine and then read
		/// returnValue, as MachUIWindowManager.DoScreen does.
		/// ScreenFactory.PopFromAllDestructionDelays is called before the load starts.
		/// </summary>
		public DORNEMEXCoroutine<IMachScreen> CheckOutScreen(string screen_type)
		{
			ScreenFactory.PopFromAllDestructionDelays();

			DORNEMEXCoroutine<IMachScreen> crt_ret = DORNEMEXCoroutine<IMachScreen>.Start("MachUIScreenLibrary.CheckOutScreen", do_get_screen(screen_type));
			return crt_ret;
		}
		
		/// <summary>
		/// Reached through MachUIWindowManager.RegisterScreen when a loaded screen announces
		/// itself. It fills the handoff slot, then moves the screen under the UI attach point.
		/// </summary>
		public void NotifyScreenLoaded(IMachScreen screen)
		{
			m_newly_loaded_screen = screen;
			// Popups go under the popup attach point and all other screens under the screen attach
			// point. m_ui_attach_point is dereferenced here, so it must already be set.
			Transform target_parent = (screen.IsPopup()) ? m_ui_attach_point.GetPopupAttachPoint().transform : m_ui_attach_point.GetScreenAttachPoint().transform;
			Transform screen_transform = screen.GetGameObject().transform;

			// The screen root must carry a CanvasScaler. Expand match mode keeps the canvas at
			// least as large as its reference resolution on both axes.
			var canvasScaler = screen_transform.GetComponent<UnityEngine.UI.CanvasScaler>();
			canvasScaler.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand;

			if (screen.IsPopup())
			{
				var screenCanvas = screen_transform.GetComponent<UnityEngine.Canvas>();
				// Popups get sorting order 20, so they draw above canvases that have a lower
				// order.
				screenCanvas.sortingOrder = 20;
			}

			screen_transform.SetParent(target_parent);
			// SetParent keeps world scale by default and adjusts the local scale to do so;
			// assigning Vector2.one afterwards overwrites that adjusted value.
			screen_transform.localScale = Vector2.one;
			
		}

		/// <summary>
		/// Reverses a checkout. It looks up the scene by the handler's screen name, destroys the
		/// screen object, then starts an asynchronous unload without waiting for it.
		/// MachUIWindowManager calls this once a handler reports it is ready for destruction.
		/// </summary>
		public void CheckInScreen(IMachScreenHandler screen_handler)
		{
			IMachScreen screen = screen_handler.GetScreen();
			string path = get_path_for_screen(screen_handler.GetScreenName());
			Object.Destroy(screen.GetGameObject());
			SceneManager.UnloadSceneAsync(path);
		}

		public void SetUIAttachPoint(IUIAttachPoint ui_attach_point)
		{
			m_ui_attach_point = ui_attach_point;
		}
		
		/// <summary>
		/// Keys are full type names given as strings, and values are the scene names passed to
		/// LoadSceneAsync and UnloadSceneAsync. A screen type missing here quietly loads TestScreen
		/// instead. The Common_MachAdjustSettings namespace has two entries: the screen and its
		/// _Popup variant.
		/// </summary>
		Dictionary<string, string> m_screen_map = new Dictionary<string, string>()
		{
			{TEST_SCREEN_TYPE, TEST_SCREEN_PATH},
			{ "DORNEMEX.UI.Screens.Career_ContinueMenu.Career_ContinueMenu", "Career_ContinueMenu" },
			{ "DORNEMEX.UI.Screens.Career_ContractConfirmation.Career_ContractConfirmation", "Career_ContractConfirmation" },
			{ "DORNEMEX.UI.Screens.Career_ContractSelection.Career_ContractSelection", "Career_ContractSelection" },
			{ "DORNEMEX.UI.Screens.Career_Event.Career_Event", "Career_Event" },
			{ "DORNEMEX.UI.Screens.Career_Home.Career_Home", "Career_Home" },
			{ "DORNEMEX.UI.Screens.Career_TeamInterest.Career_TeamInterest", "Career_TeamInterest" },
			{ "DORNEMEX.UI.Screens.Career_Relationships.Career_Relationships", "Career_Relationships" },
			{ "DORNEMEX.UI.Screens.Career_Stats.Career_Stats", "Career_Stats" },
			{ "DORNEMEX.UI.Screens.Challenge_MachSelection.Challenge_MachSelection", "Challenge_MachSelection" },
			{ "DORNEMEX.UI.Screens.Challenge_MachSourceSelection.Challenge_MachSourceSelection", "Challenge_MachSourceSelection" },
			{ "DORNEMEX.UI.Screens.Challenge_MachZero.Challenge_MachZero", "Challenge_MachZero" },
			{ "DORNEMEX.UI.Screens.Championship_MachSeasonHome.Championship_MachSeasonHome", "Championship_MachSeasonHome" },
			{ "DORNEMEX.UI.Screens.Championship_MachChampionshipSelection.Championship_MachChampionshipSelection", "Championship_MachChampionshipSelection" },
			{ "DORNEMEX.UI.Screens.Championship_SeasonScheduleUpdate.Championship_SeasonScheduleUpdate", "Championship_SeasonScheduleUpdate" },
			{ "DORNEMEX.UI.Screens.Championship_SeasonSelection.Championship_SeasonSelection", "Championship_SeasonSelection" },
			{ "DORNEMEX.UI.Screens.Common_CharacterCreator.Common_CharacterCreator", "Common_CharacterCreator" },
			{ "DORNEMEX.UI.Screens.Common_LoadinorriLio.Common_LoadinorriLio", "Common_LoadinorriLio" },
			{ "DORNEMEX.UI.Screens.Common_MachAdjustSettings.Common_MachAdjustSettings", "Common_MachAdjustSettings" },
			{ "DORNEMEX.UI.Screens.Common_MachAdjustSettings.Common_MachAdjustSettings_Popup", "Common_MachAdjustSettings_Popup" },
			{ "DORNEMEX.UI.Screens.Common_MachBasicScreen.Common_MachBasicScreen", "Common_MachBasicScreen" },
			{ "DORNEMEX.UI.Screens.Common_MachChooseDriverIcon.Common_MachChooseDriverIcon", "Common_MachChooseDriverIcon" },
			{ "DORNEMEX.UI.Screens.Common_MachDriverSelection.Common_MachDriverSelection", "Common_MachDriverSelection" },
			{ "DORNEMEX.UI.Screens.Common_MachLeagueSelection.Common_MachLeagueSelection", "Common_MachLeagueSelection" },
			{ "DORNEMEX.UI.Screens.Common_MachMainMenu.Common_MachMainMenu", "Common_MachMainMenu" },
			{ "DORNEMEX.UI.Screens.Common_MachRaceResults.Common_MachRaceResults", "Common_MachRaceResults" },
			{ "DORNEMEX.UI.Screens.Common_MachSeasonSchedule_v01.Common_MachSeasonSchedule_v01", "Common_MachSeasonSchedule_v01" },
			{ "DORNEMEX.UI.Screens.Common_MachTitle.Common_MachTitle", "Common_MachTitle" },
			{ "DORNEMEX.UI.Screens.Common_MachTrackSelection.Common_MachTrackSelection", "Common_MachTrackSelection" },
			{ "DORNEMEX.UI.Screens.Common_MachTrackSettings.Common_MachTrackSettings", "Common_MachTrackSettings" },
			{ "DORNEMEX.UI.Screens.Common_News.Common_News", "Common_News" },
			{ "DORNEMEX.UI.Screens.Common_Store.Common_Store", "Common_Store" },
			{ "DORNEMEX.UI.Screens.Common_PlayoffGrid.Common_PlayoffGrid", "Common_PlayoffGrid" },
			{ "DORNEMEX.UI.Screens.Common_SeasonStandings_Chase.Common_SeasonStandings_Chase", "Common_SeasonStandings_Chase" },
			{ "DORNEMEX.UI.Screens.Common_SeasonStandings_Points.Common_SeasonStandings_Points", "Common_SeasonStandings_Points" },
			{ "DORNEMEX.UI.Screens.Common_PaintKit.Common_PaintKit", "Common_PaintKit" },
			{ "DORNEMEX.UI.Screens.Common_PaintKitMakeSelect.Common_PaintKitMakeSelect", "Common_PaintKitMakeSelect" },
			{ "DORNEMEX.UI.Screens.Common_MachMyDriver.Common_MachMyDriver", "Common_MachMyDriver" },
			{ "DORNEMEX.UI.Screens.Common_MachWinJingle.Common_MachWinJingle", "Common_MachWinJingle" },
			{ "DORNEMEX.UI.Screens.Intro_InputSelection.Intro_InputSelection", "Intro_InputSelection" },
			{ "DORNEMEX.UI.Screens.Intro_MachDifficultySelection.Intro_MachDifficultySelection", "Intro_MachDifficultySelection" },
			{ "DORNEMEX.UI.Screens.Intro_MachShowDriverLicense.Intro_MachShowDriverLicense", "Intro_MachShowDriverLicense" },
			{ "DORNEMEX.UI.Screens.Intro_MachShowSpeedPoints.Intro_MachShowSpeedPoints", "Intro_MachShowSpeedPoints" },
			{ "DORNEMEX.UI.Screens.Intro_MachWelcome.Intro_MachWelcome", "Intro_MachWelcome" },
			{ "DORNEMEX.UI.Screens.Multiplayer_Home.Multiplayer_Home", "Multiplayer_Home" },
			{ "DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect.Multiplayer_MachLobbySelect", "Multiplayer_MachLobbySelect" },
			{ "DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer.Multiplayer_MachLobbyViewer", "Multiplayer_MachLobbyViewer" },
			{ "DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate.Multiplayer_RollingSeasonUpdate", "Multiplayer_RollingSeasonUpdate" },
			{ "DORNEMEX.UI.Screens.Options_AgeVerification.Options_AgeVerification", "Options_AgeVerification" },
			{ "DORNEMEX.UI.Screens.Options_ControllerMapping.Options_ControllerMapping", "Options_ControllerMapping" },
			{ "DORNEMEX.UI.Screens.Options_ControllerSettings.Options_ControllerSettings", "Options_ControllerSettings" },
			{ "DORNEMEX.UI.Screens.Options_ControllerSettingsWheel.Options_ControllerSettingsWheel", "Options_ControllerSettingsWheel" },
			{ "DORNEMEX.UI.Screens.Options_InputSelection.Options_InputSelection", "Options_InputSelection" },
			{ "DORNEMEX.UI.Screens.Options_MachMainMenu.Options_MachMainMenu", "Options_MachMainMenu" },
			{ "DORNEMEX.UI.Screens.Options_MachSoundSettings.Options_MachSoundSettings", "Options_MachSoundSettings" },
			{ "DORNEMEX.UI.Screens.Options_MachVisualSettings.Options_MachVisualSettings", "Options_MachVisualSettings" },
			{ "DORNEMEX.UI.Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPC", "Options_MachVisualSettingsPC" },
			{ "DORNEMEX.UI.Screens.Options_MachLegal.Options_MachLegal", "Options_MachLegal" },
			{ "DORNEMEX.UI.Screens.Options_MachMusicCredits.Options_MachMusicCredits", "Options_MachMusicCredits" },
			{ "DORNEMEX.UI.Screens.Options_OtherSettings.Options_OtherSettings", "Options_OtherSettings" },
			{ "DORNEMEX.UI.Screens.Popups.Career_BKMessage.Career_BKMessage", "Career_BKMessage" },
			{ "DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup.Career_CheckingOffer_Popup", "Career_CheckingOffer_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_EventHotSeat_Popup.Career_EventHotSeat_Popup", "Career_EventHotSeat_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup.Career_HotSeatInfo_Popup", "Career_HotSeatInfo_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_IncentiveExplanation_Popup.Career_IncentiveExplanation_Popup", "Career_IncentiveExplanation_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup.Career_IncentiveComplete_Popup", "Career_IncentiveComplete_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_IncentiveCompleteFailure_Popup.Career_IncentiveCompleteFailure_Popup", "Career_IncentiveCompleteFailure_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_IncentiveSelection_Popup.Career_IncentiveSelection_Popup", "Career_IncentiveSelection_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_RivalExplanation_Popup.Career_RivalExplanation_Popup", "Career_RivalExplanation_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_SimResult_Popup.Career_SimResult_Popup", "Career_SimResult_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Career_Tweet_Popup.Career_Tweet_Popup", "Career_Tweet_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Intro_WheelSetup.Intro_WheelSetup", "Intro_WheelSetup" },
			{ "DORNEMEX.UI.Screens.Popups.MachChallenge_Popup.MachChallenge_Popup", "MachChallenge_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup", "MachPopup" },
			{ "DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings.Multiplayer_AdjustSettings", "Multiplayer_AdjustSettings" },
			{ "DORNEMEX.UI.Screens.Popups.Multiplayer_LeaderboardSelection.Multiplayer_LeaderboardSelection", "Multiplayer_LeaderboardSelection" },
			{ "DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby.Multiplayer_MachCreateLobby", "Multiplayer_MachCreateLobby" },
			{ "DORNEMEX.UI.Screens.Popups.Options_MapAxis_Popup.Options_MapAxis_Popup", "Options_MapAxis_Popup" },
			{ "DORNEMEX.UI.Screens.Popups.Options_MapButton_Popup.Options_MapButton_Popup", "Options_MapButton_Popup" },
			{"DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate.SplitScreen_RollingSeasonUpdate","SplitScreen_RollingSeasonUpdate"},
		};
	}
}
