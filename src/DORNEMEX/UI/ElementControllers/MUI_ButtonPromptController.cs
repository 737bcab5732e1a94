/*
 * Lays out the button prompts under this object at fixed local positions chosen by the screen
 * style. Start moves the object to the last sibling slot, so it is drawn after its siblings, then
 * calls UpdateData, which gathers every MUI_ButtonPrompt child and gives each an x taken from the
 * style's table by child index, a y chosen by style, and a z of zero.
 */
using DORNEMEX.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.ElementControllers
{
    [ExecuteInEditMode]
    public class MUI_ButtonPromptController : AElementController<IButtonPromptElement>
    {
        public enum BUTTON_PROMPT_SCREEN_STYLE : int
        {
            FULL_SCREEN = 0,
            POP_UP_DEFAULT = 1,
            POP_UP_LONG = 2
        }

        public BUTTON_PROMPT_SCREEN_STYLE buttonPromptScreenStyle;

        private float[] button_pos_fullscreen_x = new float[] { 510, -890, -425, 40 }; 
        private float[] button_pos_popup_x = new float[] { 174, -276, -80, 40 }; //edited to match default screen sizing, needed for multi screen resolutions
        private float[] button_pos_popup_long_x = new float[] { 347, -390, -8, 40 };

        private const float button_pos_fullscreen_y = 30f;
        private const float button_pos_popup_y = 25f;
        private const float button_pos_z = 0f;

        /// <summary>
        /// Static, so every instance shares it, and each UpdateData call replaces whatever another
        /// instance stored there.
        /// </summary>
        static MUI_ButtonPrompt[] m_button_prompts;

        protected override void Start()
        {
            //force ButtonPrompts screen position to top
            transform.SetAsLastSibling();

            //Get screen button prompts
            UpdateData();
        }

        public void UpdateData()
        {
            m_button_prompts = GetComponentsInChildren<MUI_ButtonPrompt>();

            if (m_button_prompts.Length > button_pos_fullscreen_x.Length)
            {
            }
            if (m_button_prompts.Length > button_pos_popup_x.Length)
            {
            }

            //Update button prompt positions
            for (int i = 0; i < m_button_prompts.Length; ++i)
            {
                Vector3 temp = m_button_prompts[i].gameObject.transform.localPosition;

                // FULL_SCREEN and POP_UP_DEFAULT each have their own table, and POP_UP_LONG or any
                // other value uses the long table. For example, the second prompt (i = 1) under
                // POP_UP_DEFAULT lands at x -276, y 25.
                if (buttonPromptScreenStyle == BUTTON_PROMPT_SCREEN_STYLE.FULL_SCREEN)
                    temp.x = button_pos_fullscreen_x[i];
                else if (buttonPromptScreenStyle == BUTTON_PROMPT_SCREEN_STYLE.POP_UP_DEFAULT)
                    temp.x = button_pos_popup_x[i];
                else temp.x = button_pos_popup_long_x[i];

                if (buttonPromptScreenStyle == BUTTON_PROMPT_SCREEN_STYLE.FULL_SCREEN)
                    temp.y = button_pos_fullscreen_y;
                else temp.y = button_pos_popup_y;

                temp.z = button_pos_z;

                if (m_button_prompts[i].gameObject.transform.localPosition != temp)
                {
                    m_button_prompts[i].gameObject.transform.localPosition = temp;
                }
            }
        }
    }
}
