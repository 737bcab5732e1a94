using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Common_MachMainMenu;
using DORNEMEX.UI.Screens.Common_LoadinorriLio;
using DORNEMEX.UI.Screens.Common_MachChooseDriverIcon;
using DORNEMEX.UI.Screens.Common_MachTitle;
using DORNEMEX.UI.Screens.Common_News;
using DORNEMEX.UI.Screens.Common_Store;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using WebAPI.Responses;
using WebAPI;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.UIWorld;

namespace DORNEMEX.UI
{
    /// <summary>
    /// Main runner.
    /// </summary>
    public class MainRunner : AModeRunner
    {
        private enum STATE
        {
            TITLE,
            INTRO,
            MAINMENU,
            DEMO,
            PROFILING,
            EXIT,
        }

        private IEnumerator load_masking()
        {
            // The platform user must be started before the save load below, which reads that
            // user's data.
            yield return PlatformProxy.UserBegin();

            IPlatformPresenceFeatures ppf = PlatformProxy.platformUserFeatures.GetPresenceFeatures();
            ppf.SetUsersPresenceToInMenus(true);

            MachUIWindowManager.SetFocusPlayer(0);

            // user save so you need to load it
            yield return MemCardSystem.Load();

            yield return DLCManager.ForceUpdateDLC();

            // Ask the warehouse to pull in all scenario data
            yield return ScenarioWarehouse.LoadAllScenarios();

            // load paint kit textures and GO info
            yield return load_paint_kit_cars();

            // load all spotter data and set player's current spotter
            // MUST BE BEFORE IntroRunner OR CAREER or other places that
            // use the current spotter during the run
            ISpotterInfo[] spotters = SpotterManager.GetAllSpotters();
            // If no spotter name matches the saved one, no current spotter is set here.
            for (int i = 0; i < spotters.Length; ++i)
            {
                if (spotters[i].spotterName == GSProxy.playerState.GetSettingsData().spotter)
                {
                    yield return SpotterManager.SetCurrentSpotter(spotters[i]);
                    break;
                }
            }

            // Any existing PlayerNameScaler is destroyed before creating a new one, so it is never
            // left with two instances.
            if (PlayerNameScaler.IsInstantiated())
            {
                PlayerNameScaler.Instance.Destroy();
            }

            new PlayerNameScaler();
        }

        static bool is_final_destination_title_screen()
        {
            switch (ApplicationState.GetScreenToReturnTo())
            {
                // one possibiity of having to return to the title screen is due to
                // save version mismatch
                case ApplicationState.ScreenState.INVALID:
                    // A save version mismatch marks the screen as INVALID; this counts as going
                    // back to the title screen.
                    return true;
                // the other possibility is you quit from the Q menu on the title screen
                case ApplicationState.ScreenState.TITLE:
                    return true;
                default:
                    return false;
            }
        }

        // Do all the steps to leave the game and return to the title screen.
        IEnumerator prep_for_leave_game_to_title()
        {
            yield return PlatformProxy.UserEnd();

            // Device links are cleared only off PC and only when heading back to the title, so the
            // next title screen can pair a controller again.
            if (!PlatformProxy.platformFeatures.GetPlatformType().isPC && is_final_destination_title_screen())
            {
                Input.IInputSystem input = InputSys.Global();
                input.ClearAllDeviceAssociations();
            }

            //We need to clear the save data out so the next save/use doesn't try to use our archived profile data as live
            MemCardSystem.ResetSaveData();

            //Ok, actual user sign out so reset profile bar
            UIW_UIWorld.ResetProfileBar();
            UIW_UIWorld.HideProfileBar();

            // reset the entire screen history, restart at title, mandatory not to remove.
            UIScreenHistory.Instance.ClearAll();

            yield return ScenarioWarehouse.UnloadAllScenarios();
        }

        /// <summary>
        /// Load the texture, the packed image and associated view info for all cars on the paint kit.
        /// </summary>
        /// <remarks>
        /// This is controled by the design that we may either at any time ship full paint kit cars on the disk, 
        /// or ship them via Web API download.  In either case, these textures and painkit info MUST be loaded 
        /// before run begins, and before any UICar decorations are made.
        /// </remarks>
        /// <returns></returns>
        IEnumerator load_paint_kit_cars()
        {
            PaintKitCarTextureBuilder pkb = PaintKitCarTextureBuilder.Instance;

            // The vehicle model part for the paint kit capture is required to remain readable.
            yield return pkb.EnablePaintKit(pkb.AllLeagueTypes(), pkb.AllCarModels(), PaintKitCarTextureBuilder.PaintkitMode.Singleplayer);
           
            // Return value unnused here. We currently use the resource loader so the writing happens 
            // in the background without a callback.
            yield return PaintKitCarTextureBuilder.Instance.LoadSavedPaintKits();
            
            // The paint kit is enabled only while the saved kits are loading and is disabled again
            // before the run continues.
            PaintKitCarTextureBuilder.Instance.DisablePaintKit();
        }

		/// <summary>
        /// Main Runner _coroutine_.
		/// </summary>
        public override IEnumerator Run()
        {
            STATE state = STATE.TITLE;

            // returned from challenge or any other submenu
            DORNEMEX.UI.Screens.Common_MachMainMenu.Common_MachMainMenuReturn.ReturnValue previous_screen = Common_MachMainMenuReturn.ReturnValue.NONE;

            while (state != STATE.EXIT)
            {
                GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);

                switch (state)
                {
                    // The Title state.
                    case STATE.TITLE:
                        {
                            Common_MachTitleHandler handler = new Common_MachTitleHandler();
                            yield return MachUIWindowManager.DoScreen(handler);

                            if (handler.GetReturnValue().please_quit)
                            {
                                state = STATE.EXIT;
                                continue;
                            }

                            // load_masking runs behind the loading screen, so all assets and the
                            // save are ready before the intro or main menu starts.
                            Common_LoadinorriLioHandler loading_assets_handler = new Common_LoadinorriLioHandler(load_masking(), "LOADING ASSETS . . .");
                            yield return MachUIWindowManager.DoScreen(loading_assets_handler);

                            // turn on profile bar after title
                            UIW_UIWorld.UpdateProfileBar();

                            // This rechecks the title screen's quit flag after loading; the check
                            // above has already caught a quit.
                            if (handler.GetReturnValue().please_quit)
                            {
                                state = STATE.EXIT;
                            }
                            else
                            {
                                if (!GSProxy.playerState.GetHasShownIntro())
                                {
                                    state = STATE.INTRO;
                                }
                                else
                                {
                                    // Make sure our first driver's car is the one they had when last playing.
                                    CarAppearanceId appearance_id = GSProxy.gameState.GetSelectedDrivers()[0].appearance_id;
                                    // The car appearance comes from the first selected driver, so
                                    // the main menu shows the car last used.
                                    yield return UICar.SetCarAppearance(appearance_id);

                                    state = STATE.MAINMENU;
                                }
                            }
                        }


                        // A version mismatch overrides the state chosen above, and the game tears
                        // down and returns to the title screen instead of exiting.
                        if (ApplicationState.GetErrorState() == ApplicationState.ErrorState.SAVE_VERSION_MISMATCH)
                        {
                            // don't exit the application under any circumstances
                            // but return back to the title screen so it can be started
                            // again if desired
                            yield return prep_for_leave_game_to_title();

                            state = STATE.TITLE;
                        }

                        break;

                    // Intro sequence if this is the first time playing.
                    case STATE.INTRO:
                        {
                            IntroRunner introRunner = new IntroRunner();
                            yield return DoRunner(introRunner);

                            // Once the intro ends it always goes to the main menu; the title
                            // screen is not shown again.
                            state = STATE.MAINMENU;
                        }
                        break;

                    // Main menu state.
                    case STATE.MAINMENU:
                        {
                            // used to anticipate controls setting UI screen and 
                            // also used to account for different flow of player stats
                            ApplicationState.EnterScreen(ApplicationState.ScreenState.MAIN_MENU);

                            // first, if we have been invited by a friend, forget about the main menu
                            // and go right to multiplayer
                            IPlatformInviteManager inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
                            DORNEMEX.UI.Screens.Common_MachMainMenu.Common_MachMainMenuReturn retval;
                            // A pending invite or party skips the menu screen and acts as if
                            // MULTIPLAYER had been chosen.
                            if (inv_man.HasInvitation() || inv_man.HasParty())
                            {
                                retval = new Common_MachMainMenuReturn(HandlerAction.HA_UNPRESENT);
                                retval.selection = DORNEMEX.UI.Screens.Common_MachMainMenu.Common_MachMainMenuReturn.ReturnValue.MULTIPLAYER;

                                // spoil an incoming named state
                                previous_screen = Common_MachMainMenuReturn.ReturnValue.MULTIPLAYER;
                            }
                            else
                            {
                                Common_MachMainMenuHandler handler = new Common_MachMainMenuHandler(previous_screen);

                                yield return MachUIWindowManager.DoScreen(handler);

                                // always reset this state after we are at main menu
                                previous_screen = Common_MachMainMenuReturn.ReturnValue.NONE;

                                retval = handler.GetReturnValue();
                            }

                            // NONE means leaving to the title screen, so only real choices are
                            // counted as being beyond the main menu.
                            if (retval.selection != Common_MachMainMenuReturn.ReturnValue.NONE)
                            {
                                // used only for correct accounting of 'play time' veruss 'menu time'
                                // because times when user is in the loading assets screen are counted
                                // as *play time* now.
                                ApplicationState.EnterScreen(ApplicationState.ScreenState.BEYOND_MAIN_MENU);
                            }

                            switch (retval.selection)
                            {
                                case Common_MachMainMenuReturn.ReturnValue.NONE:
                                    // Leaving the main menu signs the user out and clears the save
                                    // data, screen history and scenarios before the title screen
                                    // shows again.
                                    yield return prep_for_leave_game_to_title();
                                    state = STATE.TITLE;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.RACE:
                                    {
                                        int player_cnt = 1;
                                        
                                        RaceRunner raceRunner = new RaceRunner(player_cnt);
                                        yield return DoRunner(raceRunner);

                                        // After a race started from a challenge, the menu reopens
                                        // on the challenges screen.
                                        if (raceRunner.GetWasInChallenge())
                                        {
                                            previous_screen = Common_MachMainMenuReturn.ReturnValue.CHALLENGES;
                                        }
                                    }
                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.RACE_SPLITSCREEN:
                                    {
                                        int player_cnt = 2;

                                        RaceRunner raceRunner = new RaceRunner(player_cnt);
                                        yield return DoRunner(raceRunner);
                                    }
                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.CHALLENGES:
                                    ChallengeRunner challengeRunner = new ChallengeRunner();
                                    yield return DoRunner(challengeRunner);
                                    state = STATE.MAINMENU;
                                    break;


                                case Common_MachMainMenuReturn.ReturnValue.CHAMPIONSHIP:
                                    ChampionshipRunner championRunner = new ChampionshipRunner();
                                    yield return DoRunner(championRunner);
                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.CAREER:
                                    CareerRunner careerRunner = new CareerRunner();
                                    yield return DoRunner(careerRunner);
                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.MULTIPLAYER:
                                    MultiplayerRunner multiplayerRunner = new MultiplayerRunner();
                                    yield return DoRunner(multiplayerRunner);
                                    // The disconnect handler is removed once multiplayer ends, so
                                    // network drops no longer reach it while in menus.
                                    PlatformProxy.platformFeatures.GetNetworkConnectionManager().UninstallDisconnectHandler();

                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.NEWS_FEED:
                                    {
                                        List<NewsItem> our_news = NewsfeedManager.Instance.Items();

                                        // With an empty feed, a popup is shown instead of an empty
                                        // news screen.
                                        if (our_news.Count > 0)
                                        {
                                            Common_NewsHandler handler = new Common_NewsHandler(retval.news_article_highlighted);
                                            yield return MachUIWindowManager.DoScreen(handler);
                                        }
                                        else
                                        {
                                            MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "NEWS FEED", "No content available", true);
                                            yield return MachUIWindowManager.DoScreen(popup);
                                        }

                                        state = STATE.MAINMENU;
                                    }
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.OPTIONS:
                                    OptionsRunner optionsRunner = new OptionsRunner();
                                    yield return DoRunner(optionsRunner);
                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.MY_DRIVER:
                                    MyDriverRunner myDriverRunner = new MyDriverRunner();
                                    yield return DoRunner(myDriverRunner);
                                    state = STATE.MAINMENU;
                                    break;

                                case Common_MachMainMenuReturn.ReturnValue.DLC_PACKS:
                                    Common_LoadinorriLioHandler loading_assets_handler = new Common_LoadinorriLioHandler(PlatformProxy.platformUserFeatures.GetMarketplace().EnterMarketplace(), "LOADING ASSETS . . .");
                                    yield return MachUIWindowManager.DoScreen(loading_assets_handler);

                                    // Products are checked only after EnterMarketplace has run
                                    // behind the loading screen; with none, a popup is shown
                                    // instead of the store.
                                    if (PlatformProxy.platformUserFeatures.GetMarketplace().GetProducts().Length > 0)
                                    {
                                        yield return MachUIWindowManager.DoScreen(new Common_StoreHandler());
                                    }
                                    else
                                    {
                                        MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "STORE", "No content available", true);
                                        yield return MachUIWindowManager.DoScreen(popup);
                                    }

                                    // LeaveMarketplace runs on both paths, so the marketplace is
                                    // always left before the menu returns.
                                    yield return PlatformProxy.platformUserFeatures.GetMarketplace().LeaveMarketplace();
                                    state = STATE.MAINMENU;
                                    break;
                            }
                        }
                        break;
                }
                // This yields one frame on every pass, so the loop never runs twice in the same
                // frame.
                yield return null;
            }
        }
    }
}             // namesapce
