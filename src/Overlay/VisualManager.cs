/*
 * Tracks every visual it has been asked about and drives their show and hide transitions.
 * SetVisibility only records the desired state. The per-frame Update applies it, starting a new
 * transition coroutine when needed and otherwise stepping the running one, and IsCompletelyVis
 * reports when a visual has settled.
 */
using System.Collections.Generic;
using System.Collections;

namespace Overlay
{
    public class VisualManager : IVisualManager
    {
        private class VisualXtionInfo
        {
            private IVisual            m_vis;
            private IEnumerator    m_xtion;
            private Vis             m_state;
            private TransitionType     m_tt;
            private Vis     m_desired_state;
            private TransitionType     m_desired_tt;
            public const Vis DefaultVisibilityState = Vis.Off;

            public VisualXtionInfo(IVisual visual)
            {
                m_vis            = visual;
                m_xtion          = null;
                m_state          = Vis.Off;
                m_tt             = TransitionType.Instant;
                m_desired_state  = m_state;
                m_desired_tt     = m_tt;
            }

            public void Update()
            {
                bool changed = false;
                if (m_state != m_desired_state ||
                    m_desired_tt != m_tt)
                {
                    // A new transition starts when the state differs or Instant is requested; a
                    // switch from Instant to Animated with the same state only records the type.
                    // For example, an On visual mid-animation that is asked for On Instant
                    // restarts as an instant transition.
                    changed = m_state != m_desired_state || m_desired_tt == TransitionType.Instant;
                    m_state = m_desired_state;
                    m_tt = m_desired_tt;
                }

                if(changed)
                {
                    // The new coroutine replaces any running one and is first stepped on the next
                    // Update.
                    m_xtion = new DORNEMEX.Utility.Coroutines.NestedCoroutineIterator(m_vis.StartTransition(m_state, m_tt));
                }
                else if (m_xtion != null)
                {
                    if (!m_xtion.MoveNext())
                    {
                        m_xtion = null;
                    }
                }
            }

            public void SetVisibility(Vis v, TransitionType tt)
            {
                m_desired_state = v;
                m_desired_tt    = tt;
            }

            public bool IsCompletelyVis(Vis v)
            {
                // A visual has settled when its recorded state matches and no transition is still
                // running.
                return v == m_state && m_xtion == null;
            }
        };
        Dictionary<IVisual, VisualXtionInfo> m_dict;

        public VisualManager()
        {
            m_dict = new Dictionary<IVisual, VisualXtionInfo>();
        }

        VisualXtionInfo get_xi(IVisual v)
        {
            VisualXtionInfo ret;
            if (!m_dict.TryGetValue(v, out ret))
            {
                // Unknown visuals get an entry on first use, even from a query, starting Off with
                // no transition, so they count as completely Off.
                ret = new VisualXtionInfo(v);
                m_dict.Add(v, ret);
            }
            return ret;
        }

        void set_visibility(IVisual v, Vis vis, TransitionType tt)
        {
            VisualXtionInfo xi = get_xi(v);
            xi.SetVisibility(vis, tt);
        }

        bool is_completely_vis(IVisual v, Vis vis)
        {
            VisualXtionInfo xi = get_xi(v);
            return xi.IsCompletelyVis(vis);
        }

        void IVisualManager.SetVisibility(IEnumerator<IVisual> ve, Vis v, TransitionType tt)
        {
            while (ve.MoveNext())
            {
                IVisual va = ve.Current;
                set_visibility(va, v, tt);
            }
        }

        bool IVisualManager.IsCompletelyVis(IEnumerator<IVisual> v, Vis vis)
        {
            while (v.MoveNext())
            {
                IVisual va = v.Current;
                if (!is_completely_vis(va, vis))
                    return false;
            }
            return true;
        }

        public void Update()
        {
            // Entries are never removed, so every visual ever seen is stepped on each call.
            foreach (VisualXtionInfo xi in m_dict.Values)
            {
                xi.Update();
            }
        }
    }
}
