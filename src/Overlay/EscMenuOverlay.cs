/*
 * Runs the pause menu for one focus player: activation pauses the game and sets the header, and
 * input then resumes play, restarts the event or quits it. Resuming returns the overlay named by
 * SetReturnToOverlay. Restart and quit pick their targets from the current race mode, and outside
 * practice each goes through a lose-progress confirmation dialog. Lap times read from the physics
 * library decide which qualifying dialog appears. The visuals come either from a given package or
 * from the library entry named for the race mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Overlay
{
    class EscMenuOverlay : IOverlay, IEscMenuOverlay
    {
        readonly string                       m_name;   
        readonly IEnumerable<IVisual>         m_vis;
        readonly IVisualLibrary                       m_vl;
        readonly IOverlayLibrary                      m_lib;
        readonly Text                                 m_title_text;
        /// <summary>
        /// Name of the overlay to resume into; it is cleared after each resume, so it must be set
        /// again before the next Deactivate or Start.
        /// </summary>
        string                                  m_return_to_overlay;
        /// <summary>
        /// Index of the player whose input drives this menu; other players' messages are filtered
        /// out, and it supplies the P-number in the splitscreen title.
        /// </summary>
        int                                         m_player_idx;

        public EscMenuOverlay(IVisualPackage vp, IOverlayLibrary l, IVisualLibrary vl)
        {
            m_name = vp.GetName();
            m_vl = vl;
            m_lib = l;
            m_vis = vp.GetVisuals();
            // The header text is looked up once here; if no visual has a "HeaderText" child,
            // update_title does nothing.
            m_title_text = find_title_text(m_vis.GetEnumerator());
        }

        public EscMenuOverlay(IOverlayLibrary l, IVisualLibrary vl, PhysType.RaceMode rm)
        {
            m_name = OverlayPolicy.GetEscMenuName(rm);
            m_vl = vl;
            m_lib = l;
            m_vis = vl[m_name].GetVisuals();
            m_title_text = find_title_text(m_vis.GetEnumerator());
        }

        static float get_fastest_lap_time_for_car(int car)
        {
            PhysType.LCarStats stats = new PhysType.LCarStats();
            PhysDLL.LMPhysicsGetCarStats(stats, car);
            return stats.fastest_lap;
        }

        static bool did_car_complete_any_laps(int car)
        {
            // A lap counts only if the fastest lap time exceeds one second, so a stats value of 0
            // reads as no lap completed.
            return get_fastest_lap_time_for_car(car) > 1.0f;
        }

        static bool did_all_player_cars_complete_at_least_one_lap()
        {
            // Returns false at the first player car without a lap; with zero players the loop does
            // not run and the result is true.
            DORNEMEXGameMaster game_master = DORNEMEXGameMaster.GetGlobal();
            int num_players = game_master.GetPlayerCount();
            for(int i = 0; i < num_players; ++i)
                if(!did_car_complete_any_laps(game_master.GetPlayerCar(i)))
                    return false;
            return true;
        }

        static Text find_title_text(IEnumerator<IVisual> v)
        {
            // Returns the first "HeaderText" found, searching each visual's hierarchy in
            // enumeration order, or null once the visuals run out.
            while(v.MoveNext())
            {
                Component c = v.Current as Component;
                Text title_text = DORNEMEXUtil.GetChildComponentInHierarchyWithName<Text>(c.transform, "HeaderText");
                if(title_text != null)
                    return title_text;
            }
            return null;
        }

        void IEscMenuOverlay.SetReturnToOverlay(string name)
        {
            m_return_to_overlay = name;
        }

        void IEscMenuOverlay.SetFocusPlayer(int player_idx)
        {
            m_player_idx = player_idx;
        }

        void update_title()
        {
            if(m_title_text == null)
                return;
            string new_title = "PAUSED";
            // For example, focus player 0 in splitscreen gives "P1  PAUSED"; outside splitscreen
            // the title stays "PAUSED".
            if(OverlayHelper.IsSplitscreen())
                new_title = "P" + (m_player_idx + 1) +  "  PAUSED";
            m_title_text.text = new_title;
        }

        IOverlay IOverlay.Update(OverlayMessage k)
        {
            // Other players' control messages become None here, so only system messages and the
            // focus player's input reach the branches below.
            k = OverlayMessage.FilterForFocusPlayer(k, m_player_idx);

            if(k.msg == Message.Activate)
            {
                DORNEMEXPauseController pause_controller = DORNEMEXPauseController.GetGlobal();
                pause_controller.Pause();
                update_title();
            }
            // Start resumes the same way as Deactivate. Deactivate also arrives from
            // OverlaySet.FundamentalOverlayUpdate whenever this menu hands over to another
            // overlay, such as the confirmation dialogs below, so that handover also unpauses the
            // game and clears the return name.
            if(k.msg == Message.Deactivate || k.msg == Message.Start)
            {
                OverlayHelper.PlaySound(UISound.Unpause);

                DORNEMEXPauseController pause_controller = DORNEMEXPauseController.GetGlobal();
                pause_controller.Unpause();

                DORNEMEXDebug.Assert(m_return_to_overlay != null);
                IOverlay ret = m_lib[m_return_to_overlay];
                m_return_to_overlay = null;
                return ret;
            }
            if(k.msg == Message.TertiarySelect)
            {
                OverlayHelper.PlaySound(UISound.AltAction);

                // The restart passes the current race mode as both the new and the previous mode,
                // and aims at that mode's event start overlay.
                PhysType.RaceMode prev_rm = PhysDLL.GetRaceMode();
                if(prev_rm != PhysType.RaceMode.RM_QUALIFY)
                {
                    // we handle the practice mode differently
                    IOverlay race_restart = OverlayHelper.MakeFadeRestartOverlay(m_lib,
                                                                                 m_vl,
                                                                                 "empty",
                                                                                 OverlayPolicy.GetEventStartOverlay(prev_rm, false),
                                                                                 prev_rm,
                                                                                 prev_rm,
                                                                                 OverlayHelper.RestartType.NormalEvent);
                    if(prev_rm == PhysType.RaceMode.RM_PRACTICE)
                        return race_restart;

                    return OverlayHelper.MakeLoseprogressDialog(m_vl,
                                                                this,
                                                                race_restart,
                                                                DORNEMEXCautionConfirmPresenter.Mode.RaceRestart,
                                                                m_player_idx);
                }

                // In qualifying, if every player car has a lap the dialog offers the simulated
                // results, otherwise the DNF results, and either way leads to "QualifyPostRace".
                var confirm_mode = did_all_player_cars_complete_at_least_one_lap() ? DORNEMEXCautionConfirmPresenter.Mode.QualifySimResults : DORNEMEXCautionConfirmPresenter.Mode.QualifyDNFResults;
                return OverlayHelper.MakeLoseprogressDialog(m_vl,
                                                            this,
                                                            m_lib["QualifyPostRace"],
                                                            confirm_mode,
                                                            m_player_idx);
            }
            if(k.msg == Message.Cancel)
            {
                OverlayHelper.PlaySound(UISound.Back);

                PhysType.RaceMode prev_rm = PhysDLL.GetRaceMode();
                // Quitting practice stays in practice mode; every other mode exits to RM_PRERACE,
                // so quitting RM_QUALIFY gives RM_PRERACE.
                PhysType.RaceMode exit_rm = (prev_rm == PhysType.RaceMode.RM_PRACTICE) ? PhysType.RaceMode.RM_PRACTICE : PhysType.RaceMode.RM_PRERACE;
                PhysType.RaceMode prev_mode_as_system_sim_mode = prev_rm;
                IOverlay event_quit = OverlayHelper.MakeFadeRestartOverlay(m_lib,
                                                                           m_vl,
                                                                           "empty",
                                                                           OverlayPolicy.GetEventQuitOverlay(prev_rm),
                                                                           exit_rm,
                                                                           prev_mode_as_system_sim_mode,
                                                                           OverlayHelper.RestartType.ToRaceday);
                if(prev_rm == PhysType.RaceMode.RM_PRACTICE)
                {
                    // Asks for the practice lap times to be cached, then quits without a
                    // confirmation dialog.
                    OverlayHelper.TellPracticePostraceToCacheLaptimes(m_vl);
                    return event_quit;
                }
                // In the challenge flow the quit target becomes the "LeaveContest" overlay instead
                // of the fade restart built above.
                if(OverlayHelper.ShouldUseChallengeFlow())
                    event_quit = m_lib["LeaveContest"];
                // Qualifying uses the qualify-abandon wording; all other non-practice modes get
                // race-abandon.
                DORNEMEXCautionConfirmPresenter.Mode confirm_mode = (prev_rm == PhysType.RaceMode.RM_QUALIFY ? DORNEMEXCautionConfirmPresenter.Mode.QualifyAbandon : DORNEMEXCautionConfirmPresenter.Mode.RaceAbandon);
                return OverlayHelper.MakeLoseprogressDialog(m_vl,
                                                            this,
                                                            event_quit,
                                                            confirm_mode,
                                                            m_player_idx);
            }

            // Any other message keeps the menu open.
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
