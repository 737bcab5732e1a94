/*
 * Shows a titled row of boxes with checkmarks for completed items, and can animate a single
 * checkmark appearing. SetData shows the first total boxes and the first completed checkmarks; for
 * example, total 3 and completed 1 show boxes 0 to 2 and checkmark 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace DORNEMEX.UI.Elements
{
    public class OrderedImageDisplay : MonoBehaviour
    {
        [SerializeField] private Text m_title;
        [SerializeField] private Image[] m_ordered_boxes;
        /// <summary>
        /// Indexed alongside m_ordered_boxes, so it must be at least as long.
        /// </summary>
        [SerializeField] private Image[] m_ordered_checkmarks;
        [SerializeField] private Animator m_anim;

        private string[] GROW = new string[] { "Grow_1", "Grow_2", "Grow_3", "Grow_4", "Grow_5" };

        public OrderedImageDisplay() { }

        public void SetData(string title, int total, int completed)
        {
            m_title.text = title;

            for (int i = 0; i < m_ordered_boxes.Length; i++)
            {
                m_ordered_boxes[i].gameObject.SetActive(i < total);
                m_ordered_checkmarks[i].gameObject.SetActive(i < completed);
            }
        }
        
        /// <summary>
        /// Runs as a coroutine, and image_idx must be valid in both GROW (five names) and the
        /// checkmark array. The checkmark is turned on and the sound played before the grow
        /// animation, which the caller then waits on.
        /// </summary>
        public IEnumerator Anim_UpdateImage(int image_idx)
        {
            var IS_NOT_LOOPING = false;
            var ALLOWS_SKIPPING = true;

            DORNEMEXAnimator grow_animator = new DORNEMEXAnimator(m_anim, GROW[image_idx], IS_NOT_LOOPING);
            var m_anim_system = new DORNEMEXAnimationSystem();

            m_ordered_checkmarks[image_idx].gameObject.SetActive(true);
            UISoundPlayer.Play(UISound.PositionIncrease);

            yield return m_anim_system.PlayTransition(grow_animator, ALLOWS_SKIPPING);

        }
    }
}
