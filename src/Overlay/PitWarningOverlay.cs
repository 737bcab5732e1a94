/*
 * Shows a pit warning in one viewport for 2.75 seconds after a pit speed event or a wrong-pit-lane
 * event for that viewport. The event handler puts the chosen warning into m_curr and restarts the
 * countdown, and Update lowers the countdown each frame. The shared callback shows m_curr while
 * the countdown is positive and the empty panel otherwise.
 */
using Overlay;
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX;

namespace Overlay
{
    class PitWarningOverlay : IOverlay
    {
        private string m_name;
        private IOverlay m_os;
        /// <summary>
        /// Keeps the last warning after the countdown ends, but it is shown only while time
        /// remains.
        /// </summary>
        private IOverlay m_curr;
        private IOverlay m_speed_warning;
        private IOverlay m_wrong_lane_warning;
        private IOverlay m_empty;
        private float m_visible_duration;
        private int m_viewport_idx;

        private const float DISPLAY_DEFAULT = 2.75f;

        public PitWarningOverlay(IVisualLibrary vl, string name, int viewport_idx)
        {
            m_viewport_idx = viewport_idx;
            m_name = name;
            m_visible_duration = 0.0f;

            m_speed_warning = new GenericOverlay("pit-speed-warning-sub", vl["Pitting_SpeedWarning"].GetVisuals(), this.child_update);
            m_wrong_lane_warning = new GenericOverlay("pit-wrong-lane-warning-sub", vl["Pitting_WrongLaneWarning"].GetVisuals(), this.child_update);
            m_empty = new GenericOverlay("pit-warning-empty", vl["empty"].GetVisuals(), this.child_update);

            m_os = new OverlaySet("pit-warning-os", null, new IOverlay[] { m_empty, m_speed_warning, m_wrong_lane_warning} );
            m_curr = m_empty;

            var evt_prov = DORNEMEXProviderManager.GetGlobal().GetEventProvider();
            evt_prov.ViewportEvent += NotifyPitEntryWarning;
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
            // The decrement comes before the Deactivate check, so deactivation still ends with
            // exactly zero.
            m_visible_duration -= Time.deltaTime;
            if (k.msg == Message.Deactivate)
            {
                m_visible_duration = 0;
            }

            m_os.Update(k);
            return this;
        }

        private IOverlay child_update(OverlayMessage k)
        {
            return m_visible_duration > 0 ? m_curr : m_empty;
        }

        private void NotifyPitEntryWarning(int viewport_idx, NHostData.ViewportEvent evt)
        {
            if (viewport_idx != m_viewport_idx)
            {
                return;
            }

            IOverlay new_overlay;
            switch (evt)
            {
				case NHostData.ViewportEvent.BGVE_PIT_SPEED_WARNING:
				    new_overlay = m_speed_warning;
				    break;
			    case NHostData.ViewportEvent.BGVE_WRONG_PIT_LANE:
				    new_overlay = m_wrong_lane_warning;
				    break;
                // Other viewport events leave the current warning and the countdown unchanged.
                default:
                    new_overlay = null;
                    break;
            }

            if (new_overlay != null)
            {
                m_curr = new_overlay;
                // A new warning replaces any shown one and restarts the full time, even when the
                // same warning repeats.
                m_visible_duration = DISPLAY_DEFAULT;
            }
        }
    }
}
