/*
 * Builds UI-ready team data: TeamDisplay copies an ITeamInfo and looks up its league logo, and
 * TeamContract pairs such a display with an availability flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.Types;
namespace DORNEMEX.GameState
{
    /// <summary>
    /// Pairs a team display with whether that team's contract is available.
    /// </summary>
    public struct TeamContract
    {
        public bool          available;
        public TeamDisplay teamDisplay;
        public TeamContract( TeamDisplay team_display, bool _available ) 
        {
            available   = _available;
            teamDisplay = team_display;
        }
    }
    
    public class TeamDisplay
    {
        /// <summary>
        /// The league starts at MAX until the ITeamInfo constructor sets it.
        /// </summary>
        public TeamId                   id                  = null;
        public string                   teamName            = null;
        public Sprite                   teamLogo            = null;
        public LeagueType               league              = LeagueType.MAX;
        public Sprite                   leagueLogo          = null;
        public int                      unlockFinishPosition= 0;
        public int                      ranking             = 0;
        public int                      incentiveRating     = 0;
        public int                      payout              = 0;
        public List<IPersona>           members             = null;
        public Sprite                   manufacturerLogo    = null;
        public UpgradeId                upgradeId           = null;
        public string                   description         = null;
        public TeamDisplay()
        {
        }

        /// <summary>
        /// Copies the team's fields, takes the league logo from LeagueManager's info for the team's
        /// league, and maps salaryPerRace to payout; manufacturerLogo is not set here.
        /// </summary>
        public TeamDisplay ( ITeamInfo team )
        {
            id                  = team.id;
            teamName            = team.teamName;
            teamLogo            = team.logo;
            league              = team.league;
            leagueLogo          = LeagueManager.Instance.GetLeagueInfo( team.league ).logo;
            unlockFinishPosition= team.unlockFinishPos;
            ranking             = team.ranking;
            incentiveRating     = team.incentiveRating;
            payout              = team.salaryPerRace;
            members             = convert_to_ipersona_list( team.members );
            upgradeId           = team.upgradeId;
            description         = team.description;
        }
        
        // this causes a heap alloc every single time.
        private List<IPersona> convert_to_ipersona_list( List<Persona> personas )
        {
            List<IPersona>      ipersonas   = new List<IPersona>( personas.Count );
                                personas.ForEach( ( Persona p ) => { ipersonas.Add( p ); } );
            return  ipersonas;
        }
    }
}
