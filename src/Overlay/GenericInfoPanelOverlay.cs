/*
 * Cycles a player's information panel through two configured sets of panels, with a short blank
 * gap between panels. RaceInfo steps through the left set and CarInfo through the right set, and
 * each set ends with a shared no-panel entry. Every panel is a GenericOverlay whose callback
 * returns m_cur, and Update switches m_cur between the empty panel and the chosen next panel using
 * a 0.25 s countdown. A race-mode restart event returns the panel to the configured default.
 */
using Overlay;
using System;
using System.Collections.Generic;
using DORNEMEX;
using UnityEngine;

namespace Overlay
{
    /// <summary>
    /// These are names looked up in the visual library, and when nopanel_panel is null,
    /// default_panel fills the no-panel slot.
    /// </summary>
    class InfoPanelConfig
    {
        public string default_panel;
        public string nopanel_panel;
        public string[] left_set;
        public string[] right_set;
    }

    class GenericInfoPanelOverlay : IOverlay
    {
        private IOverlay                m_empty;

        private IOverlay                m_os;
        private IOverlay                m_cur;
        private IOverlay                m_next;
        private float                   m_empty_t;

        private IOverlay[]              m_cur_set;
        private int                     m_idx;

        private IOverlay[]              m_default_set;
        private int                     m_default_idx;

        private IOverlay[]              m_left;
        private IOverlay[]              m_right;

        private string                  m_name;

        private int                     m_controlling_player_idx;

        private const float EMPTY_TIME = 0.25f;

        public GenericInfoPanelOverlay(IVisualLibrary vl, PhysType.RaceMode rm, InfoPanelConfig cfg, int viewport_idx)
        {
            m_controlling_player_idx = OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);

            m_name = OverlayPolicy.GetInfoPanelName(rm);
            m_empty = create_generic_panel_overlay(vl, "empty");

            var nopanel = create_generic_panel_overlay(vl, cfg.nopanel_panel != null ? cfg.nopanel_panel : cfg.default_panel);
            m_left = create_generic_panel_overlay_array(vl, cfg.left_set, nopanel);
            m_right = create_generic_panel_overlay_array(vl, cfg.right_set, nopanel);

            // The default panel is searched for in the left set first, so a name present in both
            // sets resolves to the left set.
            if (find_index(m_left, cfg.default_panel , out m_default_idx))
            {
                m_default_set = m_left;
            }
            else if (find_index(m_right, cfg.default_panel , out m_default_idx))
            {
                m_default_set = m_right;
            }
            else
            {
                DORNEMEXDebug.Assert(false);
            }

            reset_current_overlay();

            // m_cur is the empty panel at this point, because reset_current_overlay has just run.
            m_os = new OverlaySet("info-panel-ctl", null, new IOverlay [] { m_cur } );

            // After a race-mode restart the panel starts again from the default, behind the empty
            // gap.
            DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
        }


        public string GetName()
        {
            return m_name;
        }

        public IEnumerator<IVisual> GetVisuals()
        {
            return m_os.GetVisuals();
        }

        private void reset_current_overlay()
        {
            m_cur_set = m_default_set;
            m_idx = m_default_idx;
            m_next = m_cur_set[m_idx];
            m_cur = m_empty;
            m_empty_t = EMPTY_TIME;
        }

        private void notify_new_race_mode(PhysType.RaceMode rm)
        {
            reset_current_overlay();
        }

        public IOverlay Update(OverlayMessage k)
        {
            k = OverlayMessage.FilterForFocusPlayer(k, m_controlling_player_idx);

            if (k.msg == Message.CarInfo || k.msg == Message.RaceInfo)
            {
                // Pressing the key for the set already shown advances cyclically, while switching
                // sets starts at index 0. Example: a left_set of two names gives an array of
                // three, so repeated RaceInfo presses visit 0, 1, the no-panel slot, then 0 again.
                IOverlay[] chosen_set = k.msg == Message.RaceInfo ? m_left : m_right;
                if (chosen_set != m_cur_set)
                {
                    m_idx = 0;
                }
                else
                {
                    m_idx = (m_idx + 1) % chosen_set.Length;
                }
                m_cur_set = chosen_set;
                m_next = m_cur_set[m_idx];
                
                // A press shows the next panel at once only after the gap has fully elapsed;
                // otherwise it restarts the gap, so rapid presses keep the empty panel up.
                if (m_cur == m_empty && m_empty_t <= 0.0f)
                {
                    m_cur = m_next;
                }
                else
                {
                    m_cur = m_empty;
                    m_empty_t = EMPTY_TIME;
                }
            }
            else if (m_cur == m_empty)
            {
                // The countdown uses the frame time, so it advances only on frames where Update is
                // called.
                m_empty_t -= Time.deltaTime;
                if (m_empty_t < 0.0f)
                {
                    m_cur = m_next;
                }
            }

            m_os.Update(k);
            return this;
        }


        private IOverlay child_update(OverlayMessage k)
        {
            return m_cur;
        }

        private IOverlay create_generic_panel_overlay(IVisualLibrary vl, string name)
        {
            return new GenericOverlay(vl[name], this.child_update);
        }

        private IOverlay[] create_generic_panel_overlay_array(IVisualLibrary vl, string[] name, IOverlay nopanel_overlay)
        {
            IOverlay[] arr = new IOverlay[name.Length + 1];
            for (int i = 0; i < name.Length; ++i)
            {
                arr[i] = create_generic_panel_overlay(vl, name[i]);
            }
            arr[arr.Length - 1] = nopanel_overlay;
            return arr;
        }

        private static bool find_index(IOverlay[] a, string v, out int idx)
        {
            // Matches each overlay's GetName against the configured name, and -1 means no match
            // was found.
            idx = System.Array.FindIndex(a, x => (x.GetName()) == v);
            return idx != -1;
        }
    }
}
