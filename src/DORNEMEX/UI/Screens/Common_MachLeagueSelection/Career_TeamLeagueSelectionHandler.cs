/*
 * Builds the career series menu from the player's career progress. Each league that has available
 * teams becomes an enabled button labelled with its team count, and leagues with none follow as
 * disabled "(NOT AVAILABLE)" buttons. The list and the title go to the shared league-selection
 * screen. The update loop then moves the highlight on up or down, returns the highlighted league
 * with HA_ACCEPT, or returns HA_BACK on cancel.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    public class Career_TeamLeagueSelectionHandler : AMachScreenHandler<Common_MachLeagueSelectionReturn>
    {
        public Career_TeamLeagueSelectionHandler()
            : base(typeof(Common_MachLeagueSelection).ToString(), HandlerAction.HA_PRESENT) { }

        /* Create the Buttons needed for the series selection. */
        protected override void mach_init()
        {
            // Set up the list of shown League Buttons and those that are Closed
            List<ButtonInfo>  shown_leagues = new List<ButtonInfo>();
            // Leagues with no teams are held back here so they can be listed after every open
            // league.
            List<LeagueType> closed_leagues = new List<LeagueType>();

            // is_start stays true until the first button is added, so the menu starts on the first
            // open league; if no league is open, the first closed one gets the flag instead.
            bool is_start = true;
            // True for the open leagues and switched off before the closed ones are appended.
            bool is_enabled = true;

            // Go through the leagues, depending on availability add the button to the shown list,
            //  if the full number of teams have been picked, add the league to the blocked list.
            for (int curr_league_type = (int)LeagueType.CUP;
                     curr_league_type < (int)LeagueType.MAX;
                     ++curr_league_type)
            {
                // Runs once per LeagueType from CUP up to but not including MAX, in enum order, so
                // the open buttons keep that order.
                ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo((LeagueType)curr_league_type);
                Sprite logo             = league_info.logo;
                string label;

                int num_teams_in_league = get_career_progress().GetAvailableTeams((LeagueType)curr_league_type).Count;

                // For example, CUP with 0 teams, XFINITY with 3 and TRUCK with 2 gives XFINITY "3
                // TEAMS INTERESTED" as the start button, then TRUCK, then a disabled CUP at the
                // bottom.
                if (num_teams_in_league > 0)
                {
                    label = num_teams_in_league.ToString() + " TEAMS INTERESTED";
                    shown_leagues.Add(new ButtonInfo(logo, label, true, convert_league_to_return_value((LeagueType)curr_league_type), is_start, is_enabled));
                    is_start = false;
                }
                else
                {
                    closed_leagues.Add((LeagueType)curr_league_type);
                }
            }

            // Now add the blocked out leagues.
	    is_enabled = false;
            for (int i = 0; i < closed_leagues.Count; ++i)
            {
                ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo(closed_leagues[i]);
                Sprite logo = league_info.logo;

                string limit = "(NOT AVAILABLE)";

                // Closed leagues still carry their real payload, even though the button is
                // disabled.
                shown_leagues.Add(new ButtonInfo(logo, limit, false, convert_league_to_return_value(closed_leagues[i]), is_start, is_enabled));
                is_start = false;
            }

            m_screen.DoImmediateAction("SetButtons", shown_leagues);
	    m_screen.DoImmediateAction("SetTitle", "SELECT SERIES");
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
                    // The payload read back is the one SetButtons attached to the highlighted
                    // button.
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
                    yield return null;
                }
            }
        }

        public override Common_MachLeagueSelectionReturn GetExitValue()
        {
            return new Common_MachLeagueSelectionReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Leagues outside the three named cases map to NONE.
        /// </summary>
        Common_MachLeagueSelectionReturnValue convert_league_to_return_value(LeagueType type)
        {
            switch (type)
            {
                case LeagueType.CUP:     return Common_MachLeagueSelectionReturnValue.CUP;
                case LeagueType.XFINITY: return Common_MachLeagueSelectionReturnValue.XFINITY;
                case LeagueType.TRUCK:   return Common_MachLeagueSelectionReturnValue.TRUCK;
                default:                 return Common_MachLeagueSelectionReturnValue.NONE;
            }
        }

	/// <summary>
	/// Fetches the career progress from the game state on each call, so mach_init reads the current
	/// team counts.
	/// </summary>
	ICareerProgress get_career_progress()
	{
	    return DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
	}
    }
}
