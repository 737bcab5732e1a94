/*
 * Provides static helpers that overlay code uses to build confirm dialogs, restart race modes,
 * drive cameras and find components inside visual packages. Dialog factories return GenericOverlay
 * instances whose handlers first filter input to one focus player and then map Affirm, Cancel or
 * idle messages to the next overlay. The restart path is a coroutine: RestartNewRaceModeAction
 * runs pre-restart bookkeeping, optional time-of-day loading, the physics restart and camera
 * setup, and other coroutines and FadeTransitionOverlay drive it by calling MoveNext. State comes
 * from global singletons such as the game master, options hub and car list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using PhysType;

namespace Overlay
{
public class OverlayHelper
{
    public enum RestartType
    {
        NormalEvent,
        ToRaceday,
        EntireWeekend,
    }

    /// <summary>
    /// Set by outside code; LeaveContest does nothing at all while this is null.
    /// </summary>
    public static System.Action LeaveContestHandler;

    public static bool IsSplitscreen()
    {
        // More than one local player counts as splitscreen.
        return CarList.GetGlobal().CountPlayers() > 1;
    }

    /// <summary>
    /// Does nothing outside splitscreen, so single-player callers may call it unconditionally.
    /// </summary>
    public static void EnterSplitscreenMode()
    {
        if (!IsSplitscreen()) { return; }
        // Switching to mode through the library instantly does the switch (and does not perform a transition, like switching modes manually
        // via the RaceCameraManager), but lodwise (and possibly other systems...) depends on something that currently only the RCP performs.
        RaceCameras.RaceCameraPackage.Instance.SetMode(RaceCameras.VIEW_MODE.SPLIT);
    }

    public static void LeaveSplitscreenMode()
    {
        if (!IsSplitscreen()) { return; }
        // Switching to mode through the library instantly does the switch (and does not perform a transition, like switching modes manually
        // via the RaceCameraManager), but lodwise (and possibly other systems...) depends on something that currently only the RCP performs.
        RaceCameras.RaceCameraPackage.Instance.SetMode(RaceCameras.VIEW_MODE.SINGLE);
    }

    public static bool IsMultiplayer()
    {
        return DORNEMEXOptionsHub.GetGlobal().IsMultiplayer();
    }

    /// <summary>
    /// Returns the player's qualifying place, or the racing car count when the result is not valid.
    /// For example, with 40 racing cars and no valid result, the player is placed 40th.
    /// </summary>
    public static int GetPlayerQualifyPlace(int player_idx)
    {
        DetailedQualifyResult player_qr;

        PhysDLL.QMGetQualifyResult(out player_qr, DORNEMEXGameMaster.GetGlobal().GetPlayerCar(player_idx));

        return (player_qr.is_valid) ? player_qr.place : CarList.GetGlobal().GetRacingCarCount();
    }

    /// <summary>
    /// Marks complete and advances past every stage with no player in it. Returns true if
    /// qualifying ends while skipping, and false once a stage with a player is current, including
    /// when the current stage already has one.
    /// </summary>
    public static bool SkipPointlessQualifyStages()
    {
        while (!PhysDLL.QMIsAnyPlayerParticipatingInCurrentStage())
        {
            // Each skipped stage is reported as finished normally rather than early before
            // advancing.
            PhysDLL.QMNotifyQualifyStageIsComplete(/*was_early*/ false);

            if (PhysDLL.QMAdvance() == PhysType.QMAdvanceResult.IS_COMPLETE)
            {
                return true;
            }
        }
        return false;
    }

    // This feels rather ownership-transfery for a static function... this could plausibly be a static factory
    public static IOverlay MakeLoseprogressDialogWithIdle(IVisualLibrary vl, IOverlay cancel_to, IOverlay affirm_to,
        DORNEMEXCautionConfirmPresenter.Mode mode, UpdateFunc idle_f, int focus_player)
    {
        const string vsname = "LoseProgressConfirmWindow";
        // The presenter is configured once, when the dialog is built, so the mode shown matches
        // the mode the handler checks.
        DORNEMEXCautionConfirmPresenter p
            = GetComponentFromVisualPackage<DORNEMEXCautionConfirmPresenter>(vl[vsname]);
        p.SetMode(mode);

        PlaySound(UISound.Warning);

        return new GenericOverlay(
            vl[vsname],
            k => { k = OverlayMessage.FilterForFocusPlayer(k, focus_player);
            switch (k.msg)
            {
                case Message.Affirm:
                    PlaySound(UISound.Action);
                    // Only the qualify sim and DNF result modes end the contest on affirm; other
                    // modes just move on to affirm_to.
                    if (mode == DORNEMEXCautionConfirmPresenter.Mode.QualifySimResults ||
                        mode == DORNEMEXCautionConfirmPresenter.Mode.QualifyDNFResults)
                    {
                        DORNEMEXGameMaster.GetGlobal().NotifyContestOver(false);
                    }
                    return affirm_to;

                case Message.Cancel:
                    // With no cancel_to, Cancel plays no sound and falls through to return null.
                    if (cancel_to != null)
                    {
                        PlaySound(UISound.Back);
                        return cancel_to;
                    }
                    break;

                case Message.None:
                    // An idle callback, when given, decides the result for frames with no message.
                    if (idle_f != null)
                    {
                        return idle_f(k);
                    }
                    break;
            }
            return null; }
        );
    }

    public static IOverlay MakeLoseprogressDialog(IVisualLibrary vl, IOverlay cancel_to, IOverlay affirm_to,
        DORNEMEXCautionConfirmPresenter.Mode mode,
        int focus_player)
    {
        // Same dialog with no idle callback, so Message.None always returns null.
        return MakeLoseprogressDialogWithIdle(vl, cancel_to, affirm_to, mode, null, focus_player);
    }

    public static IOverlay MakeLeaveTrackDialog(IVisualLibrary vl, IOverlay cancel_to, IOverlay affirm_to,
        System.Action affirm_extra_actions,
        int focus_player)
    {
        const string vsname = "LeaveTrackConfirm";
        return new GenericOverlay(
            vl[vsname],
            k => {
                k = OverlayMessage.FilterForFocusPlayer(k, focus_player);
            switch (k.msg)
            {
                case Message.Affirm:
                    PlaySound(UISound.Action);
                    // Extra actions run before affirm_to is returned.
                    if (affirm_extra_actions != null) { affirm_extra_actions(); }
                    return affirm_to;

                case Message.Cancel:
                    PlaySound(UISound.Back);
                    // Unlike the lose-progress dialog, Cancel is handled even when cancel_to is
                    // null.
                    return cancel_to;

                default:
                    break;
            }

            return null; }
        );
    }

    public static IOverlay MakeGarageSetupConfirmDialog(
        IVisualLibrary vl, IOverlay next_screen, bool should_apply_setup,
        int focus_player)
    {
        const string vsname = "GarageSetupConfirm";
        IVisualPackage garage = vl["Garage"];
        // The garage component is looked up once, when the dialog is built, and captured by the
        // handler.
        VSGarage vsgarage = GetComponentFromVisualPackage<VSGarage>(garage);
        return new GenericOverlay(
                vl[vsname],
                k => {
                    k = OverlayMessage.FilterForFocusPlayer(k, focus_player);
                    IOverlay next = null;
                    switch (k.msg)
                    {
                        // Only Affirm saves the setup; Cancel leads to the same next_screen
                        // without saving.
                        case Message.Affirm:
                            vsgarage.SaveGarageSetup();
                            PlaySound(UISound.Action);
                            next = next_screen;
                            break;

                        case Message.Cancel:
                            PlaySound(UISound.Back);
                            next = next_screen;
                            break;
                    }
                    // The setup is applied only when a choice was made and next_screen is
                    // non-null, so idle frames never touch physics.
                    if (next != null && should_apply_setup)
                    {
                        vsgarage.ApplyGarageSetupToPhysics();
                    }
                    return next;
                });
    }

    public static void ReloadAiSkill(int rating)
    {
        DORNEMEXGameMaster.GetGlobal().ReloadAiSkill(rating);
    }

    public static bool IsChaseMode()
    {
        // Checks that standings exist before asking whether the player is in the chase.
        return DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()
            && DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().IsPlayerInChase();
    }

    /// <summary>
    /// Coroutine: none of the body runs until the first MoveNext, so building it does not restart
    /// anything. An RM_INVALID mode skips the physics restart but still sets cameras and the
    /// raceday flag.
    /// </summary>
    public static IEnumerator RestartNewRaceModeAction(PhysType.RaceMode rm, RestartType frt, PhysType.RaceMode time_of_day_rm)
    {
        DORNEMEXGameMaster.GetGlobal().NotifyAboutToRestartRaceMode();
        if (rm != RaceMode.RM_INVALID)
        {
            if (frt == RestartType.EntireWeekend)
            {
                // A full-weekend restart reloads AI skill from the effective track rating and
                // withdraws the last submitted race results, if a standings handler exists.
                ReloadAiSkill(DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().GetEffectiveRating());
                var sr = DORNEMEX.GameState.GSProxy.gameState.GetStandingsResultsHandler();
                if (sr != null)
                {
                    sr.RemoveLastSubmittedRaceResults(DORNEMEXOptionsHub.GetGlobal().GetEventInfo());
                }
            }

            if (time_of_day_rm != RaceMode.RM_INVALID)
            {
                var tod = TimeOfDayToggle.GetGlobal();
                if (tod != null)
                {
                    tod.Preload(time_of_day_rm);
                    // Yields one frame at a time until the time-of-day system is ready, then
                    // initializes it.
                    while (!tod.IsReadyToInitialize())
                        yield return null;
                    tod.Initialize(time_of_day_rm);
                }
            }

            {
                PhysicsRestartType restart_type = (frt == RestartType.EntireWeekend) ?
                    PhysicsRestartType.PHYS_RESTART_ENTIREWEEKEND
                    : PhysicsRestartType.PHYS_RESTART_NORMAL;
                // Unpauses before the physics restart.
                DORNEMEXPauseController.GetGlobal().Unpause();
                PhysDLL.PhysicsRestartNewRaceMode(rm, restart_type);
                DORNEMEXGameMaster.GetGlobal().NotifyNewRaceMode(rm);
            }
        }
        // Both ToRaceday and EntireWeekend count as raceday; only NormalEvent does not.
        bool is_raceday = (frt != RestartType.NormalEvent);
        if (is_raceday)
        {
            // Raceday leaves splitscreen and puts every camera on the pit box; a normal event
            // hands cameras back to the players.
            LeaveSplitscreenMode();
            DORNEMEXGameMaster.GetGlobal().ForceAllCameras(CameraTypeEnum.CAMERA_PITBOX);
        }
        else
        {
            DORNEMEXGameMaster.GetGlobal().UnforceAllCameras(DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera);
        }
        PhysDLL.PhysicsSetRaceday(is_raceday);
    }

    /// <summary>
    /// Runs the restart coroutine to completion, yielding once per step, then sets up the trophy
    /// victory sequence the same way.
    /// </summary>
    public static IEnumerator SetupVictorySequenceAndRestartNewRaceMode(
        IVisualLibrary vl, PhysType.RaceMode rm, RestartType rt, PhysType.RaceMode time_of_day_rm)
    {
        IEnumerator restart_rma = RestartNewRaceModeAction(rm, rt, time_of_day_rm);
        while (restart_rma.MoveNext())
            yield return null;

        VSTrophy vst = GetComponentFromVisualPackage<VSTrophy>(vl["RacePostRace_TrophyTransitionOn"]);
        IEnumerator setup_vseq = vst.SetUpVictorySequence();
        while (setup_vseq.MoveNext())
            yield return null;
    }

    public static IOverlay MakeFadeRestartOverlay(
        IOverlayLibrary l, IVisualLibrary vl, string from_overlay, string to_overlay, PhysType.RaceMode rm, PhysType.RaceMode time_of_day_rm,
        RestartType rt)
    {
        // The restart coroutine is only created here; the fade overlay decides when its steps run.
        return new FadeTransitionOverlay(l[from_overlay], RestartNewRaceModeAction(rm, rt, time_of_day_rm), l[to_overlay], vl["fade"]);
    }

    /// <summary>
    /// For example, qualify gives "SubScreenPostQualify", and a single-screen race falls back to
    /// the sentinel name "RaceReadyForPostRace".
    /// </summary>
    public static string GetPlayerPostRaceOverlay(PhysType.RaceMode rm)
    {
        if (rm == RaceMode.RM_QUALIFY)
        {
            return "SubScreenPostQualify";
        }
        else if (rm == RaceMode.RM_RACE && OverlayHelper.IsSplitscreen())
        {
            return "SubScreenPostRace";
        }
        return OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(rm);
    }

    /// <summary>
    /// Consumes the enumerator and returns the first component of type T found on a
    /// VisualComponent, skipping visuals of other kinds; returns null if none match.
    /// </summary>
    public static T GetComponentFromVisuals<T>(IEnumerator<IVisual> e) where T : Component
    {
        while (e.MoveNext())
        {
            VisualComponent vc = e.Current as VisualComponent;
            if (vc == null) { continue; }
            T t = vc.gameObject.GetComponent<T>();
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }

    public static T GetComponentFromVisualPackage<T>(IVisualPackage l) where T : Component
    {
        return GetComponentFromVisuals<T>(l.GetVisuals().GetEnumerator());
    }

    public static T GetComponentFromOverlay<T>(IOverlay l) where T: Component
    {
        return GetComponentFromVisuals<T>(l.GetVisuals());
    }

    public static void TellPracticePostraceToCacheLaptimes(IVisualLibrary vl)
    {
        VSPracticeTimes vspt = GetComponentFromVisualPackage<VSPracticeTimes>(
            vl["PracticePostRace_InRaceday"]);
        // Reads the practice post-race visual used on raceday, the same name OverlayPolicy gives
        // for quitting practice.
        vspt.StorePracticeTimes();
    }

    public static void LeaveContest()
    {
        if (LeaveContestHandler != null)
        {
            // Leaves the track and shuts down replay camera effects before calling the handler.
            DORNEMEXProviderManager.GetGlobal().LeaveTrack();
            DORNEMEX.PlatformProxy.platformFeatures.GetReplayCameraEffects().Shutdown();
            LeaveContestHandler();
        }
    }

    public static void PlaySound(UISound s)
    {
        UISoundPlayer.Play(s);
    }

    public static void ForceToFinishEventCamera(int viewport_idx)
    {
        CameraTypeEnum finish_line_camera = CameraTypeEnum.CAMERA_FINISHLINE;

        // Forces the finish-line camera only when that viewport is not already using it.
        if (DORNEMEXGameMaster.GetGlobal().GetCameraType(viewport_idx) != finish_line_camera)
        {
            DORNEMEXGameMaster.GetGlobal().ForceCamera(viewport_idx, finish_line_camera);
        }
    }

    public static bool ShouldUseChallengeFlow()
    {
        // A scenario being set is what selects the challenge flow.
        return (DORNEMEXOptionsHub.GetGlobal().GetScenario() != null);
    }

    public static bool ShouldPlayRaceIntroMovie(PhysType.RaceMode rm)
    {
        DORNEMEX.GameState.GameStatePolicy gsp = DORNEMEX.GameState.GSProxy.gameState.GetGameStatePolicy();

        // the race mode param is now used to determine if this is for the Race
        // phase; the other device used to recognize this was timing_mode,
        // but Heat 5 timing overlay implementation provides Race phases (Tap
        // start, RaceIntro, sometimes other things) for other timing modes,
        // and the race intro should not play then... so actually using the
        // race phase here.

        return gsp.shouldPlayRaceIntro
            && gsp.allowedToPlayRaceIntroForCurrentLeague()
            && rm == RaceMode.RM_RACE;
    }

    public static bool IsCarFinished(int car_idx)
    {
        return DORNEMEXProviderManager.GetGlobal().GetRecordProvider()
            .IsCarFinished(car_idx);
    }

    public static bool IsAnyCarFinished()
    {
        return DORNEMEXProviderManager.GetGlobal().GetRecordProvider()
            .IsAnyCarFinished();
    }

    public static bool IsTrackProject()
    {
        return !DORNEMEX.Globals.AppManager.AppRunModeIsGameProject();
    }

    /// <summary>
    /// Players and viewports map one to one by index: player i uses viewport i.
    /// </summary>
    public static int GetDefaultPlayerForViewport(int viewport_idx)
    {
        return viewport_idx;
    }

    public static int GetDefaultViewportForPlayer(int player_idx)
    {
        return player_idx;
    }

    public static GameObject FindOverlayObject()
    {
        // GameObject.Find returns null when no active object has this name.
        return GameObject.Find("OverlayCanvas");
    }
}
}
