/*
 * Fills the contract confirmation screen from a TeamDisplay that its handler pushes in through the
 * immediate actions "SetDisplay" and "SetCarNum". set_display builds the title from the current
 * season count and the league's full name. It also shows the team logo, a star rating weighed
 * against the player's rank in that league, the per-race payout and the description, and fills the
 * roster headshot slots. Career data is read fresh from the game state's career progress on each
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Career_ContractConfirmation
{
    public class Career_ContractConfirmation : AMachScreen
    {
        [SerializeField]
        Text m_title;
        [SerializeField]
        Text m_body_text;
        [SerializeField]
        Text m_incentive_text;
        [SerializeField]
        Text m_season_text;
        [SerializeField]
        Image m_team_logo;
        [SerializeField]
        Image m_car_logo;
        [SerializeField]
        StarDisplay m_stars;
        [SerializeField]
        Image[] m_roster_headshots;

        #region Mach Messages
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<TeamDisplay>("SetDisplay", set_display);
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetCarNum", set_car_num);
        }
 
        void set_display(TeamDisplay display_params)
        {
            ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo(display_params.league);

            int season_count = GetCareerProgress().GetCurrentSeasonCount();
            // For season 3 in a league whose fullName is "Example League", this gives "CONFIRM
            // SEASON 3 EXAMPLE LEAGUE CONTRACT" after ToUpper.
            string title = "CONFIRM SEASON " + season_count.ToString() + " " + league_info.fullName + " CONTRACT";
            title = title.ToUpper();
            m_title.text = title;

            m_team_logo.sprite = display_params.teamLogo;
            
            m_season_text.text = "Season " + season_count.ToString();
            // The team's ranking is shown together with the player's rank in the same league that
            // set the title.
            m_stars.SetStars(display_params.ranking, GetCareerProgress().GetCareerPlayerState().GetPlayerRank(display_params.league));

            m_incentive_text.text = StringUtil.MakeCashString(display_params.payout) + " Per Race";

            m_body_text.text = display_params.description;

            //Personas
            List<IPersona> persona_list = display_params.members;
            // The number of headshot slots drives the loop: with 4 images and 2 personas, slots 0
            // and 1 get headshots and slots 2 and 3 are hidden. Personas beyond the slot count are
            // not shown.
            for (int i = 0 ; i < m_roster_headshots.Length ; ++i)
            {
                Image img = m_roster_headshots[i];

                //Assign IPersonas
                if (i < persona_list.Count)
                {
                    img.gameObject.SetActive(true);
                    //Setup
                    IPersona p = persona_list[i];
                    img.sprite = PersonaAssetWarehouse.GetHeadshot(p);
                }
                else
                {
                    img.gameObject.SetActive(false);
                }
            }
        }

        void set_car_num(Sprite num_logo)
        {
            m_car_logo.sprite = num_logo;
        }

        private ICareerProgress GetCareerProgress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            
            return career_progress;
        }
        #endregion
    }//end of class
}//end of namespace
