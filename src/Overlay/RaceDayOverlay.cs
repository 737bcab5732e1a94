/*
 * Runs the race-day menu for one race mode, offering to start the event, open a per-player garage,
 * skip to the next race mode or leave the track. Update first forwards every message to the garage
 * setup chooser and runs activation setup on Activate. It then maps Select, SecondarySelect,
 * TertiarySelect and Cancel to the next overlay. Garage and garage options screens are built on
 * demand as GenericOverlays whose callbacks filter input to one player and switch between each
 * other. Starting the event goes through a fade transition that restarts physics in the chosen
 * mode and may play an intro movie.
 */
using Overlay;
using System;
using System.Collections.Generic;
using DORNEMEX;
using System.Collections;

namespace Overlay
{
    class RaceDayOverlay : IOverlay
    {
        private string m_name;
        private IEnumerable<IVisual> m_vis;
        private IVisualLibrary m_vl;
        private IOverlayLibrary m_lib;
        private PhysType.RaceMode m_rm;
        private VSGarageSetupChooser m_garage_setup_chooser;

        public RaceDayOverlay(IOverlayLibrary l, IVisualLibrary vl, PhysType.RaceMode rm)
        {
            m_name = OverlayPolicy.GetRaceDayMenuOverlay(rm);
            m_rm = rm;
            m_vl = vl;
            m_lib = l;
            m_vis = vl[m_name].GetVisuals();
            // The chooser is taken from the same visual package as this menu's visuals.
            m_garage_setup_chooser = OverlayHelper.GetComponentFromVisualPackage<VSGarageSetupChooser>(m_vl[OverlayPolicy.GetRaceDayMenuOverlay(m_rm)]);
        }

        IOverlay make_garage(int player_idx)
        {
            // The garage component is fetched when the screen is built and is then captured by the
            // callback.
            var garage = OverlayHelper.GetComponentFromVisualPackage<VSGarage>(m_vl["Garage"]);

            return new GenericOverlay(m_vl["Garage"],
                (k) =>
                {
                    // Filter for Controller1 or Controller2 (P1 or P2).
                    k = OverlayMessage.FilterForFocusPlayer(k, player_idx);
                    
                    // Activation binds the garage to the player who opened it.
                    if (k.msg == Message.Activate)
                    {
                        garage.SetSubjectPlayer(player_idx);
                    }

                    if (garage.isActiveAndEnabled)
                    {
                        garage.ButtonPress(k);
                    }

                    if (k.msg == Message.Select)
                    {
                        OverlayHelper.PlaySound(UISound.Action);
                        return make_garage_options(player_idx);
                    }
                    else if (k.msg == Message.Cancel)
                    {
                        OverlayHelper.PlaySound(UISound.Back);
                        // Leaving with unsaved changes asks for confirmation and returns to this
                        // menu; without changes it returns straight here.
                        if (garage.IsDirty())
                        {
                            return OverlayHelper.MakeGarageSetupConfirmDialog(m_vl, this, true, k.player_idx);
                        }
                        return this;
                    }
                    else if (k.msg == Message.TertiarySelect)
                    {
                        OverlayHelper.PlaySound(UISound.AltAction);
                        // Opens the confirm dialog with a fresh garage screen as its target and
                        // false as its flag, unlike the Cancel path.
                        return OverlayHelper.MakeGarageSetupConfirmDialog(m_vl, make_garage(player_idx), false, k.player_idx);
                    }
                    // Every other message returns null from the callback.
                    return null;
                });
        }

        IOverlay make_garage_options(int player_idx)
        {
            // Uses the component from the Garage package, although the visuals come from
            // GarageOptions.
            var garage_opt =  OverlayHelper.GetComponentFromVisualPackage<VSGarage>(m_vl["Garage"]);

            return new GenericOverlay(m_vl["GarageOptions"],
                (k) =>
                {
                    // Filter for Controller1 or Controller2 (P1 or P2).
                    k = OverlayMessage.FilterForFocusPlayer(k, player_idx);

                    if (garage_opt.isActiveAndEnabled)
                    {
                        garage_opt.ButtonPress(k);
                    }

                    if (k.msg == Message.Cancel)
                    {
                        OverlayHelper.PlaySound(UISound.Back);
                        // Cancel rebuilds the garage screen rather than reusing an earlier one.
                        return make_garage(player_idx);
                    }
                    return null;
                });
        }

        private bool should_restart_qualify_sequence()
        {
            if (m_rm == PhysType.RaceMode.RM_QUALIFY)
            {
                PhysType.QualifyStatus st;
                PhysDLL.QMGetQualifyStatus(out st);

                // Returns true only in qualifying, before the qualify sequence has been
                // initialised.
                return st.state == PhysType.QMState.Uninitialized;
            }
            return false;
        }

        private static void ensure_qualify_mode_is_completed()
        {
            PhysType.QualifyStatus st;
            PhysDLL.QMGetQualifyStatus(out st);
            if (st.state == PhysType.QMState.InProgress)
            {
                // Marks each remaining stage complete and advances until the manager reports
                // IS_COMPLETE.
                do
                {
                    PhysDLL.QMNotifyQualifyStageIsComplete(false);
                }
                while (PhysDLL.QMAdvance() != PhysType.QMAdvanceResult.IS_COMPLETE);
            }
        }

        private static void set_raceday_anim_active(bool b)
        {
            // No race-day animation runs in a track project or in splitscreen.
            if (OverlayHelper.IsTrackProject())
            {
                return;
            }

            if (OverlayHelper.IsSplitscreen())
            {
                return;
            }

            if (b)
            {
                PreRaceAnimations.Instance.ActivateRacedayAnim();
            }
            else
            {
                PreRaceAnimations.Instance.DeactivateRacedayAnim();
            }
        }

        private bool should_reload_ai_skill()
        {
            // Race and qualify modes exclude each other, so at most one AI reload runs per
            // activation, and forced hard AI skips both.
            return (m_rm == PhysType.RaceMode.RM_RACE) && !DORNEMEXProviderManager.GetGlobal().IsForcingHardAI();
        }

        private bool should_reload_ai_skill_qualify()
        {
            return (m_rm == PhysType.RaceMode.RM_QUALIFY) && !DORNEMEXProviderManager.GetGlobal().IsForcingHardAI();
        }

        private void on_activate()
        {
            // This runs before LeaveSplitscreenMode, so the animation is not started when the menu
            // activates while still in splitscreen.
            set_raceday_anim_active(true);

            if (should_reload_ai_skill())
            {
                // The race rating is derived from player 0's qualifying place.
                int qualify_place = OverlayHelper.GetPlayerQualifyPlace(0);
                int rating = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().CalcRaceRating(qualify_place);
                OverlayHelper.ReloadAiSkill(rating);
            }

            if (should_reload_ai_skill_qualify())
            {
                OverlayHelper.ReloadAiSkill(DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().CalcQualifyRating());
            }

            // A fresh qualify sequence is started once, and stages with nothing to do are then
            // skipped.
            if (should_restart_qualify_sequence())
            {
                PhysDLL.QMStartQualifySequence();
                OverlayHelper.SkipPointlessQualifyStages();
            }

            OverlayHelper.LeaveSplitscreenMode();
        }

        private IEnumerator restart_new_race_mode_action(bool do_intro_movie)
        {
            set_raceday_anim_active(false);

            // RM_NULL restarts as VRM_SLEEPY_RACE, while the lighting still uses the stored mode.
            PhysType.RaceMode restart_rm = m_rm == PhysType.RaceMode.RM_NULL ? PhysType.RaceMode.VRM_SLEEPY_RACE : m_rm;
            PhysType.RaceMode lighting_rm = m_rm;
            yield return OverlayHelper.RestartNewRaceModeAction(restart_rm, OverlayHelper.RestartType.NormalEvent, lighting_rm);

            if (do_intro_movie)
            {
                var mp = OverlayHelper.GetComponentFromVisualPackage<VSMoviePlayer>(m_vl["RaceIntro"]);
                mp.StartPlaying();

                // Waits frame by frame until the player reports that the movie is playing.
                while (!mp.IsMoviePlayingOK())
                {
                    yield return null;
                }
            }
        }

        private IOverlay make_restart_new_race_mode_overlay()
        {
            // The coroutine is created here, but as an iterator it runs only when the transition
            // enumerates it, and the next overlay depends on whether the movie plays.
            bool play_race_intro_movie = OverlayHelper.ShouldPlayRaceIntroMovie(m_rm);
            return new FadeTransitionOverlay(
                    /* this: */m_lib[m_name],
                    /* do:   */restart_new_race_mode_action(play_race_intro_movie),
                    /* next: */m_lib[OverlayPolicy.GetEventStartOverlay(m_rm, play_race_intro_movie)],
                    /* curt: */m_vl["fade"]
                );
        }

        public IOverlay Update(OverlayMessage k)
        {
            // The chooser sees every message, including those handled below.
            m_garage_setup_chooser.ButtonPress(k);

            if (k.msg == Message.Activate)
            {
                on_activate();
            }

            if (k.msg == Message.Select)
            {
                OverlayHelper.PlaySound(UISound.Action);
                return make_restart_new_race_mode_overlay();
            }
            else if (k.msg == Message.SecondarySelect && VSGarageButton.IsGarageButtonActive())
            {
                // The garage opens only for a player whose button is active, and other players
                // hear a Bonk.
                if (VSGarageButton.IsGarageButtonActiveForPlayer(k.player_idx))
                {
                    OverlayHelper.PlaySound(UISound.AltAction);
                    return make_garage(k.player_idx);
                }
                else
                {
                    OverlayHelper.PlaySound(UISound.Bonk);
                }
            }
            else if(k.msg == Message.TertiarySelect)
            {
                // In race mode TertiarySelect does nothing; other modes restart in
                // VRM_SLEEPY_PRACTICE and open the next enabled mode's race-day menu, lit for that
                // mode.
                if (m_rm != PhysType.RaceMode.RM_RACE)
                {
                    OverlayHelper.PlaySound(UISound.AltAction);
                    if (m_rm == PhysType.RaceMode.RM_QUALIFY)
                    {
                        // An unfinished qualifying session is forced to complete before moving on.
                        ensure_qualify_mode_is_completed();
                    }

                    var restart_rm = PhysType.RaceMode.VRM_SLEEPY_PRACTICE;
                    var next_rm = OverlayPolicy.GetNextEnabledRaceMode(m_rm);
                    var lighting_rm = next_rm;
                    return OverlayHelper.MakeFadeRestartOverlay(m_lib, m_vl, m_name, OverlayPolicy.GetRaceDayMenuOverlay(next_rm), restart_rm, lighting_rm, OverlayHelper.RestartType.ToRaceday);
                }
            }
            else if (k.msg == Message.Cancel)
            {
                OverlayHelper.PlaySound(UISound.Back);
                // Passes this menu and the AbandonContest overlay to the leave-track dialog.
                return OverlayHelper.MakeLeaveTrackDialog(m_vl, this, m_lib["AbandonContest"], null, k.player_idx);
            }

            // Messages not handled above keep this menu current.
            return this;
        }

        string IOverlay.GetName()
        {
            return m_name;
        }

        IEnumerator<IVisual> IOverlay.GetVisuals()
        {
            return m_vis.GetEnumerator();
        }
    }
}
