/*
 * Provides a generic vertical menu of selectable rows. Selection moves and window shifts all run
 * the base class's coroutines, are skipped while `m_is_enabled` is false, and end with a sound
 * that reflects success. Transitions play named Animator states through `m_anim_sys`. Two concrete
 * menus follow. The driver-row menu adds a separate animator setter and hides the arrows when
 * disabled. The lobby menu builds its visuals from the children of its attach point and swaps
 * between the rows and a disabled panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX;
using DORNEMEX.Utility.Coroutines;


namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachVerticalMenuController<TElement, TVisualElement> : AMachListController<TElement, TVisualElement> where TElement : AMachDataElement, IMachMenuButtonDisplayable where TVisualElement : IMachListable<IMachMenuButtonDisplayable>
    {
        private const string ANIM_STATE_TRANSITION_ON = "VerticalMenuMoveOn";
        private const string ANIM_STATE_TRANSITION_OFF = "VerticalMenuMoveOff";
        private const string ANIM_STATE_START_OFFSCREEN = "StartOffScreen";

        /// <summary>
        /// Gates all four navigation coroutines; while it is false they end without moving or
        /// playing a sound.
        /// </summary>
        protected bool m_is_enabled = true;

        public IEnumerator SelectUp()
        {
            if (m_is_enabled)
            {
                DORNEMEXCoroutine<bool> decrement_selected_cort = decrement_selected();
                yield return decrement_selected_cort.theCoroutine;
                play_select_sounds(decrement_selected_cort.returnValue);
            }
        }

        public IEnumerator SelectDown()
        {
            if (m_is_enabled)
            {
                DORNEMEXCoroutine<bool> increment_selected_cort = increment_selected();
                yield return increment_selected_cort.theCoroutine;
                play_select_sounds(increment_selected_cort.returnValue);
            }
        }
		
        /// <summary>
        /// Moves the visible window rather than the selection, using the base `decrement_window`.
        /// </summary>
        public IEnumerator ShiftWindowUp()
        {
            if (m_is_enabled)
            {
                DORNEMEXCoroutine<bool> decrement_window_cort = decrement_window();
                yield return decrement_window_cort.theCoroutine;
                play_select_sounds(decrement_window_cort.returnValue);
            }
        }

        public IEnumerator ShiftWindowDown()
        {
            if (m_is_enabled)
            {
                DORNEMEXCoroutine<bool> increment_window_cort = increment_window();
                yield return increment_window_cort.theCoroutine;
                play_select_sounds(increment_window_cort.returnValue);
            }
        }

        /// <summary>
        /// Reads from the selected data element, so the list must already be initialized.
        /// </summary>
        public int GetSelectedDataInt4()
        {
            return m_data_els[m_selected_data_idx].GetInt4();
        }

        /// <summary>
        /// Returns `default` before initialization instead of indexing a null list.
        /// </summary>
        public override T GetSelectedPayload<T>()
        {
            if (m_data_els == null)
            {
                return default(T);
            }
            return base.GetSelectedPayload<T>();
        }

        public override IEnumerator TransitionOn()
        {
            Animator animator = this.GetComponent<Animator>();
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_ON);
            yield return m_anim_sys.PlayTransition(transition_on);
        }

        public override IEnumerator TransitionOff()
        {
            Animator animator = this.GetComponent<Animator>();
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(animator, ANIM_STATE_TRANSITION_OFF);
            yield return m_anim_sys.PlayTransition(transition_off);
        }
		
        /// <summary>
        /// Puts the menu straight into its offscreen state. `PlayDecoration` is not awaited, unlike
        /// the transitions.
        /// </summary>
        public void StartOffScreen()
        {
            Animator animator = base.GetComponent<Animator>();
            DORNEMEXAnimator start_offscreen = new DORNEMEXAnimator(animator, "StartOffScreen");
            m_anim_sys.PlayDecoration(start_offscreen);
        }

    }

    public class MultiplayerEntryListVerticalMenuController : MachVerticalMenuController<MultiplayerEntryListDriverRowDataElement, MultiplayerEntryListDriverRow>
    {
        /// <summary>
        /// Sets the animation system on its own, without initializing the list; the transition
        /// methods and `StartOffScreen` read this field.
        /// </summary>
        public void InitializeAnimator(DORNEMEXAnimationSystem anim_sys)
        {
            m_anim_sys = anim_sys;
        }

        public void Initialize(List<MultiplayerEntryListDriverRowDataElement> data_els, List<MultiplayerEntryListDriverRow> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }

        /// <summary>
        /// Stores the flag so navigation stops, hides or shows whichever arrows exist, and then
        /// lets the base apply its own handling.
        /// </summary>
        protected override void set_enabled(bool enabled)
        {
            m_is_enabled = enabled;
            if (m_decrement_arrow_anim != null)
            {
                m_decrement_arrow_anim.gameObject.SetActive(enabled);
            }
            if (m_increment_arrow_anim != null)
            {
                m_increment_arrow_anim.gameObject.SetActive(enabled);
            }
            base.set_enabled(enabled);
        }
    }

    public class MultiplayerLobbyVerticalMenuController : MachVerticalMenuController<MultiplayerLobbyListRowDataElement, MultiplayerLobbyListRow>
    {

        [SerializeField]private Transform m_button_attach_point;    //tostore the buttons
        [SerializeField]private GameObject m_disabled_display;
        [SerializeField]private UnityEngine.UI.Text m_disabled_text;

        /// <summary>
        /// Visual rows come from the children of the attach point, in order. The menu starts
        /// enabled, so the rows show and the disabled panel is hidden.
        /// </summary>
        public void Initialize(List<MultiplayerLobbyListRowDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            List<MultiplayerLobbyListRow> display_btns = new List<MultiplayerLobbyListRow>();
            for (int i = 0; i < m_button_attach_point.childCount; i++)
            {
                Transform child = m_button_attach_point.GetChild(i);
                MultiplayerLobbyListRow mvm = child.GetComponent<MultiplayerLobbyListRow>();
                display_btns.Add(mvm);
            }
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
            set_enabled(true);
        }

        /// <summary>
        /// Does not call the base. It shows either the row container or the disabled panel, never
        /// both, and gates navigation.
        /// </summary>
        protected override void set_enabled(bool enabled)
        {
            m_button_attach_point.gameObject.SetActive(enabled);
            m_disabled_display.SetActive(!enabled);
            m_is_enabled = enabled;
        }

        /// <summary>
        /// Text shown on the disabled panel while the menu is disabled.
        /// </summary>
        public void SetDisabledText(string text)
        {
            m_disabled_text.text = text;
        }

    }
}
