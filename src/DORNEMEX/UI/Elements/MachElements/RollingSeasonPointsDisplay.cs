/*
 * Shows one player's rolling-season results as a title, a row of tiles under m_button_attach_point
 * and a points total. Initialize hands each tile its data element in child order, adds up the
 * points of the first four, and plays the leader present or unpresent animation. Animate_Update
 * plays the Update animator state, then counts the total display up from 0 one point per step,
 * with an optional count sound and a 0.01 s wait per step. m_total_points is shared between the
 * two methods: Initialize adds to it, and Animate_Update resets and recomputes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class RollingSeasonPointsDisplay : MonoBehaviour
    {
        [SerializeField]
        private DORNEMEXVerifiedAccountText m_player_title = null;
        [SerializeField]
        private Text m_total_points_display = null;
        [SerializeField]
        private GameObject m_leader_icon = null;
        [SerializeField]
        private Transform m_button_attach_point = null;
        [SerializeField]
        private Animator m_anim = null;

        private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

        private const string UPDATE = "Update";
        private const string PRESENT = "Present Leader";
        private const string UNPRESENT = "UnPresent Leader";

        private const bool IS_NOT_SKIPPABLE = false;
        private const bool IS_NOT_LOOPING = false;

        private const bool IS_SKIPPABLE = true;

        //init this when adding a new rolling season event to GameState
        private List<RollingSeasonDataElement> m_data;
        private int m_total_points = 0;
        /// <summary>
        /// In Initialize, only elements with an index below this count add to the total.
        /// </summary>
        private const int ROLLING_SEASON_RACE_COUNT = 4;

        #region Callbacks
        public void Set_Player_Number(int player_number)
        {
            m_player_title.SetText("PLAYER " + player_number.ToString(), false, true);
        }

        public void Set_Player_Name(string name, bool is_verified)
        {
            m_player_title.SetText(name, is_verified, true);
        }
        #endregion

        #region Public
        public void Initialize(List<RollingSeasonDataElement> data_els, bool is_leader)
        {
            m_data = data_els;

            List<RollingSeasonTile> rolling_session_tile_list = new List<RollingSeasonTile>();

            // Tiles are gathered in hierarchy order, so child i receives data element i; data_els
            // needs at least as many entries as there are children.
            for (int child_idx = 0; child_idx < m_button_attach_point.childCount; ++child_idx)
            {
                Transform child = m_button_attach_point.GetChild(child_idx);
                RollingSeasonTile displayable = child.GetComponent<RollingSeasonTile>();
                rolling_session_tile_list.Add(displayable);
            }

            for (int idx = 0; idx < rolling_session_tile_list.Count; ++idx)
            {
                ((IMachListable<IMachMenuButtonDisplayable>)rolling_session_tile_list[idx]).SetData(m_data[idx]);
                // m_total_points is not reset in Initialize, so a second call adds onto the
                // earlier total.
                m_total_points += (idx < ROLLING_SEASON_RACE_COUNT) ? m_data[idx].GetInt() : 0;
            }
            set_total_points_display(m_total_points);

            // Runs the present or unpresent animator state as a coroutine on this component.
            StartCoroutine(m_anim_system.PlayTransition(Animate_Show_Leader(is_leader), true));
        }
        #endregion

        #region Private
        public IEnumerator Animate_Update(bool plays_sound)
        {
            List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();

            // Reset because the loop below sums from scratch.
            m_total_points = 0; //recalc here

            DORNEMEXAnimator update_animation = new DORNEMEXAnimator(m_anim, UPDATE, IS_NOT_LOOPING);
            trans_seq_list.Add(new DORNEMEXAnimSequenceAnimator(update_animation, true));
            // Runs right after the Update animator state and sets the display to 0 before the
            // count-up begins.
            trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() => {                    //starting animation will finish here 0ne frame in, need to reflect actual state
                set_total_points_display(0);
            }));

            //don't want last to play on the rolling season since that's set in the game state
            for (int idx = 1; idx < m_data.Count; ++idx)
            {
                // Summing starts at index 1, so element 0 is left out, and every later element
                // counts, not just four. For points 10, 5, 3, 2, Initialize totals 20 but this
                // totals 10.
                m_total_points += m_data[idx].GetInt();
            }

            //roll details of those things
            for (int pts = 0; pts <= m_total_points; ++pts)
            {
                // The for variable is a single variable shared by all iterations, so each lambda
                // needs its own copy to show its step's value.
                int moving_pts = pts; //make sure this isn't captured later
                if (plays_sound)
                {
                    trans_seq_list.Add(new DORNEMEXAnimSequenceSound(UISound.Count, true));
                }
                trans_seq_list.Add(new DORNEMEXAnimSequenceAction(() =>
                {
                    set_total_points_display(moving_pts);
                }));
                // There are total+1 steps, from 0 through the total, so 40 points add at least
                // 0.41 s of waits.
                trans_seq_list.Add(new DORNEMEXAnimSequenceWait(.01f));
            }

            DORNEMEXAnimSequence trans_seq = new DORNEMEXAnimSequence(trans_seq_list, IS_NOT_LOOPING);
            
            // Played as not skippable, so the whole count-up runs to completion.
            yield return m_anim_system.PlayTransition(trans_seq, IS_NOT_SKIPPABLE);
        }

        /// <summary>
        /// Only builds the animator for the chosen state; the caller plays it.
        /// </summary>
        public IAnimatable Animate_Show_Leader(bool show)
        {
            DORNEMEXAnimator anim = null;
            
            if (show)
            {
                anim = new DORNEMEXAnimator(m_anim, PRESENT, IS_NOT_LOOPING);
            }
            else
            {
                anim = new DORNEMEXAnimator(m_anim, UNPRESENT, IS_NOT_LOOPING);
            }

            return anim;
        }

        private void set_total_points_display(int points)
        {
            string str = "TOTAL = ";
            // Negative points show only the "TOTAL = " prefix.
            if (points >= 0)
            {
                str += points.ToString() + " PTS";
            }
            m_total_points_display.text = str;
        }
        #endregion
    }
}
