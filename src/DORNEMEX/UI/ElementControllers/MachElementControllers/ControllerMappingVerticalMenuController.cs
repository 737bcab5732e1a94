/*
 * Vertical menu of controller-mapping buttons. The caller builds both the data elements and the
 * buttons, Initialize passes them unchanged to the shared list setup, and SetTitle fills the
 * serialized title text.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    public class ControllerMappingVerticalMenuController : MachVerticalMenuController<BasicTitleSubTitleBoolDataElement, ControllerMappingButton>
    {
        [SerializeField]
        private Text m_title;

        public void Initialize(List<BasicTitleSubTitleBoolDataElement> data_els, List<ControllerMappingButton> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
        {
            init_list_controller(data_els, display_btns, starting_id, anim_sys);
        }

        public void SetTitle(string title_text)
        {
            // ToUpper uses the current culture, so "Brake" shows as "BRAKE"; a null title throws
            // before the text is changed.
            m_title.text = title_text.ToUpper();
        }
    }
}
