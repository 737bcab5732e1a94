using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
    /// <summary>
    /// Career series choice by open contracts; picking a series where a contract is already signed
    /// asks for confirmation first.
    /// </summary>
    public class Career_ContractLeagueSelectionHandler : AMachScreenHandler<Common_MachLeagueSelectionReturn>
    {
        public Career_ContractLeagueSelectionHandler()
            : base(typeof(Common_MachLeagueSelection).ToString(), HandlerAction.HA_PRESENT) { }

        /* Create the Buttons needed for league selection.
           The list is structured as:  { league that has teams, leagues with no remaining contracts } 
           in this manner we push the available choices to the top of the screen.    
        */
        protected override void mach_init()
        {
            // Set up the list of shown League Buttons and those that are Closed
            List<ButtonInfo>  shown_leagues = new List<ButtonInfo>();
            List<LeagueType> closed_leagues = new List<LeagueType>();

            // is_start marks the first button added as the initial selection, so the cursor starts
            // on the first open series.
            bool is_start = true;
            bool is_enabled = true;

            // Go through the leagues, depending on availability add the button to the shown list,
            //  if the full number of teams have been picked, add the league to the blocked list.
            for (int curr_league_type = (int)LeagueType.CUP;
                     curr_league_type < (int)LeagueType.MAX;
                     ++curr_league_type)
            {
                ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo((LeagueType)curr_league_type);
                Sprite logo             = league_info.logo;
                string label;

                // See if you have already joined a team in this league
                int num_teams_in_league = get_career_progress().GetAvailableTeams((LeagueType)curr_league_type).Count;
                TeamDisplay currteam    = get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague((LeagueType)curr_league_type);

                // If you have joined a team, show that line instead of avilable team, but offer switch option.
                if (currteam != null)
                {
                    label = "SIGNED WITH " + currteam.teamName;
                    shown_leagues.Add(new ButtonInfo(logo, label, true, convert_league_to_return_value((LeagueType)curr_league_type), is_start, is_enabled));
                    is_start = false;
                }
                // If there are teams available, add this league.
                else if (num_teams_in_league > 0)
                {
                    // Singular or plural label: 1 gives "1 TEAM AVAILABLE", 3 gives "3 TEAMS
                    // AVAILABLE".
                    label = num_teams_in_league.ToString() + ((num_teams_in_league == 1) ? " TEAM AVAILABLE" : " TEAMS AVAILABLE");
                    shown_leagues.Add(new ButtonInfo(logo, label, true, convert_league_to_return_value((LeagueType)curr_league_type), is_start, is_enabled));
                    is_start = false;
                }
                // When limits are reached, add them to the blocked list.
                else
                {
                    closed_leagues.Add((LeagueType)curr_league_type);
                }
            }

            // Just add the leagues at the bottom.
            is_enabled = false;
            for (int i = 0; i < closed_leagues.Count; ++i)
            {
                ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo(closed_leagues[i]);
                Sprite logo = league_info.logo;

                string limit = "(NO CONTRACTS AVAILABLE)";

                shown_leagues.Add(new ButtonInfo(logo, limit, false, convert_league_to_return_value(closed_leagues[i]), is_start, is_enabled));
                // Only matters when every series is closed; then the first closed button would be
                // the start, but it is disabled.
                is_start = false; // Just to be safe....
            }

            m_screen.DoImmediateAction("SetButtons", shown_leagues);
	    m_screen.DoImmediateAction("SetTitle", "AVAILABLE CONTRACTS");
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    bool continue_to_contracts = true;

                    Common_MachLeagueSelectionReturn return_value = new Common_MachLeagueSelectionReturn(HandlerAction.HA_ACCEPT);
                    return_value.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>("GetSelectedPayload");

                    // Looked up again on accept because the highlighted series may differ from the
                    // one that was signed.
                    TeamDisplay currteam = get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague(return_value.GetLeague());

                    // Push a warning if the user will have to break a contract
                    if (currteam != null)
                    {
                        MachPopupHandler sign_again_popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, "SIGN DIFFERENT CONTRACT",
                                                                "Are you sure you want to sign with a different team?",
                                                                "View Contracts",
                                                                "Cancel",
                                                                true);
                        yield return MachUIWindowManager.DoScreen(sign_again_popup);
                        // Cancelling the warning keeps the loop going on this screen instead of
                        // exiting.
                        continue_to_contracts = sign_again_popup.GetReturnValue().accept;
                    }

                    // Return the correct Action with the proper League for Team selection.
                    if (continue_to_contracts)
                    {
                        // HA_CONFIRM tells the caller an existing contract is being replaced;
                        // HA_ACCEPT means a fresh signing.
                        return_value = new Common_MachLeagueSelectionReturn(currteam == null ? HandlerAction.HA_ACCEPT : HandlerAction.HA_CONFIRM);
                        return_value.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>("GetSelectedPayload");
                        SetReturnValue(return_value);
                        should_exit = true;
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Common_MachLeagueSelectionReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if (m_input_state.UP)
                {
                    yield return m_screen.DoAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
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
        /// Any league other than the three listed maps to NONE.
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

	ICareerProgress get_career_progress()
	{
	    return GSProxy.gameState.GetCareerProgress();
	}
    }
}
