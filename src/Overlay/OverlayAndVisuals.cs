/*
 * Defines overlays, the screen states that take input messages and return the overlay that should
 * run next, plus the engine that applies those switches. FundamentalOverlayUpdate feeds a message,
 * and on a switch deactivates and hides the old overlay, shows the new one and sends it Activate,
 * repeating while activation redirects further. OverlaySet runs several overlays side by side, and
 * FadeTransitionOverlay is a stepped coroutine that fades out one overlay, runs an action and
 * fades in another. All visibility changes go through the global Framework's visual manager.
 */
using System.Collections.Generic;
using System.Collections;

namespace Overlay
{
    public class GenericOverlay : IOverlay
    {
        readonly string                          m_name;
        readonly IEnumerable<IVisual>            m_vis;
        readonly UpdateFunc                      m_update;

        public GenericOverlay(string name, IEnumerable<IVisual> vis_list, UpdateFunc f)
        {
            m_name   = name;
            m_vis    = vis_list;
            m_update = f;
        }

        public GenericOverlay(IVisualPackage package, UpdateFunc f) : this(package.GetName(), package.GetVisuals(), f) { }

        string IOverlay.GetName()
        {
            return m_name;
        }

        IEnumerator<IVisual> IOverlay.GetVisuals()
        {
            return m_vis.GetEnumerator();
        }

        IOverlay IOverlay.Update(OverlayMessage k)
        {
            // Either a null delegate or a null result keeps this overlay current.
            if (m_update != null)
            {
                IOverlay ret = m_update(k);
                if (ret != null)
                    return ret;
            }
            return this;
        }
    }

    public class OverlaySet : IOverlay
    {
        readonly string          m_name;
        readonly IOverlay[]      m_l;
        readonly UpdateFunc      m_update;

        public OverlaySet(string name, UpdateFunc f, params IOverlay[] o)
        {
            m_name = name;
            m_l = o;
            m_update = f;
        }


        static IVisualManager get_vm()
        {
            return Framework.Global().GetVisualManager();
        }

        public static IOverlay FundamentalOverlayUpdate(IOverlay orig, OverlayMessage k)
        {
            IOverlay memo = orig;

            bool init = true;
            // The watchdog caps the chain at 5000 switches; if it runs out, the original overlay
            // is returned.
            int watchdog = 5000;
            while (watchdog-- > 0)
            {
                IOverlay sel = memo.Update(k);
                if (memo == sel)
                    return memo;

                // The triggering message is cleared once it causes a switch, so neither the new
                // overlay nor later children of an OverlaySet sharing the object handle it again.
                k.Consume();
                IVisualManager vm = OverlaySet.get_vm();
                DORNEMEXDebug.Assert(vm != null);
                DORNEMEXDebug.Assert(sel != null);
                DORNEMEXDebug.Assert(memo != null);
                {
                    memo.Update(OverlayMessage.Deactivate);
                    vm.SetVisibility(memo.GetVisuals(), Vis.Off, TransitionType.Animated);

                    vm.SetVisibility(sel.GetVisuals(), Vis.On, TransitionType.Animated);
                }
                if (sel == orig && init)
                    init = false;
                memo = sel;

                // The new overlay is updated with Activate on the next pass; if it answers with
                // yet another overlay the loop switches again, otherwise the loop returns it.
                k = OverlayMessage.Activate;
            }
            return orig;
        }

        public void InitialPresent()
        {
            IVisualManager vm = OverlaySet.get_vm();

            // Visuals are shown instantly for the starting layout, then Activate goes through this
            // set's own Update so each child runs through FundamentalOverlayUpdate.
            for(int i = 0; i < m_l.Length; i++)
            {
                IOverlay o = m_l[i];
                vm.SetVisibility(o.GetVisuals(), Vis.On, TransitionType.Instant);
            }
            IOverlay p = this;
            p.Update(OverlayMessage.Activate);
        }

        public void KlonkInitialOverlays(IOverlay[] ol)
        {
            DORNEMEXDebug.Assert(ol.Length == m_l.Length);
            for (int i = 0; i < ol.Length; i++)
            {
                IOverlay orig = m_l[i];
                IOverlay copy = ol[i];
                if (orig == copy)
                    continue;
                else
                    m_l[i] = copy;
            }
        }

        public IOverlay[] GetChildren()
        {
            return m_l;
        }

        string IOverlay.GetName()
        {
            return m_name;
        }

        IEnumerator<IVisual> IOverlay.GetVisuals()
        {
            for (int i = 0; i < m_l.Length; i++)
            {
                IEnumerator<IVisual> ve = m_l[i].GetVisuals();
                while(ve.MoveNext())
                {
                    yield return ve.Current;
                }
            }
            yield break;
        }

        IOverlay IOverlay.Update(OverlayMessage k)
        {
            for (int i = 0; i < m_l.Length; i++)
            {
                // Each child gets the same message object and may be replaced by the overlay it
                // switches to; a child that switches consumes the message, so later children and
                // m_update see None.
                m_l[i] = OverlaySet.FundamentalOverlayUpdate(m_l[i], k);
            }
            if(m_update != null)
            {
                IOverlay ret = m_update(k);
                if (ret != null)
                    return ret;
            }
            return this;
        }
    }

    public class FadeTransitionOverlay : IOverlay
    {
        IOverlay                                m_cur;
        readonly IVisualPackage                     m_fade_vis;
        readonly IEnumerator<IOverlay>              m_update;

        public FadeTransitionOverlay(IOverlay from, IEnumerator action, IOverlay to, IVisualPackage fade_package)
        {
            m_cur = from;
            m_fade_vis = fade_package;
            // The iterator body does not run until the first Update, so the fade starts when this
            // overlay is first updated, not when it is built.
            m_update = update_func(from, to, action, fade_package.GetVisuals());
        }

        IEnumerator<IOverlay> update_func(IOverlay from, IOverlay to, IEnumerator action, IEnumerable<IVisual> fade_ve)
        {
            IVisualManager vm = Framework.Global().GetVisualManager();
            vm.SetVisibility(fade_ve.GetEnumerator(), Vis.On, TransitionType.Animated);
            // Keeps the outgoing overlay updating with None until the fade visuals are fully on;
            // each pass takes one Update call.
            do
            {
                from = OverlaySet.FundamentalOverlayUpdate(from, OverlayMessage.None);
                yield return from;
            }
            while (!vm.IsCompletelyVis(fade_ve.GetEnumerator(), Vis.On));

            vm.SetVisibility(from.GetVisuals(), Vis.Off, TransitionType.Instant);
            from.Update(OverlayMessage.Deactivate);

            if(action != null)
            {
                // The action advances one step per Update while the fade stays fully on, and the
                // outgoing overlay is still reported as current.
                IEnumerator x = new DORNEMEX.Utility.Coroutines.NestedCoroutineIterator(action);
                while(x.MoveNext())
                {
                    yield return from;
                }
            }

            // The incoming overlay is shown instantly and activated under the fade, then updated
            // with None until the fade is fully off.
            vm.SetVisibility(to.GetVisuals(), Vis.On, TransitionType.Instant);
            to = OverlaySet.FundamentalOverlayUpdate(to, OverlayMessage.Activate);
            vm.SetVisibility(fade_ve.GetEnumerator(), Vis.Off, TransitionType.Animated);
            do
            {
                to = OverlaySet.FundamentalOverlayUpdate(to, OverlayMessage.None);
                yield return to;
            }
            while (!vm.IsCompletelyVis(fade_ve.GetEnumerator(), Vis.Off));

            yield break;
        }

        string IOverlay.GetName()
        {
            return m_fade_vis.GetName();
        }

        /// <summary>
        /// Reports the fade visuals plus those of whichever overlay is current when enumeration
        /// reaches them.
        /// </summary>
        IEnumerator<IVisual> IOverlay.GetVisuals()
        {
            {
                IEnumerator<IVisual> ve = m_fade_vis.GetVisuals().GetEnumerator();
                while (ve.MoveNext())
                {
                    yield return ve.Current;
                }
            }
            {
                IEnumerator<IVisual> ve = m_cur.GetVisuals();
                while (ve.MoveNext())
                {
                    yield return ve.Current;
                }
            }    
            yield break;
        }

        IOverlay IOverlay.Update(OverlayMessage k)
        {
            if(m_update.MoveNext())
            {
                m_cur = m_update.Current;
                return this;
            }
            else
            {
                // When the coroutine ends, the incoming overlay, possibly replaced during the
                // fade, takes over from this one.
                return m_cur;
            }
        }
    }
}
