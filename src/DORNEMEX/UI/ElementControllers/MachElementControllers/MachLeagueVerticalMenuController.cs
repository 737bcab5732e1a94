/*
 * Vertical menu of league buttons taken from the children of a serialized attach point. Initialize
 * gathers them and passes them, with the data, to the shared list setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachLeagueVerticalMenuController : MachVerticalMenuController<MachLeagueDataElement, MachVerticalLeagueVisualElement>
    {
        [SerializeField]
        private Transform m_button_attach_point;

        public void Initialize(List<MachLeagueDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            List<MachVerticalLeagueVisualElement> display_btns = new List<MachVerticalLeagueVisualElement>();

            // The sibling order of the attach point's children sets the button order. A child
            // without MachVerticalLeagueVisualElement adds a null entry.
            for(int child_idx = 0; child_idx < m_button_attach_point.childCount; child_idx++)
            {
                Transform cur_child = m_button_attach_point.GetChild(child_idx);
                MachVerticalLeagueVisualElement cur_vis_btn = cur_child.GetComponent<MachVerticalLeagueVisualElement>();
                display_btns.Add(cur_vis_btn);
            }

            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }
    }
}
