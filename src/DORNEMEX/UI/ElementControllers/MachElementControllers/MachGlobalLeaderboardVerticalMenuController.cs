/*
 * Vertical menu of global leaderboard rows taken from the children of a serialized attach point.
 * It overrides set_enabled so that turning the menu on or off also selects or deselects the
 * current row. The override also shows or hides the step arrows before the base class handles the
 * change.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachGlobalLeaderboardVerticalMenuController : MachVerticalMenuController<MachMultiplayerGlobalLeaderboardRowDataElement, MachMultiplayerGlobalLeaderboardRow>
    {
        [SerializeField]
        private Transform m_button_attach_point;

        public void Initialize(List<MachMultiplayerGlobalLeaderboardRowDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            List<MachMultiplayerGlobalLeaderboardRow> display_btns = new List<MachMultiplayerGlobalLeaderboardRow>();

            // Rows are gathered in sibling order, so the hierarchy order sets the order of the
            // display rows. A child without the row component adds a null entry.
            for(int child_idx = 0; child_idx < m_button_attach_point.childCount; child_idx++)
            {
                Transform cur_child = m_button_attach_point.GetChild(child_idx);
                MachMultiplayerGlobalLeaderboardRow cur_vis_btn = cur_child.GetComponent<MachMultiplayerGlobalLeaderboardRow>();
                display_btns.Add(cur_vis_btn);
            }

            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }

        protected override void set_enabled(bool enabled)
        {
            // This guard lets set_enabled run before Initialize, or with no rows, without indexing
            // a null or empty list.
            if(m_display_btns != null && m_display_btns.Count > 0)
            {
                if(enabled)
                {
                    m_display_btns[m_selected_display_idx].OnSelected();
			    }
                else
                {
				    m_display_btns[m_selected_display_idx].OnDeselected();
			    }
            }

			m_is_enabled = enabled;

			// also turn arrow visuals on or off
			if ( m_decrement_arrow_anim != null)
			{
				// Each arrow is optional; the null checks skip whichever one is not assigned.
				m_decrement_arrow_anim.gameObject.SetActive(enabled);
			}
			if( m_increment_arrow_anim !=  null)
			{
				m_increment_arrow_anim.gameObject.SetActive(enabled);
			}

            // The base handling runs last, after the row highlight and the arrows have already
            // changed.
            base.set_enabled(enabled);
		}
    }
}
