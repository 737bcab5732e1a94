/*
 * Drives the options menu as a coroutine state machine. Each pass of the loop shows one screen
 * through MachUIWindowManager.DoScreen, waits for it to close and picks the next state from the
 * screen's return value. The main menu routes to the race settings, controller, sound, birth date,
 * music credits, legal and visual screens, and each of these leads back to the main menu. Backing
 * out of the main menu ends the coroutine. The controller branch adds a PC-only input selection
 * step and overrides the saved wheel hint while its settings screen is open.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_MachAdjustSettings;
using DORNEMEX.UI.Screens.Options_MachMainMenu;
using DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.Utility.MemCard;
using System.IO;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI
{
	/// <summary>
	/// Controls the UI flow through the options screens
	/// </summary>
	public class OptionsRunner : AModeRunner
	{
		/// <summary>
		/// One value per screen the flow can show; EXIT ends the loop in Run.
		/// </summary>
		private enum STATE
		{
			OPTIONS_MENU,
			RACE_SETTINGS,
			CONTROLLER,
			SOUND,
			BIRTH_DATE,
			MUSIC_CREDITS,
			LEGAL,
			VISUALS,
			EXIT
		}

		public OptionsRunner()
		{
      
		}

		//____________________________________________________________________________
		private bool should_show_input_selection_screen()
		{
			// PC builds get an input selection step before controller settings; on other platforms
			// the attached hardware picks the settings screen directly.
			return PlatformProxy.platformFeatures.GetPlatformType().isPC;
		}

		//____________________________________________________________________________
		private void launch_controller_config_tool()
		{

			// Exit the game
			UnityEngine.Application.Quit();

			// Launch the controller config tool
			string launchPath = System.IO.Path.Combine("..\\ControllerConfig", "ControllerConfig.exe");
			// Resolves to a ControllerConfig folder next to the Unity data folder. The tool is
			// started with --rungame only if that executable exists; otherwise nothing is
			// launched.
			string exePath = System.IO.Path.Combine(Application.dataPath, launchPath);

			if (System.IO.File.Exists(exePath))
			{
				System.Diagnostics.Process.Start(exePath, "--rungame");
			}

		}

		//____________________________________________________________________________
		override public IEnumerator Run()
		{
			STATE state = STATE.OPTIONS_MENU;
			while (state != STATE.EXIT) 
			{
				switch (state) 
				{
				case STATE.OPTIONS_MENU:
					// Because of this default, the panic branch below, which sets no state, also
					// leaves the options flow.
					state = STATE.EXIT; // the menu entry can set this

				    {
				        Screens.Options_MachMainMenu.Options_MachMainMenuHandler handler = new Screens.Options_MachMainMenu.Options_MachMainMenuHandler();
				        // Yielding DoScreen resumes the coroutine only after the screen closes and
				        // its return value is ready.
				        yield return MachUIWindowManager.DoScreen(handler);
				        Screens.Options_MachMainMenu.Options_MachMainMenuReturn retval = handler.GetReturnValue();

				        switch (retval.selection)
				        {
				            case Options_MachMainMenuReturn.ReturnValue.RACE_SETTINGS:
				                state = STATE.RACE_SETTINGS;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.CONTROLLER:
				                state = STATE.CONTROLLER;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.SOUND:
				                state = STATE.SOUND;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.BIRTH_DATE:
				                state = STATE.BIRTH_DATE;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.LEGAL:
				                state = STATE.LEGAL;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.MUSIC_CREDITS:
				                state = STATE.MUSIC_CREDITS;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.VISUALS:
				                state = STATE.VISUALS;
				                break;
				            case Options_MachMainMenuReturn.ReturnValue.NONE:
				                state = STATE.EXIT;
				                break;
				            default:
				                DORNEMEXDebug.Panic("OptionsRunner - Options menu unknown return value.");
				                break;
				        }
				    }
				    break;

				case STATE.RACE_SETTINGS:
				    {
				        // The adjust-settings screen is shared with other modes;
				        // ScreenSource.OPTIONS and the type name identify this caller. The flow
				        // returns to the main menu however the screen closes.
				        Common_MachAdjustSettingsHandler h = new Common_MachAdjustSettingsHandler(ScreenSource.OPTIONS, typeof(Common_MachAdjustSettings).ToString(),  HandlerAction.HA_PRESENT);
				        yield return MachUIWindowManager.DoScreen(h);
				    }
				    state = STATE.OPTIONS_MENU;
				    break;

				case STATE.CONTROLLER:

				    // When the PC selection screen is skipped, player 0's controller decides the
				    // layout: a wheel gets the wheel settings screen.
				    bool use_wheel_settings = InputSys.Global().GetPlayerControls(0).HasWheel();
				    if (should_show_input_selection_screen())
				    {
				        Screens.Options_InputSelection.Options_InputSelectionHandler handler = new Screens.Options_InputSelection.Options_InputSelectionHandler();
				        yield return MachUIWindowManager.DoScreen(handler);
				        Screens.Options_InputSelection.Options_InputSelectionReturn screenReturn = handler.GetReturnValue();

				        // EXIT leaves state unchanged as CONTROLLER, so set it here before
				        // breaking out of the case.
				        if (screenReturn.selection == Screens.Options_InputSelection.Options_InputSelectionReturn.ReturnValue.EXIT)
				        {
				            state = STATE.OPTIONS_MENU;
				            // This break, like those after CONFIG and OTHER, leaves the switch
				            // rather than the while loop, so Run still yields a frame before
				            // handling the next state.
				            break;
				        }

				        if (screenReturn.selection == Screens.Options_InputSelection.Options_InputSelectionReturn.ReturnValue.CONFIG)
				        {
				            Screens.Options_ControllerMapping.Options_ControllerMappingHandler mapping_handler = new Screens.Options_ControllerMapping.Options_ControllerMappingHandler();
				            // State stays CONTROLLER after the mapping and other-settings screens,
				            // so the loop shows input selection again instead of returning to the
				            // menu.
				            yield return MachUIWindowManager.DoScreen(mapping_handler);
				            break;
				        }

				        if (screenReturn.selection == Screens.Options_InputSelection.Options_InputSelectionReturn.ReturnValue.OTHER)
				        {
				            Screens.Options_OtherSettings.Options_OtherSettingsHandler other_handler = new Screens.Options_OtherSettings.Options_OtherSettingsHandler();
				            yield return MachUIWindowManager.DoScreen(other_handler);
				            break;
				        }

				        // Only a WHEEL selection picks the wheel screen; any other remaining
				        // selection picks the gamepad settings screen.
				        use_wheel_settings = screenReturn.selection == Screens.Options_InputSelection.Options_InputSelectionReturn.ReturnValue.WHEEL;
				    }

				    // The stored wheel hint is saved here and restored after the settings screen.
				    // The hint therefore matches the screen being shown only while that screen is
				    // open.
				    bool was_wheel_hint_set = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data().wheelHint;

				    if (use_wheel_settings)
				    {
				        GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data().wheelHint = true;

				        Screens.Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler handler = new Screens.Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler();
				        yield return MachUIWindowManager.DoScreen(handler);
				    }
				    else
				    {
				        GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data().wheelHint = false;

				        Screens.Options_ControllerSettings.Options_ControllerSettingsHandler handler = new Screens.Options_ControllerSettings.Options_ControllerSettingsHandler();
				        yield return MachUIWindowManager.DoScreen(handler);
				    }

				    GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum1Data().wheelHint = was_wheel_hint_set;

				    state = STATE.OPTIONS_MENU;
				    break;

				case STATE.SOUND:

					// Let's see if any new DLC has shown up
					yield return DLCManager.UpdateDLC();

				    {
				        Screens.Options_MachSoundSettings.Options_MachSoundSettingsHandler h = new Screens.Options_MachSoundSettings.Options_MachSoundSettingsHandler();
				        yield return MachUIWindowManager.DoScreen(h);
				        Screens.Options_MachSoundSettings.Options_MachSoundSettingsReturn retval = h.GetReturnValue();
				        switch (retval.selection)
				        {
				            case Screens.Options_MachSoundSettings.Options_MachSoundSettingsReturn.ReturnValue.NONE:
				            case Screens.Options_MachSoundSettings.Options_MachSoundSettingsReturn.ReturnValue.EXIT:
				                state = STATE.OPTIONS_MENU;
				                break;
				            // Any other value panics and leaves state at SOUND, so the DLC check
				            // and the sound screen run again on the next pass.
				            default:
				                DORNEMEXDebug.Panic("Unhandled return state from SoundSettings!");
				                break;
				        }
				    }
				    break;

				case STATE.BIRTH_DATE:
                    {

                        // A Yes/No confirmation comes first, and only accepting it opens the age
                        // verification screen; either answer returns to the main menu.
                        Screens.Popups.MachPopup.MachPopupHandler popupHandler = new Screens.Popups.MachPopup.MachPopupHandler
                        (
                            HandlerAction.HA_PRESENT,
                            "AGE VERIFICATION",
                            "Please input your birth date",
                            "Yes",
                            "No",
                            true
                        );

                        yield return MachUIWindowManager.DoScreen(popupHandler);

                        if (popupHandler.GetReturnValue().accept)
                        {
                            Screens.Options_AgeVerification.Options_AgeVerificationHandler h = new Screens.Options_AgeVerification.Options_AgeVerificationHandler();
                            yield return MachUIWindowManager.DoScreen(h);
                        }
                    }

					state = STATE.OPTIONS_MENU;
					break;

				case STATE.MUSIC_CREDITS:
				    {
				        Screens.Options_MachMusicCredits.Options_MachMusicCreditsHandler handler = new Screens.Options_MachMusicCredits.Options_MachMusicCreditsHandler();
				        yield return MachUIWindowManager.DoScreen(handler);
				    }
				    state = STATE.OPTIONS_MENU;
				    break;

				case STATE.LEGAL:
				    {
				        Screens.Options_MachLegal.Options_MachLegalHandler handler = new Screens.Options_MachLegal.Options_MachLegalHandler();
				        yield return MachUIWindowManager.DoScreen(handler);
				    }
				    state = STATE.OPTIONS_MENU;
				    break;

				case STATE.VISUALS:
				    // PC builds get their own visual settings screen. Both variants accept only
				    // NONE or EXIT, which return to the menu; any other value panics and leaves
				    // state at VISUALS, so the screen is shown again.
				    if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
				    {
				        Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPCHandler h = new Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPCHandler();
				        yield return MachUIWindowManager.DoScreen(h);
				        Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPCReturn retval = h.GetReturnValue();
				        switch (retval.selection)
				        {
				            case Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPCReturn.ReturnValue.NONE:
				            case Screens.Options_MachVisualSettingsPC.Options_MachVisualSettingsPCReturn.ReturnValue.EXIT:
				                state = STATE.OPTIONS_MENU;
				                break;
				            default:
				                DORNEMEXDebug.Panic("Unhandled return state from SoundSettings!");
				                break;
				        }
				    }
				    else
				    {
				        Screens.Options_MachVisualSettings.Options_MachVisualSettingsHandler h = new Screens.Options_MachVisualSettings.Options_MachVisualSettingsHandler();
				        yield return MachUIWindowManager.DoScreen(h);
				        Screens.Options_MachVisualSettings.Options_MachVisualSettingsReturn retval = h.GetReturnValue();
				        switch (retval.selection)
				        {
				            case Screens.Options_MachVisualSettings.Options_MachVisualSettingsReturn.ReturnValue.NONE:
				            case Screens.Options_MachVisualSettings.Options_MachVisualSettingsReturn.ReturnValue.EXIT:
				                state = STATE.OPTIONS_MENU;
				                break;
				            default:
				                DORNEMEXDebug.Panic("Unhandled return state from SoundSettings!");
				                break;
				        }
				    }
				    break;

				}
				// Waits one frame between states, including when a branch leaves the state
				// unchanged to repeat a screen.
				yield return null;
			}
		}
	}
}
