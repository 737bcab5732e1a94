/*
 * Vertical menu whose buttons are the existing children of a serialized attach point rather than
 * objects passed in. Initialize gathers those buttons and hands them, with the data, to the shared
 * list setup.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachBasicVerticalMenuController : MachVerticalMenuController<MachBasicMenuDataElement, MachVerticalMenuButtonVisualElement>
    {
        [SerializeField]
        private Transform m_button_attach_point;

        public void Initialize(List<MachBasicMenuDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            List<MachVerticalMenuButtonVisualElement> display_btns = new List<MachVerticalMenuButtonVisualElement>();

            // Children are read in sibling order, so the hierarchy order decides which button
            // comes first. A child without a MachVerticalMenuButtonVisualElement component adds a
            // null entry, because GetComponent returns null in that case.
            for(int child_idx = 0; child_idx < m_button_attach_point.childCount; child_idx++)
            {
                Transform cur_child = m_button_attach_point.GetChild(child_idx);
                MachVerticalMenuButtonVisualElement cur_vis_btn = cur_child.GetComponent<MachVerticalMenuButtonVisualElement>();
                display_btns.Add(cur_vis_btn);
            }

            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }
    }
}
