/*
 * Shows a lap panel for four seconds after the viewport's focus car completes a lap, and an empty
 * panel otherwise. The NewLapEvent handler sets the countdown and Update lowers it each frame. The
 * callback shared by both child overlays picks the lap panel while the countdown is positive.
 */
using Overlay;
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX;

namespace Overlay
{
    class LapPanelOverlay : IOverlay
    {
        private string m_name;
        private IOverlay m_os;
        private float m_visible_duration;
        private IOverlay m_lap_panel;
        private IOverlay m_empty;
        private int m_viewport_idx;

        public LapPanelOverlay(IVisualLibrary vl, string name, string panel_name, int viewport_idx)
        {
            m_viewport_idx = viewport_idx;
            m_name = name;

            m_visible_duration = 0.0f;

            m_lap_panel = new GenericOverlay("lap-panel-sub", vl[panel_name].GetVisuals(), this.child_update);
            m_empty = new GenericOverlay("lap-panel-empty", vl["empty"].GetVisuals(), this.child_update);

            // The set starts out holding only the empty panel.
            m_os = new OverlaySet("lap-panel-os", null, new IOverlay[] { m_empty });

            DORNEMEXProviderManager.GetGlobal().GetRecordProvider().NewLapEvent += notify_new_lap;
        }

        public string GetName()
        {
            return m_name;
        }

        public IEnumerator<IVisual> GetVisuals()
        {
            return m_os.GetVisuals();
        }


        public IOverlay Update(OverlayMessage k)
        {
            if (k.msg == Message.Deactivate || k.msg == Message.Activate)
            {
                // Activation or deactivation clears any remaining display time.
                m_visible_duration = 0.0f;
            }

            // The countdown keeps falling below zero, and only its sign matters.
            m_visible_duration -= Time.deltaTime;

            IOverlay r = m_os.Update(k);
            DORNEMEXDebug.Assert(r == m_os);

            return this;
        }

        private IOverlay child_update(OverlayMessage k)
        {
            return m_visible_duration > 0.0f ? m_lap_panel : m_empty;
        }

		static bool qualify_is_time_limited()
		{
            PhysType.QualifyStatus st;
            PhysDLL.QMGetQualifyStatus(out st);
            return st.is_time_limited;
        }

        void notify_new_lap(int car, int lap, float time, int pos)
        {
            var player = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
            if (car != player)
            {
                return;
            }

            // Lap 0 shows the panel only in qualifying that is not time limited, and in every
            // other mode it is ignored.
            if (lap == 0)
            {
                if (PhysDLL.GetRaceMode() != PhysType.RaceMode.RM_QUALIFY || qualify_is_time_limited())
                {
                    return;
                }
            }

            // A later lap restarts the full four seconds.
            m_visible_duration = 4.0f;
        }
    }

}
