/*
 * Abstract MonoBehaviour base for a vertical-list control with the same members as the switchable
 * base. Here the enabled, selectable and visible queries are public virtual, so subclasses can
 * replace them. OnInteracted and GetAttachPoint are abstract, so each subclass must supply them.
 * The queries pass through to m_data, which stays null until a subclass assigns it.
 */
using System.Collections;

using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public abstract class AMachVerticalListBase : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable
    {
        protected IMachMenuButtonDisplayable m_data;

        public virtual bool IsEnabled()
        {
            return m_data.IsEnabled();
        }

        public virtual bool IsSelectable()
        {
            return m_data.IsSelectable();
        }

        public virtual bool IsVisible()
        {
            return m_data.IsVisible();
        }

        public virtual void SetTitle(string title)
        {
            // do nothing.
        }

        public abstract void SetData(IMachMenuButtonDisplayable data);

        public abstract void OnSelected();

        public abstract void OnDeselected();

        public abstract void OnInteracted();

        public abstract IEnumerator Increment(bool is_at_edge);

        public abstract IEnumerator Decrement(bool is_at_edge);

        public abstract void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);
    
        public abstract void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge);

        public abstract void SetEnabled(bool enable);

        public abstract GameObject GetAttachPoint();
    }
}
