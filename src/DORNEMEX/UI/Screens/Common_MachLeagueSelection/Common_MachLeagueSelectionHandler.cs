/*
 * Lists each league from CUP up to MAX by its short name and logo, all enabled, and sends the list
 * to the league screen. A polling loop then moves the highlight on up or down, returns HA_ACCEPT
 * with the highlighted league's payload on accept, and returns HA_BACK on cancel. Input is cleared
 * on each handled press before the action runs.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    /// <summary>
    /// Plain series choice: every league is listed and enabled, and the current league is the
    /// button the list starts on.
    /// </summary>
    public class Common_MachLeagueSelectionHandler : AMachScreenHandler<Common_MachLeagueSelectionReturn>
    {
        public Common_MachLeagueSelectionHandler()
            : base(typeof(Common_MachLeagueSelection).ToString(), HandlerAction.HA_PRESENT) { }

        /* Create the Buttons needed for the league selection. */
        protected override void mach_init()
        {
            List<ButtonInfo> new_list = new List<ButtonInfo>();
            for (int curr_league_type = (int)LeagueType.CUP;
                     curr_league_type < (int)LeagueType.MAX;
                     ++curr_league_type)
            {
                ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo((LeagueType)curr_league_type);
                Sprite logo = league_info.logo;
                string label = league_info.shortName;

                // CurrentLeagueMatches picks the start button; if no league matches, the screen
                // falls back to the first button, and if several match, the last one is used.
                bool is_start = LeagueManager.Instance.CurrentLeagueMatches((LeagueType)curr_league_type);
                new_list.Add(new ButtonInfo(logo, label, convert_league_to_return_value((LeagueType)curr_league_type), is_start, true));
            }

            // Only the buttons are sent, so the title keeps whatever text the screen already
            // shows.
            m_screen.DoImmediateAction("SetButtons", new_list);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
		    ClearInput();
                    Common_MachLeagueSelectionReturn return_value = new Common_MachLeagueSelectionReturn(HandlerAction.HA_ACCEPT);
                    return_value.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>("GetSelectedPayload");
                    SetReturnValue(return_value);
                    should_exit = true;
                }
                else if (m_input_state.CANCEL_BTN)
                {
		    ClearInput();
                    SetReturnValue(new Common_MachLeagueSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.UP)
                {
		    ClearInput();
                    yield return m_screen.DoAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
		    ClearInput();
                    yield return m_screen.DoAction("SelectDown");
                }
                else
                {
                    // Nothing pressed: wait a frame before polling again.
                    yield return null;
                }
            }
        }

        public override Common_MachLeagueSelectionReturn GetExitValue()
        {
            return new Common_MachLeagueSelectionReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Any league other than the three named ones becomes NONE, which GetLeague on the return
        /// object maps back to CUP.
        /// </summary>
        Common_MachLeagueSelectionReturnValue convert_league_to_return_value(LeagueType type)
        {
            switch (type)
            {
                case LeagueType.CUP:     return Common_MachLeagueSelectionReturnValue.CUP;
                case LeagueType.XFINITY: return Common_MachLeagueSelectionReturnValue.XFINITY;
                case LeagueType.TRUCK:   return Common_MachLeagueSelectionReturnValue.TRUCK;
                default:	         return Common_MachLeagueSelectionReturnValue.NONE;
            }
        }
    }
}
