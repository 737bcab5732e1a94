/*
 * Shows career progress, meaning the season title, money and fan count, in two layouts: a normal
 * one and a momentum one. It also animates changes to these values. SetData writes the values into
 * every label of each list and chooses the layout. UpdateMoney and UpdateFans then build
 * step-by-step count-up sequences that write only into the label for the current layout: index 1
 * with momentum and index 0 without. Anim_GainedMomentum switches layouts, plays the on-transition
 * and tag animations in order, starts the looping pulse and only then sets m_has_momentum, so
 * count-ups built before it finishes still target index 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility;
using Random = UnityEngine.Random;

namespace DORNEMEX.UI.Elements
{
    public class Mach_CareerStatusDisplay : MonoBehaviour
    {
        /// <summary>
        /// Each list holds the matching label for each layout. The count-up methods use index 0 for
        /// the normal layout and index 1 for the momentum layout, so with momentum the money and
        /// fans lists need at least two entries.
        /// </summary>
        [SerializeField] private List<Text> m_title;
        [SerializeField] private List<Text> m_money_text;
        [SerializeField] private List<Text> m_fans_text;

        [SerializeField] private GameObject m_normal_display;
        [SerializeField] private GameObject m_momentum_display;

        [SerializeField] private Animator m_momentum_animator;

        private const string MOMENTUM_TRANISTION_ON = "TransitionOn";
        private const string MOMENTUM_EXPLANATION_TAG = "SpeedBoostIndicator";

        private const string MOMENTUM_PULSE = "Pulse";

        private const bool LOOPS = true;
        private const bool DOES_NOT_LOOP = false;
        private const bool ALLOWS_SKIPPING = true;

        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        private bool m_has_momentum;

        /// <summary>
        /// Start points for the count-ups. Only SetData changes them, so a count-up always starts
        /// from the last SetData value.
        /// </summary>
        private long m_money;
        private long m_fans;

        public void SetData(int season_count, long money, long fans, bool has_momentum)
        {
            m_fans = fans;
            m_money = money;
            m_has_momentum = has_momentum;

            // A season count of zero or less shows the intro title; for example, 3 shows "SEASON
            // 3".
            m_title.ForEach(t => t.text = season_count <= 0 ? "INTRO SEASON" : "SEASON " + season_count);
            m_money_text.ForEach(t => t.text = StringUtil.MakeCashString(money));
            m_fans_text.ForEach(t => t.text = fans.ToString("N0"));
            
            m_normal_display.SetActive(!m_has_momentum);
            m_momentum_display.SetActive(m_has_momentum);

            // The pulse starts as a looping decoration only when momentum is already on at
            // SetData.
            if (m_has_momentum)
            {
                m_anim_system.PlayDecoration(PulseAnimation());
            }
        }

        /// <summary>
        /// Pairs a label with the text to write into it, for the queued sequence actions.
        /// </summary>
        private class UpdateTextParams
        {
            public Text txt;
            public string txtVal;

            public UpdateTextParams(Text t, string txt_val)
            {
                txt = t;
                txtVal = txt_val;
            }
        }

        const float COUNT_WAIT_TIME = 0.02f;
        const bool IS_NOT_LOOPING = false;
        
        /// <summary>
        /// Builds, but does not play, a sequence that counts from m_money+1 up to new_money. Each
        /// step adds a sound, a text update and a 0.02 s wait, and the final step uses a different
        /// sound. Step sizes come from calculate_increase: counting from 0 to 250 writes 1 through
        /// 10, then 20, 30, 40 and 50, then 150 and 250, sixteen steps in all. If new_money is not
        /// above m_money, the sequence is empty.
        /// </summary>
        public IAnimatable UpdateMoney(long new_money)
        {
            int idx = m_has_momentum ? 1 : 0;

            List<IAnimatableSequenceBlock> seq = new List<IAnimatableSequenceBlock>();

            for (long curr_money = m_money + 1; curr_money <= new_money; curr_money += calculate_increase(curr_money, new_money))
            {
                // new_string is a loop-body local, so each queued action captures its own value
                // rather than the last one.
                string new_string = StringUtil.MakeCashString(curr_money);
                bool is_last_play = (curr_money == new_money);

                seq.Add(new DORNEMEXAnimSequenceSound(
                        is_last_play ? UISound.popup_close : UISound.numberUpdate,
                        !is_last_play
                    ));
                seq.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_money_text[idx], new_string))));
                seq.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
            }

            return new DORNEMEXAnimSequence(seq, false);
        }

        /// <summary>
        /// Uses the same stepping as UpdateMoney, writing digit-grouped numbers into the fans label
        /// for the current layout.
        /// </summary>
        public IAnimatable UpdateFans(long new_fans)
        {
            int idx = m_has_momentum ? 1 : 0;
            List<IAnimatableSequenceBlock> seq = new List<IAnimatableSequenceBlock>();

            for (long curr_fans = m_fans + 1; curr_fans <= new_fans; curr_fans +=  calculate_increase(curr_fans, new_fans))
            {
                string new_string = curr_fans.ToString("N0");
                bool isLastPlay = (curr_fans == new_fans);

                seq.Add(new DORNEMEXAnimSequenceSound(
                        isLastPlay ? UISound.popup_close : UISound.numberUpdate,
                        !isLastPlay
                    ));
                seq.Add(new DORNEMEXAnimSequenceAction(() => update_text(new UpdateTextParams(m_fans_text[idx], new_string))));
                seq.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
            }

            return new DORNEMEXAnimSequence(seq, false);

        }

        private void update_text(UpdateTextParams text_params)
        {
            text_params.txt.text = text_params.txtVal;
        }

        /// <summary>
        /// Returns 10 to the power of the lowest digit position where current and target differ,
        /// capped at 100000000. Because the two values agree below that position, their gap is a
        /// multiple of the returned step, so the count never passes target and lands exactly on it.
        /// For example, from 95 toward 105 the units match and the tens differ, so it returns 10
        /// and the next value is 105. Once current equals target, it returns the cap, which ends
        /// the caller's loop.
        /// </summary>
        private long calculate_increase(long current, long target)
        {
            if (current % 10 != target % 10) return 1;

            if (current % 100 != target % 100) return 10;

            if (current % 1000 != target % 1000) return 100;

            if (current % 10000 != target % 10000) return 1000;

            if (current % 100000 != target % 100000) return 10000;

            if (current % 1000000 != target % 1000000) return 100000;

            if (current % 10000000 != target % 10000000) return 1000000;

            if (current % 100000000 != target % 100000000) return 10000000;

            return 100000000;
        }

        /// <summary>
        /// Builds a looping Pulse animation on the momentum animator; callers pass it to
        /// PlayDecoration to start it.
        /// </summary>
        public IAnimatable PulseAnimation()
        {
            return new DORNEMEXAnimator(
                    m_momentum_animator,
                    MOMENTUM_PULSE,
                    LOOPS
                );
        }

        public IEnumerator Anim_GainedMomentum()
        {
            // Moves this display last among its siblings so it draws over them during the
            // transition.
            transform.SetAsLastSibling();

            DORNEMEXAnimator transition_animation = new DORNEMEXAnimator(
                m_momentum_animator,
                MOMENTUM_TRANISTION_ON,
                DOES_NOT_LOOP
            );

            DORNEMEXAnimator tag_animation = new DORNEMEXAnimator(
                m_momentum_animator,
                MOMENTUM_EXPLANATION_TAG,
                DOES_NOT_LOOP
            );

            // Layouts switch before the transition, so it plays on the momentum display while that
            // display is visible.
            m_normal_display.SetActive(false);
            m_momentum_display.SetActive(true);

            // Each yield waits for the previous animation, so the tag plays only after the
            // transition ends.
            yield return m_anim_system.PlayTransition(transition_animation, ALLOWS_SKIPPING);
            yield return m_anim_system.PlayTransition(tag_animation, ALLOWS_SKIPPING);
            
            m_anim_system.PlayDecoration(PulseAnimation());

            m_has_momentum = true;
        }
    }
}
