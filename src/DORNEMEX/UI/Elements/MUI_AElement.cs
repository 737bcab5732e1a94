/*
 * Selectable element that carries a typed value. `Awake` computes a selection id only if a value
 * was already set, and `Start` caches the parent `CanvasGroup`. Interaction raises
 * `e_onInteraction` with the value, but only while that group is interactable. Select and deselect
 * notify the tracker first and then their events. `BaseButtonElement` makes the selection id the
 * value's text.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace DORNEMEX.UI.Elements
{
    public abstract class AElement<T> : ABaseElement, IMUI_Selectable 
    {
        private T m_value;
        /// <summary>
        /// Becomes true on the first value set and is never cleared.
        /// </summary>
        private bool m_value_set { get; set; }

        IMUI_SelectionTracker m_selection_tracker;

        private CanvasGroup m_parent_canvas_group;
        virtual protected bool m_disabled { get { return false; } }


        private void check_for_unset_value(string caller)
        {
        }
        
        public bool element_value_has_been_set()
        {
            return m_value_set;
        }

        virtual protected void SetSelectionID()
        {
        }

        virtual public string GetSelectionID()
        {
            return null;
        }

        /// <summary>
        /// A value assigned before `Awake` gets its selection id here; otherwise
        /// `SetElementValueExplicitly` sets it later.
        /// </summary>
        protected sealed override void Awake()
        {
            if (m_value_set)
            {
                SetSelectionID();
            }
            Element_Awake();
        }

        protected sealed override void Start()
        {
            m_parent_canvas_group = this.GetComponentInParent<CanvasGroup>();
            Element_Start();
        }

        public T GetElementValue()
        {
            check_for_unset_value("GetElementValue");
            return m_value;
        }

        /// <summary>
        /// Leaves the selection id unchanged, unlike `SetElementValueExplicitly`.
        /// </summary>
        protected void SetElementValue(T val)
        {
            m_value = val;
            m_value_set = true;
        }

        protected void SetElementValueExplicitly(T val)
        {
            m_value = val;
            m_value_set = true;
            SetSelectionID();
        }

        public event System.Action<T> e_onInteraction;
        /// <summary>
        /// Fetches the `CanvasGroup` lazily in case `Start` has not run yet. A `CanvasGroup` must
        /// exist on this object or a parent. Events are dropped while it is not interactable.
        /// </summary>
        protected void OnInteractionEvent()
        {
            if (m_parent_canvas_group == null)
            {
                m_parent_canvas_group = this.GetComponentInParent<CanvasGroup>();
            }
            if (!m_parent_canvas_group.interactable)
            {
                return;
            }
            check_for_unset_value("TriggerInteractionEvent");
            if (e_onInteraction != null)
            {
                e_onInteraction(m_value);
            }
        }

        public event System.Action<T> e_onSelected;
        public event System.Action<T> e_onDeselected;

        virtual public void SetSelectionTracker(IMUI_SelectionTracker sel)
        {
            m_selection_tracker = sel;
        }

        virtual public bool IsDisabled()
        {
            return m_disabled;
        }

        /// <summary>
        /// The tracker learns of the selection before event listeners run.
        /// </summary>
        virtual public void OnSelect(BaseEventData d = null)
        {
            if (m_selection_tracker != null)
            {
                m_selection_tracker.SetCurrentSelection(this);
            }
            if (e_onSelected != null)
                e_onSelected(m_value);
        }

        virtual public void OnDeselect(BaseEventData d)
        {
            if (m_selection_tracker != null)
            {
                m_selection_tracker.NotifyOfDeselection(this);
            }
            if(e_onDeselected != null)
            {
                e_onDeselected(m_value);
            }
        }
    }

    public abstract class BaseButtonElement<T> : AElement<T>
    {
        private string m_selection_id;
        /// <summary>
        /// The id is the value's text; for example, the int value 3 gives "3".
        /// </summary>
        protected sealed override void SetSelectionID()
        {
            m_selection_id = GetElementValue().ToString();
        }

        public sealed override string GetSelectionID()
        {
            return m_selection_id;
        }
    }



    public abstract class AIntElement : AElement<int>
    {
    }

    public abstract class AFloatElement : AElement<float>
    {
    }

    public abstract class AStringElement : AElement<string>
    {
    }

    public abstract class ABoolElement : AElement<bool>
    {
    }

    public abstract class AButtonElement : BaseButtonElement<string>
    {
    }

    public abstract class AIntButtonElement : BaseButtonElement<int>
    {
    }
}
