/*
 * Abstract MonoBehaviour base for a vertical-list control that steps through values with the
 * Increment and Decrement coroutines, each told whether it sits at an edge, and shows arrow state
 * for the low and high ends. It keeps one data item in m_data and answers the list's enabled,
 * selectable and visible queries by passing them to that item. SetTitle, OnInteracted and
 * GetAttachPoint come with do-nothing defaults.
 */
using System.Collections;

using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public abstract class AMachVListSwitchable : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable
    {
        /// <summary>
        /// Stays null until a subclass assigns it. The three explicit queries below dereference it,
        /// so it must be set before they are called.
        /// </summary>
        protected IMachMenuButtonDisplayable m_data;

        public abstract IEnumerator Increment(bool is_at_edge);

        public abstract IEnumerator Decrement(bool is_at_edge);

        public abstract void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);
    
        public abstract void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge);

        public abstract void SetEnabled(bool enable);

        public abstract void SetData(IMachMenuButtonDisplayable data);

        public abstract void OnSelected();

        public abstract void OnDeselected();

        public virtual void SetTitle(string title)
        {
            // by default, do nothing.  derived classes will sometimes override if they want to do something here.
        }

        /// <summary>
        /// Always null, so callers get no attach point from these controls.
        /// </summary>
        GameObject IMachVListControlDisplayable.GetAttachPoint()
        {
            return null;
        }

        public virtual void OnInteracted()
        {
            // by default, do nothing.
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
}
