/*
 * Vertical menu of challenge buttons that keeps its own reference to the button list. It uses that
 * reference to play a check-mark animation on whichever button holds the selection, so Initialize
 * must run before PlayCheckMark.
 */
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class MachChallengeVerticalMenuController : MachVerticalMenuController<MachChallengeMenuDataElement, Mach_ChallengeButton>
    {
        /// <summary>
        /// Holds the same list object the caller passed to Initialize, not a copy; it is null until
        /// Initialize runs.
        /// </summary>
        List<Mach_ChallengeButton> m_visual_controls;

        public void Initialize(List<MachChallengeMenuDataElement> data_els, List<Mach_ChallengeButton> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            m_visual_controls = display_btns;
            for(int i = 0; i < display_btns.Count; i++)
            {
                // Each button receives the animation system before the shared setup binds data to
                // it.
                m_visual_controls[i].InitVisuals(anim_sys);
            }
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }

        public IEnumerator PlayCheckMark()
        {
            // m_selected_display_idx is the base class's index of the selected slot, so the
            // animation plays on the visible selected button.
            yield return m_visual_controls[m_selected_display_idx].PlayCheckMark();
        }
    }
}
