/*
 * Builds the library of named overlays that runs the game's screen flow. It covers the opening
 * black screen, the landing menu, the race intro and countdown, the per-viewport in-race HUD, the
 * pit and yellow-flag screens, the post-race and post-qualify results, and leaving the contest.
 * Each overlay added to a Library must have a unique name, and most update lambdas look up their
 * next overlay by name only when a message arrives, so a screen can point at one added later;
 * lookups made outside a lambda need their target added first. Per-viewport screens are built on
 * cloned visual libraries, and top-level sets move on by counting how many children have reached a
 * sentinel name. Physics, game-master, pause, replay and network singletons are queried inside the
 * lambdas, and coroutines handed to fade transitions do the restart, skip and start work.
 */
using System;                   // Func
using System.Collections.Generic;      // List
using System.Collections;       // IEnumerator
using UnityEngine;                  // Transform, Vector3, Quaternion

public class OverlayFactory
{
    /// <summary>
    /// GetMPEscMenuOverlay gives its idle overlay this name, and ShouldMPEscMenuConsumeKeys uses it
    /// to tell the idle state from the open menu.
    /// </summary>
    private const string mp_inactive_escmenu_name = "mp-inactive-escmenu";

    /// <summary>
    /// Calls f once for practice, then qualify, then race. Every per-mode builder uses this, so
    /// exactly these three modes get per-mode overlays.
    /// </summary>
    private static void for_all_race_modes(Action<PhysType.RaceMode> f)
    {
        f(PhysType.RaceMode.RM_PRACTICE);
        f(PhysType.RaceMode.RM_QUALIFY);
        f(PhysType.RaceMode.RM_RACE);
    }

    /// <summary>
    /// Adds one RaceDayOverlay per mode. The library itself is passed in, so each menu can reach
    /// overlays registered after it.
    /// </summary>
    private static void add_raceday_menus(Library l, Overlay.IVisualLibrary vl)
    {
        for_all_race_modes(r => {
            l += new Overlay.RaceDayOverlay(l, vl, r);
        });
    }

    /// <summary>
    /// Returns a new array on every call, so the configs built from it never share one instance.
    /// </summary>
    private static string[] get_default_right_info_panel_set()
    {
        return new string[] { "CarStatusPanel", "TireWearPanel" };
    }

    /// <summary>
    /// In practice the default panel is "empty" and the left set holds only the lap info panel.
    /// </summary>
    private static Overlay.InfoPanelConfig make_practice_info_panel_cfg()
    {
        return new Overlay.InfoPanelConfig {
            default_panel = "empty",
            left_set = new string[] { "LapInfoPanel" },
            right_set = get_default_right_info_panel_set()
        };
    }

    /// <summary>
    /// The race config adds the leaderboard to the left set and shows the current-lap panel by
    /// default.
    /// </summary>
    private static Overlay.InfoPanelConfig make_race_info_panel_cfg()
    {
        return new Overlay.InfoPanelConfig {
            default_panel = "CurrentLapPanel",
            left_set = new string[] { "LapInfoPanel", "LeaderboardPanel" },
            right_set = get_default_right_info_panel_set()
        };
    }

    /// <summary>
    /// Reads the physics qualify status at call time. Because the info panels are built once during
    /// library creation, the answer chosen then stays for the life of the library.
    /// </summary>
    private static bool are_all_qualify_sessions_apparently_time_limited()
    {
        PhysType.QualifyStatus status;
        PhysDLL.QMGetQualifyStatus(out status);
        return status.is_time_limited;
    }

    /// <summary>
    /// Picks the layout based on time limits. Without a time limit it shows the current-lap panel
    /// over a lap-info-only left set. With one, it defaults to the session qualify-time panel, sets
    /// a "no panel" choice of "empty" and offers time and standings panels. nopanel_panel is set
    /// only in the time-limited case.
    /// </summary>
    private static Overlay.InfoPanelConfig make_qualify_info_panel_cfg()
    {
        Overlay.InfoPanelConfig cfg = new Overlay.InfoPanelConfig();
        bool time_limited = are_all_qualify_sessions_apparently_time_limited();
        if (!time_limited) {
            cfg.default_panel = "CurrentLapPanel";
            cfg.left_set = new string[] { "LapInfoPanel" };
        } else {
            cfg.default_panel = "QualifyTimePanel_Session";
            cfg.nopanel_panel = "empty";
            cfg.left_set = new string[] { "QualifyTimePanel_Session", "QualifyStandingsPanel_Session" };
        }
        // Both branches share the same right-hand set of car status and tire wear.
        cfg.right_set = get_default_right_info_panel_set();
        return cfg;
    }

    /// <summary>
    /// Any mode that is neither practice nor qualify falls through to the race config;
    /// for_all_race_modes only ever passes the three modes.
    /// </summary>
    private static Overlay.InfoPanelConfig get_cfg_for_racemode(PhysType.RaceMode r)
    {
        if (r == PhysType.RaceMode.RM_PRACTICE) {
            return make_practice_info_panel_cfg();
        }
        if (r == PhysType.RaceMode.RM_QUALIFY) {
            return make_qualify_info_panel_cfg();
        }
        return make_race_info_panel_cfg();
    }

    private static Overlay.IOverlay make_lap_panel(Overlay.IVisualLibrary vl, PhysType.RaceMode rm, int viewport_idx)
    {
        // OverlayPolicy supplies both the controller and the visual name per mode.
        // make_ingame_overlay_per_player later fetches this overlay from the library by the
        // controller name.
        return new Overlay.LapPanelOverlay(vl, Overlay.OverlayPolicy.GetLapPanelControllerName(rm), Overlay.OverlayPolicy.GetLapPanelVisualName(rm), viewport_idx);
    }

    /// <summary>
    /// The overlay must implement IEscMenuOverlay or the cast throws InvalidCastException. It is
    /// configured and then returned as the same object, so the caller can hand it straight back as
    /// the next overlay.
    /// </summary>
    private static Overlay.IOverlay configure_and_return_escmenu(Overlay.IOverlay o, string return_to, int focus_player_idx)
    {
        Overlay.IEscMenuOverlay escmenu = (Overlay.IEscMenuOverlay)o;
        escmenu.SetReturnToOverlay(return_to);
        escmenu.SetFocusPlayer(focus_player_idx);
        return o;
    }

    /// <summary>
    /// Adds nothing in multiplayer, where GetMPEscMenuOverlay supplies the pause menu. Otherwise it
    /// adds one pause menu per race mode, plus one built from the yellow-flag pause visual that the
    /// yellow-flag key handlers open.
    /// </summary>
    private static void add_escmenus(Library l, Overlay.IVisualLibrary vl)
    {
        if (Overlay.OverlayHelper.IsMultiplayer()) {
            return;
        }
        for_all_race_modes(r => {
            l += new Overlay.EscMenuOverlay(l, vl, r);
        });
        l += new Overlay.EscMenuOverlay(vl[Overlay.OverlayPolicy.GetYFEscMenuName()], l, vl);
    }

    /// <summary>
    /// Returns null in splitscreen. Otherwise the mirror component is fetched from the race-mode
    /// static per-player visual, so the same component is found whichever mode is running.
    /// </summary>
    private static RearViewMirror get_rear_view_mirror(Overlay.IVisualLibrary vl, int viewport_idx)
    {
        if (Overlay.OverlayHelper.IsSplitscreen()) {
            return null;
        }
        string name = Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_RACE);
        return Overlay.OverlayHelper.GetComponentFromVisualPackage<RearViewMirror>(vl[name]);
    }

    private static bool is_platform_requesting_escmenu()
    {
        // Either the platform asks for a pause, or some controller has been disconnected; the
        // monitor reports a negative index when none is.
        return DORNEMEX.PlatformProxy.platformFeatures.GetPlatformState().ShouldPause()
            || DORNEMEX.PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor().GetDisconnectedControllerPlayerIdx() >= 0;
    }

    /// <summary>
    /// The game master's safe-to-pause check is the gate: while it is false, neither Start nor a
    /// platform request opens the pause menu.
    /// </summary>
    private static bool should_bring_up_pause_menu(Overlay.OverlayMessage k)
    {
        if (!DORNEMEXGameMaster.GetGlobal().IsSafeToPause()) {
            return false;
        }
        return k.msg == Overlay.Message.Start || is_platform_requesting_escmenu();
    }

    /// <summary>
    /// Builds the shared fallback handler for top-level in-game sets. It returns null, or the pause
    /// menu named escmenu_name, set up to return to invoking_layout_name. Passing a null
    /// escmenu_name turns pausing off.
    /// </summary>
    private static Overlay.UpdateFunc make_ingame_key_handler_toplevel(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, string escmenu_name, string invoking_layout_name)
    {
        return k => {
            // Deactivate messages never open the menu, so a set that is being left cannot reopen
            // it on its way out.
            if (k.msg != Overlay.Message.Deactivate && should_bring_up_pause_menu(k) && escmenu_name != null) {
                // Focus goes to the player who pressed Start. If the platform caused the pause, it
                // goes to the disconnected player when there is one, and to player 0 otherwise.
                // For example, a platform pause with the controller at index 2 unplugged focuses
                // player 2.
                int focus_player = 0;
                int disconnected_player = DORNEMEX.PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor().GetDisconnectedControllerPlayerIdx();
                if (k.msg == Overlay.Message.Start) {
                    focus_player = k.player_idx;
                } else if (disconnected_player >= 0) {
                    focus_player = disconnected_player;
                }
                Overlay.OverlayHelper.PlaySound(UISound.Pause);
                return configure_and_return_escmenu(l[escmenu_name], invoking_layout_name, focus_player);
            }
            return null;
        };
    }

    /// <summary>
    /// Bitmask test: true when any bit of f is set in v.
    /// </summary>
    private static bool is_flag_set(PhysType.DriverStatus v, PhysType.DriverStatus f)
    {
        return (v & f) != 0;
    }

    /// <summary>
    /// Turns the driver-status bits into one pitting stage. Checks run from most advanced to least,
    /// so order decides which bit wins. With PIT_DESIRE set, IN_STALL beats IN_LANE, which beats
    /// PIT_SOON; for example PIT_DESIRE|IN_LANE gives DrivingToPitStall. Without PIT_DESIRE,
    /// IN_STALL gives InPitStall and IN_LANE gives Leaving.
    /// </summary>
    public static PittingState get_pitting_state(PhysType.LCarStats cs, int car)
    {
        // A car the record provider reports as finished is always None, whatever its status bits
        // say.
        if (DORNEMEXProviderManager.GetGlobal().GetRecordProvider().IsCarFinished(car)) {
            return PittingState.None;
        }
        if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_PIT_DESIRE)) {
            if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_STALL)) {
                return PittingState.EnteringPitStall;
            }
            if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_LANE)) {
                return PittingState.DrivingToPitStall;
            }
            if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_PIT_SOON)) {
                return PittingState.HasTakenPitFork;
            }
            return PittingState.WantsToPit;
        }
        if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_STALL)) {
            return PittingState.InPitStall;
        }
        if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_LANE)) {
            return PittingState.Leaving;
        }
        return PittingState.None;
    }

    /// <summary>
    /// Any stage other than None, including WantsToPit before the car reaches the lane, counts as
    /// being in the pit lane.
    /// </summary>
    private static bool is_car_in_pit_lane(PhysType.LCarStats cs, int car)
    {
        return get_pitting_state(cs, car) != PittingState.None;
    }

    /// <summary>
    /// Shows the caution confirm dialog for a finish under caution, leading on to followed_by.
    /// </summary>
    private static Overlay.IOverlay make_finish_under_caution_overlay(Overlay.IVisualLibrary vl, Overlay.IOverlay followed_by)
    {
        // Captured by the lambda and never reset, so the countdown runs once per dialog. With 5
        // seconds at 60 frames per second, followed_by is returned after about 300 updates.
        float multiplayer_timeout = 5f;
        Overlay.UpdateFunc multiplayer_update = k => {
            multiplayer_timeout -= Time.deltaTime;
            if (multiplayer_timeout < 0f) {
                return followed_by;
            }
            return null;
        };
        // The countdown is used only in multiplayer; single player passes a null idle function to
        // the dialog.
        Overlay.UpdateFunc idle_update = Overlay.OverlayHelper.IsMultiplayer() ? multiplayer_update : null;
        return Overlay.OverlayHelper.MakeLoseprogressDialogWithIdle(vl, null, followed_by, DORNEMEXCautionConfirmPresenter.Mode.OvertimeLineFinish, idle_update, -1);
    }

    /// <summary>
    /// Cycles the camera for this viewport on ChangeView, but only while the game master allows
    /// cycling; otherwise the key is ignored with no sound.
    /// </summary>
    private static void handle_switch_camera_key(Overlay.OverlayMessage k, int viewport_idx)
    {
        if (k.msg == Overlay.Message.ChangeView) {
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
            if (gm.CanCycleView()) {
                Overlay.OverlayHelper.PlaySound(UISound.AltAction);
                gm.NotifyCycleView(viewport_idx);
            }
        }
    }

    /// <summary>
    /// Per-viewport in-game update. The mirror and the default player for the viewport are resolved
    /// once, when the lambda is built. The focus car and the player car are read fresh on every
    /// message.
    /// </summary>
    private static Overlay.UpdateFunc ingame_update_func_per_player(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, PhysType.RaceMode rm, int viewport_idx)
    {
        RearViewMirror rvm = get_rear_view_mirror(vl, viewport_idx);
        int player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
        return k => {
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
            int focus_car = gm.GetFocusCar(viewport_idx);
            int player_car = gm.GetPlayerCar(player_idx);
            // The finish, stage and pit checks apply only while the viewport shows the player's
            // own car, so spectating another car never changes this viewport's screen.
            if (focus_car == player_car) {
                // A finished car goes to the post-race overlay for the mode. In race mode, music
                // is also started if none is already playing.
                if (Overlay.OverlayHelper.IsCarFinished(focus_car)) {
                    if (!MusicPlayer.IsPlaying() && rm == PhysType.RaceMode.RM_RACE) {
                        MusicPlayer.StartMusic(6f);
                    }
                    return l[Overlay.OverlayHelper.GetPlayerPostRaceOverlay(rm)];
                }
                // A new stats object is filled by the physics call for the focus car on each
                // message.
                PhysType.LCarStats stats = new PhysType.LCarStats();
                PhysDLL.LMPhysicsGetCarStats(stats, focus_car);
                // Finishing a stage takes priority over pitting and opens the post-stage subscreen
                // chain.
                if (stats.has_finished_stage) {
                    return l["SubScreenPostStage"];
                }
                if (is_car_in_pit_lane(stats, focus_car)) {
                    return l["Pitting_Entry"];
                }
            }
            // Messages are filtered to this viewport's player only after the car checks, so those
            // transitions happen whoever sent the message.
            k = Overlay.OverlayMessage.FilterForFocusPlayer(k, player_idx);
            handle_switch_camera_key(k, viewport_idx);
            // rvm is null in splitscreen, so ToggleMirror does nothing there.
            if (k.msg == Overlay.Message.ToggleMirror && rvm != null) {
                rvm.ToggleMirror();
            }
            return null;
        };
    }

    /// <summary>
    /// Combines the static overlays, info panel, lap panel, pit warning, damage and course-penalty
    /// overlays into one per-player set named by policy. All six lookups run immediately, so they
    /// must already be in this library; add_ingame_overlays_per_player adds them first.
    /// </summary>
    private static Overlay.IOverlay make_ingame_overlay_per_player(Library l, Overlay.IVisualLibrary vl, PhysType.RaceMode rm, int viewport_idx)
    {
        Overlay.IOverlay static_overlays = l[Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(rm)];
        Overlay.IOverlay info_panel = l[Overlay.OverlayPolicy.GetInfoPanelName(rm)];
        Overlay.IOverlay lap_panel = l[Overlay.OverlayPolicy.GetLapPanelControllerName(rm)];
        Overlay.IOverlay pit_warning = l["PitWarningController"];
        Overlay.IOverlay course_penalty = l["CoursePenaltyWarning"];
        Overlay.IOverlay damage = l["DamageIndicators"];
        string name = Overlay.OverlayPolicy.GetInGameOverlayNamePerPlayer(rm);
        return new Overlay.OverlaySet(name, ingame_update_func_per_player(l, vl, rm, viewport_idx), new Overlay.IOverlay[] { static_overlays, info_panel, lap_panel, pit_warning, damage, course_penalty });
    }

    /// <summary>
    /// True only when every player's car is recorded as finished. With zero players the loop does
    /// not run and the result is true.
    /// </summary>
    private static bool are_all_players_finished()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        CRecordProvider records = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
        for (int i = 0; i < gm.GetPlayerCount(); i++) {
            if (!records.IsCarFinished(gm.GetPlayerCar(i))) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Registers one viewport's HUD pieces and its post-stage, post-race and post-qualify subscreen
    /// chains. The first block must come before make_ingame_overlay_per_player, because that
    /// function fetches these overlays right away.
    /// </summary>
    private static void add_ingame_overlays_per_player(Library l, Overlay.IVisualLibrary vl, int viewport_idx)
    {
        l += new Overlay.GenericOverlay(vl["DamageIndicators"], null);
        l += new Overlay.GenericOverlay(vl["CoursePenaltyWarning"], handle_coursePenaltyWarning(l, vl));
        l += new Overlay.PitWarningOverlay(vl, "PitWarningController", viewport_idx);
        // Static per-player overlays for all three modes are added in a separate pass before the
        // per-player sets that fetch them.
        for_all_race_modes(r => {
            l += new Overlay.GenericOverlay(vl[Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(r)], null);
        });
        for_all_race_modes(r => {
            l += make_ingame_overlay_per_player(l, vl, r, viewport_idx);
        });
        // gm is captured once and shared by the timer lambdas below.
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        // After 3 seconds, goes to the final results if the flag is already RF_YELLOW_STAGE, and
        // to the live results otherwise.
        l += new Overlay.GenericOverlay(vl["SubScreenPostStage"], timer_update_func(k => {
            if (gm.GetRaceFlag() == PhysType.RaceFlag.RF_YELLOW_STAGE) {
                return l["SubScreenPostStageFinalResults"];
            }
            return l["SubScreenPostStageLiveResults"];
        }, 3f));
        // Live results wait 3 seconds, then poll the flag on every message, because the timer
        // passes each later message straight through. They jump to the final results once the flag
        // becomes RF_YELLOW_STAGE.
        l += new Overlay.GenericOverlay(vl["SubScreenPostStageLiveResults"], timer_update_func(k => {
            if (gm.GetRaceFlag() == PhysType.RaceFlag.RF_YELLOW_STAGE) {
                return l["SubScreenPostStageFinalResults"];
            }
            return null;
        }, 3f));
        // After 5 seconds of final results, hands over to the post-stage sentinel. The top-level
        // in-game set counts that sentinel across viewports.
        l += new Overlay.GenericOverlay(vl["SubScreenPostStageFinalResults"], timer_update_func(k => {
            return l[Overlay.OverlayPolicy.GetSentinelSubscreenPostStageIsCompleteName()];
        }, 5f));
        // The sentinel reuses the final-results visuals, so the screen does not change when a
        // viewport reaches it. It has no update function of its own.
        l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostStageIsCompleteName(), vl["SubScreenPostStageFinalResults"].GetVisuals(), null);
        // Practice's post-race sentinel uses the empty visuals.
        l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_PRACTICE), vl["empty"].GetVisuals(), null);
        // Post-race shows its screen for 3 seconds, then the time-killer screen for 5 seconds,
        // then the race sentinel. The sentinel keeps the time-killer visuals.
        l += new Overlay.GenericOverlay(vl["SubScreenPostRace"], timer_update_func(k => {
            return l["SubScreenPostRaceTimeKiller"];
        }, 3f));
        l += new Overlay.GenericOverlay(vl["SubScreenPostRaceTimeKiller"], timer_update_func(k => {
            return l[Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_RACE)];
        }, 5f));
        l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_RACE), vl["SubScreenPostRaceTimeKiller"].GetVisuals(), null);
        // A router with empty visuals that sends this viewport to the results when all players
        // have finished, and to the waiting screen otherwise.
        l += new Overlay.GenericOverlay("SubScreenPostQualify", vl["empty"].GetVisuals(), k => {
            if (are_all_players_finished()) {
                return l["SubScreenPostQualify_Result"];
            }
            return l["SubScreenPostQualify_Waiting"];
        });
        // The waiting screen checks again after 2 seconds and then on every message until all
        // players have finished.
        l += new Overlay.GenericOverlay(vl["SubScreenPostQualify_Waiting"], timer_update_func(k => {
            if (are_all_players_finished()) {
                return l["SubScreenPostQualify_Result"];
            }
            return null;
        }, 2f));
        // Results stay up for 3 seconds before the qualify sentinel takes over.
        l += new Overlay.GenericOverlay(vl["SubScreenPostQualify_Result"], timer_update_func(k => {
            return l[Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_QUALIFY)];
        }, 3f));
        l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_QUALIFY), vl["SubScreenPostQualify_Result"].GetVisuals(), null);
    }

    /// <summary>
    /// One lap panel per mode for this viewport.
    /// </summary>
    private static void add_lap_panels(Library l, Overlay.IVisualLibrary vl, int viewport_idx)
    {
        for_all_race_modes(r => {
            l += make_lap_panel(vl, r, viewport_idx);
        });
    }

    /// <summary>
    /// One info panel per mode, each with its mode's config and this viewport's index.
    /// </summary>
    private static void add_info_panels(Library l, Overlay.IVisualLibrary vl, int viewport_idx)
    {
        for_all_race_modes(r => {
            l += new Overlay.GenericInfoPanelOverlay(vl, r, get_cfg_for_racemode(r), viewport_idx);
        });
    }

    /// <summary>
    /// Builds the pit screens for one viewport. They all share one update that moves between them
    /// based on the focus car's current pitting stage.
    /// </summary>
    private static void add_pitting_overlays(Library l, Overlay.IVisualLibrary vl, int viewport_idx)
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        // Reads the focus car's stats and pitting stage on every message and returns the overlay
        // for that stage. Because it is run on each message, the screen follows the car as it
        // moves through the pit lane.
        Overlay.UpdateFunc shared_update_func = k => {
            int focus_car = gm.GetFocusCar(viewport_idx);
            PhysType.LCarStats stats = new PhysType.LCarStats();
            PhysDLL.LMPhysicsGetCarStats(stats, focus_car);
            PittingState state = get_pitting_state(stats, focus_car);
            // Once the car is out of the pit sequence, the forced camera is released back to the
            // player camera, and the per-player in-game set for the current race mode is returned.
            if (state == PittingState.None) {
                DORNEMEXGameMaster.GetGlobal().UnforceCamera(viewport_idx, DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera);
                return l[Overlay.OverlayPolicy.GetInGameOverlayNamePerPlayer(get_race_mode())];
            }
            if (state == PittingState.Leaving) {
                return l["Pitting_Exit"];
            }
            // Both being in the stall and entering it with pit desire show the at-stall screen.
            if (state == PittingState.InPitStall || state == PittingState.EnteringPitStall) {
                return l["Pitting_AtPitStall"];
            }
            // WantsToPit, HasTakenPitFork and DrivingToPitStall all show the pit options.
            return l["PittingOptions"];
        };
        // The entry overlay forces the near-chase camera for this viewport on every message, then
        // delegates.
        l += new Overlay.GenericOverlay("Pitting_Entry", vl["empty"].GetVisuals(), k => {
            DORNEMEXGameMaster.GetGlobal().ForceCamera(viewport_idx, PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE);
            return shared_update_func(k);
        });
        string at_pit_stall_name = "Pitting_AtPitStall";
        l += new Overlay.GenericOverlay(at_pit_stall_name, vl["Pitting_AtPitStall"].GetVisuals(), k => {
            return shared_update_func(k);
        });
        {
            string options_name = "PittingOptions";
            // The options controller is fetched once from this viewport's cloned visual package
            // and captured.
            CautionPittingOptionsController pit_opt = Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionPittingOptionsController>(vl[options_name]);
            l += new Overlay.GenericOverlay(vl[options_name], k => {
                // On Deactivate the controller is not touched; the message goes straight to the
                // shared update.
                if (k.msg == Overlay.Message.Deactivate) {
                    return shared_update_func(k);
                }
                if (k.msg == Overlay.Message.Activate) {
                    // Each activation resets the controller to its no-cancel, no-advance mode for
                    // this viewport's default player.
                    pit_opt.SetMode(CautionPittingOptionsController.Mode.NoCancelNoAdvance);
                    pit_opt.SetPlayerIndex(Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx));
                }
                // Buttons are forwarded only while the controller is active and enabled. In
                // splitscreen, configure_pitting_options_for_splitscreen may have disabled it.
                if (pit_opt.isActiveAndEnabled) {
                    pit_opt.ButtonPress(k);
                }
                // Pit options are affirmed on every idle (None) message, so the current choices
                // are kept up to date without any confirm press.
                if (k.msg == Overlay.Message.None) {
                    pit_opt.AffirmPitOptions();
                }
                return shared_update_func(k);
            });
        }
        // The exit overlay reuses the at-stall visuals with the plain shared update.
        l += new Overlay.GenericOverlay("Pitting_Exit", vl["Pitting_AtPitStall"].GetVisuals(), shared_update_func);
    }

    /// <summary>
    /// Clones the listed visual packages once per viewport and fills each clone's overlay library
    /// with that viewport's pit, info, lap and HUD overlays. Every name that a per-viewport overlay
    /// reads from its visual library must be in cloned_names.
    /// </summary>
    private static List<SplitscreenCloner.LibraryPair> make_ingame_overlay_per_player_subs(Overlay.IVisualLibrary vl)
    {
        string[] cloned_names = new string[] {
            "empty",
            "SubScreenPostQualify_Result",
            "SubScreenPostQualify_Waiting",
            "SubScreenPostRace",
            "SubScreenPostRaceTimeKiller",
            "SubScreenPostStage",
            "SubScreenPostStageLiveResults",
            "SubScreenPostStageFinalResults",
            "DamageIndicators",
            "CoursePenaltyWarning",
            "LapInfoPanel",
            "LeaderboardPanel",
            "TireWearPanel",
            "CarStatusPanel",
            "CurrentLapPanel",
            "QualifyTimePanel_Session",
            "QualifyStandingsPanel_Session",
            Overlay.OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_RACE),
            Overlay.OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_QUALIFY),
            Overlay.OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_PRACTICE),
            Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_RACE),
            Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_QUALIFY),
            Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_PRACTICE),
            "Pitting_SpeedWarning",
            "Pitting_WrongLaneWarning",
            "Pitting_AtPitStall",
            "PittingOptions"
        };
        int viewport_count = get_max_viewports();
        // Returns one library pair per viewport. The list's length, not viewport_count, is what
        // later code compares sentinel counts against.
        List<SplitscreenCloner.LibraryPair> sub_libs = SplitscreenCloner.MakeClonedLibrary(vl, cloned_names, viewport_count);
        for (int i = 0; i < sub_libs.Count; i++) {
            // A loop-local copy, because lambdas that captured the for variable would all see its
            // final value.
            int viewport_idx = i;
            SplitscreenCloner.LibraryPair pair = sub_libs[i];
            // The order matters: add_ingame_overlays_per_player looks up info and lap panels right
            // away, so those must be added before it.
            add_pitting_overlays(pair.ol, pair.vl, viewport_idx);
            add_info_panels(pair.ol, pair.vl, viewport_idx);
            add_lap_panels(pair.ol, pair.vl, viewport_idx);
            add_ingame_overlays_per_player(pair.ol, pair.vl, viewport_idx);
        }
        return sub_libs;
    }

    /// <summary>
    /// Array.Clone makes a shallow copy. Each set receives its own array while the original array
    /// stays as it was built.
    /// </summary>
    private static Overlay.IOverlay[] clone_ioverlay_array(Overlay.IOverlay[] src)
    {
        return (Overlay.IOverlay[])src.Clone();
    }

    /// <summary>
    /// Builds the top-level in-game set for one mode. Its children are each viewport's per-player
    /// set plus the top-level static overlays. It also builds an entry overlay that resets those
    /// children each time it is activated.
    /// </summary>
    private static void make_ingame_overlay_toplevel(Library l, Overlay.IVisualLibrary vl, List<SplitscreenCloner.LibraryPair> sub_libs, PhysType.RaceMode rm)
    {
        // Enum ToString gives the member name, for example "InGameTopLevelRM_RACE".
        string name = "InGameTopLevel" + rm.ToString();
        Overlay.UpdateFunc default_keyhandler = make_ingame_key_handler_toplevel(l, vl, Overlay.OverlayPolicy.GetEscMenuName(rm), name);
        // Declared before the lambda and assigned below. The lambda reads it only when a message
        // arrives, which is after the assignment.
        Overlay.OverlaySet ingame_main = null;
        Overlay.UpdateFunc update_func = k => {
            // A set being deactivated makes no transition at all, including the pause menu.
            if (k.msg == Overlay.Message.Deactivate) {
                return null;
            }
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
            PhysType.RaceFlag flag = gm.GetRaceFlag();
            // A mayhem yellow flag leaves the race HUD at once.
            if (flag == PhysType.RaceFlag.RF_YELLOW_MAYHEM) {
                return l["YellowFlag_Entry"];
            }
            // A stage yellow waits until every viewport's per-player child has become the
            // post-stage sentinel. For example, with two viewports the count must reach 2; the
            // static child never matches.
            if (flag == PhysType.RaceFlag.RF_YELLOW_STAGE && count_matching_overlays(ingame_main.GetChildren(), Overlay.OverlayPolicy.GetSentinelSubscreenPostStageIsCompleteName()) == sub_libs.Count) {
                return l["YellowFlag_Entry"];
            }
            // When all viewports reach the post-race sentinel for this mode, the policy's
            // event-end overlay is chosen.
            if (count_matching_overlays(ingame_main.GetChildren(), Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(rm)) == sub_libs.Count) {
                Overlay.IOverlay end_overlay = l[Overlay.OverlayPolicy.GetEventEndOverlay(rm)];
                // In single player the contest-over notice is sent here; in multiplayer,
                // MultiplayerBeginOfficialResults sends it instead.
                if (!Overlay.OverlayHelper.IsMultiplayer()) {
                    gm.NotifyContestOver(false);
                }
                // Splitscreen qualify fades through black from the empty overlay before the end
                // overlay.
                if (rm == PhysType.RaceMode.RM_QUALIFY && Overlay.OverlayHelper.IsSplitscreen()) {
                    end_overlay = new Overlay.FadeTransitionOverlay(l["empty"], null, end_overlay, vl["fade"]);
                }
                // A race that ends under caution first shows the caution dialog, which leads on to
                // the end overlay.
                if (flag == PhysType.RaceFlag.RF_YELLOW_END_OF_RACE) {
                    return make_finish_under_caution_overlay(vl, end_overlay);
                }
                return end_overlay;
            }
            return default_keyhandler(k);
        };
        List<Overlay.IOverlay> children = new List<Overlay.IOverlay>();
        for (int i = 0; i < sub_libs.Count; i++) {
            SplitscreenCloner.LibraryPair pair = sub_libs[i];
            children.Add(pair.ol[Overlay.OverlayPolicy.GetInGameOverlayNamePerPlayer(rm)]);
        }
        // The top-level static overlays are fetched right away, so add_ingame_overlays must run
        // before this.
        children.Add(l[Overlay.OverlayPolicy.GetStaticInGameOverlaysNameTopLevel(rm)]);
        Overlay.IOverlay[] sub_array = children.ToArray();
        // The set receives a copy. sub_array keeps the original child list for each later
        // re-entry.
        ingame_main = new Overlay.OverlaySet(name, update_func, clone_ioverlay_array(sub_array));
        l += ingame_main;
        // The entry overlay gives KlonkInitialOverlays a fresh copy of the original children on
        // every activation, then returns the main set on every message.
        l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetInGameOverlayNameTopLevelEntry(rm), vl["empty"].GetVisuals(), k => {
            if (k.msg == Overlay.Message.Activate) {
                ingame_main.KlonkInitialOverlays(clone_ioverlay_array(sub_array));
            }
            return ingame_main;
        });
    }

    /// <summary>
    /// Top-level countdown update: it enters splitscreen mode, waits until the countdown visual
    /// allows the HUD, then hands off to the in-game entry for the current mode. Until then it
    /// offers the race pause menu, which returns to "321Go".
    /// </summary>
    private static Overlay.UpdateFunc handle_321go_toplevel(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl)
    {
        Overlay.UpdateFunc default_keyhandler = make_ingame_key_handler_toplevel(l, vl, Overlay.OverlayPolicy.GetEscMenuName(PhysType.RaceMode.RM_RACE), "321Go");
        VS321Go vs = Overlay.OverlayHelper.GetComponentFromVisualPackage<VS321Go>(vl["321Go"]);
        return k => {
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.EnterSplitscreenMode();
            }
            // Outside race mode the HUD is shown right away, with no wait for the countdown
            // visual.
            bool show_all = vs.IsTimeToShowAllOverlays() || PhysDLL.GetRaceMode() != PhysType.RaceMode.RM_RACE;
            // Every non-deactivate message while show_all is true sends the started-race notice,
            // when a connection exists.
            if (show_all && k.msg != Overlay.Message.Deactivate) {
                safe_nc_op(nc => {
                    nc.NotifyLocalUsersStartedRace();
                });
            }
            if (show_all) {
                // The entry overlay is chosen by the race mode read at this moment, not the mode
                // in use when the library was built.
                return l[Overlay.OverlayPolicy.GetInGameOverlayNameTopLevelEntry(PhysDLL.GetRaceMode())];
            }
            return default_keyhandler(k);
        };
    }

    /// <summary>
    /// Coroutine run by the intro-to-countdown fade. It unpauses if needed and resets the intro
    /// movie, then ends.
    /// </summary>
    private static IEnumerator handle_intro_to_race_start(Overlay.IVisualLibrary vl)
    {
        VSMoviePlayer movie = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMoviePlayer>(vl["RaceIntro"]);
        if (DORNEMEXPauseController.GetGlobal().IsPaused()) {
            DORNEMEXPauseController.GetGlobal().Unpause();
        }
        movie.Reset();
        yield break;
    }

    /// <summary>
    /// Race intro update: it keeps the game paused while the intro plays. Once the movie reports it
    /// is time to start, it forces the fade to black and fades to "321Go", running
    /// handle_intro_to_race_start.
    /// </summary>
    private static Overlay.UpdateFunc handle_raceIntro(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl)
    {
        VSMoviePlayer vs = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMoviePlayer>(vl["RaceIntro"]);
        Overlay.IVisualPackage vp = vl["fade"];
        return k => {
            // Paused again on every message, so the intro always plays while gameplay is paused.
            if (!DORNEMEXPauseController.GetGlobal().IsPaused()) {
                DORNEMEXPauseController.GetGlobal().Pause();
            }
            // Activate and Deactivate are excluded, so the start check only runs on ordinary
            // updates.
            if (k.msg != Overlay.Message.Activate && k.msg != Overlay.Message.Deactivate && vs.IsTimeToStartEvent()) {
                Overlay.OverlayHelper.GetComponentFromVisualPackage<VSFade>(vp).ForceBlack();
                return new Overlay.FadeTransitionOverlay(l["empty"], handle_intro_to_race_start(vl), l["321Go"], vl["fade"]);
            }
            return null;
        };
    }

    /// <summary>
    /// Lets the course-penalty warning show only while its overlay is active: turned on at
    /// Activate, off at Deactivate. It never moves to another overlay.
    /// </summary>
    private static Overlay.UpdateFunc handle_coursePenaltyWarning(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl)
    {
        VSCoursePenalty cp = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSCoursePenalty>(vl["CoursePenaltyWarning"]);
        return k => {
            if (k.msg == Overlay.Message.Deactivate) {
                cp.SetAbleToShowWarning(false);
            }
            if (k.msg == Overlay.Message.Activate) {
                cp.SetAbleToShowWarning(true);
            }
            return null;
        };
    }

    /// <summary>
    /// The per-viewport countdown child only handles camera cycling for its own player. The player
    /// index is worked out again on each message.
    /// </summary>
    private static Overlay.UpdateFunc handle_321go_perplayer(int viewport_idx)
    {
        return k => {
            int player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
            k = Overlay.OverlayMessage.FilterForFocusPlayer(k, player_idx);
            handle_switch_camera_key(k, viewport_idx);
            return null;
        };
    }

    /// <summary>
    /// Builds the "321Go" set: one empty-visual child per viewport for camera keys, then the shared
    /// countdown visual, driven by the top-level update.
    /// </summary>
    private static void add_321go(Library l, Overlay.IVisualLibrary vl)
    {
        List<Overlay.IOverlay> children = new List<Overlay.IOverlay>();
        int viewport_count = get_max_viewports();
        for (int i = 0; i < viewport_count; i++) {
            children.Add(new Overlay.GenericOverlay(vl["empty"], handle_321go_perplayer(i)));
        }
        children.Add(new Overlay.GenericOverlay(vl["321Go"], null));
        l += new Overlay.OverlaySet("321Go", handle_321go_toplevel(l, vl), children.ToArray());
    }

    /// <summary>
    /// Adds the countdown, the race intro, and the top-level static overlays per mode.
    /// make_ingame_overlay_toplevel fetches those static overlays right away.
    /// </summary>
    private static void add_ingame_overlays(Library l, Overlay.IVisualLibrary vl)
    {
        add_321go(l, vl);
        l += new Overlay.GenericOverlay(vl["RaceIntro"], handle_raceIntro(l, vl));
        for_all_race_modes(r => {
            l += new Overlay.GenericOverlay(vl[Overlay.OverlayPolicy.GetStaticInGameOverlaysNameTopLevel(r)], null);
        });
    }

    /// <summary>
    /// Wraps on_timeout_f with a countdown started by Activate. While time remains, it returns null
    /// and subtracts the frame time. The frame it crosses zero, it calls on_timeout_f with an
    /// Activate message. After that, and before any Activate, every message is passed straight to
    /// on_timeout_f. For example, with a duration of 3, at 60 frames per second the handoff comes
    /// after about 180 updates.
    /// </summary>
    private static Overlay.UpdateFunc timer_update_func(Overlay.UpdateFunc on_timeout_f, float duration)
    {
        // Captured per returned lambda, so each overlay built with this helper has its own timer.
        float time_remaining = 0f;
        return k => {
            if (k.msg == Overlay.Message.Activate) {
                time_remaining = duration;
            } else if (time_remaining > 0f) {
                time_remaining -= Time.deltaTime;
                if (time_remaining <= 0f) {
                    // On expiry, on_timeout_f receives a synthesized Activate rather than the
                    // current message. make_natural_practice_end_overlay relies on this.
                    return on_timeout_f(Overlay.OverlayMessage.Activate);
                }
            } else {
                // Once expired, the time stays at or below zero, so every later message reaches
                // on_timeout_f with its real content.
                return on_timeout_f(k);
            }
            return null;
        };
    }

    /// <summary>
    /// Picks the trophy transition when the player got a trophy, and the finish-event screen
    /// otherwise. It snapshots the race stats into the summary view, then builds a fade that
    /// restarts in VRM_SLEEPY_PRACTICE with race as the next mode.
    /// </summary>
    private static Overlay.IOverlay make_fade_transition_to_finishevent(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, string src_overlay)
    {
        string finish_event_name = "RacePostRace_FinishEvent";
        string trophy_name = "RacePostRace_TrophyTransitionOn";
        string dest_name = VSTrophy.PlayerGotTrophy() ? trophy_name : finish_event_name;
        DORNEMEXRaceSummaryView summary = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceSummaryView>(vl[finish_event_name]);
        // The stats are grabbed before the restart is set up, so the summary holds the results of
        // the race just run.
        summary.GrabRaceStats();
        PhysType.RaceMode restart_mode = PhysType.RaceMode.VRM_SLEEPY_PRACTICE;
        PhysType.RaceMode next_mode = PhysType.RaceMode.RM_RACE;
        Overlay.OverlayHelper.RestartType restart_type = Overlay.OverlayHelper.RestartType.ToRaceday;
        // The trophy path fades from src_overlay through the victory-sequence action. The other
        // path uses the helper's standard fade-and-restart.
        if (VSTrophy.PlayerGotTrophy()) {
            return new Overlay.FadeTransitionOverlay(l[src_overlay], Overlay.OverlayHelper.SetupVictorySequenceAndRestartNewRaceMode(vl, restart_mode, restart_type, next_mode), l[dest_name], vl["fade"]);
        }
        return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, src_overlay, dest_name, restart_mode, next_mode, restart_type);
    }

    /// <summary>
    /// Career payout flow: Select skips the payout animation, and the continue screen appears once
    /// the animation completes.
    /// </summary>
    private static void add_career_post_race(Library l, Overlay.IVisualLibrary vl)
    {
        VSCareerPayout presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSCareerPayout>(vl["RacePostRace_CareerPayout"]);
        DORNEMEXDebug.Assert(presenter != null);
        l += new Overlay.GenericOverlay(vl["RacePostRace_CareerPayout"], k => {
            if (k.msg == Overlay.Message.Select) {
                presenter.PleaseSkipAnimation();
            }
            if (presenter.AnimationComplete()) {
                return l["RacePostRace_CareerPayout_Continue"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_CareerPayout_Continue"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                // From the continue screen, Select goes to chase or season standings when season
                // standings exist, and straight to the finish event otherwise.
                if (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()) {
                    return l[Overlay.OverlayHelper.IsChaseMode() ? "ChaseStandings" : "SeasonStandings"];
                }
                return make_fade_transition_to_finishevent(l, vl, "RacePostRace_CareerPayout_Continue");
            }
            return null;
        });
    }

    /// <summary>
    /// Builds a standings screen and its continue screen for a presenter type. The presenter must
    /// implement ISeasonStandingsVisualElement; the as-cast yields null otherwise, which the assert
    /// catches.
    /// </summary>
    private static void add_season_or_chase_postrace<PresenterT>(Library l, Overlay.IVisualLibrary vl, string first_screen, string completed_screen) where PresenterT : Component
    {
        PresenterT presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<PresenterT>(vl[first_screen]);
        ISeasonStandingsVisualElement ve = presenter as ISeasonStandingsVisualElement;
        DORNEMEXDebug.Assert(ve != null);
        l += new Overlay.GenericOverlay(vl[first_screen], k => {
            if (k.msg == Overlay.Message.Select) {
                ve.PleaseSkipAnimation();
            }
            // Moves on once the player has been sorted into the standings, whether the animation
            // was skipped or finished.
            if (ve.IsPlayerSortedIntoStandings()) {
                return l[completed_screen];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl[completed_screen], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                return make_fade_transition_to_finishevent(l, vl, completed_screen);
            }
            return null;
        });
    }

    /// <summary>
    /// Interactive replay. Activate starts the platform replay camera effects, enters playback if
    /// needed, and releases the forced cameras while keeping the current view. Cancel drops the
    /// replay back to background mode, forces the TV cameras on all viewports and returns the
    /// overlay given by get_return_to_overlay.
    /// </summary>
    private static Overlay.UpdateFunc replay_update_func(Overlay.IOverlayLibrary l, Func<Overlay.IOverlay> get_return_to_overlay)
    {
        return k => {
            if (k.msg == Overlay.Message.Activate) {
                DORNEMEX.IPlatformReplayCameraEffects effects = DORNEMEX.PlatformProxy.platformFeatures.GetReplayCameraEffects();
                effects.Startup();
                DORNEMEXReplayController replay = DORNEMEXReplayController.GetGlobal();
                // Playback is started only if not already running, so re-entering the replay keeps
                // the existing playback.
                if (!replay.IsPlaybackMode()) {
                    replay.StartReplayPlaybackMode(DORNEMEXPauseController.GetGlobal());
                }
                replay.SetReplayMode(DORNEMEXReplayController.ReplayMode.Interactive);
                DORNEMEXGameMaster.GetGlobal().UnforceAllCameras(DORNEMEXGameMaster.UnforceType.RetainCurrentCamera);
            }
            if (k.msg == Overlay.Message.ChangeView) {
                DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
                if (gm.CanCycleView()) {
                    // Replay camera cycling always acts on viewport 0.
                    DORNEMEXGameMaster.GetGlobal().NotifyCycleView(0);
                    Overlay.OverlayHelper.PlaySound(UISound.AltAction);
                }
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                DORNEMEXReplayController replay = DORNEMEXReplayController.GetGlobal();
                replay.SetReplayMode(DORNEMEXReplayController.ReplayMode.Background);
                DORNEMEXGameMaster.GetGlobal().ForceAllCameras(PhysType.CameraTypeEnum.CAMERA_TV);
                // The return target is looked up through the callback at Cancel time, not when the
                // replay overlay is built.
                return get_return_to_overlay();
            }
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
            }
            if (k.msg == Overlay.Message.LeftShoulder || k.msg == Overlay.Message.RightShoulder) {
                Overlay.OverlayHelper.PlaySound(UISound.AltAction);
            }
            return null;
        };
    }

    /// <summary>
    /// Builds the post-race results chain: race results, speed rating, countup, details, payout and
    /// standings, challenge outcome, replay, trophy and finish-event screens. The presenters are
    /// fetched once and captured.
    /// </summary>
    private static void add_racemode_postraces(Library l, Overlay.IVisualLibrary vl)
    {
        DORNEMEXRaceResultsPresenter rp = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsPresenter>(vl["RacePostRace_RaceResults"]);
        DORNEMEXSpeedRatingPresenter srp = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXSpeedRatingPresenter>(vl["RacePostRace_RaceResults_SpeedRating"]);
        VSFanCount fc = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSFanCount>(vl["RacePostRace_FanCount"]);
        VSCareerPayout cp = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSCareerPayout>(vl["RacePostRace_CareerPayout"]);
        DORNEMEXSeasonStandingsPresenter ssp = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXSeasonStandingsPresenter>(vl["SeasonStandings"]);
        DORNEMEXChaseStandingsPresenter csp = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXChaseStandingsPresenter>(vl["ChaseStandings"]);
        // The entry point activates all six presenters, leaves splitscreen and starts music, then
        // moves straight to the race results on its first message.
        l += new Overlay.GenericOverlay("RacePostRace", vl["empty"].GetVisuals(), k => {
            rp.Activate();
            srp.Activate();
            fc.Activate();
            cp.Activate();
            ssp.Activate();
            csp.Activate();
            Overlay.OverlayHelper.LeaveSplitscreenMode();
            MusicPlayer.StartMusic(6f);
            return l["RacePostRace_RaceResults"];
        });
        // Advances once the results slide has finished.
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults"], k => {
            return rp.IsSlideComplete() ? l["RacePostRace_RaceResults_SpeedRating"] : null;
        });
        // Once the continue prompt is due, multiplayer waits for the presenter to allow the
        // countup, with no player input. Single player goes to a continue screen that waits for
        // Select.
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating"], k => {
            if (srp.ShouldShowContinuePrompt()) {
                if (Overlay.OverlayHelper.IsMultiplayer()) {
                    return srp.ShouldAdvanceToCountup() ? l["RacePostRace_RaceResults_SpeedRating_Countup"] : null;
                }
                return l["RacePostRace_RaceResults_SpeedRating_Continue"];
            }
            return null;
        });
        // Select asks the fan-count animations to skip. The continue screen follows once the
        // prompt is due.
        l += new Overlay.GenericOverlay(vl["RacePostRace_FanCount"], k => {
            if (k.msg == Overlay.Message.Select) {
                fc.PleaseSkipAnimations();
            }
            return fc.ShouldShowContinuePrompt() ? l["RacePostRace_FanCount_Continue"] : null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_FanCount_Continue"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                return l["RacePostRace_RaceResults_SpeedRating_Countup"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating_Continue"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                return l["RacePostRace_RaceResults_SpeedRating_Countup"];
            }
            return null;
        });
        // The speed-point display starts when this screen activates.
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating_Countup"], k => {
            if (k.msg == Overlay.Message.Activate) {
                srp.StartDisplaySpeedPoints();
            }
            // Multiplayer moves to the official results when the presenter says so. Single player
            // moves to the finished screen once the speed-point animation completes.
            if (Overlay.OverlayHelper.IsMultiplayer()) {
                return srp.ShouldAdvanceToResults() ? l["RacePostRace_MultiplayerOfficial"] : null;
            }
            return srp.IsSpeedPointsAnimComplete() ? l["RacePostRace_RaceResults_SpeedRating_Finished"] : null;
        });
        // From the finished screen, Select picks the next step. Challenge flow goes to success or
        // failure. Otherwise it goes to the details screen when season standings exist, and to the
        // finish event if not. TertiarySelect opens the replay.
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating_Finished"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                if (Overlay.OverlayHelper.ShouldUseChallengeFlow()) {
                    return VSChallenge.DidPassChallenge() ? l["RacePostRace_ChallengeSuccess"] : l["RacePostRace_ChallengeFail"];
                }
                if (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()) {
                    return l["RacePostRace_RaceResults_Details"];
                }
                return make_fade_transition_to_finishevent(l, vl, "RacePostRace_RaceResults_SpeedRating_Finished");
            }
            if (k.msg == Overlay.Message.TertiarySelect) {
                Overlay.OverlayHelper.PlaySound(UISound.AltAction);
                return l["Replay"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_Details"], k => {
            // The details presenter is fetched from its visual package on each message.
            DORNEMEXRaceResultsDetailsPresenter details = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsDetailsPresenter>(vl["RacePostRace_RaceResults_Details"]);
            if (k.msg == Overlay.Message.Select) {
                details.StartTransition();
                UISoundPlayer.PlayAction();
                return l["RacePostRace_RaceResults_Details_Transition"];
            }
            return null;
        });
        // When the details transition completes, it goes to the career payout if there is a
        // sponsor payout, else to the standings if they exist. With neither, it stays here.
        l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_Details_Transition"], k => {
            DORNEMEXRaceResultsDetailsPresenter details = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsDetailsPresenter>(vl["RacePostRace_RaceResults_Details"]);
            if (details.IsTransitionComplete()) {
                if (DORNEMEXGameMaster.GetGlobal().GetCareerStatus().HasSponsorPayout()) {
                    return l["RacePostRace_CareerPayout"];
                }
                if (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()) {
                    return l[Overlay.OverlayHelper.IsChaseMode() ? "ChaseStandings" : "SeasonStandings"];
                }
            }
            return null;
        });
        // Both Select and Cancel leave the contest after a challenge success.
        l += new Overlay.GenericOverlay(vl["RacePostRace_ChallengeSuccess"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                return l["LeaveContest"];
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return l["LeaveContest"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_ChallengeFail"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                MusicPlayer.StopMusic(6f);
                PhysType.RaceMode mode = PhysDLL.GetRaceMode();
                // Select after a challenge failure restarts the current race mode as a normal
                // event. The restart both runs in and continues into that same mode, and fades
                // from "empty" to the policy's start overlay for it.
                Overlay.IOverlay restart = Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, "empty", Overlay.OverlayPolicy.GetEventStartOverlay(mode, false), mode, mode, Overlay.OverlayHelper.RestartType.NormalEvent);
                return restart;
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return l["LeaveContest"];
            }
            return null;
        });
        // Added after the screens that link to them; those links are resolved by name only when a
        // message arrives.
        add_career_post_race(l, vl);
        add_season_or_chase_postrace<DORNEMEXChaseStandingsPresenter>(l, vl, "ChaseStandings", "ChaseStandings_Continue");
        add_season_or_chase_postrace<DORNEMEXSeasonStandingsPresenter>(l, vl, "SeasonStandings", "SeasonStandings_Continue");
        // Cancelling the replay returns to the speed-rating finished screen.
        l += new Overlay.GenericOverlay(vl["Replay"], replay_update_func(l, () => {
            return l["RacePostRace_RaceResults_SpeedRating_Finished"];
        }));
        // Activate forces viewport 0 to the finish-event camera. Once the trophy's transition-on
        // completes, the trophy screen follows.
        l += new Overlay.GenericOverlay(vl["RacePostRace_TrophyTransitionOn"], k => {
            VSTrophy trophy = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSTrophy>(vl["RacePostRace_TrophyTransitionOn"]);
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.ForceToFinishEventCamera(0);
            }
            if (trophy.TransitionOnComplete()) {
                return l["RacePostRace_Trophy"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_Trophy"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                // The trophy is left through a fade from the transition-off overlay to the
                // finish-event screen.
                return new Overlay.FadeTransitionOverlay(l["RacePostRace_TrophyTransitionOff"], null, l["RacePostRace_FinishEvent"], vl["fade"]);
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_TrophyTransitionOff"], k => {
            // The trophy component lives in the transition-on package, so both trophy overlays
            // drive the same component.
            VSTrophy trophy = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSTrophy>(vl["RacePostRace_TrophyTransitionOn"]);
            if (k.msg == Overlay.Message.Activate) {
                trophy.PleaseStartTransitionOff();
            }
            return null;
        });
        // Activate forces viewport 0 to the finish-event camera. Cancel opens the race-results
        // view and Select opens the event-end screen.
        l += new Overlay.GenericOverlay(vl["RacePostRace_FinishEvent"], k => {
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.ForceToFinishEventCamera(0);
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return l["RacePostRace_FinishEvent_RaceResults"];
            }
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                return l["RacePostRace_EventEnd"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_FinishEvent_RaceResults"], k => {
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return l["RacePostRace_FinishEvent"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_EventEnd"], k => {
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                // Select opens the leave-track dialog, which can return to this screen or go to
                // LeaveContest.
                return Overlay.OverlayHelper.MakeLeaveTrackDialog(vl, l["RacePostRace_EventEnd"], l["LeaveContest"], null, k.player_idx);
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return l["RacePostRace_FinishEvent"];
            }
            // TertiarySelect restarts the whole weekend from the policy's race-day start mode. For
            // example, a start mode of qualify restarts in VRM_SLEEPY_PRACTICE and continues into
            // qualify. A start mode of practice restarts directly in practice.
            if (k.msg == Overlay.Message.TertiarySelect) {
                Overlay.OverlayHelper.PlaySound(UISound.AltAction);
                MusicPlayer.StopMusic(6f);
                PhysType.RaceMode start_mode = Overlay.OverlayPolicy.GetRaceDayStartMode();
                PhysType.RaceMode restart_mode = start_mode == PhysType.RaceMode.RM_PRACTICE ? start_mode : PhysType.RaceMode.VRM_SLEEPY_PRACTICE;
                PhysType.RaceMode next_mode = start_mode;
                Overlay.IOverlay restart = Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, "empty", Overlay.OverlayPolicy.GetRaceDayMenuOverlay(start_mode), restart_mode, next_mode, Overlay.OverlayHelper.RestartType.EntireWeekend);
                // If season progress or a sponsor payout exists, the restart is put behind a
                // lose-progress confirmation that can return to this screen.
                return DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonProgress() || DORNEMEXGameMaster.GetGlobal().GetCareerStatus().HasSponsorPayout()
                    ? Overlay.OverlayHelper.MakeLoseprogressDialog(vl, l["RacePostRace_EventEnd"], restart, DORNEMEXCautionConfirmPresenter.Mode.RestartEvent, k.player_idx)
                    : restart;
            }
            return null;
        });
    }

    /// <summary>
    /// Practice end after natural timeout: it waits 3 seconds on empty visuals. Then it caches lap
    /// times and fades to the in-raceday practice results, restarting practice into practice.
    /// </summary>
    private static Overlay.IOverlay make_natural_practice_end_overlay(Library l, Overlay.IVisualLibrary vl)
    {
        string name = "PracticePostRace";
        Overlay.UpdateFunc on_timeout = k => {
            // This Activate is the one timer_update_func synthesizes on expiry. The real
            // activation is taken by the timer itself, so this branch runs only on timeout.
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.TellPracticePostraceToCacheLaptimes(vl);
                return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, name, "PracticePostRace_InRaceday", PhysType.RaceMode.RM_PRACTICE, PhysType.RaceMode.RM_PRACTICE, Overlay.OverlayHelper.RestartType.ToRaceday);
            }
            // Any other message passed through by the timer returns this same overlay.
            return l[name];
        };
        return new Overlay.GenericOverlay(name, vl["empty"].GetVisuals(), timer_update_func(on_timeout, 3f));
    }

    /// <summary>
    /// Practice results shown inside the race day. The menu is reached on Select, or at once on
    /// activation if the times panel fails to initialise or the game is still in splitscreen.
    /// </summary>
    private static Overlay.IOverlay make_practice_postrace_in_raceday(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl)
    {
        string name = "PracticePostRace_InRaceday";
        VSPracticeTimes vspt = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSPracticeTimes>(vl[name]);
        Overlay.UpdateFunc update_func = k => {
            bool go_to_menu = false;
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.LeaveSplitscreenMode();
                // Splitscreen is left first, so the IsSplitscreen check sees the state after
                // leaving.
                if (!vspt.OverlayInit() || Overlay.OverlayHelper.IsSplitscreen()) {
                    go_to_menu = true;
                }
            }
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                go_to_menu = true;
            }
            return go_to_menu ? l[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(PhysType.RaceMode.RM_PRACTICE)] : null;
        };
        return new Overlay.GenericOverlay(vl[name], update_func);
    }

    /// <summary>
    /// Post-qualify update: Select advances the qualify session. It then fades to the race-day menu
    /// for qualify again, or for the race once qualifying is done, restarting in
    /// VRM_SLEEPY_PRACTICE.
    /// </summary>
    private static Overlay.UpdateFunc make_qualify_stage2_update_func(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, string src_overlay_name)
    {
        return k => {
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.LeaveSplitscreenMode();
            }
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                bool qualify_done;
                // If QMAdvance does not report completion, SkipPointlessQualifyStages decides
                // whether qualifying is over. A complete result counts as done with no further
                // check.
                if (PhysDLL.QMAdvance() != PhysType.QMAdvanceResult.IS_COMPLETE) {
                    qualify_done = Overlay.OverlayHelper.SkipPointlessQualifyStages();
                } else {
                    qualify_done = true;
                }
                PhysType.RaceMode next_mode = qualify_done ? PhysType.RaceMode.RM_RACE : PhysType.RaceMode.RM_QUALIFY;
                return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, src_overlay_name, Overlay.OverlayPolicy.GetRaceDayMenuOverlay(next_mode), PhysType.RaceMode.VRM_SLEEPY_PRACTICE, next_mode, Overlay.OverlayHelper.RestartType.ToRaceday);
            }
            return null;
        };
    }

    private static Overlay.IOverlay make_qualify_stage2_overlay(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, string visname)
    {
        return new Overlay.GenericOverlay(vl[visname], make_qualify_stage2_update_func(l, vl, visname));
    }

    /// <summary>
    /// A single qualify round uses the plain stage-2 screen; any other round count uses the session
    /// variant.
    /// </summary>
    private static string get_toplevel_postqualify_name()
    {
        PhysType.QualifyStatus status;
        PhysDLL.QMGetQualifyStatus(out status);
        if (status.round_cnt == 1) {
            return "QualifyPostRace_Stage2";
        }
        return "QualifyPostRace_Stage2_Session";
    }

    private static void add_qualify_postraces(Library l, Overlay.IVisualLibrary vl)
    {
        // A router on empty visuals. It leaves splitscreen when activated and picks the stage-2
        // screen from the round count each time.
        l += new Overlay.GenericOverlay("QualifyPostRace", vl["empty"].GetVisuals(), k => {
            if (k.msg == Overlay.Message.Activate) {
                Overlay.OverlayHelper.LeaveSplitscreenMode();
            }
            return l[get_toplevel_postqualify_name()];
        });
        l += make_qualify_stage2_overlay(l, vl, "QualifyPostRace_Stage2");
        l += make_qualify_stage2_overlay(l, vl, "QualifyPostRace_Stage2_Session");
    }

    /// <summary>
    /// The splitscreen post-race path goes straight to the finish event, fading from "empty", on
    /// its first non-deactivate message.
    /// </summary>
    private static void add_splitscreen_postrace_sequence(Library l, Overlay.IVisualLibrary vl)
    {
        l += new Overlay.GenericOverlay("Splitscreen_RacePostRace", vl["empty"].GetVisuals(), k => {
            if (k.msg != Overlay.Message.Deactivate) {
                return make_fade_transition_to_finishevent(l, vl, "empty");
            }
            return null;
        });
    }

    /// <summary>
    /// Adds practice, qualify, race and splitscreen post-race overlays. The race chain's internal
    /// links are resolved by name when messages arrive.
    /// </summary>
    private static void add_postraces(Library l, Overlay.IVisualLibrary vl)
    {
        l += make_natural_practice_end_overlay(l, vl);
        l += make_practice_postrace_in_raceday(l, vl);
        add_qualify_postraces(l, vl);
        add_racemode_postraces(l, vl);
        add_splitscreen_postrace_sequence(l, vl);
    }

    private static PhysType.RaceMode get_race_mode()
    {
        return PhysDLL.GetRaceMode();
    }

    /// <summary>
    /// Pre-order depth-first walk. When f returns false for a transform, that transform's children
    /// are skipped.
    /// </summary>
    private static void traverse(Transform t, Func<Transform, bool> f)
    {
        if (!f(t)) {
            return;
        }
        for (int i = 0; i < t.childCount; i++) {
            traverse(t.GetChild(i), f);
        }
    }

    /// <summary>
    /// In splitscreen only, deactivates every part of the named pit-options controller's hierarchy
    /// that lacks a VSIsPresentInSplitScreen marker. The root transform is tested too.
    /// </summary>
    private static void configure_pitting_options_for_splitscreen(Overlay.IVisualLibrary vl, string name)
    {
        if (!Overlay.OverlayHelper.IsSplitscreen()) {
            return;
        }
        CautionPittingOptionsController pit_opt = Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionPittingOptionsController>(vl[name]);
        traverse(pit_opt.transform, t => {
            VSIsPresentInSplitScreen present = t.GetComponent<VSIsPresentInSplitScreen>();
            // An unmarked transform is deactivated and its subtree is not visited.
            if (present == null) {
                t.gameObject.SetActive(false);
                return false;
            }
            // A marked transform stays active, and its children are visited only if the marker's
            // traverse_children is true.
            return present.traverse_children;
        });
    }

    /// <summary>
    /// Coroutine that performs the yellow-flag skip. In multiplayer it first waits one frame at a
    /// time until the connection reports zero milliseconds to the SYF point, or the connection is
    /// gone. Single player skips at once.
    /// </summary>
    private static IEnumerator syf_action()
    {
        if (Overlay.OverlayHelper.IsMultiplayer()) {
            while (true) {
                // Yields before checking, so the wait lasts at least one frame.
                yield return null;
                DORNEMEX.GameState.INetGameConnection nc = get_nc();
                if (nc == null) {
                    break;
                }
                uint ms_until_syf = nc.GetMillisecondsUntilSYF();
                if (ms_until_syf == 0u) {
                    break;
                }
            }
        }
        // The physics skip and both notices run however the wait ended, including when the
        // connection was lost.
        PhysDLL.DeitySkipYellowFlag();
        safe_nc_op(nc => {
            nc.NotifySYFComplete();
        });
        DORNEMEXGameMaster.GetGlobal().NotifyCautionSkipped();
    }

    /// <summary>
    /// The per-viewport builders size their cloned libraries and loops by this count.
    /// </summary>
    private static int get_max_viewports()
    {
        return DORNEMEXMath.iMax(1, CarList.GetGlobal().CountPlayers());
    }

    /// <summary>
    /// Counts entries whose current name equals name. The top-level sets use it to check whether
    /// every viewport child has reached a sentinel or a confirmed state.
    /// </summary>
    private static int count_matching_overlays(Overlay.IOverlay[] l, string name)
    {
        int count = 0;
        for (int i = 0; i < l.Length; i++) {
            if (l[i].GetName() == name) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Builds the yellow-flag flow. Each viewport gets entry, pit-option, skip-prompt,
    /// skip-confirmed and summary screens on cloned visuals. A main set holds the leaderboard and
    /// those entries, and a summary set runs until the countdown. The main set fades into the skip
    /// once a skip is allowed and every viewport has confirmed.
    /// </summary>
    private static void add_yf_overlays(Library l, Overlay.IVisualLibrary vl)
    {
        // A null pause-menu name turns off pausing from the yellow-flag key handlers in
        // multiplayer.
        string escmenu_name = Overlay.OverlayHelper.IsMultiplayer() ? null : Overlay.OverlayPolicy.GetYFEscMenuName();
        // A method-group delegate, so each call asks physics again whether the skip may happen
        // now.
        Func<bool> must_skip_now = PhysDLL.DeityCanSkipYellowFlag;
        string[] cloned_names = new string[] { "YellowFlag_SubEntry", "YellowFlag_SubPitOptions", "YellowFlag_SubSkipPrompt", "YellowFlag_SubSkipConfirmed", "YellowFlag_SubSummary" };
        int viewport_count = get_max_viewports();
        List<SplitscreenCloner.LibraryPair> sub_libs = SplitscreenCloner.MakeClonedLibrary(vl, cloned_names, viewport_count);
        for (int i = 0; i < sub_libs.Count; i++) {
            // player_idx is declared inside the loop, so each viewport's lambdas capture their own
            // value.
            int player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(i);
            // Splitscreen trimming of this viewport's cloned pit-options visuals happens before
            // its overlays are built.
            configure_pitting_options_for_splitscreen(sub_libs[i].vl, "YellowFlag_SubPitOptions");
            // lp is loop-local for the same capture reason. The lambdas use it to reach this
            // viewport's own screens.
            SplitscreenCloner.LibraryPair lp = sub_libs[i];
            lp.ol += new Overlay.GenericOverlay(lp.vl["YellowFlag_SubEntry"], k => {
                k = Overlay.OverlayMessage.FilterForFocusPlayer(k, player_idx);
                // Each entry activation resets this player's pit intent to UNSTATED.
                if (k.msg == Overlay.Message.Activate) {
                    PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.UNSTATED);
                }
                // If a skip is allowed now, the skip prompt follows before any key is handled.
                if (must_skip_now()) {
                    return lp.ol["YellowFlag_SubSkipPrompt"];
                }
                if (k.msg == Overlay.Message.Select) {
                    Overlay.OverlayHelper.PlaySound(UISound.Action);
                    return lp.ol["YellowFlag_SubPitOptions"];
                }
                // Cancel records NOT_PITTING and goes to the skip prompt.
                if (k.msg == Overlay.Message.Cancel) {
                    Overlay.OverlayHelper.PlaySound(UISound.Back);
                    PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.NOT_PITTING);
                    return lp.ol["YellowFlag_SubSkipPrompt"];
                }
                return null;
            });
            {
                CautionPittingOptionsController pit_opt = Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionPittingOptionsController>(lp.vl["YellowFlag_SubPitOptions"]);
                lp.ol += new Overlay.GenericOverlay(lp.vl["YellowFlag_SubPitOptions"], k => {
                    k = Overlay.OverlayMessage.FilterForFocusPlayer(k, player_idx);
                    if (k.msg == Overlay.Message.Activate) {
                        pit_opt.SetMode(CautionPittingOptionsController.Mode.All);
                        pit_opt.SetPlayerIndex(player_idx);
                    }
                    if (k.msg == Overlay.Message.Select) {
                        Overlay.OverlayHelper.PlaySound(UISound.Action);
                    }
                    // Select, or a skip becoming allowed, affirms the chosen pit options, records
                    // PITTING and moves on to the skip prompt.
                    if (k.msg == Overlay.Message.Select || must_skip_now()) {
                        pit_opt.AffirmPitOptions();
                        PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.PITTING);
                        return lp.ol["YellowFlag_SubSkipPrompt"];
                    }
                    if (k.msg == Overlay.Message.Cancel) {
                        Overlay.OverlayHelper.PlaySound(UISound.Back);
                        return lp.ol["YellowFlag_SubEntry"];
                    }
                    // Other keys go to the options controller only while it is active and enabled.
                    if (pit_opt.isActiveAndEnabled) {
                        pit_opt.ButtonPress(k);
                    }
                    return null;
                });
            }
            string skip_prompt_name = "YellowFlag_SubSkipPrompt";
            lp.ol += new Overlay.GenericOverlay(lp.vl[skip_prompt_name], k => {
                k = Overlay.OverlayMessage.FilterForFocusPlayer(k, player_idx);
                if (k.msg == Overlay.Message.Select) {
                    Overlay.OverlayHelper.PlaySound(UISound.Action);
                }
                // Select, or a skip becoming allowed, confirms the skip for this viewport.
                if (k.msg == Overlay.Message.Select || must_skip_now()) {
                    return lp.ol["YellowFlag_SubSkipConfirmed"];
                }
                if (k.msg == Overlay.Message.Cancel) {
                    Overlay.OverlayHelper.PlaySound(UISound.Back);
                    return lp.ol["YellowFlag_SubEntry"];
                }
                return null;
            });
            string skip_confirmed_name = "YellowFlag_SubSkipConfirmed";
            lp.ol += new Overlay.GenericOverlay(lp.vl[skip_confirmed_name], k => {
                k = Overlay.OverlayMessage.FilterForFocusPlayer(k, player_idx);
                // Activation records READY_TO_SKIP. Cancel withdraws it with NOT_READY_TO_SKIP,
                // but only while a skip is not yet allowed.
                if (k.msg == Overlay.Message.Activate) {
                    PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.READY_TO_SKIP);
                }
                if (k.msg == Overlay.Message.Cancel && !must_skip_now()) {
                    PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.NOT_READY_TO_SKIP);
                    return lp.ol["YellowFlag_SubSkipPrompt"];
                }
                return null;
            });
            // The per-viewport summary takes no action; the summary set's own update drives the
            // transition away.
            lp.ol += new Overlay.GenericOverlay(lp.vl["YellowFlag_SubSummary"], k => {
                return null;
            });
        }
        // The leaderboard goes first, then each viewport's entry screen. The leaderboard's name
        // never matches the confirmed screen, so only viewport children are counted.
        List<Overlay.IOverlay> main_children = new List<Overlay.IOverlay>();
        {
            CautionLeaderboardController leaderboard = Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionLeaderboardController>(vl["YellowFlag_BeforeSkip"]);
            main_children.Add(new Overlay.GenericOverlay(vl["YellowFlag_BeforeSkip"], k => {
                if (leaderboard.isActiveAndEnabled) {
                    leaderboard.ButtonPress(k);
                }
                return null;
            }));
        }
        for (int i = 0; i < sub_libs.Count; i++) {
            SplitscreenCloner.LibraryPair pair = sub_libs[i];
            main_children.Add(pair.ol["YellowFlag_SubEntry"]);
        }
        {
            Overlay.UpdateFunc default_keyhandler = make_ingame_key_handler_toplevel(l, vl, escmenu_name, "YellowFlag_Main");
            Overlay.OverlaySet yfmain = null;
            Overlay.UpdateFunc main_update = k => {
                // Skips when a skip is allowed and every viewport child is the skip-confirmed
                // screen. For example, with two viewports both must have reached it. The
                // connection is told the skip is starting, then a fade runs syf_action on the way
                // to the summary.
                if (k.msg != Overlay.Message.Deactivate && must_skip_now() && count_matching_overlays(yfmain.GetChildren(), "YellowFlag_SubSkipConfirmed") == sub_libs.Count) {
                    safe_nc_op(nc => {
                        nc.NotifySYFStart();
                    });
                    return new Overlay.FadeTransitionOverlay(l["empty"], syf_action(), l["YellowFlag_Summary"], vl["fade"]);
                }
                return default_keyhandler(k);
            };
            Overlay.IOverlay[] sub_array = main_children.ToArray();
            // The set and the entry overlay each receive their own copy of the original children.
            yfmain = new Overlay.OverlaySet("YellowFlag_Main", main_update, clone_ioverlay_array(sub_array));
            l += yfmain;
            // Each entry activation restores the initial children, so every yellow flag starts
            // from the entry screens.
            l += new Overlay.GenericOverlay("YellowFlag_Entry", vl["empty"].GetVisuals(), k => {
                if (k.msg == Overlay.Message.Activate) {
                    yfmain.KlonkInitialOverlays(clone_ioverlay_array(sub_array));
                }
                return yfmain;
            });
        }
        {
            // The summary set puts the shared summary first, then each viewport's summary screen.
            List<Overlay.IOverlay> summary_children = new List<Overlay.IOverlay>();
            summary_children.Add(new Overlay.GenericOverlay(vl["YellowFlag_SharedSummary"], null));
            for (int i = 0; i < sub_libs.Count; i++) {
                SplitscreenCloner.LibraryPair pair = sub_libs[i];
                summary_children.Add(pair.ol["YellowFlag_SubSummary"]);
            }
            Overlay.UpdateFunc default_keyhandler = make_ingame_key_handler_toplevel(l, vl, escmenu_name, "YellowFlag_Summary");
            Overlay.UpdateFunc summary_update = k => {
                // Once the game master's approximate time to green falls to 4 seconds or less,
                // control goes to the countdown set. Until then, pausing is allowed.
                if (DORNEMEXGameMaster.GetGlobal().GetApproxTimeToGreen() <= 4f) {
                    return l["321Go"];
                }
                return default_keyhandler(k);
            };
            l += new Overlay.OverlaySet("YellowFlag_Summary", summary_update, summary_children.ToArray());
        }
    }

    private static DORNEMEX.GameState.INetGameModel get_ng()
    {
        return DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();
    }

    /// <summary>
    /// Returns null when there is no net game model, and otherwise that model's connection, which
    /// may itself be null.
    /// </summary>
    private static DORNEMEX.GameState.INetGameConnection get_nc()
    {
        DORNEMEX.GameState.INetGameModel ng = get_ng();
        if (ng == null) {
            return null;
        }
        return ng.Connection();
    }

    /// <summary>
    /// Runs op only when a net game model exists, and does nothing otherwise.
    /// </summary>
    private static void safe_ng_op(Action<DORNEMEX.GameState.INetGameModel> op)
    {
        DORNEMEX.GameState.INetGameModel ng = get_ng();
        if (ng == null) {
            return;
        }
        op(ng);
    }

    /// <summary>
    /// Runs op only when a connection exists. Single player calls are therefore no-ops.
    /// </summary>
    private static void safe_nc_op(Action<DORNEMEX.GameState.INetGameConnection> op)
    {
        DORNEMEX.GameState.INetGameConnection nc = get_nc();
        if (nc == null) {
            return;
        }
        op(nc);
    }

    /// <summary>
    /// True while a net game model with a connection exists.
    /// </summary>
    public static bool IsMultiplayerConnectionActive()
    {
        return get_nc() != null;
    }

    /// <summary>
    /// Multiplayer race start coroutine. It stops the landing animation and runs the race restart
    /// to completion, one step per frame. It then pauses until the connection reports the race
    /// start time has come, unpauses, and sends the race-start notice.
    /// </summary>
    private static IEnumerator multiplayer_restart_new_race_mode_action()
    {
        set_landing_anim_active(false);
        IEnumerator e = Overlay.OverlayHelper.RestartNewRaceModeAction(PhysType.RaceMode.RM_RACE, Overlay.OverlayHelper.RestartType.NormalEvent, PhysType.RaceMode.RM_RACE);
        // The restart enumerator's yielded values are ignored; each step only delays this
        // coroutine by one frame.
        while (e.MoveNext()) {
            yield return null;
        }
        // If the connection is gone after the restart, the coroutine ends without pausing or
        // notifying.
        if (get_nc() == null) {
            yield break;
        }
        uint ms_1 = get_nc().GetMillisecondsUntilRaceStart();
        // The pause is applied only if the start time has not already come.
        if (ms_1 > 0u) {
            DORNEMEXPauseController.GetGlobal().Pause();
            while (true) {
                yield return null;
                DORNEMEX.GameState.INetGameConnection nc = get_nc();
                if (nc == null) {
                    break;
                }
                if (nc.GetMillisecondsUntilRaceStart() == 0u) {
                    break;
                }
            }
            // The game is unpaused whether the wait ended by reaching the start time or by losing
            // the connection.
            DORNEMEXPauseController.GetGlobal().Unpause();
        }
        safe_nc_op(nc => {
            nc.NotifyRaceStart();
        });
    }

    /// <summary>
    /// Builds the multiplayer screens. They cover entering the race day, the landing menu and its
    /// leave dialog, the synchronised race start, abandoning, unofficial and official results, and
    /// the return to the lobby.
    /// </summary>
    private static void add_multiplayer_overlays(Library l, Overlay.IVisualLibrary vl)
    {
        IEnumerable<Overlay.IVisual> empty_visuals = vl["empty"].GetVisuals();
        VSMultiplayerPostRace mpr = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerPostRace>(vl["RacePostRace_MultiplayerPostRace"]);
        VSMultiplayerResults mr = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerResults>(vl["RacePostRace_MultiplayerUnofficial"]);
        // Shared check for the landing menu and its dialog. A lost connection abandons the
        // contest. Otherwise the race starts once the remaining time drops under the fade length
        // plus 2.5 seconds. For example, a 0.5-second fade gives a 3000 ms threshold.
        Overlay.UpdateFunc maybe_start_race = k => {
            if (get_nc() == null) {
                return l["AbandonContest"];
            }
            int fade_ms = (int)(1000f * VSFade.FadeDuration());
            int start_threshold_ms = fade_ms + 2500;
            if (get_nc().GetMillisecondsUntilRaceStart() < start_threshold_ms) {
                return l["StartMultiplayerRace"];
            }
            return null;
        };
        l += new Overlay.GenericOverlay("EnterMultiplayerRaceday", empty_visuals, k => {
            // Activation reports loading as complete, with the ghost line time, before moving to
            // the landing menu.
            if (k.msg == Overlay.Message.Activate) {
                float ghostcar_time = DORNEMEXProviderManager.GetGlobal().GetGhostDataProvider().GetGhostLineTime();
                safe_nc_op(nc => {
                    nc.NotifyLoadingIsComplete(ghostcar_time);
                });
            }
            return l["MultiplayerLandingMenu"];
        });
        l += new Overlay.GenericOverlay(vl["MultiplayerLandingMenu"], k => {
            if (k.msg == Overlay.Message.Activate) {
                set_landing_anim_active(true);
            }
            // Cancel opens the lose-progress dialog with maybe_start_race as its idle update, so
            // the race can still start while the dialog is open.
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return Overlay.OverlayHelper.MakeLoseprogressDialogWithIdle(vl, l["MultiplayerLandingMenu"], l["AbandonMultiplayerRace"], DORNEMEXCautionConfirmPresenter.Mode.AbandonMultiplayerRace, maybe_start_race, k.player_idx);
            }
            // The start check runs only on idle (None) messages.
            if (k.msg == Overlay.Message.None) {
                return maybe_start_race(k);
            }
            return null;
        });
        // Uses the landing-menu visuals, so the screen does not change until the fade. The fade
        // runs multiplayer_restart_new_race_mode_action on its way to the race start overlay.
        l += new Overlay.GenericOverlay("StartMultiplayerRace", vl["MultiplayerLandingMenu"].GetVisuals(), k => {
            if (k.msg == Overlay.Message.Activate) {
                return new Overlay.FadeTransitionOverlay(l["StartMultiplayerRace"], multiplayer_restart_new_race_mode_action(), l[Overlay.OverlayPolicy.GetEventStartOverlay(PhysType.RaceMode.RM_RACE, false)], vl["fade"]);
            }
            return null;
        });
        l += new Overlay.GenericOverlay("AbandonMultiplayerRace", empty_visuals, k => {
            if (k.msg == Overlay.Message.Activate) {
                // Disconnects as a user request, then abandons the contest.
                safe_ng_op(ng => {
                    ng.Disconnect(DORNEMEX.GameState.DisconnectReason.UserRequest);
                });
                return l["AbandonContest"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay("MultiplayerPostRace", vl["RacePostRace_MultiplayerPostRace"].GetVisuals(), k => {
            if (k.msg == Overlay.Message.Activate) {
                // Activation reports that the local users have finished.
                safe_nc_op(nc => {
                    nc.NotifyLocalUsersFinishedRace();
                });
            }
            // Once every car has finished, the official results start. Before then, the unofficial
            // results open when the presenter says so.
            if (DORNEMEXProviderManager.GetGlobal().GetRecordProvider().AreAllCarsFinished()) {
                return l["MultiplayerBeginOfficialResults"];
            }
            return mpr.ShouldGoToUnoffficialResults() ? l["RacePostRace_MultiplayerUnofficial"] : null;
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_MultiplayerUnofficial"], k => {
            // Leaves the unofficial results only when all cars have finished and the results
            // screen allows it.
            if (k.msg != Overlay.Message.Deactivate && DORNEMEXProviderManager.GetGlobal().GetRecordProvider().AreAllCarsFinished() && mr.MayLeaveUnofficialResults()) {
                return l["MultiplayerBeginOfficialResults"];
            }
            return null;
        });
        l += new Overlay.GenericOverlay("MultiplayerBeginOfficialResults", empty_visuals, k => {
            if (k.msg == Overlay.Message.Activate) {
                // The contest-over notice for multiplayer is sent here.
                DORNEMEXGameMaster.GetGlobal().NotifyContestOver(false);
            }
            return l["RacePostRace"];
        });
        l += new Overlay.GenericOverlay(vl["RacePostRace_MultiplayerOfficial"], k => {
            // No connection means leaving at once. Otherwise the lobby return is announced and the
            // contest is left when the connection says it is time.
            DORNEMEX.GameState.INetGameConnection nc = get_nc();
            if (nc == null) {
                return l["LeaveContest"];
            }
            if (nc.IsTimeToReturnToLobbyAfterRace()) {
                nc.NotifyReturningToLobby();
                return l["LeaveContest"];
            }
            return null;
        });
    }

    /// <summary>
    /// Starts leaving the contest, then keeps yielding one frame at a time.
    /// </summary>
    private static IEnumerator leave_contest_action()
    {
        Overlay.OverlayHelper.LeaveContest();
        while (true) {
            yield return null;
        }
    }

    /// <summary>
    /// A fade from "empty" to "empty" that runs leave_contest_action.
    /// </summary>
    private static Overlay.IOverlay make_leave_contest_fadeout(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl)
    {
        return new Overlay.FadeTransitionOverlay(l["empty"], leave_contest_action(), l["empty"], vl["fade"]);
    }

    /// <summary>
    /// Opening sequence, advanced one step per message by begin_func. It preloads and then
    /// initialises time of day and prepares physics for the start mode. After a short delay it
    /// removes the black screen and yields the first real overlay; the earlier steps yield null.
    /// </summary>
    private static IEnumerator<Overlay.IOverlay> run_begin_seq(Overlay.IOverlayLibrary l, PhysType.RaceMode start_mode)
    {
        TimeOfDayToggle tod = TimeOfDayToggle.GetGlobal();
        tod.Preload(start_mode);
        // Waits at least 0.5 seconds and until time of day is ready; at 60 frames per second that
        // is at least about 30 updates.
        float elapsed = 0.5f;
        yield return null;
        while (elapsed > 0f || !tod.IsReadyToInitialize()) {
            elapsed -= Time.deltaTime;
            yield return null;
        }
        tod.Initialize(start_mode);
        DORNEMEXDebug.Assert(DORNEMEX.Types.MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.IsInstantiated);
        // Practice starts with physics left as it is. In challenge flow, physics goes straight to
        // race mode with race day off and player cameras. Otherwise it restarts in
        // VRM_SLEEPY_PRACTICE while the game master is told practice.
        if (start_mode != PhysType.RaceMode.RM_PRACTICE) {
            if (Overlay.OverlayHelper.ShouldUseChallengeFlow()) {
                PhysDLL.PhysicsRestartNewRaceMode(PhysType.RaceMode.RM_RACE, PhysType.PhysicsRestartType.PHYSRESTART_CONTINUE);
                DORNEMEXGameMaster.GetGlobal().NotifyNewRaceMode(PhysType.RaceMode.RM_RACE);
                PhysDLL.PhysicsSetRaceday(false);
                DORNEMEXGameMaster.GetGlobal().UnforceAllCameras(DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera);
            } else {
                PhysDLL.PhysicsRestartNewRaceMode(PhysType.RaceMode.VRM_SLEEPY_PRACTICE, PhysType.PhysicsRestartType.PHYSRESTART_CONTINUE);
                DORNEMEXGameMaster.GetGlobal().NotifyNewRaceMode(PhysType.RaceMode.RM_PRACTICE);
            }
        }
        // A second 0.5-second wait comes before the black screen is removed.
        elapsed = 0.5f;
        while (elapsed > 0f) {
            elapsed -= Time.deltaTime;
            yield return null;
        }
        DORNEMEX.Types.MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.Instance.KillBlackScreen();
        // The first overlay is the multiplayer race-day entry in multiplayer. In challenge flow it
        // is the race start overlay. For a track project it is the start mode's race-day menu.
        // Otherwise it is the landing menu.
        if (Overlay.OverlayHelper.IsMultiplayer()) {
            yield return l["EnterMultiplayerRaceday"];
            yield break;
        }
        if (Overlay.OverlayHelper.ShouldUseChallengeFlow()) {
            yield return l[Overlay.OverlayPolicy.GetEventStartOverlay(PhysType.RaceMode.RM_RACE, false)];
            yield break;
        }
        if (Overlay.OverlayHelper.IsTrackProject()) {
            yield return l[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(start_mode)];
            yield break;
        }
        yield return l["LandingMenu"];
    }

    /// <summary>
    /// The enumerator is created once, when the begin overlay is built, so the sequence runs only
    /// once. Each non-deactivate message advances one step; after the last step it returns null.
    /// </summary>
    private static Overlay.UpdateFunc begin_func(Overlay.IOverlayLibrary l, PhysType.RaceMode start_mode)
    {
        IEnumerator<Overlay.IOverlay> e = run_begin_seq(l, start_mode);
        return k => {
            if (k.msg == Overlay.Message.Deactivate) {
                return null;
            }
            if (e.MoveNext()) {
                return e.Current;
            }
            return null;
        };
    }

    /// <summary>
    /// Adds the two exits that run the leave-contest fade.
    /// </summary>
    private static void add_end_glue(Library l, Overlay.IVisualLibrary vl)
    {
        Overlay.IVisualPackage empty = vl["empty"];
        // LeaveContest returns a new fade on every message, not only on activation.
        l += new Overlay.GenericOverlay("LeaveContest", empty.GetVisuals(), k => {
            return make_leave_contest_fadeout(l, vl);
        });
        // AbandonContest returns the fade only on activation.
        l += new Overlay.GenericOverlay("AbandonContest", empty.GetVisuals(), k => {
            if (k.msg == Overlay.Message.Activate) {
                return make_leave_contest_fadeout(l, vl);
            }
            return null;
        });
    }

    /// <summary>
    /// Turns the viewport's mirror on outside splitscreen. In splitscreen get_rear_view_mirror
    /// returns null, so this call changes nothing there.
    /// </summary>
    private static void activate_rear_view_mirror(Overlay.IVisualLibrary vl, int viewport_idx)
    {
        bool active = !Overlay.OverlayHelper.IsSplitscreen();
        RearViewMirror mirror = get_rear_view_mirror(vl, viewport_idx);
        if (mirror != null) {
            mirror.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Does nothing for track projects. Otherwise it starts or stops the landing animation on the
    /// PreRaceAnimations singleton.
    /// </summary>
    private static void set_landing_anim_active(bool b)
    {
        if (Overlay.OverlayHelper.IsTrackProject()) {
            return;
        }
        if (b) {
            DORNEMEX.Types.BaseMonoSingleton<PreRaceAnimations, PreRaceAnimations>.Instance.ActivateLandingAnim();
        } else {
            DORNEMEX.Types.BaseMonoSingleton<PreRaceAnimations, PreRaceAnimations>.Instance.DeactivateLandingAnim();
        }
    }

    /// <summary>
    /// Fade action that stops the landing animation on the way from the landing menu to the race
    /// day.
    /// </summary>
    private static IEnumerator leave_landing_menu_action()
    {
        set_landing_anim_active(false);
        yield break;
    }

    /// <summary>
    /// Landing menu: activation starts the animation. Cancel abandons the contest, and Select fades
    /// to the race-day menu for start_mode.
    /// </summary>
    private static void add_landing_menu(Library l, Overlay.IVisualLibrary vl, PhysType.RaceMode start_mode)
    {
        string name = "LandingMenu";
        l += new Overlay.GenericOverlay(name, vl[name].GetVisuals(), k => {
            if (k.msg == Overlay.Message.Activate) {
                set_landing_anim_active(true);
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                return l["AbandonContest"];
            }
            if (k.msg == Overlay.Message.Select) {
                Overlay.OverlayHelper.PlaySound(UISound.Action);
                return new Overlay.FadeTransitionOverlay(l[name], leave_landing_menu_action(), l[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(start_mode)], vl["fade"]);
            }
            return null;
        });
    }

    public static Overlay.IOverlayLibrary CreateEmptyLibrary()
    {
        return new Library();
    }

    /// <summary>
    /// Builds the complete library in a fixed order. "empty" comes first. The end glue, pause
    /// menus, post-race and top-level static overlays come before the in-game top levels, because
    /// those read some entries right away.
    /// </summary>
    public static Overlay.IOverlayLibrary CreateOverlayLibrary(Overlay.IVisualLibrary vl)
    {
        Library l = new Library();
        l += new Overlay.GenericOverlay(vl["empty"], null);
        add_end_glue(l, vl);
        add_escmenus(l, vl);
        add_postraces(l, vl);
        add_ingame_overlays(l, vl);
        {
            // One set of per-viewport libraries is built and shared by the top-level set of all
            // three modes.
            List<SplitscreenCloner.LibraryPair> sub_libs = make_ingame_overlay_per_player_subs(vl);
            for_all_race_modes(rm => {
                make_ingame_overlay_toplevel(l, vl, sub_libs, rm);
            });
            // Once the per-viewport overlays exist, each viewport's cloned pit options are trimmed
            // for splitscreen and its mirror is turned on or left alone.
            for (int i = 0; i < sub_libs.Count; i++) {
                configure_pitting_options_for_splitscreen(sub_libs[i].vl, "PittingOptions");
                activate_rear_view_mirror(sub_libs[i].vl, i);
            }
        }
        add_raceday_menus(l, vl);
        add_yf_overlays(l, vl);
        add_multiplayer_overlays(l, vl);
        add_landing_menu(l, vl, Overlay.OverlayPolicy.GetRaceDayStartMode());
        return l;
    }

    /// <summary>
    /// Forces the fade to black and returns the begin overlay, which shows the fade visuals while
    /// run_begin_seq steps. It is not added to the library.
    /// </summary>
    public static Overlay.IOverlay MakeBeginOverlay(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, PhysType.RaceMode start_mode)
    {
        Overlay.IVisualPackage fade = vl["fade"];
        Overlay.OverlayHelper.GetComponentFromVisualPackage<VSFade>(fade).ForceBlack();
        return new Overlay.GenericOverlay("begin", fade.GetVisuals(), begin_func(l, start_mode));
    }

    /// <summary>
    /// Builds the multiplayer pause pair outside the library and returns the idle half. The idle
    /// overlay opens the menu when a pause is requested. The menu resumes on Select or Start, and
    /// on Cancel it disconnects and abandons the contest.
    /// </summary>
    public static Overlay.IOverlay GetMPEscMenuOverlay(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl)
    {
        // Both are declared before either lambda so each can return the other; the lambdas read
        // them only after both are assigned.
        Overlay.IOverlay empty = null;
        Overlay.IOverlay escmenu = null;
        empty = new Overlay.GenericOverlay(mp_inactive_escmenu_name, vl["empty"].GetVisuals(), k => {
            if (k.msg != Overlay.Message.Deactivate && should_bring_up_pause_menu(k)) {
                Overlay.OverlayHelper.PlaySound(UISound.Pause);
                return escmenu;
            }
            return null;
        });
        escmenu = new Overlay.GenericOverlay("mp-escmenu", vl["MultiplayerPauseMenu"].GetVisuals(), k => {
            if (k.msg == Overlay.Message.Select || k.msg == Overlay.Message.Start) {
                Overlay.OverlayHelper.PlaySound(UISound.Unpause);
                return empty;
            }
            if (k.msg == Overlay.Message.Cancel) {
                Overlay.OverlayHelper.PlaySound(UISound.Back);
                safe_ng_op(ng => {
                    ng.Disconnect(DORNEMEX.GameState.DisconnectReason.UserRequest);
                });
                return l["AbandonContest"];
            }
            return null;
        });
        return empty;
    }

    /// <summary>
    /// True for any overlay except the idle pause overlay, so keys are consumed only while the menu
    /// is open.
    /// </summary>
    public static bool ShouldMPEscMenuConsumeKeys(Overlay.IOverlay o)
    {
        return o.GetName() != mp_inactive_escmenu_name;
    }

    /// <summary>
    /// Name-keyed overlay list implementing IOverlayLibrary; += mutates and returns the same
    /// instance.
    /// </summary>
    public class Library : Overlay.IOverlayLibrary
    {
        /// <summary>
        /// Insertion order is kept; lookups are linear over the list.
        /// </summary>
        private List<Overlay.IOverlay> m_list;

        public Library()
        {
            m_list = new List<Overlay.IOverlay>(32);
        }

        /// <summary>
        /// Returns the first overlay with the given name. A missing name trips the debug assert and
        /// otherwise returns null.
        /// </summary>
        public Overlay.IOverlay this[string name]
        {
            get {
                Overlay.IOverlay found = m_list.Find(v => v.GetName() == name);
                DORNEMEXDebug.Assert(found != null);
                return found;
            }
        }

        /// <summary>
        /// Asserts the library and overlay are non-null and the name unused, then appends. Because
        /// the same instance is returned, += adds to the library already captured by earlier
        /// lambdas.
        /// </summary>
        public static Library operator +(Library l, Overlay.IOverlay o)
        {
            DORNEMEXDebug.Assert(l != null);
            DORNEMEXDebug.Assert(o != null);
            DORNEMEXDebug.Assert(l.m_list.Find(v => v.GetName() == o.GetName()) == null);
            l.m_list.Add(o);
            return l;
        }
    }

    /// <summary>
    /// Pit stages as get_pitting_state derives them from the driver-status bits. shared_update_func
    /// maps each stage to a pit screen, and any non-None value counts as in the pit lane.
    /// </summary>
    public enum PittingState
    {
        None = 0,
        WantsToPit = 1,
        HasTakenPitFork = 2,
        DrivingToPitStall = 3,
        EnteringPitStall = 4,
        InPitStall = 5,
        Leaving = 6,
    }
}
