/*
 * Drives a left/right value switch in a vertical list: a text label plus two arrow children whose
 * animations show which directions can still move. InitVisuals must run first, because it stores
 * the animation system, finds the ArrowLeft and ArrowRight children and builds their animation
 * sets. Every later call that shows or hides arrows goes through that state. Selection, the data's
 * enabled flag and the low/high edge flags together decide which arrow animations play, and Update
 * copies the data's label into the text every frame.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    public class MachVerticalList_HorizontalSwitch : AMachVListSwitchable
    {
        [SerializeField]
        private Text switch_text;

        protected DORNEMEXAnimationSystem m_anim_sys;
        private bool m_is_at_low_edge, m_is_at_high_edge;
        private GameObject left_button, right_button;
        private Animator m_decrement_arrow_anim, m_increment_arrow_anim;
        protected bool m_is_selected = false;

        /// <summary>
        /// Holds the four arrow animation clips built on one Animator, one set per arrow, so the
        /// switch can pick a clip by state rather than by name.
        /// </summary>
        private struct ArrowAnims
        {
            public DORNEMEXAnimator normal_anim;
            public DORNEMEXAnimator pressed_anim;
            public DORNEMEXAnimator pressed_and_turn_off_anim;
            public DORNEMEXAnimator turn_off_anim;

            public ArrowAnims(Animator init_animator)
            {
                normal_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachNormal", false);
                pressed_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressed", false);
                pressed_and_turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachPressAndTurnOff", false);
                turn_off_anim = new DORNEMEXAnimator(init_animator, "HorizArrowMachTurnOff", false);
            }
        }
        private ArrowAnims decrement_arrow, increment_arrow;

        /// <summary>
        /// Stepping up always leaves the low edge, so the decrement arrow returns to normal. If the
        /// step lands on the high edge, the increment arrow plays its press-and-turn-off clip
        /// instead of a plain press.
        /// </summary>
        public override IEnumerator Increment(bool is_at_edge)
        {
            m_is_at_high_edge = is_at_edge;
            m_is_at_low_edge = false;
            m_anim_sys.PlayDecoration(is_at_edge ? increment_arrow.pressed_and_turn_off_anim : increment_arrow.pressed_anim);
            m_anim_sys.PlayDecoration(decrement_arrow.normal_anim);
            yield break;
        }

        /// <summary>
        /// Mirror of Increment: the increment arrow is restored, and the decrement arrow turns off
        /// after its press when is_at_edge is true.
        /// </summary>
        public override IEnumerator Decrement(bool is_at_edge)
        {
            m_is_at_high_edge = false;
            m_is_at_low_edge = is_at_edge;
            m_anim_sys.PlayDecoration(is_at_edge ? decrement_arrow.pressed_and_turn_off_anim : decrement_arrow.pressed_anim);
            m_anim_sys.PlayDecoration(increment_arrow.normal_anim);
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
            m_anim_sys = anim_system;
            switch_text.font = MachStyleSupplier.verticalListSwitchFont;
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            // Find with a bare name searches direct children only, so the prefab needs children
            // named ArrowLeft and ArrowRight; otherwise reading gameObject here throws.
            left_button = transform.Find("ArrowLeft").gameObject;
            right_button = transform.Find("ArrowRight").gameObject;
            m_decrement_arrow_anim = left_button.GetComponent<Animator>();
            m_increment_arrow_anim = right_button.GetComponent<Animator>();
            decrement_arrow = new ArrowAnims(m_decrement_arrow_anim);
            increment_arrow = new ArrowAnims(m_increment_arrow_anim);
            // Arrows start hidden; they appear only once the switch is selected.
            hide_arrows();
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
            m_is_at_low_edge = is_at_low_edge;
            m_is_at_high_edge = is_at_high_edge;
            // Edge flags are stored even when unselected so the next show_arrows uses them, but
            // arrows are redrawn only while selected, which keeps an unselected switch's arrows
            // hidden.
            if (m_is_selected)
            {
                show_arrows();
            }
        }

        //NOTE: This determines whether this entire switch can be chosen in the first place, NOT whether the slider setting is enabled or disabled
        public override void SetEnabled(bool enable)
        {
            if (enable)
            {
                set_state_to_selected();
            }
            else
            {
                set_state_to_regular();
            }
        }

        private void show_arrows()
        {
            // Animation is skipped while the object is inactive, such as after SetData hid it.
            // Clips are picked from the edge flags: at the low edge the left arrow plays its off
            // clip and the right arrow its normal clip.
            if (gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration(m_is_at_low_edge ? decrement_arrow.turn_off_anim : decrement_arrow.normal_anim);
                m_anim_sys.PlayDecoration(m_is_at_high_edge ? increment_arrow.turn_off_anim : increment_arrow.normal_anim);
            }
        }

        private void hide_arrows()
        {
            if (gameObject.activeSelf)
            {
                m_anim_sys.PlayDecoration(decrement_arrow.turn_off_anim);
                m_anim_sys.PlayDecoration(increment_arrow.turn_off_anim);
            }
        }

        private void set_state_to_selected()
        {
            switch_text.fontSize = MachStyleSupplier.verticalListSwitchSelectedTextSize;
            switch_text.color = MachStyleSupplier.verticalListSwitchSelectedTextColor;
            m_is_selected = true;
            show_arrows();
        }

        /// <summary>
        /// Leaves m_is_selected unchanged, so when the data becomes enabled again a later SetData
        /// restores the selected look if the switch was selected.
        /// </summary>
        private void set_state_to_disabled()
        {
            switch_text.fontSize = MachStyleSupplier.verticalListSwitchUnselectedTextSize;
            switch_text.color = MachStyleSupplier.verticalListSwitchDisabledTextColor;
            hide_arrows();
        }

        private void set_state_to_regular()
        {
            switch_text.fontSize = MachStyleSupplier.verticalListSwitchUnselectedTextSize;
            switch_text.color = MachStyleSupplier.verticalListSwitchUnselectedTextColor;
            m_is_selected = false;
            hide_arrows();
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());
            if (m_data.IsEnabled()) //This controls whether or not the final switch setting (output setting) is enabled or disabled
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }
        }

        public override void OnSelected()
        {
            set_state_to_selected();
        }

        public override void OnDeselected()
        {
            // Requires SetData to have run, since m_data is read without a check.
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        void Update()
        {
            if(m_data != null)
            {
                // The label is re-read every frame, so changes in the data's value appear without
                // a new SetData; null data shows an empty string.
                switch_text.text = m_data.GetLabel();
            }
            else
            {
                switch_text.text = string.Empty;
            }
        }
    }
}
