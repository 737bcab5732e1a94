/*
 * Drives one row of a vertical menu. On wake it sets the element value from override_value, or
 * from option_name when that is empty, and caches the toggles beneath it, its Animator and its
 * Image before applying the serialized selectability. OnSelect and OnDeselect pass the call to
 * every cached toggle and flip is_selected. Update notices the change on the next frame and plays
 * the matching animator state once. SetSelectable turns raycast hits on the Image on or off, and
 * when it turns selection off it deselects the row at once.
 */
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    [ExecuteInEditMode]
    public class MUI_VerticalListWrapper : AButtonElement, IListElement
    {
        /// <summary>
        /// Filled in Element_Awake by GetComponentsInChildren, which also picks up toggles on this
        /// same GameObject. OnSelect, OnDeselect and SetSelectable loop over it, so they rely on
        /// Element_Awake having run first.
        /// </summary>
        private IVerticalListToggle[] verticalMenuElements;
        
        [SerializeField] private string option_name;
        [SerializeField] private string override_value;
        
        //Preps for styling highlights / unhighlight.
        [HideInInspector] public Text highlight_text;
        [HideInInspector] public Text unhighlight_text;

        bool is_selected = false;

        /// <summary>
        /// The last selection state that Update has already animated. Comparing it with is_selected
        /// makes each animator state play once per change rather than every frame.
        /// </summary>
        private bool was_selected = false;

        private Animator m_anim = null;
        
        [SerializeField]
        private bool m_is_selectable = true;

        private Image m_image_raycast_object;

        protected override void Element_Awake()
        {
            if(!string.IsNullOrEmpty(override_value))
            {
                SetElementValueExplicitly(override_value);
            }else
            {
                SetElementValueExplicitly(option_name);
            }
            
            verticalMenuElements = gameObject.GetComponentsInChildren<IVerticalListToggle>();
            m_anim = GetComponent<Animator>();
            // Must be cached before the SetSelectable call below, which writes raycastTarget on
            // it.
            m_image_raycast_object = GetComponent<Image>();
            SetSelectable(m_is_selectable);
        }

        protected override void Element_Start()
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if(highlight_text != null)
                highlight_text.text = option_name;
            if(unhighlight_text != null)
                unhighlight_text.text = option_name;
        }
        
        public void SetOptionName(string name)
        {
            option_name = name;
            UpdateText();
        }

        protected override void OnValidate()
        {
            base.OnValidate();
            
            UpdateText();
        }

        private void Update()
        {
            if(was_selected != is_selected)
            {
                if (m_anim != null)
                {
                    m_anim.Play(is_selected ? "Highlighted" : "Normal");
                }
                was_selected = is_selected;
            }
        }

        public void OnSelect()
        {
            for (int i = 0; i < verticalMenuElements.Length; i++)
            {
                verticalMenuElements[i].OnSelect();
            }
            is_selected = true;

            // Only selecting is reported to UIScreenHistory; OnDeselect and SetSelectable do not
            // call it.
            UIScreenHistory.Instance.SelectionStorageSetSelected(GetSelectionID());
        }
        public void OnDeselect()
        {
            for (int i = 0; i < verticalMenuElements.Length; i++)
            {
                verticalMenuElements[i].OnDeselect();
            }
            is_selected = false;
        }


        public bool IsSelected()
        {
            return is_selected;
        }

        public void SetSelectable(bool is_selectable)
        {
            m_is_selectable = is_selectable;
            m_image_raycast_object.raycastTarget = m_is_selectable;
            // Turning selectability off while the row is selected resets it at once, calling the
            // animator and the toggles directly instead of waiting for Update.
            if (!is_selectable && is_selected)
            {
                is_selected = false;
                m_anim.Play("Normal");
                for (int i = 0; i < verticalMenuElements.Length; i++)
                {
                    verticalMenuElements[i].OnDeselect();
                }
            }
        }
        
        #region IListElement
        bool IListElement.IsSelectable()
        {
            return m_is_selectable;
        }
        #endregion
    }
}
